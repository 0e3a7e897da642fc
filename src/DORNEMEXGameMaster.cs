/*
 * Runs one race session around a physics library: Startup configures and starts physics, creates
 * the cars and wires the record provider's lap and race-over events, and Destroy stops physics and
 * unwires them. Each frame NotifyUpdate pulls a fresh physics packet and deity message and then
 * updates flags, stage status, viewports and the unengaged-player check, so most getters return
 * values from the last update. The class exposes the most recently constructed instance through
 * static accessors. Many camera and focus calls pass straight through to a ViewportManager. When a
 * contest ends, NotifyContestOver consolidates or abandons results; for a finished race,
 * update_race_results then pushes standings, scenario, anger, leaderboard and analytics data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORNEMEX;
using Globals = DORNEMEX.Globals;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.SeasonProgress;
using PhysType;
using Overlay;
using NMGIEngineCore;

/// <summary>
/// Keeps the player car list, the latest physics snapshot and the race-flag state that both the
/// per-frame update and the end-of-contest reporting read.
/// </summary>
public class DORNEMEXGameMaster
{
    public
    DORNEMEXGameMaster ()
    {
        // Each new instance replaces the static one, so the accessors return whichever game master
        // was constructed last until Destroy clears it.
        g_global = this;
    }

    //-------------------
    // Public Methods

    public static DORNEMEXGameMaster TryGlobal ()
    {
        // May return null, either before any instance exists or after Destroy; callers must check.
        return g_global;
    }

    /// <summary>
    /// Asserts that an instance exists, unlike TryGlobal which lets callers handle null themselves.
    /// </summary>
    public static DORNEMEXGameMaster GetGlobal ()
    {
        DORNEMEXDebug.Assert (g_global != null);
        return g_global;
    }

    /// <summary>
    /// Handed through unchanged to the viewport manager when a forced camera is released, to pick
    /// the camera that follows.
    /// </summary>
    public enum UnforceType
    {
        ReturnToPlayerCamera,
        ReturnToPreviousCamera,
        RetainCurrentCamera
    }

    public event Action AbandonModeEvent;
    public event Action CautionSkipped;
    public event Action<int, CamTypeProperties> CameraChangedEvent;
    public event Action<int, int> FocusCarChangedEvent;
    public event Action<RaceFlag> FlagStateChangedEvent;
    public event Action<RaceMode> ContestResultsAreReadyEvent;
    public event Action<RaceMode> RestartNewRaceModeEvent;
    public event Action AboutToRestartNewRaceModeEvent;

    public void Startup (string track_name, GameOptions go, CRecordProvider recordp, string driving_backwards_rule)
    {
        // Empty handlers are added first so these events are never null and can be raised later
        // without a null check.
        CameraChangedEvent += (int vp, CamTypeProperties ct) => {};
        FocusCarChangedEvent += (int vp, int car) => {};
        CautionSkipped += () => {};
        AbandonModeEvent += () => {};
        AboutToRestartNewRaceModeEvent += () => {};
        RestartNewRaceModeEvent += (RaceMode x) => {};
        FlagStateChangedEvent += (RaceFlag x) => {};
        ContestResultsAreReadyEvent += (RaceMode x) => {};

        // The real season and career state objects are used only when the app runs as the game
        // project; other run modes get the fake versions.
        if (DORNEMEX.Globals.AppManager.AppRunModeIsGameProject ())
        {
            m_season_standing_state = new DORNEMEXRealSeasonStandingState ();
            m_career_status_state = new DORNEMEXRealCareerStatusState ();
        }
        else
        {
            m_season_standing_state = new DORNEMEXFakeSeasonStandingState ();
            m_career_status_state = new DORNEMEXFakeCareerStatusState ();
        }

        m_current_flag = RaceFlag.RF_INVALID;

        // Set up player car information
        CarList carlist = CarList.GetGlobal ();
        // The player car array must exist before the viewport manager is built, because
        // GetPlayerCount, IsSpectatorMode and the GetDefaultFocusCar callback all read it.
        m_player_cars = find_player_cars (carlist);

        m_viewport_mgr = new ViewportManager (
            GetPlayerCount (),
            IsSpectatorMode (),
            GetDefaultFocusCar);

        // We have to wait a bit before auto-pausing the race, because we need to
        //   wait for the physics to slowly notice the new slice classes
        m_countdown_to_safe_pause = 1;

        // When a scenario is present it overrides the field type and lap count in the options
        // before they reach PhysicsBegin.
        if (DORNEMEXOptionsHub.GetGlobal().GetScenario ())
        {
            go.field_type = FieldType.FI_SCENARIO;
            go.race_laps = DORNEMEXOptionsHub.GetGlobal().GetScenario ().GetLapCount ();
        }

        StageConfiguration conf = DORNEMEXOptionsHub.GetGlobal ().GetStageConfiguration ();
        // The stage configuration has to be applied before PhysicsBegin; an invalid one only trips
        // the debug assert here.
        DORNEMEXDebug.Assert (conf.IsValid ());
        PhysDLL.StageConfigure (ref conf);
        // Seeded from make_random_seed, which gives 0 when the policy forces a consistent start.
        PhysDLL.PhysicsBegin (go, track_name, driving_backwards_rule, make_random_seed ());
        m_ai_custom_strength = go.ai_custom_strength;
        
        // The scenario is flushed only after PhysicsBegin has consumed the lap count taken from
        // it.
        if (DORNEMEXOptionsHub.GetGlobal().GetScenario())
            DORNEMEXOptionsHub.GetGlobal().GetScenario().FlushCompleteScenario();

        // Cars are created after physics has begun and before PhysicsStart, which puts the session
        // in race-day mode without a pause.
        DORNEMEXCarCreator.CreateCars (carlist);
        PhysDLL.PhysicsStart ();
        PhysDLL.PhysicsUnpause ();
        PhysDLL.PhysicsSetRaceday (true);
        m_unengaged_player_detector = new UnengagedPlayerDetector (this);
        // Every viewport starts forced to the pit-box camera.
        ForceAllCameras (CameraTypeEnum.CAMERA_PITBOX);

        // m_enabled is set only after physics and cars are running, so NotifyUpdate and the
        // disconnect checks do nothing until then.
        m_enabled = true;
        m_record = recordp;
        // The packet is trimmed to the viewport manager's maximum, so the manager must exist
        // before this call.
        m_physics_packet = get_physics_packet (GetMaxViewports ());
        update_viewport_mgr ();
        // The deity message and stage status objects are created before their first update,
        // because update_stage_status reads the previous state from the existing object.
        m_deity_msg = new LDeityMessage ();
        update_deity_message ();
        m_stage_status = new StageStatus ();
        update_stage_status ();

        // These subscriptions are removed in Destroy; without that the record provider would keep
        // calling into a dead game master.
        m_record.NewLapEvent += notify_new_lap;
        m_record.RaceOverEvent += notify_race_over;

        if (DORNEMEX.GameState.GSProxy.GetForceAIDriving ())
        {
            m_force_ai = true;
            PhysDLL.PlayerCarForceAI (m_force_ai);
        }

        DORNEMEX.GameState.IParticipantAngerCoordinator par_anger = DORNEMEX.GameState.GSProxy.gameState.GetParticipantAngerCoordinator ();

        // For every car, AI anger and draft-buddy settings are sent to physics by car index; an
        // angry participant is aimed at the first player car.
        for (int i = 0; i < carlist.Count (); ++i)
        {
            if (par_anger != null && par_anger.IsParticipantStartingThisRaceMad (carlist [i].passport.participant_id))
            {
                PhysDLL.AISetHatingCar (i, m_player_cars [0]);
            }
             
            PhysType.DraftBuddyConfiguration dbc = DORNEMEX.GameState.GSProxy.gameState.GetDraftBuddyConfiguration (carlist [i].passport.persona_id);
            PhysDLL.AIConfigureDraftBuddy (i, dbc.vs_player_active_t, dbc.vs_player_inactive_t);
        }

        m_replay_highlights_controller = new DORNEMEXReplayHighlightsController ();

        // The clean-driver detector is only initialized against a car when there is at least one
        // player; in spectator mode it stays uninitialized.
        m_player0_clean_driver_detector = new CleanDriverDetector ();
        if (GetPlayerCount () > 0)
        {
            m_player0_clean_driver_detector.Init (GetPlayerCar (0));
        }

        VSDrivingAids.ApplyDrivingAids ();

        // Passes the career's practice and qualify goal position to physics, or 0 when there is no
        // career progress.
        set_goal_position (m_career_status_state);
     }

    /// <summary>
    /// Stops and ends physics, disables updates and clears the static instance, so TryGlobal
    /// returns null afterwards.
    /// </summary>
    public void Destroy ()
    {
        PhysDLL.PhysicsStop ();
        PhysDLL.PhysicsEnd ();
        m_enabled = false;
        g_global = null;
        m_record.NewLapEvent -= notify_new_lap;
        m_record.RaceOverEvent -= notify_race_over;
    }

    /// <summary>
    /// Ordered so that the packet and deity message are refreshed first; the flag, stage and
    /// viewport updates that follow read those values.
    /// </summary>
    public void NotifyUpdate ()
    {
        if (! m_enabled)
            return;

        m_physics_packet = get_physics_packet (GetMaxViewports ());
        update_deity_message ();

        m_record.DispatchNotifications ();
        update_flag_status ();
        update_stage_status ();
        update_viewport_mgr ();
        m_unengaged_player_detector.Update ();

        // When a single-step tick is stored and physics has moved past it, pause is toggled once
        // and the stored tick is cleared so it does not fire again.
        if (m_single_step_tick != 0 && m_single_step_tick != m_physics_packet.gameinfo.tick)
        {
            DORNEMEXPauseController.GetGlobal ().TogglePaused ();
            m_single_step_tick = 0;
        }

        // The safe-pause countdown only advances while unpaused; Startup and NotifyNewRaceMode
        // reset it to 1, so one unpaused update is needed before IsSafeToPause returns true.
        if (! DORNEMEXPauseController.GetGlobal ().IsPaused () && m_countdown_to_safe_pause > 0)
        {
            m_countdown_to_safe_pause--;
        }
    }

    public bool HasPhysicsStarted ()
    {
        return m_enabled;
    }

    public LPhysicsPacket GetPhysicsPacket ()
    {
        return m_physics_packet;
    }

    public void NotifyCautionSkipped ()
    {
        CautionSkipped ();
    }

    public StageStatus GetStageStatus ()
    {
        return m_stage_status;
    }

    /// <summary>
    /// A car is a player car when its index appears in m_player_cars.
    /// </summary>
    public bool IsPlayerCar (int car_idx)
    {
        return GetPlayerIndex (car_idx) != -1;
    }

    // Returns player index (0 to MAX_PLAYERS), or -1 if not found
    public int GetPlayerIndex (int car_idx)
    {
        // Linear scan; the array position is the player index, so for player cars [3, 7], car 7
        // gives 1 and car 5 gives -1.
        for (int i = 0; i < m_player_cars.Length; ++ i)
        {
            if (m_player_cars[i] == car_idx)
            {
                return i;
            }
        }

        return -1;
    }

    public RaceFlag GetRaceFlag ()
    {
        return m_current_flag;
    }

    public int GetPlayerCar (int player_idx)
    {
        return m_player_cars[player_idx];
    }

    /// <summary>
    /// A player index at or past the player count falls back to car 0, which keeps spectator views
    /// from indexing past the player array.
    /// </summary>
    public int GetPlayerCarOrAnyCar (int player_idx)
    {
        if (player_idx >= GetPlayerCount ())
        {
            return 0;
        }
        else
        {
            return GetPlayerCar (player_idx);
        }
    }

    public int GetPlayerCount ()
    {
        return m_player_cars.Length;
    }

    public ISeasonStandingState GetSeasonStandingState ()
    {
        return m_season_standing_state;
    }

    public ICareerStatus GetCareerStatus ()
    {
        return  m_career_status_state;
    }

    public bool IsSpectatorMode ()
    {
        // Spectator mode means that no car in the car list is a player car.
        return GetPlayerCount () == 0;
    }

    public DORNEMEXReplayHighlightsController GetReplayHighlightsController ()
    {
        return m_replay_highlights_controller;
    }

    public float GetApproxTimeToGreen ()
    {
        return m_physics_packet.gameinfo.approximate_time_to_green;
    }

    public bool IsSafeToPause ()
    {
        return m_countdown_to_safe_pause == 0;
    }

    public float GetYellowFlagAutoSkipTimeRemaining ()
    {
        // Negative time to the yellow-flag auto-skip is reported as 0.
        return DORNEMEXMath.Max (0.0f, m_physics_packet.gameinfo.time_to_syf);
    }

    /// <summary>
    /// Returns true when any player car should be disconnected; before physics starts it is always
    /// false.
    /// </summary>
    public bool ShouldPlayerBeDisconnectedForDrivingBackwards ()
    {
        if (! HasPhysicsStarted ())
            return false;

        for (int i = 0; i < m_player_cars.Length; ++i)
        {
            if (DORNEMEXPhysXProvider.GetGlobal ().ShouldPlayerDisconnectForDrivingBackwards (m_player_cars[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false until physics starts and in spectator mode, because the detector has no player
    /// to watch.
    /// </summary>
    public bool ShouldPlayerBeDisconnectedForBeingUnengaged ()
    {
        if (! HasPhysicsStarted ())
            return false;

        if (IsSpectatorMode ())
            return false;

        return m_unengaged_player_detector.ShouldPlayerBeDisconnected ();
    }

    public LDeityMessage GetDeityMessage ()
    {
        return m_deity_msg;
    }

    public bool IsContestTimeLimited ()
    {
        // A lap count above 1000 is what marks the contest as time-limited rather than
        // lap-limited.
        return (m_deity_msg.num_laps > 1000);
    }

    public int GetNumLaps ()
    {
        return m_deity_msg.num_laps;
    }

    public float GetTimeRemaining ()
    {
        return m_deity_msg.time_remaining;
    }

    public float GetHardTimeRemaining ()
    {
        return m_deity_msg.hard_time_remaining;
    }

    /// <summary>
    /// Viewports map to player cars first, then to the car with the same index, then to car 0. With
    /// players on cars [3, 7] and 10 racing cars, viewport 1 gives 7, viewport 4 gives 4 and
    /// viewport 12 gives 0.
    /// </summary>
    public int GetDefaultFocusCar (int viewport_idx)
    {
        if (viewport_idx < m_player_cars.Length)
        {
            return m_player_cars[viewport_idx];
        }
        else if (viewport_idx < CarList.GetGlobal ().GetRacingCarCount ())
        {
            return viewport_idx;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// If the record has not consolidated yet, the running contest is closed as abandoned before
    /// the restart.
    /// </summary>
    public void NotifyAboutToRestartRaceMode ()
    {
        AboutToRestartNewRaceModeEvent ();

        if (! m_record.HasConsolidated ())
        {
            NotifyContestOver (true);
        }

        m_single_step_tick = 0;
    }

    /// <summary>
    /// PhysicsPostRace runs first, then qualifying is told whether the stage was abandoned.
    /// Abandoned results are discarded and AbandonModeEvent fires. Otherwise race results are
    /// consolidated in race mode only, every mode signals that consolidation is complete, listeners
    /// get ContestResultsAreReadyEvent, and a race goes on to update_race_results.
    /// </summary>
    public void NotifyContestOver (bool abandoned)
    {
        PhysDLL.PhysicsPostRace ();

        RaceMode rm = PhysDLL.GetRaceMode ();
        if (rm == RaceMode.RM_QUALIFY)
        {
            PhysDLL.QMNotifyQualifyStageIsComplete (abandoned);
        }

        if (abandoned)
        {
            m_record.AbandonResults ();
            AbandonModeEvent ();
        }
        else
        {
            if (rm == RaceMode.RM_RACE)
            {
                m_record.ConsolidateRaceResults ();
            }

            m_record.NotifyConsolidateComplete ();
            ContestResultsAreReadyEvent (rm);
            if (rm == RaceMode.RM_RACE)
            {
                update_race_results ();
            }
        }
    }

    /// <summary>
    /// Key events are routed to viewport 0, with viewport 0's default focus car.
    /// </summary>
    public void NotifyKeyEvent ()
    {
        m_viewport_mgr.NotifyKeyEvent (0, GetDefaultFocusCar (0));
    }

    /// <summary>
    /// Restarts the safe-pause countdown, tells the stage result handler about the new mode when
    /// there is one, and resets the player-0 clean-driver rating.
    /// </summary>
    public void NotifyNewRaceMode (RaceMode rm_option)
    {
        RestartNewRaceModeEvent (rm_option);
        m_countdown_to_safe_pause = 1;

        IStageResultHandler strh = DORNEMEX.GameState.GSProxy.gameState.GetStageResultHandler ();
        if (strh != null)
        {
            strh.NotifyRestartNewRaceMode (rm_option);
        }

        m_player0_clean_driver_detector.Reset ();
    }

    /// <summary>
    /// Stores the value for post-race analytics and reloads the AI at custom strength.
    /// </summary>
    public void ReloadAiSkill (int skill)
    {
        m_ai_custom_strength = skill;
        PhysDLL.PhysTaskReloadAISkill (AIStrength.AI_CUSTOM, skill);
    }

    public bool IsFocusCar (int car_idx)
    {
        return m_viewport_mgr.IsFocusCar (car_idx);
    }

    public int GetFocusCar (int viewport)
    {
        return m_viewport_mgr.GetFocusCar (viewport);
    }

    public void AdvanceFocusCar (int viewport, int delta)
    {
        m_viewport_mgr.AdvanceFocusCar (viewport, delta);
    }

    public CamTypeProperties GetCameraProperties (int viewport)
    {
        return m_viewport_mgr.GetCameraProperties (viewport);
    }

    public int GetMaxViewports ()
    {
        return m_viewport_mgr.GetMaxViewports ();
    }

    public LCarStats GetFocusCarStats (int viewport)
    {
        return m_viewport_mgr.GetFocusCarStats (viewport);
    }

    public bool CanCycleView ()
    {
        return m_viewport_mgr.CanCycleView ();
    }

    /// <summary>
    /// Cycling a view advances that viewport's camera type by one step.
    /// </summary>
    public void NotifyCycleView (int viewport)
    {
        AdvanceCameraType (viewport, +1);
    }

    public void AdvanceCameraType (int viewport, int delta)
    {
        m_viewport_mgr.AdvanceCameraType (viewport, delta);
    }

    public void SetFocusCar (int viewport, int car_idx)
    {
        m_viewport_mgr.SetFocusCar (viewport, car_idx);
    }

    public void UnforceCamera (int viewport, UnforceType t)
    {
        m_viewport_mgr.UnforceCamera (viewport, t);
    }

    public void ForceCamera (int viewport, CameraTypeEnum c)
    {
        m_viewport_mgr.ForceCamera (viewport, c);
    }

    public void UnforceAllCameras (UnforceType t)
    {
        m_viewport_mgr.UnforceAllCameras (t);
    }

    public void ForceAllCameras (CameraTypeEnum c)
    {
        m_viewport_mgr.ForceAllCameras (c);
    }

    public int GetCurrentViewportCount ()
    {
        return m_viewport_mgr.GetCurrentViewportCount ();
    }

    //-------------------
    // Private Methods

    private static int[] find_player_cars (CarList cl)
    {
        // Car indices are collected in car-list order, so player 0 is the lowest-indexed player
        // car.
        List<int> pcars = new List<int> ();
        for (int i = 0; i < cl.Count (); i++)
        {
            if (cl [i].IsPlayerCar ())
            {
                pcars.Add (i);
            }
        }

        return pcars.ToArray ();
    }

    private static LPhysicsPacket get_physics_packet (int num_viewports)
    {
        LPhysicsPacket retval = new LPhysicsPacket ();
        // Physics fills the packet; a viewport array longer than requested is resized down to
        // num_viewports.
        PhysDLL.LMPhysicsGetPacket (retval, num_viewports);
        if (num_viewports < retval.viewport.Length)
        {
            Array.Resize (ref retval.viewport, num_viewports);
        }

        return retval;
    }

    private void update_deity_message ()
    {
        PhysDLL.DeityGetMessage (m_deity_msg);
    }

    private void update_stage_status ()
    {
        // The old state is kept so that stage completion is reported only when the state changes
        // into StageYellow, not on every update while it stays yellow.
        StageState old_state = m_stage_status.state;
        PhysDLL.StageGetStatus (m_stage_status);

        if (old_state != m_stage_status.state &&
            m_stage_status.state == StageState.StageYellow)
        {
            IStageResultHandler strh = DORNEMEX.GameState.GSProxy.gameState.GetStageResultHandler ();
            if (strh != null)
            {
                // Record the current order of the players and tell the result event
                // handler about this order.

                CarList global_cl = CarList.GetGlobal ();

                LPlaceList place_list;
                PhysDLL.LMPhysicsGetPlaceList (out place_list);

                // Builds one entry per place from the physics place list, pairing each car index
                // with its participant id, and sends the array to the stage result handler.
                StageCarID [] res = new StageCarID [place_list.cnt];
                for (int place = 0; place < place_list.cnt; ++place)
                {
                    int carnum = place_list.car_by_place [place];

                    res [place].car = carnum;
                    res [place].participant_id = global_cl [carnum].passport.participant_id;
                }

                strh.NotifyStageComplete (res);
            }
        }
    }

    /// <summary>
    /// The first real flag after Startup replaces RF_INVALID without raising FlagStateChangedEvent;
    /// later changes, such as green to yellow, raise it once per change.
    /// </summary>
    private void update_flag_status ()
    {
        RaceFlag rflag = m_deity_msg.race_flag;
        if (m_current_flag == rflag)
        {
            return;
        }

        bool should_notify = (m_current_flag != RaceFlag.RF_INVALID);

        m_current_flag = rflag;

        if (should_notify)
        {
            FlagStateChangedEvent (m_current_flag);
        }
    }

    /// <summary>
    /// A forced consistent start uses seed 0.
    /// </summary>
    private static int make_random_seed ()
    {
        if (DORNEMEX.Policy.ForceConsistentStart ())
        {
            return 0;
        }
        System.Random rnd = new System.Random ();
        // Two values from 0 to 65534 fill the low and high 16 bits; a high part at or above 0x8000
        // makes the seed negative.
        return rnd.Next (0xFFFF) | (rnd.Next (0xFFFF) << 16);
    }

    /// <summary>
    /// Only standard scenario packs count toward challenge completion and awards.
    /// </summary>
    private void check_for_challenge_awards ()
    {
        IScenarioManager sm = GSProxy.gameState.GetScenarioManager ();
        IScenarioPack pack = sm.GetCurrentPack ();

        if (pack.scenarioSet != ScenarioSet.Standard)
        {
            return;
        }

        // How many of these did the player win?
        int nwon = 0;
        int nscen = pack.GetNumberOfScenarios ();
        for (int ch_no = 0; ch_no < nscen; ch_no ++)
        {
            if (sm.IsScenarioCompleted (pack.id, ch_no))
            {
                nwon ++;
            }
        }

        // The completion fraction is stored before any award check, so it is recorded even when
        // nothing was won.
        GSProxy.playerState.SetChallengeCompletion ((float) nwon / (float) nscen);

        if (nwon <= 0)
        {
            // No challenge awards
            return;
        }

        DORNEMEX.AwardManager.NotifyAwardCompleted (DORNEMEX.AwardType.COMPLETE_FIRST_CHALLENGE);

        // Integer division sets the half threshold, so with 5 scenarios, 2 wins earn the half
        // award.
        if (nwon >= nscen / 2)
        {
            DORNEMEX.AwardManager.NotifyAwardCompleted (DORNEMEX.AwardType.COMPLETE_HALF_CHALLENGES);
        }

        if (nwon == nscen)
        {
            DORNEMEX.AwardManager.NotifyAwardCompleted (DORNEMEX.AwardType.COMPLETE_ALL_CHALLENGES);
        }
    }

    /// <summary>
    /// Only player 0's finish is submitted, and only while a net game model with a live connection
    /// exists; other cars return at the index check.
    /// </summary>
    private void notify_race_over (int car,
                                   int laps_down,
                                   int laps_led,
                                   float racetime,
                                   int current_place)
    {
        DORNEMEX.GameState.INetGameModel netgame_model = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel ();
        if (netgame_model == null)
        {
            return;
        }
        DORNEMEX.GameState.INetGameConnection connection = netgame_model.Connection ();
        if (connection == null)
        {
            return;
        }
        int idx = GetPlayerIndex (car);
        if (idx != 0)
        {
            return;
        }

        connection.SubmitRaceTime (racetime, laps_down, current_place);
    }

    /// <summary>
    /// Ignores cars that are not players and lap 0, then updates the per-player fastest lap for
    /// this league and track.
    /// </summary>
    private void notify_new_lap (int car, int lap, float time, int pos)
    {
        int idx = GetPlayerIndex (car);
        if (idx < 0)
        {
            return;
        }

        if (lap == 0)
        {
            return;
        }

        DORNEMEX.GameState.TrackRecord tr = DORNEMEX.GameState.GSProxy.playerState.GetTrackRecord( DORNEMEXOptionsHub.GetGlobal().GetLeague(),
                                                                                         DORNEMEXOptionsHub.GetGlobal ().GetEventInfo ().track.id,
                                                                                         idx);

        // A stored fastest lap of about zero counts as unset, so the first completed lap always
        // fills it.
        if (UnityEngine.Mathf.Approximately (tr.fastest_lap, 0) || tr.fastest_lap > time)
        {
            tr.fastest_lap = time;
        }

        // Player 0's clean-driver rating is read and reset each lap, so every submitted rating
        // covers only the laps since the last reset.
        if (idx == 0)
        {
            int clean_driver_rating = m_player0_clean_driver_detector.GetRating ();
            m_player0_clean_driver_detector.Reset ();

            DORNEMEX.GameState.INetGameModel net_game_model = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel ();
            if (net_game_model != null)
            {
                DORNEMEX.GameState.INetGameConnection connection = net_game_model.Connection ();
                if (connection != null)
                {
                    connection.SubmitLapTime (time, clean_driver_rating);
                }
            }
        }
    }

    private bool should_submit_leaderboards ()
    {
        return true;
    }

    /// <summary>
    /// Runs once for a finished race and reports for player 0 only; in spectator mode it does
    /// nothing.
    /// </summary>
    private void update_race_results ()
    {
        if (IsSpectatorMode ())
        {
            return;
        }

        //
        // Update the player's whatever (if they won or not).
        //
        int pcar = GetPlayerCar (0);

        DORNEMEXOptionsHub options_hub = DORNEMEXOptionsHub.GetGlobal ();
        CarList cl = CarList.GetGlobal ();
        CRecordProvider rp = DORNEMEXProviderManager.GetGlobal ().GetRecordProvider ();

        DORNEMEXTrackRatingController track_rating = options_hub.GetTrackRatingController ();

        int pcar_place = rp.GetPlaceByCar (pcar);
        // Places are zero-based, so place 0 is a win; the analytics below add 1 for the finish
        // position.
        bool pcar_won = (pcar_place == 0);

        track_rating.UpdateRatings (rp.GetBestLapTimeByCar (pcar), pcar_won);

        DORNEMEX.Game.RaceResultsHandler rrh = options_hub.GetRaceResultsHandler ();

        DORNEMEX.Game.PlayerRaceResult.PRInput pri = new DORNEMEX.Game.PlayerRaceResult.PRInput ();
        pri.car = pcar;
        pri.track_rating = track_rating.GetReturnRating ();
        pri.track_length = options_hub.GetEventInfo ().track.trackLength;

        rrh.NotifyRaceFinished (new DORNEMEX.Game.RaceCarPassportListSupplier (cl), rp, pri, rp.GetDamageReportByPlayer (0));


        //
        // Update the season standings.
        //
        if (m_season_standing_state.HasSeasonProgress ())
        {
            IStageResultHandler strh = DORNEMEX.GameState.GSProxy.gameState.GetStageResultHandler ();

            List<DORNEMEX.GameState.ISPParticipantRaceResults> per_car_results = new List<DORNEMEX.GameState.ISPParticipantRaceResults> ();
            // Standings entries are built in finishing order. Laps completed is the lap count
            // minus laps down, so 200 laps with 3 down gives 197.
            for (int place = 0; place < cl.GetRacingCarCount (); ++ place)
            {
                int carnum = rp.GetCarByPlace (place);

                PhysType.DetailedQualifyResult qualify_res;
                PhysDLL.QMGetQualifyResult (out qualify_res, carnum);

                per_car_results.Add (new DORNEMEX.GameState.SeasonProgress.SPParticipantRaceResults   (cl [carnum].passport.participant_id,
                                                                                                 cl [carnum].passport.persona_id,
                                                                                                 strh.FindTotalAccruedStagePoints (cl [carnum].passport.participant_id),
                                                                                                 strh.FindTotalStageWins (cl [carnum].passport.participant_id),
                                                                                                 rp.GetLapsLedByCar (carnum),
                                                                                                 m_deity_msg.num_laps - rp.GetLapsDownByCar (carnum),
                                                                                                 rp.GetPlaceByCar (carnum),
                                                                                                 qualify_res.place,
                                                                                                 rp.GetBestLapTimeByCar (carnum),
                                                                                                 track_rating.GetRecentSpeedRating ()));
            }
            DORNEMEX.GameState.GSProxy.gameState.GetStandingsResultsHandler().SubmitRaceResults (per_car_results.ToArray());

        }

        //
        // Update the scenario completion, if applicable.
        //
        DORNEMEXScenario scenario = options_hub.GetScenario ();
        // NotifyCompletedScenario fires only the first time a scenario is completed. The completed
        // mark and the challenge-award check run on every passing result.
        if (Globals.AppManager.AppRunModeIsGameProject () && scenario != null && scenario.CheckResult ())
        {
            IScenarioManager sm = GSProxy.gameState.GetScenarioManager ();
            bool isAlreadyComplete = sm.IsCurrentScenarioComplete();
            if (!isAlreadyComplete)
            {
                rrh.NotifyCompletedScenario ();
            }
            sm.SetCurrentScenarioCompleted ();
            check_for_challenge_awards ();
        }

        // Every car's angry-incident state is passed to the anger coordinator by participant id.
        IParticipantAngerCoordinator par_anger = DORNEMEX.GameState.GSProxy.gameState.GetParticipantAngerCoordinator ();
        if (par_anger != null)
        {
            for (int ci = 0; ci < cl.Count (); ++ ci)
            {
                AIIncidentType ait = PhysDLL.AIIsAngryIncidentTriggered (ci);
                par_anger.NotifyIncidentOccurred (cl [ci].passport.participant_id, ait);
            }
        }
        DORNEMEX.GameState.INetGameModel net_game_model = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel ();
        if (net_game_model != null && net_game_model.Connection () != null && should_submit_leaderboards ())
        {
            LeagueType league = options_hub.GetLeague ();
            TrackId track_id = options_hub.GetEventInfo ().track.id;
            LeaderboardHelper.DrivingAidsMode driving_aids_mode = VSDrivingAids.AreDrivingAidsExpert (GSProxy.playerState.GetSettingsData ()) ? LeaderboardHelper.DrivingAidsMode.Forbidden : LeaderboardHelper.DrivingAidsMode.Permitted;

            // A best-lap value above this threshold is sent to the leaderboard as -1.
            float time = rp.GetBestLapTimeByCar (pcar);
            if (time > 1.7014117e+38f)
            {
                time = -1;
            }
            int place = rp.GetPlaceByCar (pcar);
            // The top-speed flag is set only when the player won.
            bool has_top_speed = (place == 0);

            net_game_model.SubmitLeaderboardData (track_id, league, driving_aids_mode, time, has_top_speed);
        }

        if (Globals.AppManager.AppRunModeIsGameProject ())
        {
            IGameState game_state = GSProxy.gameState;

            WebAPI.PostRaceAnalyticsData data = new WebAPI.PostRaceAnalyticsData ();

            DORNEMEX.GameState.Settings.PerPlayerSettings per_player = GSProxy.playerState.GetPerPlayerSettingsData (0);
            // The user id sent to analytics is the hash of player 0's name, not the name itself.
            data.user_id = GSProxy.GetPlayerName (0).GetHashCode ();
            data.platform = DORNEMEX.PlatformProxy.platformFeatures.GetPlatformType ().platform.ToString ();
            data.gamestate_name = game_state.GetAnalyticsName ();
            data.league = options_hub.GetLeague ().ToString ();
            if (options_hub.GetScenario () != null)
            {
                data.event_name = options_hub.GetScenario ().m_display.friendlyName;
            }
            else
            {
                data.event_name = options_hub.GetEventInfo ().eventName;
            }
            data.track_name = options_hub.GetEventInfo ().track.trackName;
            GarageSetupManager.EditorInfo editorInfo = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager().GetCurrentSetupInfo (0);
            data.setup_name = editorInfo.name;
            data.auto_trans = per_player.automaticTransmission;
            data.car_appearance_id = cl [pcar].passport.appearance_id.ToString ();
            data.jingle = DORNEMEX.AudioSystem.DORNEMEXAudio.jinglePlayer.GetSelectedPlayerJingle ();
            data.camera_type = m_viewport_mgr.GetUserPreferredCameraType (0).ToString ();

            DORNEMEX.GameState.TrackSettings.Data track_settings_data = game_state.GetTrackSettingsData ();
            // Race settings come from the local track settings when present, otherwise from the
            // cached online lobby; if neither exists, no settings are sent.
            if (track_settings_data != null)
            {
                data.settings = new WebAPI.PostRaceAnalyticsData.Settings ();
                data.settings.race_length = track_settings_data.raceLength.ToString ();
                data.settings.ai_factor = track_settings_data.aiFactor.ToString ();
                data.settings.custom_ai = track_settings_data.custom_ai;
                data.settings.wear = track_settings_data.wearFactor.ToString ();
                data.settings.flags = track_settings_data.flag.ToString ();
                data.settings.stages = track_settings_data.enableStages.ToString ();
                data.settings.career_difficulty = track_settings_data.careerDifficulty.ToString ();
                data.settings.damage = track_settings_data.damage.ToString ();
            }
            else
            {
                DORNEMEX.GameState.INetLobby netlobby = (net_game_model != null) ? net_game_model.GetCachedGameInfo () : null;
                if (netlobby != null)
                {
                    data.settings = new WebAPI.PostRaceAnalyticsData.Settings ();
                    data.settings.race_length = netlobby.raceLength.ToString ();
                    data.settings.wear = netlobby.wearFactor.ToString ();
                    data.settings.draft_influence = netlobby.draftInfluence.ToString ();
                    data.settings.flags = netlobby.flagSetting.ToString ();
                    data.settings.stages = netlobby.stageCfg.IsEnabled () ? "ENABLED" : "DISABLED";
                    data.settings.damage = netlobby.damageMode.ToString ();
                }
            }

            data.ai_strength = m_ai_custom_strength;

            PhysType.DetailedQualifyResult player_qualify_result;
            PhysDLL.QMGetQualifyResult (out player_qualify_result, pcar);
            data.start_pos = player_qualify_result.place;
            // An invalid qualifying result is reported as a qualify time of -1.
            data.qualify_time = player_qualify_result.is_valid ? player_qualify_result.lap_time : -1.0f;
            data.finish_pos = pcar_place + 1;
            data.fastest_lap = rp.GetBestLapTimeByCar (pcar);
            data.total_races = GSProxy.playerState.GetPlayerTotalRacesAcrossLeagues (0);

            IPlatformEntitlements entitlements = PlatformProxy.platformUserFeatures.GetEntitlements ();
            if (entitlements != null)
            {
                data.trial = (entitlements.GetTitleLicenseType () == EntitlementLicenseType.TRIAL);
            }

            DORNEMEX.Input.IPlayerControls controls = InputSys.Global().GetPlayerControls (0);
            if (controls != null)
            {
                data.steering_wheel = controls.HasWheel ();
                DORNEMEX.Input.IMGIInputDevice device = controls.GetPrimaryDevice ();
                if (device != null)
                {
                    data.controller_name = device.GetName ();
                }
            }

            NewsfeedManager.Instance.SubmitPostRaceAnalytics (data);
        }
    }

    /// <summary>
    /// The lambdas raise the events as they are when the viewport manager calls back, passing
    /// camera and focus changes to current subscribers.
    /// </summary>
    private void update_viewport_mgr ()
    {
        m_viewport_mgr.Update (m_physics_packet,
                               (int vp, CamTypeProperties ct) => { CameraChangedEvent (vp, ct); },
                               (int vp, int focus_car) => { FocusCarChangedEvent (vp, focus_car); });
    }

    /// <summary>
    /// Static, so it depends only on the career status it is given.
    /// </summary>
    private static void set_goal_position (ICareerStatus career_status)
    {
        //
        // Set the current career goal position.
        //
        int goal_pos;
        if (career_status.HasCareerProgress ())
        {
            goal_pos = career_status.GetPracticeQualifyGoalPos ();
        }
        else
        {
            goal_pos = 0;
        }
        PhysDLL.QMSetGoalPlace (goal_pos);
    }

    //-------------------
    // Private members

    private static DORNEMEXGameMaster g_global;
    /// <summary>
    /// Car-list indices of the player cars; the array position is the player index, and an empty
    /// array means spectator mode.
    /// </summary>
    private int[] m_player_cars;
    private bool m_enabled;
    private int m_ai_custom_strength;
    private CRecordProvider m_record;
    private LPhysicsPacket m_physics_packet;
    private LDeityMessage m_deity_msg;
    private StageStatus m_stage_status;
    private bool m_force_ai;
    /// <summary>
    /// RF_INVALID means no flag has been read yet, which suppresses the first change notification.
    /// </summary>
    private RaceFlag m_current_flag;
    private ISeasonStandingState  m_season_standing_state;
    private ICareerStatus m_career_status_state;
    /// <summary>
    /// Counts unpaused updates left before pausing is allowed; 0 means it is safe.
    /// </summary>
    private int m_countdown_to_safe_pause;
    /// <summary>
    /// Physics tick at which a single step was requested; 0 means no step is pending.
    /// </summary>
    private int m_single_step_tick;
    private UnengagedPlayerDetector m_unengaged_player_detector;
    private DORNEMEXReplayHighlightsController m_replay_highlights_controller;
    private CleanDriverDetector m_player0_clean_driver_detector;
    private ViewportManager m_viewport_mgr;
}
