/*
 * Fades out, runs a caller's action, then fades back in, for the replay-highlights controller it
 * registers with in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VSReplayFader : MachVisualComponent
{
    private Animator m_animator;
    private DORNEMEXAnimator m_fade_out;
    private DORNEMEXAnimator m_fade_in;
    private bool m_is_fading;

    private const string ANIM_FADE_OUT = "FadeOut";
    private const string ANIM_FADE_IN = "FadeIn";

    /// <summary>
    /// Registration happens only after both animators exist.
    /// </summary>
    private void Start()
    {
        m_animator = GetComponent<Animator>();
        m_fade_out = new DORNEMEXAnimator(m_animator, ANIM_FADE_OUT);
        m_fade_in = new DORNEMEXAnimator(m_animator, ANIM_FADE_IN);

        DORNEMEXReplayHighlightsController controller = DORNEMEXGameMaster.GetGlobal().GetReplayHighlightsController();
        controller.SetReplayFader(this);
    }

    private void Update()
    {
    }

    private void OnDisable()
    {
        // Disabling the object stops the running sequence, so the fade is no longer in progress.
        m_is_fading = false;
    }

    /// <summary>
    /// When the component isn't active and enabled, the action runs at once with no fade. While a
    /// fade is running, a new call is dropped, action included. Otherwise the flag is set before
    /// the sequence starts, and the final step or OnDisable clears it.
    /// </summary>
    public void RestartFade(Action stuff_to_do)
    {
        if (!isActiveAndEnabled)
        {
            stuff_to_do();
        }
        else
        {
            if (!m_is_fading)
            {
                DORNEMEXAnimSequence seq = new DORNEMEXAnimSequence(new List<IAnimatableSequenceBlock>
                {
                    new DORNEMEXAnimSequenceAnimator(m_fade_out, true),
                    new DORNEMEXAnimSequenceAction(stuff_to_do),
                    new DORNEMEXAnimSequenceAnimator(m_fade_in, true),
                    new DORNEMEXAnimSequenceAction(() =>
                     {
                         m_is_fading = false;
                     })
                });

                m_is_fading = true;
                StartCoroutine(m_anim_system.PlayTransition(seq, false));
            }
        }
    }
}
