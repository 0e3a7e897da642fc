using UnityEngine;
using System;
using DORNEMEX;
using DORNEMEX.CarManager;
using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.TrackSupport;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;
using System.Collections;
using System.Collections.Generic;
using Overlay;

/// <summary>
/// Receives UpdateRecording and UpdatePlayback once registered with the replay controller in
/// do_late_start, and NotifyCollision from each racing car's collision notifier it subscribed to
/// there.
/// </summary>
public class DORNEMEXReplayHighlightsController : IReplayableElement, ICarCollisionListener {
    /// <summary>
    /// One tick is one frame, so dividing a tick count by this gives seconds and multiplying
    /// seconds by it gives ticks.
    /// </summary>
    const int FRAMES_PER_SEC = 60;
    /// <summary>
    /// Evaluates to 60 * 15 / 2 = 450 ticks, or 7.5 seconds. This is the gap between recording
    /// wakes and also the length of one clip unit.
    /// </summary>
    const int SLEEP_INTERVAL = (FRAMES_PER_SEC * 15) / 2;
    const int PLAYER_1_VIEWPORT = 0;

    const int MIN_TICK = 1;

    const int AI_CHASE_WEIGHT_DIVISOR = 40;

    /// <summary>
    /// The clip window of 450 ticks is one unit, so a 1-unit clip covers 450 ticks before its event
    /// and a 2-unit clip covers 900.
    /// </summary>
    const int CLIP_WINDOW = SLEEP_INTERVAL;
    /// <summary>
    /// CRASH_WINDOW_START is 120 ticks and CRASH_WINDOW_END is 450 + 120 = 570 ticks.
    /// should_wait_for_next_awake uses both to decide whether an incident is recent enough to be
    /// held until the next wake.
    /// </summary>
    const int CRASH_WINDOW_START = FRAMES_PER_SEC * 2;
    const int CRASH_WINDOW_END = SLEEP_INTERVAL + CRASH_WINDOW_START;

    const int FIRST_PLACE = 1;

    const int INTEREST_SCORE_INVOLVED_CAR_DIVISOR = 2;
    const int INTEREST_SCORE_PLAYOFFS = 20;
    const int INTEREST_SCORE_PLAYER = 30;
    /// <summary>
    /// The score an event needs before it is kept. Position and participant terms must add up to at
    /// least 26 unless a start, finish, incident, yellow or stage-win bonus applies.
    /// </summary>
    const int INTEREST_SCORE_INTERESTING_THRESHOLD = 26;
    const int INTEREST_SCORE_START_FINISH = 1000;
    const int INTEREST_SCORE_INCIDENT = 100;
    const int INTEREST_SCORE_YELLOW = 50;
    const int INTEREST_SCORE_STAGE_WINNER = 500;

    const int INTEREST_POSITION_DELTA_FACTOR = 2;
    const int INTEREST_POSITION_HIGH = 20;
    const int INTEREST_POSITION_MED = 10;
    const int INTEREST_POSITION_LOW = 1;
    const int INTEREST_POSITION_MED_CUTOFF = 5;

    /// <summary>
    /// Each limit is counted in clip units, not in clips. Incident and yellow clips take two units
    /// and every other clip takes one.
    /// </summary>
    const int SHORT_REPLAY_CLIP_LIMIT = 8;
    const int MEDIUM_REPLAY_CLIP_LIMIT = 16;
    const int LONG_REPLAY_CLIP_LIMIT = 32;

    /// <summary>
    /// Each value caps how many two-unit (incident or yellow) clips the short, medium or long list
    /// may hold.
    /// </summary>
    const int S_LONG_CLIP_LIMIT = 2;
    const int M_LONG_CLIP_LIMIT = 5;
    const int L_LONG_CLIP_LIMIT = 10;

    /// <summary>
    /// Compared with the collision impulse divided by the number of contact points, so one hard
    /// contact counts the same as several lighter ones with the same total per point.
    /// </summary>
    const int MIN_IMPACT_MAGNITUDE = 1650;

    /// <summary>
    /// Playback leaves each clip this many ticks before its endTick, which leaves room for the fade
    /// or overlay transition.
    /// </summary>
    const int FADE_FRAME_LENGTH = 20;

    /// <summary>
    /// Used as the starting capacity of m_recent_incidents. NotifyCollision drops new collisions
    /// once Count reaches Capacity, so the list never grows past 128.
    /// </summary>
    const int MAX_RECENT_INCIDENTS = 128;
    /// <summary>
    /// An event is dropped when fewer than 60% of its involved drivers were eligible (not pitting)
    /// in all three snapshots.
    /// </summary>
    const float ELIGIBLE_THRESH = 0.6f;

    /// <summary>
    /// Holds the last tick received from recording or playback. shuttle_to_tick treats it as the
    /// starting point and NotifyCollision stamps it on incidents.
    /// </summary>
    int m_current_tick = -1;
    /// <summary>
    /// A value of -1 means no clip has been shown yet. update_highlight_tick then fades in and
    /// jumps to clip 0.
    /// </summary>
    int m_current_clip_idx = -1;

    /// <summary>
    /// Starts at -1 so the first race-mode wake raises it to 0. That wake only fills the snapshot
    /// buffers and compares nothing.
    /// </summary>
    int m_awake_count = -1;

    /// <summary>
    /// These three arrays are rotated after each wake. buffer_2 holds the snapshot from two wakes
    /// back, buffer_1 the previous one, and current is filled during the wake in progress.
    /// </summary>
    CarPacket[] m_car_data_buffer_2;
    CarPacket[] m_car_data_buffer_1;
    CarPacket[] m_car_data_current;

    /// <summary>
    /// Collects scored events across the whole recording. It is consumed and cleared when the clip
    /// lists are built for playback.
    /// </summary>
    List<EventPacket> m_highlight_events;
    /// <summary>
    /// Points at whichever of the three clip lists matches m_mode, or is null when the mode is
    /// RHM_NONE.
    /// </summary>
    List<ReplayClip> m_replay_clips;
    List<ReplayClip> m_short_replay;
    List<ReplayClip> m_medium_replay;
    List<ReplayClip> m_long_replay;
    List<IncidentPacket> m_recent_incidents;
    List<FlagPacket> m_flags;

    /// <summary>
    /// Base interest for each car index: a skill term plus a playoff term. It is added to every
    /// score that car earns and used to weigh the drivers it passes.
    /// </summary>
    int[] m_participant_interest_values;

    VSReplayFader m_replay_fader;
    VSReplay m_replay_highlights_overlays;

    /// <summary>
    /// Set while a skip or mode-cycle coroutine runs so that SkipToClip and CycleHighlightMode do
    /// not start a second one.
    /// </summary>
    bool m_is_skipping;

    ReplayHighlightsMode m_mode;
    /// <summary>
    /// Set by NotifyStageComplete and cleared at the end of the next wake, so each stage win is
    /// scored at most once.
    /// </summary>
    StagePacket m_recent_stage_packet;

    /// <summary>
    /// When true, recording, flag and collision callbacks are ignored. It is set when the subsystem
    /// is disabled or the replay controller keeps existing data.
    /// </summary>
    bool m_is_readonly;

    /// <summary>
    /// This is a class, so a wasYellow change made through m_recent_incidents also reaches any
    /// EventPacket holding the same instance.
    /// </summary>
    private class IncidentPacket
    {
        public int tick;
        public int focusCar;
        public List<int> carsInvolved;
        public bool wasYellow;
    }

    private class StagePacket
    {
        public int stageWinnerCarIdx;
        public int stage;
        public int tick;
    }

    /// <summary>
    /// This is a value type, so reading an element from a buffer yields a copy. Edits must be
    /// written back to the array, as reset_car_packets does.
    /// </summary>
    private struct CarPacket {
        public int lap;
        public int place;
        public bool isEventEligible;
    }

    private struct DriverPacket {
        public int car_idx;
        public IPersona persona;
    }

    private enum HighlightEventType
    {
        HET_START,
        HET_FINISH,
        HET_POS_CHANGE,
        HET_INCIDENT,
        HET_YELLOW,
        HET_YELLOW_START,
        HET_YELLOW_STAGE,
        HET_PIT
    }

    /// <summary>
    /// A struct, so changes to an element of a list are lost unless the modified copy is stored
    /// back into the list. Its driversInvolved list is still shared by reference.
    /// </summary>
    private struct EventPacket {
        public HighlightEventType type;
        public int tick;
        public DriverPacket focusDriver;
        public int lap;
        public int focusInitPlace;
        public int focusEndPlace;
        public int involvedInitPlace;
        public int involvedEndPlace;
        public int interestScore;
        public int stage;
        public List<DriverPacket> driversInvolved;
        public IncidentPacket incidentPacket;
    }

    private struct FlagPacket {
        public PhysType.RaceFlag flag;
        public int tick;
    }

    private struct InterestParams
    {
        public int carIdx;
        public int placeDelta;
        public int place;
        public bool wasStartOrFinish;
        public bool wasIncident;
        public bool wasYellow;
        public bool wonStage;
    }

    /// <summary>
    /// Covers the playback range from startTick up to endTick. endTick is the event's tick, so each
    /// clip plays up to its moment.
    /// </summary>
    private struct ReplayClip
    {
        public int startTick;
        public int endTick;
        public EventPacket eventPacket;
    }

	/// <summary>
	/// LENGTH is the number of modes. get_next_replay_highlight_mode takes its result modulo LENGTH
	/// so the mode cycle wraps.
	/// </summary>
	private enum ReplayHighlightsMode
    {
        RHM_NONE,
        RHM_SHORT,
        RHM_MEDIUM,
        RHM_LONG,
        LENGTH,
    }

    public DORNEMEXReplayHighlightsController()
    {
        m_highlight_events = new List<EventPacket>();
        m_short_replay = new List<ReplayClip>(SHORT_REPLAY_CLIP_LIMIT);
        m_medium_replay = new List<ReplayClip>(MEDIUM_REPLAY_CLIP_LIMIT);
        m_long_replay = new List<ReplayClip>(LONG_REPLAY_CLIP_LIMIT);
        m_recent_incidents = new List<IncidentPacket>(MAX_RECENT_INCIDENTS);
        m_flags = new List<FlagPacket>();
		
        // The three snapshot arrays are sized for the most racing cars the current league allows,
        // so any racing car index from the physics provider fits.
        int max_cars = 
            DORNEMEXOptionsHub.GetMaxRacingCars(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);
		
        m_car_data_current = new CarPacket[max_cars];
        m_car_data_buffer_1 = new CarPacket[max_cars];
        m_car_data_buffer_2 = new CarPacket[max_cars];
        // Interest values are computed once, here, from the car list as it stands when this object
        // is built.
        init_participant_interest_values();
        // Registration with the replay controller, the flag event and the collision notifiers is
        // deferred until the late-start message, when cars and physics bodies exist.
        DORNEMEXRaceMessageRelayer.Instance.e_OnLateStart += do_late_start;
    }

    private void reset()
    {
        m_highlight_events.Clear();
        m_short_replay.Clear();
        m_medium_replay.Clear();
        m_long_replay.Clear();
        m_flags.Clear();
        m_recent_incidents.Clear();
        // Returning to -1 makes the first wake of the next recording a baseline-only pass again.
        m_awake_count = -1;
    }

    private static bool is_subsystem_enabled()
    {
        // Any non-null network game model counts as multiplayer, and highlights are then turned
        // off whether or not this is a spectator.
        bool is_multiplayer = (GSProxy.gameState.GetNetGameModel() != null);

        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();

        if (gm.IsSpectatorMode() && is_multiplayer)
        {
            return false;
        }

        if (is_multiplayer)
        {
            return false;
        }

        if (!AppManager.AppRunModeIsGameProject())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// When the subsystem is disabled, this only fixes the mode to RHM_NONE and read-only, so no
    /// recording or playback callbacks are ever hooked up.
    /// </summary>
    private void do_late_start()
    {
        if (!is_subsystem_enabled())
        {
            m_mode = ReplayHighlightsMode.RHM_NONE;
            m_is_readonly = true;
            return;
        }

        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        DORNEMEXReplayController rc = DORNEMEXReplayController.GetGlobal();
        rc.StatusListener += notify_replay_status;
        rc.Register(this);
        gm.FlagStateChangedEvent += notify_flag_state_changed;
        // Marketing builds start in full replay (RHM_NONE). Every other build starts with the
        // medium highlight list.
        m_mode = Policy.IsMarketingBuild() ? 
            ReplayHighlightsMode.RHM_NONE : ReplayHighlightsMode.RHM_MEDIUM;

        CarList cl = CarList.GetGlobal();

        // Subscribes to the collision notifier on each racing car's rigidbody. Cars whose body has
        // no notifier produce no incidents.
        for (int i = 0; i < cl.GetRacingCarCount(); i++)
        {
            Rigidbody rb = DORNEMEXPhysXProvider.GetGlobal().GetRigidBody(i);
            CarCollisionNotifier ccn = rb.GetComponent<CarCollisionNotifier>();
            if (ccn != null)
            {
                ccn.AddListener(this);
            }
        }
    }

    private void notify_replay_status(DORNEMEXReplayController.Mode mode)
    {
        switch (mode)
        {
            // A new recording clears every collected event, flag and incident and lets the
            // callbacks write again.
            case DORNEMEXReplayController.Mode.StartNewRecording:
            {
                reset();
                m_is_readonly = false;
            } break;
            case DORNEMEXReplayController.Mode.RetainExistingData:
            {
                m_is_readonly = true;
            } break;
            case DORNEMEXReplayController.Mode.Playback:
            {
                // Sorting by descending interest lets create_replay pick the highest-scoring
                // events first. The comparator subtracts scores, so larger scores come first.
                m_highlight_events.Sort((EventPacket a, EventPacket b) => { return b.interestScore - a.interestScore;});
                create_replay(m_short_replay, SHORT_REPLAY_CLIP_LIMIT, S_LONG_CLIP_LIMIT);
                create_replay(m_medium_replay, MEDIUM_REPLAY_CLIP_LIMIT, M_LONG_CLIP_LIMIT);
                create_replay(m_long_replay, LONG_REPLAY_CLIP_LIMIT, L_LONG_CLIP_LIMIT);
                // update_replay_clips sets the index to 0, but it is then forced to -1. The first
                // playback tick therefore takes the fade path into clip 0 instead of counting down
                // a clip.
                update_replay_clips();
                m_current_clip_idx = -1;
                m_highlight_events.Clear();
            } break;
        }
    }

    /// <summary>
    /// Every flag change is stored with its tick. UpdateRecording later checks whether the newest
    /// flag is a recent green.
    /// </summary>
    private void notify_flag_state_changed(PhysType.RaceFlag rf)
    {
        if (m_is_readonly)
        {
            return;
        }

        FlagPacket fp = new FlagPacket();
        fp.flag = rf;
        fp.tick = m_current_tick;
        m_flags.Add(fp);

        switch(rf)
        {
            case PhysType.RaceFlag.RF_YELLOW_MAYHEM:
            {
                // Incidents still waiting for a wake are marked yellow so their later events score
                // the yellow bonus.
                for(int i = 0; i < m_recent_incidents.Count; i++)
                {
                    m_recent_incidents[i].wasYellow = true;
                }

                // The window is FRAMES_PER_SEC * 30 = 1800 ticks. A yellow at tick 9000 upgrades
                // incident events from tick 7200 onward.
                int start_tick = m_current_tick - FRAMES_PER_SEC * 30;
                // Walks from the newest event and stops at the first one older than the window.
                // This relies on events being appended in recording order.
                for(int i = m_highlight_events.Count - 1; i >= 0 && m_highlight_events[i].tick >= start_tick; i--)
                {
                    EventPacket ep = m_highlight_events[i];

                    if (ep.type == HighlightEventType.HET_INCIDENT)
                    {
                        ep.type = HighlightEventType.HET_YELLOW;
                        ep.interestScore += INTEREST_SCORE_YELLOW;
                        // EventPacket is a struct, so the updated copy has to be stored back for
                        // the type change and the +50 to take effect.
                        m_highlight_events[i] = ep;
                    }
                }
            } break;
            case PhysType.RaceFlag.RF_YELLOW_ROLLING_START:
            {
            } break;
        }
    }

    /// <summary>
    /// Greedily fills one clip list from m_highlight_events, which must already be sorted by
    /// descending score. Incident and yellow events take two units and the rest take one, until
    /// clip_limit units are used or the events run out. For example, with limit 8 and at most 2
    /// long clips, a third incident is skipped but lower-scored passes can still fill the remaining
    /// units.
    /// </summary>
    private void create_replay(List<ReplayClip> clips, int clip_limit, int long_clip_limit)
    {
        clips.Clear();

        int cur_len = 0;
        int long_clips = 0;

        for(int i = 0; cur_len < clip_limit && i < m_highlight_events.Count; i++)
        {
            bool is_long_clip = (m_highlight_events[i].type == HighlightEventType.HET_INCIDENT) ||
                                 (m_highlight_events[i].type == HighlightEventType.HET_YELLOW);
            int clip_len = is_long_clip ? 2 : 1;

            // continue, not break, so a smaller event further down the list can still use the room
            // that is left.
            if (clip_len + cur_len > clip_limit)
            {
                continue;
            }

            if (is_long_clip)
            {
                if (long_clips >= long_clip_limit)
                {
                    continue;
                }
            }

            ReplayClip rc = new ReplayClip();
            int end_tick = m_highlight_events[i].tick;
            // A one-unit event at tick 5000 gives 4550 to 5000, and an incident there gives 4100
            // to 5000. An event at tick 300 would start at -150, so it is clamped to MIN_TICK,
            // giving 1 to 300.
            rc.startTick = DORNEMEXMath.iMax(end_tick - CLIP_WINDOW * clip_len, MIN_TICK);
            rc.endTick = end_tick;
            rc.eventPacket = m_highlight_events[i];

            // A rejected clip uses no units, so a later event can still take that space.
            if (clip_overlaps_others(clips, rc))
            {
                continue;
            }

            clips.Add(rc);
            cur_len += clip_len;

            if (is_long_clip)
            {
                long_clips++;
            }
        }

        // Reorders the picked clips into replay-time order for playback. Clips starting on the
        // same tick put the higher score first.
        clips.Sort((ReplayClip a, ReplayClip b) => {
            if(a.startTick != b.startTick)
            {
                return a.startTick - b.startTick;
            }
            return b.eventPacket.interestScore - a.eventPacket.interestScore;
        });
    }

    /// <summary>
    /// Ranges are treated as half-open, from startTick up to endTick. A clip is rejected if its
    /// start falls inside an existing clip or its end falls after an existing clip's start and no
    /// later than its end.
    /// </summary>
    private bool clip_overlaps_others(List<ReplayClip> clips, ReplayClip clip)
    {
        for (int i = 0; i < clips.Count; i++)
        {
            ReplayClip tmp = clips[i];
            if (clip.startTick >= tmp.startTick && clip.startTick < tmp.endTick)
            {
                return true;
            }
            if (clip.endTick > tmp.startTick && clip.endTick <= tmp.endTick)
            {
                return true;
            }
        }
        return false;
    }

    private void shuttle_to_tick(int tick, int new_tick)
    {
        // Converts the tick difference into seconds for the replay controller. Going from tick
        // 9000 back to 4100 gives (4100 - 9000) / 60 ≈ -81.7 s.
        float inc_s = ((float)new_tick - (float)tick) / FRAMES_PER_SEC;
        DORNEMEXReplayController.GetGlobal().HighlightModeShuttle(inc_s);
    }

    /// <summary>
    /// Adds up the separate interest terms. Example: an AI car with chaseWeight 800 and no playoff
    /// bonus (participant 20) that moves from 8th to 5th scores 3 * 2 = 6 for the gain, 10 for its
    /// place and 20 for itself, 36 in all, which clears the threshold of 26.
    /// </summary>
    private int calc_interest_score(InterestParams interest_params)
    {
        int start_finish_interest = interest_params.wasStartOrFinish ? INTEREST_SCORE_START_FINISH : 0;
        int incident_interest = interest_params.wasIncident ? INTEREST_SCORE_INCIDENT : 0;
        int yellow_interest = interest_params.wasYellow ? INTEREST_SCORE_YELLOW : 0;
        int position_delta_interest = calc_interest_for_position_change(interest_params.placeDelta);
        int cur_pos_interest = calc_interest_for_current_position(interest_params.place);
        int participant_interest = m_participant_interest_values[interest_params.carIdx];
        int stage_winner_interest = interest_params.wonStage ? INTEREST_SCORE_STAGE_WINNER : 0;

        return position_delta_interest +
               cur_pos_interest +
               participant_interest +
               start_finish_interest +
               incident_interest +
               yellow_interest +
               stage_winner_interest;
    }

    private void init_participant_interest_values()
    {
        CarList cl = CarList.GetGlobal();
        int car_count = cl.Count();
        m_participant_interest_values = new int[car_count];

        for (int i = 0; i < m_participant_interest_values.Length; i++)
        {
            ParticipantId pid = cl[i].passport.participant_id;
            // Cars without a valid participant id keep the array's default of 0, so they get no
            // participant bonus.
            if (!pid.IsValid())
            {
                continue;
            }
            int skill_interest = calc_participant_skill(cl, i);
            int playoff_interest = calc_interest_for_playoffs(pid);
            int total_interest = skill_interest + playoff_interest;
            m_participant_interest_values[i] = total_interest;
        }
    }

    private int calc_participant_skill(CarList cl, int car_idx)
    {
        // Player cars get a flat 30. AI cars get chaseWeight / 40 with integer division, so 1000
        // gives 25, and any negative result is raised to 0.
        return DORNEMEXMath.iMax(DORNEMEXGameMaster.GetGlobal().IsPlayerCar(car_idx) ?
            INTEREST_SCORE_PLAYER : cl[car_idx].persona.aiSkill.chaseWeight / AI_CHASE_WEIGHT_DIVISOR, 0);
    }

    private int calc_interest_for_position_change(int position_delta)
    {
        // placeDelta is earlier place minus later place, so a gain is positive and counts double.
        // Up three places scores 6, and down three scores 3.
        return DORNEMEXMath.iAbs(position_delta) * ((position_delta > 0) ?
            INTEREST_POSITION_DELTA_FACTOR : 1);
    }

    private int calc_interest_for_current_position(int pos)
    {
        // First place scores 20, places up to 5th score 10, and everything after scores 1.
        if (pos == FIRST_PLACE)
        {
            return INTEREST_POSITION_HIGH;
        }

        if (pos <= INTEREST_POSITION_MED_CUTOFF)
        {
            return INTEREST_POSITION_MED;
        }

        return INTEREST_POSITION_LOW;
    }

    private int calc_interest_for_qualify_pos(int pos)
    {
        return DORNEMEXMath.iMax(calc_interest_for_current_position(pos) / INTEREST_SCORE_INVOLVED_CAR_DIVISOR, INTEREST_POSITION_LOW);
    }

    private int calc_interest_for_playoffs(ParticipantId p_id)
    {
        ISeasonStandingState standing_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        // With no season progress there are no playoffs, so no car gets this bonus.
        if (!standing_state.HasSeasonProgress())
        {
            return 0;
        }

        // The player's own participant id always gets the playoff bonus, even when the player is
        // not in the playoffs.
        return (standing_state.GetPlayerParticipantId() == p_id ||
            standing_state.IsParticipantInPlayoffs(p_id)) ? INTEREST_SCORE_PLAYOFFS : 0;
    }

    /// <summary>
    /// Returns half the interest of the most interesting involved car. For an empty list the result
    /// is -1 / 2, which C# integer division truncates to 0.
    /// </summary>
    private int calc_interest_for_involved_drivers(List<DriverPacket> drivers_involved)
    {
        int max_interest = -1;

        for (int i = 0; i < drivers_involved.Count; i++)
        {
            int tmp_car_idx = drivers_involved[i].car_idx;
            int tmp_interest = m_participant_interest_values[tmp_car_idx];
            if (tmp_interest > max_interest)
            {
                max_interest = tmp_interest;
            }
        }

        return max_interest / INTEREST_SCORE_INVOLVED_CAR_DIVISOR;
    }

    /// <summary>
    /// Marks the reused array as unfilled with lap and place -1. isEventEligible is left unchanged,
    /// and the next wake overwrites it for every racing car it visits.
    /// </summary>
    private void reset_car_packets(CarPacket[] car_packets)
    {
        for (int i = 0; i < car_packets.Length; i++)
        {
            CarPacket cp = car_packets[i];
            cp.lap = -1;
            cp.place = -1;
            car_packets[i] = cp;
        }
    }

    /// <summary>
    /// This reduces to incident_tick &gt;= m_current_tick - 210. At a wake on tick 1100, an
    /// incident at 1000 waits for the next wake and one at 800 is processed now. The cleanup at the
    /// end of each wake removes every incident this returns false for.
    /// </summary>
    private bool should_wait_for_next_awake(int incident_tick)
    {
        int tmp_abs_start = m_current_tick - SLEEP_INTERVAL * 2 + CRASH_WINDOW_START;
        int tmp_abs_end = tmp_abs_start + CRASH_WINDOW_END;

        return tmp_abs_end <= incident_tick;
    }

    private string create_clip_message(EventPacket evt_pkt)
    {
        switch(evt_pkt.type)
        {
            case HighlightEventType.HET_FINISH:
                // Driver names come from each persona, so the event's DriverPacket must carry a
                // persona.
                return string.Format("{0} takes the checkered flag", evt_pkt.focusDriver.persona.driverName);
            case HighlightEventType.HET_INCIDENT:
                // Incident text names the first involved driver. With nobody involved, that name
                // is empty.
                string secondary_driver_name = (evt_pkt.driversInvolved.Count > 0) ?
                    evt_pkt.driversInvolved[0].persona.driverName : string.Empty;
                string[] incident_phrases = {"trade paint", "get into it", "make contact"};
                // The phrase is chosen again on every call, so the same clip can show different
                // wording.
                string phrase = incident_phrases[UnityEngine.Random.Range(0, incident_phrases.Length)];
                return string.Format("{0} and {1} {2}", evt_pkt.focusDriver.persona.driverName, secondary_driver_name, phrase);
            case HighlightEventType.HET_PIT:
                return "Pit";
            case HighlightEventType.HET_POS_CHANGE:
                // A negative delta means the end place number is larger, that is, the car lost
                // ground. Going from 3rd to 6th gives "drops back".
                int pos_delta = evt_pkt.focusInitPlace - evt_pkt.focusEndPlace;
                string pos_label = VSUtil.FormatOrdinal(evt_pkt.focusEndPlace);
                string passing_driver = evt_pkt.focusDriver.persona.driverName;
                return (pos_delta < 0) ? 
                    string.Format("{0} drops back to {1} place", passing_driver, pos_label) :
					string.Format("{0} makes a pass for {1} place", passing_driver, pos_label);
            case HighlightEventType.HET_START:
                return string.Format("{0} takes the green flag", evt_pkt.focusDriver.persona.driverName);
            case HighlightEventType.HET_YELLOW:
                return string.Format("The yellow flag flies on lap {0}", evt_pkt.lap);
            case HighlightEventType.HET_YELLOW_STAGE:
                // Stage numbers are stored zero-based and shown one-based.
                return string.Format("{0} wins stage {1}", evt_pkt.focusDriver.persona.driverName, evt_pkt.stage + 1);
        }

        return string.Empty;
    }

    private VSReplay.HighlightOverlayParams create_prev_clip_overlay_params(int clip_idx, List<ReplayClip> clips, bool should_fade, float delay, bool show_cover_up)
    {
        return create_step_overlay_params(-1, clip_idx, clips, should_fade, delay, true, true, show_cover_up);
    }

    private VSReplay.HighlightOverlayParams create_next_clip_overlay_params(int clip_idx, List<ReplayClip> clips, bool should_fade, float delay, bool show_cover_up)
    {
        return create_step_overlay_params(1, clip_idx, clips, should_fade, delay, true, true, show_cover_up);
    }

    /// <summary>
    /// Works out the neighbouring index with wraparound. is_restart is set when the target is clip
    /// 0, which is the step from the last clip back to the first.
    /// </summary>
    private VSReplay.HighlightOverlayParams create_step_overlay_params(int dir, int clip_idx, List<ReplayClip> clips, bool should_fade, float delay, bool should_trans_off, bool should_trans_on, bool show_cover_up)
    {
        int new_idx = we_have_valid_clips() ?
            (m_replay_clips.Count + clip_idx + dir) % clips.Count : 0;
        bool is_restart = (new_idx == 0);

        return create_clip_overlay_params(new_idx, clips, should_fade, delay, is_restart, should_trans_off, should_trans_on, show_cover_up);
    } 

    private VSReplay.HighlightOverlayParams create_next_start_replay_params(ReplayHighlightsMode prev_mode, bool force_no_trans_off, bool show_cover_up)
    {
        return create_start_replay_params(prev_mode, m_mode, force_no_trans_off, show_cover_up);
    }

    private VSReplay.HighlightOverlayParams create_start_replay_params(ReplayHighlightsMode prev_mode, ReplayHighlightsMode next_mode, bool force_no_trans_off, bool show_cover_up)
    {
		// The old overlay transitions off only when leaving a highlight mode and the caller has
		// not suppressed it. The new one transitions on only when entering a highlight mode.
		bool should_trans_off = force_no_trans_off ? false : replay_is_highlight(prev_mode);
		bool should_trans_on = replay_is_highlight(next_mode);
	    const float delay = 1f/3f;

        return create_clip_overlay_params(0, m_replay_clips, true, delay, true, should_trans_off, should_trans_on, show_cover_up);
    }

    private VSReplay.HighlightOverlayParams create_clip_overlay_params(int clip_idx, List<ReplayClip> clips, bool should_fade, float delay, bool is_restart, bool should_trans_off, bool should_trans_on, bool show_cover_up)
    {
        var rhop = new VSReplay.HighlightOverlayParams();

        // With no clip list, or an index past the end as in full-replay mode, it returns
        // restart-and-fade parameters with the lap display hidden and no title.
        if (clips == null || clip_idx >= clips.Count) {
            rhop.isRestart = true;
            rhop.shouldFade = true;
            rhop.shouldTransitionOn = true;
            rhop.hideHighlightLapDisplay = true;
            return rhop;
        }

		ReplayClip rc = clips[clip_idx];

        rhop.title = create_clip_message(rc.eventPacket);
        rhop.lap = rc.eventPacket.lap;
        rhop.delay = delay;
        rhop.shouldFade = should_fade;
        rhop.isRestart = is_restart;
        rhop.shouldTransitionOff = should_trans_off;
        rhop.shouldTransitionOn = should_trans_on;
        rhop.clipCount = clips.Count;
        rhop.currentClipIdx = clip_idx;
        rhop.showCoverUp = show_cover_up;
        rhop.hideHighlightLapDisplay = false;
        // Yellow clips show no primary driver. Only incident clips show a secondary driver, taken
        // from the first entry of driversInvolved.
        rhop.usePrimary = should_use_primary_driver(rc.eventPacket.type);
        rhop.primaryHeadShot = PersonaAssetWarehouse.GetHeadshot(rc.eventPacket.focusDriver.persona);
        rhop.primaryCar = rc.eventPacket.focusDriver.car_idx;
        rhop.useSecondary = should_use_secondary_driver(rc.eventPacket.type);

        if(rhop.useSecondary)
        {
            rhop.secondaryHeadShot = PersonaAssetWarehouse.GetHeadshot(rc.eventPacket.driversInvolved[0].persona);
            rhop.secondaryCar = rc.eventPacket.driversInvolved[0].car_idx;
        }

        return rhop;
    }

    private bool should_use_primary_driver(HighlightEventType type)
    {
        return (type != HighlightEventType.HET_YELLOW);
    }

    private bool should_use_secondary_driver(HighlightEventType type)
    {
        return (type == HighlightEventType.HET_INCIDENT);
    }

    private void set_to_prev_clip()
    {
        set_to_step_clip(-1);
    }

    private void set_to_next_clip()
    {
        set_to_step_clip(1);
    }

    private void set_to_step_clip(int dir)
    {
        // Any non-negative dir counts as +1, so callers only pass a direction.
        int adjust = (dir >= 0) ? 1 : -1;
        // Steps with wraparound. With 5 clips, stepping back from 0 gives (5 + 0 - 1) % 5 = 4, and
        // stepping forward from 4 gives 0.
        int new_idx = we_have_valid_clips() ? 
            ((m_replay_clips.Count + m_current_clip_idx + adjust) % m_replay_clips.Count) : 0;
        set_to_clip(new_idx);
    }

    private bool we_have_valid_clips()
    {
        return m_replay_clips != null && m_replay_clips.Count > 0;
    }

    /// <summary>
    /// Hides the hat first, then moves the replay and focus. The hat is shown again on the new
    /// focus car, and finally a TV camera cut is requested. Without clips it shuttles to tick 0 and
    /// focuses player 1's car.
    /// </summary>
    private void set_to_clip(int clip_idx)
    {
        if(CarHatsReplayController.isInstantiated)
        {
            CarHatsReplayController.HideHat(PLAYER_1_VIEWPORT);
        }
        
        m_current_clip_idx = clip_idx;
        int start_tick = we_have_valid_clips() ? m_replay_clips[m_current_clip_idx].startTick : 0;
        int focus_car = we_have_valid_clips() ? 
            m_replay_clips[m_current_clip_idx].eventPacket.focusDriver.car_idx : 
            CarList.GetGlobal().GetPlayerCarNumber(PLAYER_1_VIEWPORT);

        // Must run before UpdatePlayback updates m_current_tick, because the shuttle distance is
        // measured from the tick last seen.
        shuttle_to_tick(m_current_tick, start_tick);

        if (DORNEMEXGameMaster.GetGlobal().GetFocusCar(PLAYER_1_VIEWPORT) != focus_car)
        {
            DORNEMEXGameMaster.GetGlobal().SetFocusCar(PLAYER_1_VIEWPORT, focus_car);
        }
        
        if(CarHatsReplayController.isInstantiated)
        {
            CarHatsReplayController.ShowHat(PLAYER_1_VIEWPORT, focus_car);
        }

        DORNEMEXReplayController.GetGlobal().SwitchTVCamera();
    }

    /// <summary>
    /// If an overlay animation is running, it is jumped to its end. After waiting for the overlay
    /// to go idle, either the clip changes at once with a transition-on, or, if nothing was
    /// playing, a transition is played that changes the clip when it finishes.
    /// </summary>
    private IEnumerator crt_skip_to_clip(int direction)
    {
        bool should_skip = m_replay_highlights_overlays.IsPlaying();
        const float delay = 0.5f;

        if (should_skip)
        {
            m_is_skipping = true;
            m_replay_highlights_overlays.SkipToAnimComplete(create_step_overlay_params(direction, m_current_clip_idx, m_replay_clips, true, delay, true, true, true));
        }

        while (m_replay_highlights_overlays.IsPlaying())
        {
            yield return null;
        }

		// Built from the unchanged m_current_clip_idx, so its target index is the same one that
		// set_to_step_clip will choose.
		var hop = create_step_overlay_params(direction, m_current_clip_idx, m_replay_clips, true, delay, true, true, true);

        if (should_skip)
        {
            set_to_step_clip(direction); 
            m_replay_highlights_overlays.PlayTransOn(hop);
        } else {
            Action finish_skip_action = (direction >= 0) ? 
                set_to_next_clip : (Action)set_to_prev_clip;

			m_replay_highlights_overlays.TransitionClip(hop, finish_skip_action, true, false);
        }

        m_is_skipping = false;
    }

    private IEnumerator crt_cycle_highlight()
    {  
        bool should_skip = m_replay_highlights_overlays.IsPlaying();
        // Captured before waiting so the skip animation uses the mode that is currently showing.
        var prev_mode = m_mode;

        if (should_skip)
        {
            m_is_skipping = true;
            m_replay_highlights_overlays.SkipToAnimComplete(create_start_replay_params(prev_mode, m_mode, false, true));
        }
        
        while (m_replay_highlights_overlays.IsPlaying())
        {
            yield return null;
        }

        prev_mode = m_mode;
        // The mode advances only after the overlay is idle, so the clip list never changes under a
        // running animation.
        m_mode = get_next_replay_highlight_mode(m_mode);
        update_replay_clips();

        if(should_skip)
        {
            // Moving into RHM_NONE suppresses the transition-off, since the full replay shows no
            // highlight overlay to replace it.
            skip_to_replay_start(prev_mode, m_mode == ReplayHighlightsMode.RHM_NONE);
        } else {
            start_replay(prev_mode, m_mode == ReplayHighlightsMode.RHM_NONE);
        }

        m_is_skipping = false;
    }

    /// <summary>
    /// Resets to the first clip, selects the list for the current mode (null for full replay), and
    /// tells the replay controller whether to run in highlight or interactive playback.
    /// </summary>
    private void update_replay_clips()
    {
        m_current_clip_idx = 0;

        switch(m_mode)
        {
            case ReplayHighlightsMode.RHM_SHORT: m_replay_clips = m_short_replay; break;
            case ReplayHighlightsMode.RHM_MEDIUM: m_replay_clips = m_medium_replay; break;
            case ReplayHighlightsMode.RHM_LONG: m_replay_clips = m_long_replay; break;
            case ReplayHighlightsMode.RHM_NONE: m_replay_clips = null; break;
            default: m_replay_clips = null; break;
        }

        DORNEMEXReplayController.GetGlobal().SetPlaybackMode(GetPlaybackMode());
    }

    private void start_replay(ReplayHighlightsMode prev_mode, bool force_no_trans_off)
    {
        VSReplay.HighlightOverlayParams hop = create_next_start_replay_params(prev_mode, force_no_trans_off, true);

        // The last argument to TransitionClip is true only when no car-hats controller exists.
        bool should_trans_on = !CarHatsReplayController.isInstantiated;
        // The jump to clip 0 is deferred to the transition callback, so the replay moves only
        // after the overlay has covered the screen.
        m_replay_highlights_overlays.TransitionClip(hop, () => { set_to_clip(0); }, false, should_trans_on);
    }

    private void skip_to_replay_start(ReplayHighlightsMode prev_mode, bool force_no_trans_off)
    {
        // Unlike start_replay, this jumps to clip 0 immediately and then only plays the
        // transition-on.
        VSReplay.HighlightOverlayParams hop = create_next_start_replay_params(prev_mode, force_no_trans_off, true);
        set_to_clip(0);
        m_replay_highlights_overlays.PlayTransOn(hop);
    }

    private bool replay_is_highlight(ReplayHighlightsMode mode)
    {
        return !(mode == ReplayHighlightsMode.RHM_NONE);
    }

    private ReplayHighlightsMode get_next_replay_highlight_mode(ReplayHighlightsMode mode)
    {
        // Adding LENGTH keeps the sum positive before the modulo, giving NONE → SHORT → MEDIUM →
        // LONG → NONE. From LONG (3): (3 + 4 + 1) % 4 = 0.
        return (ReplayHighlightsMode)(((int)m_mode + (int)ReplayHighlightsMode.LENGTH + 1) % (int)ReplayHighlightsMode.LENGTH);
    }

    static private bool is_car_event_eligible(PhysType.RaceMode rm, int car)
    {
        var stats = new PhysType.LCarStats();
        PhysDLL.LMPhysicsGetCarStats(stats, car);
        var ps = OverlayFactory.GetPittingState(rm, stats, car);
        // A car counts as eligible when it is not in a pitting state or only wants to pit. Cars
        // that are pitting are left out of events.
        return ps == OverlayFactory.PittingState.None || ps == OverlayFactory.PittingState.WantsToPit;
    }

    /// <summary>
    /// Does nothing between wakes except track the tick. On a wake in race mode it takes a
    /// snapshot, builds, filters and de-conflicts events, appends them to m_highlight_events,
    /// expires incidents and rotates the buffers.
    /// </summary>
    void IReplayableElement.UpdateRecording(int tick)
    {
        if(m_is_readonly)
        {
            return;
        }

        // Wakes on ticks whose remainder modulo 450 is 200, such as 200, 650 and 1100.
        bool should_awake = ((tick % SLEEP_INTERVAL) == 200);
        
        m_current_tick = tick;

        if (should_awake)
        {
            // Wakes outside race mode return before m_awake_count changes, so the baseline is
            // taken at the first wake in race mode.
            PhysType.RaceMode race_mode = PhysDLL.GetRaceMode();
            if (race_mode != PhysType.RaceMode.RM_RACE)
            {
                return;
            }

            m_awake_count++;

            CarList cl = CarList.GetGlobal();
            List<EventPacket> awake_events = new List<EventPacket>();
            // Maps a 1-based previous place (minus one) to the car that held it. It is filled
            // during the car loop and read when collecting passed drivers.
            int[] active_places = new int[cl.GetRacingCarCount()];

            for (int i = 0; i < cl.GetRacingCarCount(); i++)
            {
                PhysType.LCarPacket cp = DORNEMEXPhysXProvider.GetGlobal().GetCarPacket(i);

                CarPacket cd = new CarPacket();
                cd.lap = cp.cur_lap;
                cd.place = cp.place;
                cd.isEventEligible = is_car_event_eligible(race_mode, i);

                m_car_data_current[i] = cd;

                CarPacket car_data_2 = cd;

                // On the first counted wake (count 0) only the snapshot is written. Comparisons
                // need at least one earlier snapshot.
                if (m_awake_count > 0)
                {
                    // Looks up the first pending incident in which this car is the focus car.
                    // Other incidents for the same car are ignored on this wake.
                    int incident_idx = m_recent_incidents.FindIndex(x => x.focusCar == i);
                    bool was_incident = (incident_idx >= 0);
                    bool was_yellow = was_incident && m_recent_incidents[incident_idx].wasYellow;
                    bool should_wait = was_incident && should_wait_for_next_awake(m_recent_incidents[incident_idx].tick);

                    // A car with a very recent incident is skipped entirely on this wake, so its
                    // event is measured at the next wake, across the crash.
                    if(should_wait)
                    {
                        continue;
                    }

                    // An incident car is compared with the snapshot from two wakes back, so the
                    // place change covers the time before the crash. Other cars are compared with
                    // the previous wake.
                    CarPacket car_data_1 = was_incident ? m_car_data_buffer_2[i] : m_car_data_buffer_1[i];
                    // Takes the earlier snapshot of the other car in the collision. Its place
                    // becomes involvedInitPlace.
                    CarPacket incident_car_data = was_incident ? m_car_data_buffer_2[m_recent_incidents[incident_idx].carsInvolved[0]] : new CarPacket();
                    var eval_tick = tick;

                    // If the most recent flag is green and was raised since the last awake, the
                    // event is measured against the last snapshot instead of the current one. Its
                    // tick is also pinned to just before the green flag, so the clip ends at the
                    // restart.
                    if(m_flags.Count > 0)
                    {
                        FlagPacket flag_packet = m_flags[m_flags.Count - 1];

                        if (flag_packet.flag == PhysType.RaceFlag.RF_GREEN && flag_packet.tick > tick - SLEEP_INTERVAL)
                        {
                            car_data_2 = m_car_data_buffer_1[i];
                            eval_tick = flag_packet.tick - 1;
                        }
                    }

                    // This is the earlier place minus the later one. Going from 7th to 4th gives
                    // +3.
                    int pos_delta = car_data_1.place - car_data_2.place;
                    VSCurrentLapPanel.CurrentLapInfo lap_info = VSCurrentLapPanel.CalculateCurrentLapInfo(DORNEMEXGameMaster.GetGlobal(), cp.cur_lap);
                    bool is_player = DORNEMEXGameMaster.GetGlobal().IsPlayerCar(i);
                    // The race start is credited to the player on the first wake that compares
                    // snapshots (count 1).
                    bool is_race_start = (is_player && m_awake_count == 1);
                    // Detected when the player's earlier lap equals the race length and the later
                    // lap is past it, meaning the finish line was crossed between the two
                    // snapshots.
                    bool is_race_finish = is_player && car_data_1.lap == (lap_info.num_laps) && car_data_2.lap > (lap_info.num_laps);
                    // Place changes on lap 0 are ignored, so the shuffle at the start does not
                    // produce pass events.
                    bool is_pos_change = pos_delta != 0 && car_data_2.lap != 0;
                    bool is_stage_winner = m_recent_stage_packet != null && m_recent_stage_packet.stageWinnerCarIdx == i;

                    // The focus car must have been eligible in all three snapshots. current has
                    // not been rotated yet, so these are this wake and the two before it.
                    bool is_event_eligible = cd.isEventEligible && m_car_data_buffer_1[i].isEventEligible && m_car_data_buffer_2[i].isEventEligible;

                    bool was_interesting = is_event_eligible && (is_race_start || is_race_finish || is_stage_winner || is_pos_change);

                    // Recorded only from count 2 onward, the first wake at which all three buffers
                    // hold real snapshots.
                    if (m_awake_count > 1)
                    {
                        active_places[car_data_1.place - 1] = i;
                    }

                    if (was_interesting)
                    {
                        // At count 1 only the race start may produce an event. Every other kind
                        // needs count 2 or later.
                        if (m_awake_count > 1 || is_race_start)
                        {
                            InterestParams ip = new InterestParams();
                            ip.carIdx = i;
                            ip.placeDelta = pos_delta;
                            ip.place = car_data_2.place;
                            ip.wasStartOrFinish = (is_race_start || is_race_finish);
                            ip.wasIncident = was_incident;
                            ip.wasYellow = was_yellow;
                            ip.wonStage = is_stage_winner;

                            int interest_score = calc_interest_score(ip);
                            if (interest_score >= INTEREST_SCORE_INTERESTING_THRESHOLD)
                            {
                                EventPacket ep = new EventPacket();
                                ep.lap = car_data_1.lap;
                                ep.tick = eval_tick;
                                ep.focusInitPlace = car_data_1.place;
                                ep.focusEndPlace = car_data_2.place;
                                ep.stage = is_stage_winner ? m_recent_stage_packet.stage : -1;
                                ep.interestScore = interest_score;
                                ep.focusDriver = new DriverPacket() { car_idx = i, persona = cl[i].persona };
                                ep.driversInvolved = new List<DriverPacket>();

                                // When several conditions hold, the first match sets the type:
                                // start, then finish, then stage win, then incident, then position
                                // change. Incident cars whose only interest is the crash still get
                                // HET_INCIDENT here.
                                if (is_race_start)
                                {
                                    ep.type = HighlightEventType.HET_START;
                                }
                                else if (is_race_finish)
                                {
                                    ep.type = HighlightEventType.HET_FINISH;
                                }
                                else if (is_stage_winner)
                                {
                                    ep.type = HighlightEventType.HET_YELLOW_STAGE;
                                } 
                                else if (was_incident)
                                {
                                    ep.type = HighlightEventType.HET_INCIDENT;
                                    ep.incidentPacket = m_recent_incidents[incident_idx];
                                    ep.involvedInitPlace = incident_car_data.place;
                                }
                                else if (is_pos_change)
                                {
                                    ep.type = HighlightEventType.HET_POS_CHANGE;
                                }

                                awake_events.Add(ep);
                            }
                        }
                    }
                }
            }

            if (m_awake_count > 1)
            {
                for (int i = 0; i < awake_events.Count; i++)
                {
                    EventPacket ep = awake_events[i];
                    ep.driversInvolved = new List<DriverPacket>();

                    if (ep.focusInitPlace == ep.focusEndPlace)
                    {
                        continue;
                    }

                    // For a gain from 6th to 3rd, j runs 6, 5, 4, 3 and reads active_places[5]
                    // down to [2]. These are the cars that held those places in the earlier
                    // snapshot, skipping the focus car itself.
                    bool ended_in_higher_place = (ep.focusInitPlace > ep.focusEndPlace);
                    int indexed_at = ended_in_higher_place ? ep.focusInitPlace : ep.focusEndPlace;

                    // This loop counts j downward with j-- from the larger place to the smaller
                    // one, and active_places is indexed with j - 1.
                    for (int j = indexed_at; j >= (ended_in_higher_place ? ep.focusEndPlace : ep.focusInitPlace); j--)
                    {
                        int passing_car = active_places[j - 1];
                        if (passing_car != ep.focusDriver.car_idx)
                        {
                            var dp = new DriverPacket();
                            dp.car_idx = passing_car;
                            dp.persona = cl[passing_car].persona;
                            ep.driversInvolved.Add(dp);
                        }
                    }

                    // Passing or being passed by interesting cars raises the score by half of the
                    // highest involved car's base interest.
                    ep.interestScore += calc_interest_for_involved_drivers(ep.driversInvolved);
                    awake_events[i] = ep;
                }
            }

            // Iterates backwards so RemoveAt does not shift entries that have not been checked
            // yet.
            for (int i = awake_events.Count - 1; i >= 0; i--)
            {
                EventPacket evt_pkt = awake_events[i];

                int eligible_drivers = 0;

                for (int j = 0; j < evt_pkt.driversInvolved.Count; j++)
                {
                    int car_idx = evt_pkt.driversInvolved[j].car_idx;
                    if (m_car_data_current[car_idx].isEventEligible &&
                        m_car_data_buffer_1[car_idx].isEventEligible &&
                        m_car_data_buffer_2[car_idx].isEventEligible)
                    {
                        eligible_drivers++;
                    }
                }

                // For an event with no involved drivers, 0f / 0f is NaN and the comparison is
                // false, so the event is kept.
                if ((float)eligible_drivers / (float)evt_pkt.driversInvolved.Count < ELIGIBLE_THRESH)
                {
                    awake_events.RemoveAt(i);
                }
            }

            // Highest score first, so the best event claims its places before weaker events that
            // overlap it.
            awake_events.Sort((EventPacket a, EventPacket b) => {return b.interestScore - a.interestScore;});
            List<int> occupied_positions = new List<int>();
            var unused_cars = new List<int>();

            for (int i = 0; i < awake_events.Count; i++)
            {
                unused_cars.Clear();
                bool has_conflict = false;

                // Rejects this event if any place from focusInitPlace through focusEndPlace has
                // already been claimed by a higher-scoring event on this wake.
                for (int j = awake_events[i].focusInitPlace; j <= awake_events[i].focusEndPlace; j++)
                {
                    if (occupied_positions.Contains(j))
                    {
                        has_conflict = true;
                        break;
                    }
                }

                if (!has_conflict)
                {
                    var evt_packet = awake_events[i];

                    bool has_primary_incident = (evt_packet.incidentPacket != null &&
                        evt_packet.incidentPacket.carsInvolved != null &&
                        evt_packet.incidentPacket.carsInvolved.Count > 0);

                    // The other car from the collision is added as an involved driver, and its
                    // current place becomes involvedEndPlace.
                    if (has_primary_incident)
                    {
                        var dp = new DriverPacket();
                        dp.car_idx = evt_packet.incidentPacket.carsInvolved[0];
                        dp.persona = cl[dp.car_idx].persona;
                        evt_packet.driversInvolved.Add(dp);
                        evt_packet.involvedEndPlace = m_car_data_current[dp.car_idx].place;
                        unused_cars.Add(dp.car_idx);
                    }

                    if (m_awake_count > 1)
                    { 
                        for (int j = evt_packet.focusInitPlace; j <= evt_packet.focusEndPlace; j++)
                        {
                            occupied_positions.Add(j);

                            // Places are 1-based and active_places is 0-based, so place j is read
                            // from index j - 1.
                            int passing_car_place = j - 1;
                            int passing_car = active_places[passing_car_place];

                            // unused_cars stops the same car being added twice during this pass
                            // for this event.
                            if (passing_car != evt_packet.focusDriver.car_idx && !unused_cars.Contains(passing_car))
                            {
                                var dp = new DriverPacket();
                                dp.car_idx = passing_car;
                                dp.persona = cl[passing_car].persona;
                                evt_packet.driversInvolved.Add(dp);
                                unused_cars.Add(passing_car);
                            }
                        }
                    }

                    m_highlight_events.Add(evt_packet);
                }
            }

            // Keeps only incidents that are still waiting for a later wake. Every processed or
            // expired incident is dropped here.
            for (int i = m_recent_incidents.Count - 1; i >= 0; i--)
            {
                if (!should_wait_for_next_awake(m_recent_incidents[i].tick))
                {
                    m_recent_incidents.RemoveAt(i);
                }
            }

            // Rotates the three arrays without copying. The oldest array becomes the new current
            // and is cleared for the next wake.
            CarPacket[] oldest_buffer = m_car_data_buffer_2;
            m_car_data_buffer_2 = m_car_data_buffer_1;
            m_car_data_buffer_1 = m_car_data_current;
            m_car_data_current = oldest_buffer;

            reset_car_packets(m_car_data_current);

            m_recent_stage_packet = null;
        }
    }

    /// <summary>
    /// Advances highlight playback before storing the new tick, so clip changes in this call
    /// measure shuttle distances from the previous tick.
    /// </summary>
    void IReplayableElement.UpdatePlayback(int tick)
    {
        if(ReplayIsHighlight())
        {
            update_highlight_tick(tick);
        }

        m_current_tick = tick;
    }

    public int GetCurrentTick()
    {
        return m_current_tick;
    }

    /// <summary>
    /// Returns an empty string before the first clip is chosen or when no highlight list is active.
    /// </summary>
    public string GetCurrentClipDescription()
    {
        if (m_current_clip_idx < 0 || !we_have_valid_clips())
        {
            return string.Empty;
        }

        // Assumes that while m_replay_clips holds clips, m_current_clip_idx is a valid index into it.
        var clip = m_replay_clips[m_current_clip_idx];
        return create_clip_message(clip.eventPacket);
    }

    /// <summary>
    /// Returns 0 when no clip list is active or no clip has been chosen yet.
    /// </summary>
    public int GetCurrentClipInterestScore()
    {
        if (m_replay_clips == null)
        {
            return 0;
        }

        return (m_current_clip_idx >= 0) ?
            m_replay_clips[m_current_clip_idx].eventPacket.interestScore : 0;
    }

    public void SetReplayFader(VSReplayFader replay_fader)
    {
        m_replay_fader = replay_fader;
    }

    public void SetReplayHighlightsOverlays(VSReplay replay_highlights_overlays)
    {
        m_replay_highlights_overlays = replay_highlights_overlays;
    }

    /// <summary>
    /// The overlay counts only when it is assigned and its GameObject is active. Otherwise
    /// transitions fall back to the fader or happen instantly.
    /// </summary>
    bool is_replay_highlight_overlay_active()
    {
        return m_replay_highlights_overlays != null && m_replay_highlights_overlays.gameObject.activeSelf;
    }

    void inhibit_replay_tv_camera_change(int elapsed_ticks, int ticks_until_end_of_clip)
    {
        // FRAMES_PER_SEC * 3/2 is evaluated left to right as 180 / 2 = 90 ticks. Camera cuts are
        // held off during a clip's first 90 ticks and its last 90 before the fade point.
        if (ticks_until_end_of_clip < FRAMES_PER_SEC * 3/2
            || elapsed_ticks < FRAMES_PER_SEC * 3/2)
        {
            DORNEMEXReplayController.GetGlobal().InhibitTVCameraChange();
        }
    }

    /// <summary>
    /// Moves to the next clip once playback reaches FADE_FRAME_LENGTH ticks before the current
    /// clip's end. It uses an overlay transition when the overlay is active and otherwise a fader
    /// restart or an immediate jump.
    /// </summary>
    private void update_highlight_tick(int tick)
    {
        if(m_replay_clips == null || m_replay_clips.Count <= 0)
        {
            return;
        }

        if(m_current_clip_idx >= 0)
        {
            // For a clip ending at tick 5000, the countdown reaches zero at tick 4980, and the
            // switch happens on the first tick at or after that.
            int ticks_until_end_of_clip = m_replay_clips[m_current_clip_idx].endTick - FADE_FRAME_LENGTH - tick;
            int elapsed_ticks = tick - m_replay_clips[m_current_clip_idx].startTick;

            inhibit_replay_tv_camera_change(elapsed_ticks, ticks_until_end_of_clip);

            if(ticks_until_end_of_clip > 0)
            {
                return;
            }

            // True for the last clip. Without an overlay, the wrap back to clip 0 goes through a
            // restart fade instead of a hard cut.
            if((m_current_clip_idx + 1) % m_replay_clips.Count == 0)
            {
                if(is_replay_highlight_overlay_active())
                {
                    var hop = create_next_clip_overlay_params(m_current_clip_idx, m_replay_clips, true, 0f, false);
                    m_replay_highlights_overlays.TransitionClip(hop, () => { set_to_next_clip(); }, true, false);
                } else {
                    m_replay_fader.RestartFade(()=>{ set_to_next_clip(); });
                }
            } else {
                if(is_replay_highlight_overlay_active())
                {
                    var hop = create_next_clip_overlay_params(m_current_clip_idx, m_replay_clips, true, 0f, false);
                    m_replay_highlights_overlays.TransitionClip(hop, () => { set_to_next_clip(); }, true, false);
                } else {
                    set_to_next_clip();
                }
            }
        } else {
            // Reached on the first playback tick, since playback setup leaves the index at -1.
            m_replay_fader.RestartFade(()=>{ set_to_clip(0); });
        }
    }

    public void StartHighlights()
    {
        if (!is_subsystem_enabled())
        {
            m_replay_highlights_overlays.DisableHighlightsOverlays();
        } else {
            // Starts from the current mode with no transition-off, since no highlight overlay is
            // on screen yet.
            start_replay(m_mode, true);
        }
    }

    public DORNEMEXReplayController.PlaybackMode GetPlaybackMode()
    {
        return replay_is_highlight(m_mode) ? DORNEMEXReplayController.PlaybackMode.HighlightMode :
                                             DORNEMEXReplayController.PlaybackMode.Interactive;
    }

    public void SkipToClip(int direction)
    {
        // Requests that arrive while a skip or mode cycle is running are dropped, not queued.
        if (!m_is_skipping)
        {
            DORNEMEXCoroutine.StartCoroutine(crt_skip_to_clip(direction));
        }
    }

    public bool ReplayIsHighlight()
    {
        return replay_is_highlight(m_mode);
    }

    public void CycleHighlightMode()
    {
        // The mode is fixed in marketing builds and when the subsystem is disabled.
        if (!is_subsystem_enabled() || Policy.IsMarketingBuild())
        {
            return;
        }

        if (!m_is_skipping)
        {
            DORNEMEXCoroutine.StartCoroutine(crt_cycle_highlight());
        }
    }

    public string GetFriendlyModeName()
    {
        switch(m_mode)
        {
            case ReplayHighlightsMode.RHM_LONG: return "Long Replay";
            case ReplayHighlightsMode.RHM_MEDIUM: return "Medium Replay";
            // RHM_NONE means no highlight list, so the whole recording plays.
            case ReplayHighlightsMode.RHM_NONE: return "Full Replay";
            case ReplayHighlightsMode.RHM_SHORT: return "Short Replay";
        }

        return string.Empty;
    }

    /// <summary>
    /// The stage result is held only until the next wake. A car that won the stage scores the 500
    /// bonus there if it is eligible, and the packet is then cleared.
    /// </summary>
    public void NotifyStageComplete(int stage_winner_car_idx)
    {
        m_recent_stage_packet = new StagePacket();
        m_recent_stage_packet.stageWinnerCarIdx = stage_winner_car_idx;
        m_recent_stage_packet.tick = m_current_tick;
        m_recent_stage_packet.stage = DORNEMEXGameMaster.GetGlobal().GetStageStatus().cur_stage;
    }

    /// <summary>
    /// Stores a pending incident for the car whose notifier fired, with the other car as the only
    /// entry in carsInvolved. Read-only mode, a full list, collisions with non-car bodies, pace
    /// cars and light impacts are all ignored.
    /// </summary>
    void ICarCollisionListener.NotifyCollision(int car_idx, Rigidbody car_rb, Collision c)
    {
        if(m_is_readonly)
        {
            return;
        }

        // Capacity starts at 128 and Add is never called at full capacity, so the list never
        // reallocates and extra collisions are dropped until the next wake expires old ones.
        if(m_recent_incidents.Count >= m_recent_incidents.Capacity)
        {
            return;
        }

        Rigidbody rb = c.rigidbody;
        if(rb == null)
        {
            return;
        }

        CarCollisionNotifier ccn = rb.GetComponent<CarCollisionNotifier>();
        if(ccn == null)
        {
            return;
        }

        int obj1_car_idx = ccn.GetCarIndex();

        if (CarList.GetGlobal()[obj1_car_idx].IsPaceCar())
        {
            return;
        }

        // Uses the average impulse per contact point. A total impulse of 5000 over two contacts
        // gives 2500, which passes, while 3000 over two gives 1500, which is ignored.
        if (((c.impulse / (float)c.contacts.Length).magnitude) < (float)MIN_IMPACT_MAGNITUDE)
        {
            return;
        }

        // The notified car becomes the incident's focus car, so its event is the one typed
        // HET_INCIDENT at a later wake.
        int obj2_car_idx = car_idx;

        IncidentPacket ip = new IncidentPacket();
        ip.focusCar = obj2_car_idx;
        ip.tick = m_current_tick;
        ip.carsInvolved = new List<int>();
        ip.carsInvolved.Add(obj1_car_idx);

        m_recent_incidents.Add(ip);
    }
}
