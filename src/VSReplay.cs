/*
 * Drives the replay-highlights overlay shown between clips: a fader splash, a cover-up splash and
 * a title bar with lap and title texts. Awake finds these children, creates trans-on, trans-off
 * and reset animators, and registers the component with the replay-highlights controller.
 * TransitionClip plays one animation sequence and runs the caller's work midway through it.
 * m_is_playing blocks a second sequence until the last step clears it, and SkipToAnimComplete
 * reveals the cover-up and presses skip. OnEnable restarts the highlights unless asked not to, and
 * OnDisable stops any running sequence.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class VSReplay : MachVisualComponent
{
    private TextMeshProUGUI m_in_between_lap_text;
    private TextMeshProUGUI m_in_between_mode_text;
    private TextMeshProUGUI m_cover_up_lap_text;
    private TextMeshProUGUI m_lap_text;
    private TextMeshProUGUI m_title_text;
    private TextMeshProUGUI m_mode_text;
    private GameObject m_fader;
    private GameObject m_cover_up;
    private GameObject m_title_bar;
    private Image m_fader_splash;
    private Image m_cover_up_splash;
    private Image[] m_clip_counter;
    /// <summary>
    /// Pips of the clip counters under the fader and under the cover-up, gathered from each
    /// ClipCounter child in hierarchy order.
    /// </summary>
    private Image[] m_cover_up_clip_counter;

    private DORNEMEXAnimator m_trans_on;
    private DORNEMEXAnimator m_trans_off;
    private DORNEMEXAnimator m_reset;

    private DORNEMEXGameMaster m_gm;

    private bool m_is_playing;
    /// <summary>
    /// Set once the mid-sequence work of the current transition has run; SkipToAnimComplete uses it
    /// to choose between a full and a blank splash.
    /// </summary>
    private bool m_has_done_work;
    /// <summary>
    /// One-shot flag; OnEnable reads it and then clears it.
    /// </summary>
    private bool m_please_do_not_restart_on_next_enable;

    private const string IN_BETWEEN_LAP_TEXT_NAME = "InBetweenLapText";
    private const string IN_BETWEEN_MODE_TEXT_NAME = "InBetweenReplayLength";

    private const string LAP_TEXT_NAME = "LapText";
    private const string TITLE_TEXT_NAME = "TitleText";

    private const string TRANS_ON_NAME = "TransOn";
    private const string TRANS_OFF_NAME = "TransOff";
    private const string RESET_NAME = "ResetOverlays";

    private const string FADER_NAME = "InBetween";
    private const string COVER_UP_NAME = "InBetweenCoverUp";
    private const string TITLE_BAR_NAME = "RaceHighlight";

    private const string CLIP_COUNTER_NAME = "ClipCounter";
    private const string MODE_TEXT = "ModeText";

    private const string LAP_SPLASH_STR = "LAP ";
    private const string LAP_0_STR = "RACE START";

    /// <summary>
    /// Per-clip settings. shouldTransitionOn and shouldTransitionOff decide whether the title bar
    /// is visible, and hideHighlightLapDisplay overrides both. isRestart picks the restart splash
    /// style, and clipCount with currentClipIdx drive the pip counters.
    /// </summary>
    public struct HighlightOverlayParams
    {
        public string title;
        public int lap;
        public bool usePrimary;
        public Sprite primaryHeadShot;
        public int primaryCar;
        public bool useSecondary;
        public Sprite secondaryHeadShot;
        public int secondaryCar;
        public float delay;
        public bool shouldFade;
        public bool isRestart;
        public bool shouldTransitionOff;
        public bool shouldTransitionOn;
        public int clipCount;
        public int currentClipIdx;
        public bool showCoverUp;
        public bool hideHighlightLapDisplay;
    }

    /// <summary>
    /// Writes the lap and title texts and shows the title bar only when the clip transitions on and
    /// the lap display isn't hidden; TransitionClip runs this midway through its sequence.
    /// </summary>
    private void update_display(HighlightOverlayParams p)
    {
        string lap_text = create_lap_text(p.lap);

        m_lap_text.text = lap_text;
        m_title_text.text = p.title;

        if (p.hideHighlightLapDisplay)
        {
            m_title_bar.SetActive(false);
        }
        else
        {
            m_title_bar.SetActive(p.shouldTransitionOn);
        }
    }

    /// <summary>
    /// Prepares both splash variants at once, so whichever one is showing is current. The cover-up
    /// counter takes the passed index and count, which SkipToAnimComplete sets to 0 and 0 before
    /// the work has run, hiding all of its pips. The fader counter always uses p. The mode name
    /// shows only on the restart splash.
    /// </summary>
    private void update_splash(HighlightOverlayParams p, string lap_text, int current_clip_idx, int clip_count)
    {
        update_clip_counter(m_cover_up_clip_counter, current_clip_idx, clip_count);

        m_cover_up_lap_text.text = lap_text;
        m_cover_up_splash.sprite = p.isRestart ? MachStyleSupplier.replayRestartSplash  : MachStyleSupplier.replayNextClipSplash;
        m_cover_up_lap_text.color = p.isRestart ? MachStyleSupplier.replayRestartTextColor : MachStyleSupplier.replayNextClipTextColor;

        m_in_between_mode_text.text = DORNEMEXGameMaster.GetGlobal().GetReplayHighlightsController().GetFriendlyModeName();
        m_in_between_mode_text.gameObject.SetActive(p.isRestart);

        update_clip_counter(m_clip_counter, p.currentClipIdx, p.clipCount);

        m_in_between_lap_text.text = lap_text;
        m_fader_splash.sprite = p.isRestart ? MachStyleSupplier.replayRestartSplash : MachStyleSupplier.replayNextClipSplash;
        m_in_between_lap_text.color = p.isRestart ? MachStyleSupplier.replayRestartTextColor : MachStyleSupplier.replayNextClipTextColor;

        if (p.hideHighlightLapDisplay)
        {
            m_title_bar.SetActive(false);
        }
        else
        {
            m_title_bar.SetActive(p.shouldTransitionOff);
        }
    }

    /// <summary>
    /// The first clip_count pips are shown, and every pip up to current_clip_idx is filled: with 5
    /// pips, a count of 3 and an index of 1, pips 0 and 1 are filled, pip 2 is empty and pips 3 and
    /// 4 are hidden.
    /// </summary>
    private void update_clip_counter(Image[] clip_counter, int current_clip_idx, int clip_count)
    {
        for (int i = 0; i < clip_counter.Length; ++i)
        {
            clip_counter[i].gameObject.SetActive(i < clip_count);
            clip_counter[i].sprite = (i <= current_clip_idx) ? MachStyleSupplier.replayClipCountFilled : MachStyleSupplier.replayClipCountEmpty;
        }
    }

    /// <summary>
    /// A positive lap gives "LAP n". Otherwise the text is "RACE START", unless the lap from
    /// GetFocusCarStats(0) is already above 0, in which case that lap is used: lap 0 with the car
    /// on lap 3 gives "LAP 3". This relies on m_gm, which OnEnable sets.
    /// </summary>
    private string create_lap_text(int lap)
    {
        string lap_text = (lap > 0) ? LAP_SPLASH_STR + lap : LAP_0_STR;

        if (lap <= 0)
        {
            int car_lap = m_gm.GetFocusCarStats(0).cur_lap;

            if (car_lap > 0)
            {
                lap_text = LAP_SPLASH_STR + car_lap;
            }
        }

        return lap_text;
    }

    private void Awake()
    {
        // Each splash Image carries the same name as its container, and both containers hold a
        // text named InBetweenLapText; rooting each lookup at its container keeps the two apart.
        m_fader = VSUtil.FindChildComponent<Transform>(gameObject, FADER_NAME).gameObject;
        m_in_between_lap_text = VSUtil.FindChildComponent<TextMeshProUGUI>(m_fader, IN_BETWEEN_LAP_TEXT_NAME);
        m_in_between_mode_text = VSUtil.FindChildComponent<TextMeshProUGUI>(m_fader, IN_BETWEEN_MODE_TEXT_NAME);
        m_fader_splash = VSUtil.FindChildComponent<Image>(m_fader, FADER_NAME);

        Transform clip_counter = VSUtil.FindChildComponent<Transform>(m_fader, CLIP_COUNTER_NAME);
        m_clip_counter = clip_counter.GetComponentsInChildren<Image>();

        m_cover_up = VSUtil.FindChildComponent<Transform>(gameObject, COVER_UP_NAME).gameObject;
        m_cover_up_lap_text = VSUtil.FindChildComponent<TextMeshProUGUI>(m_cover_up, IN_BETWEEN_LAP_TEXT_NAME);
        m_cover_up_splash = VSUtil.FindChildComponent<Image>(m_cover_up, COVER_UP_NAME);

        Transform cover_up_clip_counter = VSUtil.FindChildComponent<Transform>(m_cover_up, CLIP_COUNTER_NAME);
        m_cover_up_clip_counter = cover_up_clip_counter.GetComponentsInChildren<Image>();

        m_lap_text = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, LAP_TEXT_NAME);
        m_title_text = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, TITLE_TEXT_NAME);
        m_mode_text = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, MODE_TEXT);
        m_title_bar = VSUtil.FindChildComponent<Transform>(gameObject, TITLE_BAR_NAME).gameObject;

        Animator animator = GetComponent<Animator>();
        m_trans_on = new DORNEMEXAnimator(animator, TRANS_ON_NAME);
        m_trans_off = new DORNEMEXAnimator(animator, TRANS_OFF_NAME);
        m_reset = new DORNEMEXAnimator(animator, RESET_NAME);

        DORNEMEXReplayHighlightsController controller = DORNEMEXGameMaster.GetGlobal().GetReplayHighlightsController();
        controller.SetReplayHighlightsOverlays(this);
    }

    /// <summary>
    /// Does nothing while the object is inactive in the hierarchy or a sequence is already playing.
    /// The sequence runs trans-off if should_transition_off; otherwise a reset plus a zero wait
    /// when p.shouldTransitionOn, else only a zero wait. It then runs the display update and
    /// work_during_overlay, adds a half-second wait when fading, plays trans-on, and ends with a
    /// step that clears m_is_playing and re-enables the fader.
    /// </summary>
    public void TransitionClip(HighlightOverlayParams p, Action work_during_overlay, bool should_transition_off, bool should_wait_before_start)
    {
        if (gameObject.activeInHierarchy)
        {
            if (!m_is_playing)
            {
                // Set before the sequence starts, so a second call returns early; the sequence's
                // last step or OnDisable clears it.
                m_is_playing = true;
                update_splash(p, create_lap_text(p.lap), p.currentClipIdx, p.clipCount);

                m_fader.SetActive(p.shouldFade);
                m_cover_up.SetActive(false);

                if (p.hideHighlightLapDisplay)
                {
                    m_title_bar.SetActive(false);
                }
                else
                {
                    m_title_bar.SetActive(p.shouldTransitionOff);
                }

                // Reset for each transition, so a skip before the mid-sequence action gets the
                // blank splash.
                m_has_done_work = false;

                List<IAnimatableSequenceBlock> seq_vals = new List<IAnimatableSequenceBlock>();

                if (should_transition_off)
                {
                    seq_vals.Add(new DORNEMEXAnimSequenceAnimator(m_trans_off, true));
                }
                else
                {
                    if (p.shouldTransitionOn)
                    {
                        seq_vals.Add(new DORNEMEXAnimSequenceAnimator(m_reset, false));
                        seq_vals.Add(new DORNEMEXAnimSequenceWait(0f));
                    }
                    else
                    {
                        seq_vals.Add(new DORNEMEXAnimSequenceWait(0f));
                    }
                }

                seq_vals.Add(new DORNEMEXAnimSequenceAction(() =>
                {
                    update_display(p);

                    if (work_during_overlay != null)
                    {
                        work_during_overlay();
                    }

                    m_has_done_work = true;
                }));

                if (p.shouldFade)
                {
                    seq_vals.Add(new DORNEMEXAnimSequenceWait(0.5f));
                }

                seq_vals.Add(new DORNEMEXAnimSequenceAnimator(m_trans_on, true));
                seq_vals.Add(new DORNEMEXAnimSequenceAction(() =>
                {
                    m_is_playing = false;
                    m_fader.SetActive(true);
                }));

                StartCoroutine(m_anim_system.PlayTransition(new DORNEMEXAnimSequence(seq_vals)));
            }
        }
    }

    public void UpdateDisplay(HighlightOverlayParams p)
    {
        update_display(p);
    }

    /// <summary>
    /// Checks activeSelf, while TransitionClip also requires the object to be active in the
    /// hierarchy; no work runs midway through this sequence.
    /// </summary>
    public void PlayTransOn(HighlightOverlayParams p)
    {
        if (gameObject.activeSelf)
        {
            if (!m_is_playing)
            {
                TransitionClip(p, null, false, false);
            }
        }
    }

    public bool IsPlaying()
    {
        return m_is_playing;
    }

    /// <summary>
    /// Acts only while a sequence plays. It reveals the cover-up, fills its splash with real lap
    /// and clip data if the work has already run or blanks it otherwise, then asks the animation
    /// system to skip the rest.
    /// </summary>
    public void SkipToAnimComplete(HighlightOverlayParams p)
    {
        if (m_is_playing)
        {
            m_cover_up.SetActive(true);

            if (m_has_done_work)
            {
                update_splash(p, create_lap_text(p.lap), p.currentClipIdx, p.clipCount);
            }
            else
            {
                update_splash(p, string.Empty, 0, 0);
            }

            m_anim_system.PressSkipButton();
        }
    }

    public void DisableHighlightsOverlays()
    {
        m_cover_up.SetActive(false);
        m_fader.SetActive(false);
    }

    public void PleaseDoNotRestartHighlightsOnNextEnable()
    {
        m_please_do_not_restart_on_next_enable = true;
    }

    /// <summary>
    /// m_gm is set here before any transition can call create_lap_text. The do-not-restart request
    /// covers a single enable and is cleared whether or not it was set.
    /// </summary>
    private void OnEnable()
    {
        m_gm = DORNEMEXGameMaster.GetGlobal();

        if (!m_please_do_not_restart_on_next_enable)
        {
            DORNEMEXGameMaster.GetGlobal().GetReplayHighlightsController().StartHighlights();
        }

        m_please_do_not_restart_on_next_enable = false;
    }

    /// <summary>
    /// Stopping coroutines ends the running sequence before its last step, so m_is_playing is
    /// cleared here; otherwise no later transition could start.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
        m_is_playing = false;
    }

    /// <summary>
    /// Refreshes the mode name every frame from the controller.
    /// </summary>
    private void Update()
    {
        m_mode_text.text = DORNEMEXGameMaster.GetGlobal().GetReplayHighlightsController().GetFriendlyModeName();
    }
}
