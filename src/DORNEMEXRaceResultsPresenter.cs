/*
 * Runs the race results banner entrance. Activate arms a flag, resets the slide state and clears
 * the result text. The next OnEnable consumes the flag and starts a coroutine: play the
 * exit-position animator state, wait 0.75 s, force a TV camera on viewport 0, wait 1 s, then play
 * a sound. The slide is then marked complete, which callers poll through IsSlideComplete. Update
 * rewrites the shown finishing place every frame as an ordinal of the focus car's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.AudioSystem;
using Overlay;

public class DORNEMEXRaceResultsPresenter : MachVisualComponent
{
    DORNEMEXRaceResultsView m_view = null;
    Animator m_animator;
    bool m_slide_complete;
    bool m_should_activate;
    int m_viewport_idx;
    /// <summary>
    /// True only when season standings exist and the player is in the chase; the chase header view
    /// reads this when it is enabled.
    /// </summary>
    public static bool IsResultsChaseHeaderActive()
    {
        ISeasonStandingState ss_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        return (ss_state.HasSeasonStandings() && ss_state.IsPlayerInChase());
    }
    void Awake()
    {
        m_view = GetComponent<DORNEMEXRaceResultsView>();
        m_animator = GetComponent<Animator>();
    }
    void OnEnable()
    {
        if (m_should_activate)
        {
            Overlay.OverlayHelper.PlaySound(UISound.Present);
            StartCoroutine(crt_present_screen());
            // Clearing the flag means only the first enable after each Activate replays the
            // presentation.
            m_should_activate = false;
        }
    }

    IEnumerator crt_present_screen()
    {
        m_slide_complete = false;

        List<IAnimatableSequenceBlock> present_results_list = new List<IAnimatableSequenceBlock>();
        DORNEMEXAnimator exit_pos_anim = new DORNEMEXAnimator(m_animator, DORNEMEXRaceResultsView.ANIM_STATE_RACE_RESULTS_EXIT_POS);
        present_results_list.Add(new DORNEMEXAnimSequenceAnimator(exit_pos_anim));
        present_results_list.Add(new DORNEMEXAnimSequenceWait(0.75f));
        present_results_list.Add(new DORNEMEXAnimSequenceAction(notify_race_results_camera_change));
        present_results_list.Add(new DORNEMEXAnimSequenceWait(1.0f));
        present_results_list.Add(new DORNEMEXAnimSequenceAction(signal_slide));
        DORNEMEXAnimSequence present_results_seq = new DORNEMEXAnimSequence(present_results_list);
        OverlayHelper.PlaySound(UISound.PresentBig);
        yield return m_anim_system.PlayTransition(present_results_seq);

        m_slide_complete = true;
    }

    void notify_race_results_camera_change()
    {
        DORNEMEXGameMaster.GetGlobal().ForceCamera(m_viewport_idx, PhysType.CameraTypeEnum.CAMERA_TV);
        PhysDLL.CameraConfigureTV(PhysType.TVCamFlags.ClassicOnly);
    }
    public void Activate()
    {
        m_should_activate = true;
        m_slide_complete = false;

        // Activate can run before Unity has called Awake, for instance while the object has never
        // been active, so Awake is called by hand to fetch the view and animator.
        if(m_view==null)
        {
            Awake();
        }

        m_view.SetRaceResults(string.Empty);

        m_viewport_idx = 0;
    }
    public void ActivateSecondStage()
    {
        m_animator.Play(DORNEMEXRaceResultsView.ANIM_STATE_RACE_RESULTS_EXIT_POS_SECOND_STAGE);

    }

    public bool IsSlideComplete()
    {
        return m_slide_complete;
    }

    void signal_slide()
    {
        Overlay.OverlayHelper.PlaySound(UISound.Unpresent);

    }


    void Update()
    {
        int car_idx = DORNEMEXGameMaster.GetGlobal().GetDefaultFocusCar(0);
        // GetPlaceByCar is zero-based, so + 1 gives 1 for the leader before FormatOrdinal formats
        // it.
        int car_pos = DORNEMEXProviderManager.GetGlobal().GetRecordProvider().GetPlaceByCar(car_idx) + 1;
        m_view.SetRaceResults(VSUtil.FormatOrdinal(car_pos));
    }
}
