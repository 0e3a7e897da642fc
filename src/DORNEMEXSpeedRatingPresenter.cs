using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.AudioSystem;
using static DORNEMEX.Util;
using Overlay;
using UnityEngine;

/// <summary>
/// Firing when cached track data is out of date or single player races complete.
/// Presents sounds and animations based on new high records and current speed ratings.
/// </summary>
public class DORNEMEXSpeedRatingPresenter : MonoBehaviour
{
    /// <summary>
    /// all the elements that need to be visually changed
    /// </summary>
    [SerializeField]
    private GameObject m_view_object = null;

    /// <summary>
    /// the title text that outlines what the speed rating is for
    /// </summary>
    [SerializeField]
    private string m_speed_rating_title_text = null;

    /// <summary>
    /// Title used instead of m_speed_rating_title_text when a scenario manager exists at wake-up.
    /// </summary>
    [SerializeField]
    private string m_challenge_rating_title_text = null;

    /// <summary>
    /// canvas group used to toggle presenter visibility
    /// </summary>
    [SerializeField]
    private CanvasGroup m_root_canvas_group = null;

    /// <summary>
    /// contains reference to visual component of the status panel
    /// </summary>
    private DORNEMEXSpeedRatingView m_view = null;
    /// <summary>
    /// animator for displaying alerts about current high 
    /// </summary>
    private Animator m_animator = null;

    /// <summary>
    /// Seconds the continue prompt has been showing; reaching the count-up delay raises
    /// m_should_advance_to_finish.
    /// </summary>
    private float m_time_passed = 0f;

    /// <summary>
    /// Seconds since activation, counted toward the replay start-up delay; set to -1 once the
    /// replay start has been tried so it is not tried again.
    /// </summary>
    private float m_replay_time_passed = 0f;

    // Status flags defining which sounds and texts should currently be played.
    private bool m_is_speed_rating_new_group_active = false;
    /// <summary>
    /// Set from an animation event; together with the advance flags below these are polled by
    /// whatever drives the screen.
    /// </summary>
    private bool m_show_continue_prompt = false;
    private bool m_is_speed_rating_text_active = false;

    /// <summary>
    /// Set by Activate and consumed on the next Update, so the coroutine starts from Update rather
    /// than from the caller.
    /// </summary>
    private bool m_should_activate = false;
    /// <summary>
    /// Exposed through ShouldAdvanceToCountup despite the field name.
    /// </summary>
    private bool m_should_advance_to_finish = false;
    /// <summary>
    /// Nothing shown sets this to true; it is only reset on activation.
    /// </summary>
    private bool m_should_advance_to_results = false;

    // GameObject that contains player's status info
    private const string PROFILE_INFO_BAR_NAME = "RaceDay_ProfileInfoBar";

    // Delay before the count-up sequence is auto-advanced.
    private const float MULTIPLAYER_ADVANCE_TO_COUNTUP_DELAY = 2.0f;
    // Delay before the results are shown after the sequence finishes.
    private const float MULTIPLAYER_ADVANCE_TO_RESULTS_DELAY = 2.0f;

    /// <summary>
    /// Delay required after speed rating panels fade in before
    /// auto-initiating the post-race replay.
    /// </summary>
    private const float REPLAY_START_UP_DELAY = 5.0f;

    /// <summary>
    /// Lap counts at which to periodically show eachnumber. Below the lower limit,
    /// the speed rating will count one-by-one.
    /// </summary>
    private const int COUNT_BY_2S_THRESHOLD = 15;
    /// <summary>
    /// Thresholds must stay ascending, since get_increment tests them from the largest down and the
    /// first match wins.
    /// </summary>
    private const int COUNT_BY_5S_THRESHOLD = 35;
    private const int COUNT_BY_10S_THRESHOLD = 85;
    private const int COUNT_BY_20S_THRESHOLD = 185;

    /// <summary>
    /// Incremental amounts for counting up the number of laps before the speed rating
    /// is revealed.
    /// </summary>
    private const int COUNT_BY_1S = 1;
    /// <summary>
    /// Steps paired with the thresholds above; for example 40 laps is at least 35 but below 85, so
    /// the step is 5.
    /// </summary>
    private const int COUNT_BY_2S = 2;
    private const int COUNT_BY_5S = 5;
    private const int COUNT_BY_10S = 10;
    private const int COUNT_BY_20S = 20;

    /// <summary>
    /// The view and animator must sit on the same GameObject as this presenter; Activate calls this
    /// again if it runs before Unity has.
    /// </summary>
    void Awake()
    {
        m_view = GetComponent<DORNEMEXSpeedRatingView>();
        m_animator = GetComponent<Animator>();

        // The title is chosen once here, so a scenario manager appearing later does not change it.
        var title = DORNEMEX.GameState.GSProxy.gameState.GetScenarioManager() != null
            ? m_challenge_rating_title_text
            : m_speed_rating_title_text;

        m_view.SetSpeedRatingTitleText(title);
    }

    /// <summary>
    /// Only resets state and hides the panel; the visible sequence starts on the next Update.
    /// </summary>
    public void Activate()
    {
        m_should_activate = true;
        m_root_canvas_group.alpha = 0f;

        m_is_speed_rating_new_group_active = false;
        m_show_continue_prompt = false;
        m_is_speed_rating_text_active = false;

        // Read before the view null check, so the league manager must already be available even on
        // the first call.
        var is_official = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().isOfficialLeague;

        if (m_view == null)
            Awake();

        m_view.SetOfficialELBETIARace(is_official);
        m_view.SetSpeedRatingText(string.Empty);
        m_view.SetSpeedRatingTextEnabled(false);
        m_view.SetNewRecordEnabled(false);
        m_view.SetAsteriskActive(false);
    }

    /// <summary>
    /// While the player is not ready to exit the screen, update item position
    /// fetching animation and flags to allow for dependent animations.
    /// </summary>
    private void Update()
    {
        if (m_should_activate)
        {
            m_should_activate = false;

            // Started before the flags below are reset; a coroutine runs up to its first yield at
            // once, and that first step touches none of these flags.
            StartCoroutine(display_speed_rating());

            m_is_speed_rating_new_group_active = false;
            m_show_continue_prompt = false;
            m_is_speed_rating_text_active = false;

            m_should_advance_to_finish = false;
            m_should_advance_to_results = false;

            // Restarting from zero also rearms the replay timer, so each activation can try the
            // replay again.
            m_time_passed = 0;
            m_replay_time_passed = 0;
        }

        // Pushed every frame, so the text visibility always follows the flag set by the count-up.
        m_view.SetSpeedRatingTextEnabled(m_is_speed_rating_text_active);

        // Once the new-record animation event has fired, the asterisk and the new-record text are
        // shown exclusively: a clamped rating shows the asterisk, otherwise the text.
        if (m_is_speed_rating_new_group_active)
        {
            var controller = DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController();
            var is_clamped = controller.IsClamped();

            m_view.SetAsteriskActive(is_clamped);
            m_view.SetNewRecordEnabled(!is_clamped);
        }

        // The replay timer runs from activation, independent of how far the count-up has got.
        update_autostart_replay();

        // Counting pauses once the advance flag is set, so the flag is raised only once per
        // activation.
        if (m_show_continue_prompt && !m_should_advance_to_finish)
        {
            m_time_passed += Time.deltaTime;
            if (m_time_passed >= MULTIPLAYER_ADVANCE_TO_COUNTUP_DELAY)
            {
                m_time_passed = 0;
                m_should_advance_to_finish = true;
            }
        }
    }

    /// <summary>
    /// Iterate on speed rating numeral until current
    /// speed rating record is met.
    /// </summary>
    /// <returns></returns>
    private IEnumerator CountUpSpeedRating()
    {
        m_is_speed_rating_text_active = true;

        // The count always steps by one per frame from 0 to the rating inclusive; a rating of 0
        // still shows "0" and plays one sound, and a negative rating shows nothing.
        var speed_rating = get_speed_rating();
        for (var i = 0; i <= speed_rating; i++)
        {
            m_view.SetSpeedRatingText(i.ToString());
            Overlay.OverlayHelper.PlaySound(UISound.Count);
            yield return null;
        }
    }

    /// <summary>
    /// First play the animation, fading in the speed rating frame,
    /// then call the count-up method to update the rating text display.
    /// After the rating is done displaying, pulse the rating and play a sound.
    /// </summary>
    private IEnumerator display_speed_rating()
    {
        // Width is sized for the final value before counting starts, so the group does not resize
        // while digits grow, e.g. 350 for "99", 400 for "100".
        m_view.SetSpeedRatingWidth(get_speed_rating().ToString());
        // The fixed half-second waits set the pace before and after the fade-in animation starts.
        yield return new WaitForSeconds(0.5f);

        m_animator.Play("TransitionOn");
        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(CountUpSpeedRating());

        // Trigger name matches DORNEMEXSpeedRatingView.ANIM_TRIG_PULSE_RATING.
        m_animator.SetTrigger("PulseRating");
        OverlayHelper.PlaySound(UISound.PresentBig);
    }

    /// <summary>
    /// take current speed rating with current track name as key 
    /// </summary>
    /// <returns>the most recent speed rating</returns>
    private int get_speed_rating()
    {
        var controller = DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController();
        var speed_rating = controller.GetRecentSpeedRating();
        return speed_rating;
    }

    /// <summary>
    /// Determine whether or not to show text indicating the player met a
    /// new speed rating on this track.
    /// </summary>
    /// <returns>True if the rating is a new base rating or was clamped</returns>
    private static bool show_new_high_rating_message()
    {
        var controller = DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController();
        var is_new_high_scr = controller.IsNewBaseRating() || controller.IsClamped();
        return is_new_high_scr;
    }

    /// <summary>
    /// Get paramter which will determine increment to number count up
    /// </summary>
    /// <returns>Number of laps completed</returns>
    private static int get_num_laps_completed()
    {
        if (DORNEMEXOptionsHub.GetGlobal().GetScenario() != null)
        {
            var scenario = DORNEMEXOptionsHub.GetGlobal().GetScenario();
            // The result is at least 1, so a start lap at or past the lap count still yields one
            // lap.
            var levelLapLength = DORNEMEXMath.iMax(1, scenario.GetLapCount() - scenario.m_cfg.default_start_lap);
            return levelLapLength;
        }

        var gameMaster = DORNEMEXGameMaster.GetGlobal();

        // Returns 0 when no players exist, before the player car is looked up.
        if (gameMaster.GetPlayerCount() == 0) // Covers replay orbit camera mode
        {
            return 0;
        }

        var player = CarList.GetGlobal().GetPlayerCar(0);

        var id = player.passport.participant_id;

        var raceResults = DORNEMEXOptionsHub.GetGlobal().GetRaceResultsHandler();
        var resultsData = raceResults.GetResultByParticipantId(id);

        // Assumes the first player car has an entry in the race results.
        return resultsData.laps_completed;
    }

    /// <summary>
    /// Return proper integer to incrematn count with
    /// </summary>
    /// <param name="laps">total number of laps to determine incremental number</param>
    /// <returns>integer between 1 and 20</returns>
    private static int get_increment(int laps)
    {
        // Below 15 laps the step stays 1; for example 200 laps gives 20, 90 gives 10, 20 gives 2.
        var rtn_increment = COUNT_BY_1S;
        if (laps >= COUNT_BY_20S_THRESHOLD)
        {
            rtn_increment = COUNT_BY_20S;
        }
        else if (laps >= COUNT_BY_10S_THRESHOLD)
        {
            rtn_increment = COUNT_BY_10S;
        }
        else if (laps >= COUNT_BY_5S_THRESHOLD)
        {
            rtn_increment = COUNT_BY_5S;
        }
        else if (laps >= COUNT_BY_2S_THRESHOLD)
        {
            rtn_increment = COUNT_BY_2S;
        }
        return rtn_increment;
    }

    /// <summary>
    /// Called by name as an animation event; the method name must match the event in the clip.
    /// </summary>
    void NotifyPresentBig()
    {
        // Play presentation sound
        OverlayHelper.PlaySound(UISound.Tadah);
    }

    /// <summary>
    /// Animation event that also unlocks the asterisk or new-record display in Update.
    /// </summary>
    void NotifyNewSpeedRatingHigh()
    {
        m_is_speed_rating_new_group_active = true;
        OverlayHelper.PlaySound(UISound.Present);
    }

    /// <summary>
    /// Animation event that starts the two-second countdown toward the advance flag.
    /// </summary>
    void NotifyDisplaySpeedRatingContinuePrompt()
    {
        m_show_continue_prompt = true;
    }

    /// <summary>
    /// return bit indicatingwhether to show continue prompt
    /// </summary>
    /// <returns></returns>
    public bool ShouldShowContinuePrompt()
    {
        return m_show_continue_prompt;
    }

    /// <summary>
    /// return bit indicating whether to show countup prompt
    /// </summary>
    /// <returns></returns>
    public bool ShouldAdvanceToCountup()
    {
        return m_should_advance_to_finish;
    }

    /// <summary>
    /// Returns true when the race results screen should be displayed.
    /// </summary>
    /// <returns>Should explicitly show the results</returns>
    public bool ShouldAdvanceToResults()
    {
        return m_should_advance_to_results;
    }

    /// <summary>
    /// Initiates the replay playback once the start up delay has passed,
    /// unless burnout mode applies.
    /// </summary>
    private void update_autostart_replay()
    {
        // Negative time (sentinel value) indicates replay was already initiated
        if (m_replay_time_passed < 0)
        {
            return;
        }

        // Accumulates every frame until the delay elapses.
        m_replay_time_passed += Time.deltaTime;
        
        // Check if sufficient time has passed. Calculations can stop early if not.
        if (m_replay_time_passed < REPLAY_START_UP_DELAY)
        {
            return;
        }

        // When burnout mode applies the sentinel is never set, so this check repeats every frame
        // after the delay.
        if (IsBurnoutModeOptionEnabled())
        {
            return;
        }

        // Start post-race replay
        TryStartReplay();

        // Set the sentinel value after trying to call the above-mentioned routines
        m_replay_time_passed = -1;
    }

    /*************************************************************************/
    // STATIC METHODS
    /*************************************************************************/

    /// <summary>
    /// Burnout mode applies only to single player races outside the challenge flow
    /// where the player's car finished first.
    /// </summary>
    /// <returns>True if burnout mode applies</returns>
    public static bool IsBurnoutModeOptionEnabled()
    {
        // Explicitly disable in multiplayer mission modes
        if (OverlayHelper.IsMultiplayer())
        {
            return false;
        }

        // Disable for the vehicle challenge
        if (OverlayHelper.ShouldUseChallengeFlow())
        {
            return false;
        }

        // Burnout mode is disabled unless there is exactly one player.
        var gameMaster = DORNEMEXGameMaster.GetGlobal();
        // Also excludes zero players, such as the replay orbit camera mode.
        if (gameMaster.GetPlayerCount() != 1)
        {
            return false;         
        }

        // Check whether the winning car is the player car
        var carId = DORNEMEXProviderManager.GetGlobal().GetRecordProvider().GetCarByPlace(0);
        var isPlayerCar = gameMaster.IsPlayerCar(carId);
        return isPlayerCar;
    }

    /// <summary>
    /// Start the post-race replay in background mode, unless in multiplayer
    /// or the replay is already playing.
    /// </summary>
    public static void TryStartReplay()
    {
        if (OverlayHelper.IsMultiplayer())
        {
            return;
        }

        var replayController = DORNEMEXReplayController.GetGlobal();
        // Skips the camera effects too when playback is already running, so they are not started
        // twice.
        if (replayController.IsPlaybackMode())
        {
            return;
        }

        // Start up the color effects in the replay camera
        DORNEMEX.ReplayCameraEffects.GetGlobal().Startup();

        // Start replay in background-only mode
        replayController.StartPlaybackMode(DORNEMEXReplayController.PlaybackMode.Background);
    }
}
