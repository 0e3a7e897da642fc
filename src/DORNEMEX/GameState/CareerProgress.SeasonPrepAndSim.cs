/*
 * Runs a career season for the CareerProgress partial class: building each league's season state,
 * simulating races the player will not drive, and answering queries about teams, sponsors, cars,
 * facilities and draft partners. prepare_season is the entry coroutine: it prepares the CUP,
 * XFINITY, TRUCK and DIRT seasons in that order, builds the shared managers, then builds the week
 * schedule and calendar. After that it simulates any league whose next event is not on the
 * calendar and restores state-specific displays. notify_event_complete and notify_ready_to_race
 * move between races. Most queries read m_career_player_state through its ICareerPlayerState or
 * ICareerPlayerStateController view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PhysType;
using DORNEMEX;
using DORNEMEX.Game;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;
using UnityS = UnityEngine;
using UnityEngine.SceneManagement;
using DORNEMEX.HotSeatData;
using NMGIEngineCore;


namespace DORNEMEX.GameState
{
    public partial class CareerProgress : ICareerProgress, IStandingsResultsHandler, IParticipantAngerCoordinator
	{
        #region non-validator methods
        #region sim methods
        /// <summary>
        /// Builds a results handler for the most recently run event without running a race, using
        /// the track of that event and the player's stored track record on it.
        /// </summary>
        private RaceResultsHandler create_fake_race_return(ISeasonProgress season_progress)
        {
            // A negative index means no event has run yet; it is clamped so event 0 is used, e.g.
            // -1 becomes the season opener.
            int prev_event_idx = get_previous_event_idx(season_progress);
            IEventInfo track_event_info = season_progress.GetSeasonInfo().seasonEventList[prev_event_idx < 0 ? 0 : prev_event_idx].eventInfo;
            TrackId track_id = track_event_info.track.id;

            // The record's league comes from the LeagueManager's current league, not from the
            // season_progress passed in, so callers need the current league set to match.
            LeagueType rec_lt = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            TrackRecord track_record = GSProxy.playerState.GetTrackRecord(rec_lt, track_id, 0);

            RaceResultsHandler race_results = new RaceResultsHandler(track_id, track_event_info.id, track_record);

            return race_results;
        }

        /// <summary>
        /// Scans m_season_weeks for the first week whose range holds the event's date, then checks
        /// the calendar day for that weekday. It is true only when that day holds an event with the
        /// same id. It is false when no week covers the date or when the day is empty or holds a
        /// different event.
        /// </summary>
        private bool next_event_is_on_calendar(SeasonProgress season_progress, SeasonEvent season_event)
        {
            for (int i = 0; i < m_season_weeks.Count; i++)
            {
                Week week = m_season_weeks[i];
                if (is_date_between_dates(season_event.date, week.startDate, week.endDate))
                {
                    DayOfWeek date_day = get_day_of_week(season_event.date, week.startDate, week.endDate);
                    // The weekday enum value is used directly as the index into week.days, so days
                    // must be stored in DayOfWeek order.
                    return week.days[(int)date_day].todaysEvent != null && week.days[(int)date_day].todaysEvent.id == season_event.eventInfo.id;
                }
            }
            return false;
        }

        /// <summary>
        /// Simulates races in the given series until its next event falls on the player's calendar
        /// or the season has no events left. The current series manager and event-league override
        /// are temporarily switched to that series and put back afterwards.
        /// </summary>
        private void sim_to_next_calendar_event(CareerSeriesManager series_manager)
        {
            // Kept so the caller's league can be restored once the simulated races are done.
            LeagueType original_event_league = m_current_event_league_override;
            bool should_restore_event_league = should_override_current_league();
            if (should_restore_event_league)
            {
                clear_current_event_league_override();
            }
            // sim_race works on get_current_series_manager(), so this override is what makes the
            // loop simulate the given series.
            override_current_series_manager(series_manager.GetLeague());

            SeasonProgress season_progress = series_manager.GetSeasonProgress();
            // The loop ends only because each sim_race commits a result, moving the season on so
            // get_next_event_from_season returns a later event or null.
            for (SeasonEvent season_event = get_next_event_from_season(season_progress);
                 season_event != null && !next_event_is_on_calendar(season_progress, season_event);
                 season_event = get_next_event_from_season(season_progress))
            {
                sim_race(false, false);
            }

            // The override is compared after clearing, so the original series is reselected only
            // when the cleared value differs from the league saved on entry.
            clear_current_event_league_override();
            if (m_current_event_league_override != original_event_league)
            {
                override_current_series_manager(original_event_league);
            }
        }

        /// <summary>
        /// Simulates the current series' next race with AI-only entries. It submits the results,
        /// then commits them with no extra results object, so the season advances just as after a
        /// driven race.
        /// </summary>
        private void sim_race(bool should_display_results, bool should_enforce_state = true)
        {
            IRosterGenerator roster_gen = new SimpleRosterGenerator();
            ISeasonProgress season_progress = get_current_series_manager().GetSeasonProgress();
            // The roster excludes players, so the simulated race never produces a result for the
            // player's car.
            List<CarEntry> opponents = roster_gen.CreateRosterWithoutPlayers(season_progress);
            // Fixed handicap passed to the simple race model for every simulated race.
            const float handicap = 100f;

            ISimRaceModel sim_model = new SimpleSimRaceModel(season_progress, opponents, handicap);

            ISPParticipantRaceResults[] racer_results = sim_model.GetResults();

            submit_race_results(racer_results, should_enforce_state);
            commit_race_results(null, should_display_results, should_enforce_state);
        }
		#endregion

        #region state control
        /// <summary>
        /// Clears the track the tweet manager remembers, so the next event does not reuse the
        /// previous event's track.
        /// </summary>
        private void clear_last_track_from_tweet_manager()
        {
            m_tweet_manager.SetLastTrack(string.Empty);
        }

        /// <summary>
        /// Coroutine run after the player finishes an event. It clears result displays and
        /// completed goals, then simulates the current series forward to the next calendar event
        /// and reselects the league. It refreshes the week and incentive offer. Tweet track memory
        /// and relation incidents are cleared on both exit paths.
        /// </summary>
        private IEnumerator notify_event_complete()
        {
			reset_result_displays();

            ICareerPlayerStateController cpsc = m_career_player_state;
            cpsc.ClearRecentlyCompletedGoals();

            // Races that fall before the next calendar entry are simulated here so the calendar
            // and the season progress agree before the week is updated.
            sim_to_next_calendar_event(get_current_series_manager());
            clear_current_event_league_override();

            if (get_current_series_manager() != null)
            {
                // Skipped when no current series manager exists, which is the case once every
                // series is out of events.
                yield return set_league_for_next_event();
            }

            update_this_week();
            update_incentive_offer();

            CareerProgressState state = get_career_progress_state();
            // In post-season or post-career the offer displays are not filled; post-season
            // preparation takes their place.
            if (state == CareerProgressState.POST_SEASON || state == CareerProgressState.POST_CAREER)
            {
                prepare_post_season();
                clear_last_track_from_tweet_manager();
                m_relation_manager.ClearIncidents();
                yield break;
            }

            // Offer displays are filled before the special invite display is dropped, so the fill
            // step can still see it.
            yield return crt_fill_offer_displays();
            clear_last_track_from_tweet_manager();
            m_relation_manager.ClearIncidents();
            m_special_invite_display = null;
        }

        /// <summary>
        /// Called once the player commits to racing: offer displays are reset, and the player state
        /// is told the player is ready. The current league's new-team-pick flag is cleared so the
        /// pick notice is not shown again.
        /// </summary>
        private void notify_ready_to_race()
        {
			reset_offer_displays();

            ICareerPlayerStateController cpsc = m_career_player_state;
            // Only a concrete HotSeatData.HotSeat has its offer marked as displayed; any other
            // implementation, or no hot seat, skips the mark.
            HotSeatData.HotSeat hot_seat = cpsc.GetHotSeat() != null ? cpsc.GetHotSeat() as HotSeatData.HotSeat : null;
            if (hot_seat != null)
            {
                hot_seat.SetWasOfferDisplayed(true);
            }
            
            cpsc.NotifyReadyToRace();
            m_has_new_team_pick.SetByLeague(get_current_league(), false);
        }

        #region chassis selection
        /// <summary>
        /// Stores the chassis for the next race and refreshes upgrades so m_upgrades reflects it.
        /// </summary>
        private void set_race_chassis(LeagueType league, int bay_idx, TeamChassisType chassis_type)
        {
            m_race_chassis = chassis_type;
            update_upgrades();
        }
		#endregion
        #endregion

        #region data updates and fetches
        /// <summary>
        /// Requires a current series manager; the league is that manager's league.
        /// </summary>
        private LeagueType get_league_type_for_next_event()
        {
            init_validation("LeagueTypeForNextEvent");
            return get_current_series_manager().GetLeague();
        }

        /// <summary>
        /// Returns the first league, in the order CUP, XFINITY, TRUCK, DIRT, where the player has a
        /// joined team. With no team it falls back to the next event's league, or to the
        /// LeagueManager's current league when no series manager exists.
        /// </summary>
        private LeagueType get_league_type_for_highest_joined_team()
        {
            init_validation("LeagueTypeForHighestJoinedTeam");
            ICareerPlayerState cps = m_career_player_state;
            LeagueType desired_league = LeagueType.CUP;
            if (cps.GetJoinedTeamByLeague(desired_league) != null)
            {
                return desired_league;
            }

            desired_league = LeagueType.XFINITY;
            if (cps.GetJoinedTeamByLeague(desired_league) != null)
            {
                return desired_league;
            }

            desired_league = LeagueType.TRUCK;
            if (cps.GetJoinedTeamByLeague(desired_league) != null)
            {
                return desired_league;
            }

            desired_league = LeagueType.DIRT;
            if (cps.GetJoinedTeamByLeague(desired_league) != null)
            {
                return desired_league;
            }

            if (get_current_series_manager() != null)
            {
                return get_league_type_for_next_event();
            }
            return DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
        }

        private bool is_player_on_team_for_league(LeagueType league)
        {
            ICareerPlayerState cps = m_career_player_state;
            return cps.GetJoinedTeamByLeague(league) != null;
        }

        /// <summary>
        /// Comparison for sorting relations: higher score first, then by last name and then first
        /// name in string CompareTo order. For scores 10 and 7 it returns 7 - 10 = -3, so the
        /// score-10 entry sorts first.
        /// </summary>
        private int sort_relations_by_score_then_alpha(RelationDisplay a, RelationDisplay b)
        {
            if (a.score != b.score)
            {
                return b.score - a.score;
            }

            // Personas are looked up in the current league's career persona list, so both ids must
            // exist there.
            LeagueType career_league_type = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            ILeagueDataProvider career_league_data_provider = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(career_league_type);

            IPersona persona_a = career_league_data_provider.careerPersonaList.GetById(a.personaId);
            IPersona persona_b = career_league_data_provider.careerPersonaList.GetById(b.personaId);

            if (persona_a.lastName != persona_b.lastName)
            {
                return persona_a.lastName.CompareTo(persona_b.lastName);
            }

            return persona_a.firstName.CompareTo(persona_b.firstName);
        }

        /// <summary>
        /// True when any event from the current event index to the season's end, including the
        /// current one, is a hot seat event for this season's league. A finished season always
        /// gives false.
        /// </summary>
        private bool hot_seats_are_remaining(ISeasonProgress season_progress)
        {
            if (!season_progress.IsSeasonFinished())
            {
                ISeasonInfo season_info = season_progress.GetSeasonInfo();
                for (int i = season_progress.GetCurrentEventIdx(); i < season_info.seasonEventList.Count; i++)
                {
                    if (m_hot_seat_scheduler.IsEventHotSeat(season_info.seasonEventList[i].eventInfo.id, season_info.leagueType))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Configures the league's facility from the player's joined team, but only when the player
        /// is in that league and the facility is not yet configured, so a configured facility keeps
        /// its state.
        /// </summary>
        private void config_team_facility(LeagueBundle<TeamFacility> team_facility_bundle, ICareerPlayerState cps, LeagueType league)
        {
            if (cps.PlayerIsInLeague(league))
            {
                TeamFacility team_facility = team_facility_bundle.GetByLeague(league);
                if (!team_facility.IsConfigured())
                {
                    ITeamDisplay player_team = cps.GetJoinedTeamByLeague(league);
                    TeamFacilityConfig config = TeamDataLibrary.GetFacilityConfigForTeam(player_team);
                    team_facility_bundle.GetByLeague(league).ConfigureFacility(config);
                }
            }
        }

        private TeamFacility   create_team_facility(LeagueType league)
        {
            return new TeamFacility(league);
        }

        /// <summary>
        /// Points each player-owned joined team's facility at the matching entry of
        /// m_current_team_facility_bundle. Teams not owned by the player are left untouched.
        /// </summary>
        private void attach_facilities_to_custom_teams(ICareerPlayerState cps, ICareerPlayerStateController cpsc)
        {
            List<ITeamDisplay> joined_teams = cps.GetJoinedTeams();
            for (int i = 0; i < joined_teams.Count; i++)
            {
                if (joined_teams[i].isPlayerOwned)
                {
                    // Custom teams only exist in one league right now so its ok to go through all joined teams.
                    PlayerOwnedTeam player_owned_team = cpsc.GetPlayerOwnedTeamForLeague(joined_teams[i].league);
                    // Attach correct pointer based on team league.
                    player_owned_team.SetFacility(m_current_team_facility_bundle.GetByLeague(player_owned_team.league));
                }
            }
        }
        #endregion

        #region stat fetches
        /// <summary>
        /// The number of completed seasons stored in m_historic_seasons.
        /// </summary>
        private int get_season_count()
        {
			return m_historic_seasons.Count;
        }

        private bool can_player_own_team()
        {
            return true;
        }
        #endregion
        #endregion

        #region validator methods
        /// <summary>
        /// Coroutine that builds a season for every league. Ordering matters: per-league season
        /// progress comes before the managers built from the per-league data, save data is loaded
        /// before player-state notices, and the calendar is built before any league is simulated.
        /// The state-dependent display and post-season steps run last.
        /// </summary>
        private IEnumerator prepare_season(PrepareSeasonParams prepare_season_params)
        {
            m_current_week_idx = 0;

            // A save is loaded only when requested and one exists; a request with no save starts
            // fresh.
            bool should_load_from_save = prepare_season_params.shouldLoadFromSave && m_save != null;
            m_career_started = should_load_from_save;

            // The relation manager is created only when missing, so relations carry over into the
            // new season.
            if (m_relation_manager == null)
            {
                m_relation_manager = new RelationManager();
            }

            m_incidents_this_race = new List<IncidentPacket>();

			// APP-11622 - make one of each team facility. THIS IS NECESSARY, SO HOLD OFF ON MOVING OUTSIDE OF CREATE_TEAM_MGR
            if (prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler)
            {
                // Facilities, paused facilities, tweet and tutorial managers and team-pick flags
                // are rebuilt only when the managers are also being recreated.
                m_current_team_facility_bundle = new LeagueBundle<TeamFacility>();
                m_current_team_facility_bundle.SetForEachLeague(create_team_facility);
                m_paused_team_facilities = new LeagueBundle<object>();
                m_tweet_manager = new TweetManager();
                m_tutorial_manager = new TutorialManager();
                m_has_new_team_pick = new LeagueBundle<bool>();
            }

            if (should_load_from_save)
            {
                bool success = load_from_save();
            }

            // Per-league bundles gathered from the data provider and handed to the managers once
            // all four leagues are prepared.
            LeagueBundle<ITeamList> teams = new LeagueBundle<ITeamList>();
            LeagueBundle<IEventList> hot_seat_schedules = new LeagueBundle<IEventList>();
			LeagueBundle<IHotSeatList>	hot_seat_lists = new LeagueBundle<IHotSeatList>();
            LeagueBundle<IIncentiveOfferList> incentive_offer_lists = new LeagueBundle<IIncentiveOfferList>();
            LeagueBundle<IIncentivePayoutSchedule> incentive_payout_schedules = new LeagueBundle<IIncentivePayoutSchedule>();
            LeagueBundle<ISponsorInfoList> sponsor_info_lists = new LeagueBundle<ISponsorInfoList>();
            LeagueBundle<IEventList>	team_pick_schedules = new LeagueBundle<IEventList>();

            m_career_series_managers = new LeagueBundle<CareerSeriesManager>();

            #region CUP
            // Each league's provider fields are read right after that league's season-progress
            // coroutine, so each bundle slot takes what the provider returns at that point.
            yield return crt_prepare_season_progress(LeagueType.CUP,
                                                    prepare_season_params.gameDataProvider,
                                                    should_load_from_save,
                                                    prepare_season_params.nextSeasonVehicle.cup);
            
            if (prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler)
            {
                teams.cup = prepare_season_params.gameDataProvider.teamList;
                hot_seat_lists.cup = prepare_season_params.gameDataProvider.hotSeatList;
                hot_seat_schedules.cup = prepare_season_params.gameDataProvider.hotSeatSchedule;
                incentive_offer_lists.cup = prepare_season_params.gameDataProvider.incentiveOfferList;
                incentive_payout_schedules.cup = prepare_season_params.gameDataProvider.incentivePayoutSchedule;
                sponsor_info_lists.cup = prepare_season_params.gameDataProvider.sponsorInfoList;
                team_pick_schedules.cup = prepare_season_params.gameDataProvider.teamPickSchedule;
            }



            #endregion

            #region XFINITY
            yield return crt_prepare_season_progress(LeagueType.XFINITY,
                                                    prepare_season_params.gameDataProvider,
                                                    should_load_from_save,
                                                    prepare_season_params.nextSeasonVehicle.xfinity);

            if (prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler)
            {
                teams.xfinity = prepare_season_params.gameDataProvider.teamList;
                hot_seat_lists.xfinity = prepare_season_params.gameDataProvider.hotSeatList;
                hot_seat_schedules.xfinity = prepare_season_params.gameDataProvider.hotSeatSchedule;
                incentive_offer_lists.xfinity = prepare_season_params.gameDataProvider.incentiveOfferList;
                incentive_payout_schedules.xfinity = prepare_season_params.gameDataProvider.incentivePayoutSchedule;
                sponsor_info_lists.xfinity = prepare_season_params.gameDataProvider.sponsorInfoList;
                team_pick_schedules.xfinity = prepare_season_params.gameDataProvider.teamPickSchedule;
            }
            #endregion

            #region TRUCK
            yield return crt_prepare_season_progress(LeagueType.TRUCK,
                                                    prepare_season_params.gameDataProvider,
                                                    should_load_from_save,
                                                    prepare_season_params.nextSeasonVehicle.truck);

            if (prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler)
            {
                teams.truck = prepare_season_params.gameDataProvider.teamList;
                hot_seat_lists.truck = prepare_season_params.gameDataProvider.hotSeatList;
                hot_seat_schedules.truck = prepare_season_params.gameDataProvider.hotSeatSchedule;
                incentive_offer_lists.truck = prepare_season_params.gameDataProvider.incentiveOfferList;
                incentive_payout_schedules.truck = prepare_season_params.gameDataProvider.incentivePayoutSchedule;
                sponsor_info_lists.truck = prepare_season_params.gameDataProvider.sponsorInfoList;
                team_pick_schedules.truck = prepare_season_params.gameDataProvider.teamPickSchedule;
            }
            #endregion

            #region DIRT
            yield return crt_prepare_season_progress(LeagueType.DIRT,
                                                    prepare_season_params.gameDataProvider,
                                                    should_load_from_save,
                                                    prepare_season_params.nextSeasonVehicle.dirt);

            if (prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler)
            {
                teams.dirt = prepare_season_params.gameDataProvider.teamList;
                hot_seat_lists.dirt = prepare_season_params.gameDataProvider.hotSeatList;
                hot_seat_schedules.dirt = prepare_season_params.gameDataProvider.hotSeatSchedule;
                incentive_offer_lists.dirt = prepare_season_params.gameDataProvider.incentiveOfferList;
                incentive_payout_schedules.dirt = prepare_season_params.gameDataProvider.incentivePayoutSchedule;
                sponsor_info_lists.dirt = prepare_season_params.gameDataProvider.sponsorInfoList;
                team_pick_schedules.dirt = prepare_season_params.gameDataProvider.teamPickSchedule;
            }
            #endregion

            // The managers are built only after all four per-league slots are filled.
            if (prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler)
            {
                m_team_manager = new TeamManager(teams);
                m_hot_seat_scheduler = new HotSeatScheduler(hot_seat_schedules, hot_seat_lists);
                m_incentive_factory = new IncentiveFactory(incentive_offer_lists, incentive_payout_schedules);
                m_team_pick_scheduler = new TeamPickScheduler(team_pick_schedules);
                m_sponsor_manager = new SponsorManager(sponsor_info_lists);
                // Sponsor logos are hooked up before any offer display that could show them.
                yield return m_sponsor_manager.HookUpSponsorLogos();
            }


            // Hot seats, incentives, sponsors and facilities from the save need the managers built
            // above, so this runs after them.
            if (should_load_from_save)
            {    
                load_hot_seats_from_save(m_career_player_state,
                                         m_hot_seat_scheduler,
                                         m_team_manager,
                                         m_incentive_factory,
					                     prepare_season_params.gameDataProvider.incentiveList,
                                         m_sponsor_manager,
                    m_current_team_facility_bundle);
            }

            // Only a fresh season notifies the player state; a loaded season keeps its saved
            // state.
            if (!should_load_from_save)
            {
                ICareerPlayerStateController cpsc = m_career_player_state;
                cpsc.NotifyPrepareSeason();
            }
			// APP-11622
			// This is still necessary for the API level save to have data all of the league keys
            if (prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler)
            {
                config_team_facility(m_current_team_facility_bundle, m_career_player_state, LeagueType.CUP);
                config_team_facility(m_current_team_facility_bundle, m_career_player_state, LeagueType.XFINITY);
                config_team_facility(m_current_team_facility_bundle, m_career_player_state, LeagueType.TRUCK);
                config_team_facility(m_current_team_facility_bundle, m_career_player_state, LeagueType.DIRT);
            }

            // A start league below INVALID is taken as a real intro league; any other value starts
            // the tutorial career.
            if (get_career_progress_state() == CareerProgressState.PRE_CAREER)
            {
                ICareerPlayerStateController cpsc = m_career_player_state;
                if (prepare_season_params.startLeague < LeagueType.INVALID)
                {
                    cpsc.SetIntroLeague(prepare_season_params.startLeague);
                }
                else
                {
                    // special tutorial career start... DIRT starts with 250$
                    cpsc.AddMoney(CareerProgressUtil.CalculateNewTeamCost(LeagueType.DIRT) - 250);
                    // The tutorial start adds the cost of a new DIRT team minus 250 and marks the
                    // career as started.
                    m_career_started = true;
                }
            }

            create_season_week_schedule();
            create_calendar();

			CareerProgressState state = get_career_progress_state();
			// After an event or race, the calendar points at the event just run; otherwise the
			// current week is recomputed from the calendar.
			bool should_init_to_prev_event = state == CareerProgressState.POST_EVENT || state == CareerProgressState.POST_RACE;
			bool was_pre_career = state == CareerProgressState.PRE_CAREER;
			if( should_init_to_prev_event )
			{
				init_calendar_to_prev_event();
			}
			else
			{
				update_this_week();
			}

            // Leagues are checked in the order DIRT, TRUCK, CUP, XFINITY. Any league whose next
            // event is not on the player's calendar is made current and simulated forward until it
            // is.
            SeasonEvent next_dirt_event = get_next_event_from_season(m_career_series_managers.dirt.GetSeasonProgress());
            if (next_dirt_event != null && !next_event_is_on_calendar(m_career_series_managers.dirt.GetSeasonProgress(), next_dirt_event))
            {
                yield return DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(LeagueType.DIRT);
                sim_to_next_calendar_event(m_career_series_managers.dirt);
            }

            SeasonEvent next_truck_event = get_next_event_from_season(m_career_series_managers.truck.GetSeasonProgress());
            if (next_truck_event != null && !next_event_is_on_calendar(m_career_series_managers.truck.GetSeasonProgress(), next_truck_event))
            {
                yield return DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(LeagueType.TRUCK);
                sim_to_next_calendar_event(m_career_series_managers.truck);
            }

            SeasonEvent next_cup_event = get_next_event_from_season(m_career_series_managers.cup.GetSeasonProgress());
            if (next_cup_event != null && !next_event_is_on_calendar(m_career_series_managers.cup.GetSeasonProgress(), next_cup_event))
            {
                yield return DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(LeagueType.CUP);
                sim_to_next_calendar_event(m_career_series_managers.cup);
            }

            SeasonEvent next_xfinity_event = get_next_event_from_season(m_career_series_managers.xfinity.GetSeasonProgress());
            if (next_xfinity_event != null && !next_event_is_on_calendar(m_career_series_managers.xfinity.GetSeasonProgress(), next_xfinity_event))
            {
                yield return DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(LeagueType.XFINITY);
                sim_to_next_calendar_event(m_career_series_managers.xfinity);
            }

			// Set only after the calendar and the forward simulation are done.
			m_career_started = true;

			// The week is refreshed again because the simulated races may have moved the current
			// events.
			if( !should_init_to_prev_event )
			{
				update_this_week();
			}

            // A new career that is already in post-season after the simulation skips tweets for
            // the series before the start league. Intro screens are marked seen only for leagues
            // ordered after the start league.
            if (was_pre_career && get_career_progress_state() == CareerProgressState.POST_SEASON)
            {
                m_tweet_manager.SkipPreviousSeries(prepare_season_params.startLeague);
                m_has_seen_series_intro.SetForEachLeague(l => l > prepare_season_params.startLeague);
                prepare_post_season();
            }

            if (is_post_season_prep())
            {
                prepare_post_season();
            }

            // A season loaded in POST_RACE commits its pending results without displaying them.
            if (get_career_progress_state() == CareerProgressState.POST_RACE)
            {
                commit_race_results(null, false, true);
            }

            ICareerPlayerState cps = m_career_player_state;

            if (get_career_progress_state() == CareerProgressState.PRE_EVENT)
            {
                ICareerPlayerStateController cpsc = m_career_player_state;
			    LeagueType league = get_current_league();
                // A hot seat counts only when it is in the current league.
                bool is_hot_seat = cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == league;
                // A new incentive offer is made only when the player has neither an incentive nor
                // an offer for this league and is not in a hot seat here.
                if (!is_hot_seat && cpsc.GetIncentive(league) == null && cpsc.GetIncentiveOffer(league) == null)
                {
                    update_incentive_offer();
                }

                yield return crt_fill_offer_displays();
            }
            		

            if (get_current_series_manager() != null)
            {
                // The chassis is saved first because set_league_for_next_event can change
                // m_race_chassis.
                TeamChassisType race_chassis = m_race_chassis;
                yield return set_league_for_next_event();

                if (should_load_from_save)
                {
                    CareerSeriesManager mgr = get_current_series_manager();
                    LeagueType league = mgr.GetLeague();
                    bool is_hot_seat = cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == league;
                    bool is_team_owner = does_player_own_team(league);

                    // After loading, the saved chassis is put back unless the player owns the team
                    // or drives a hot seat in this league.
                    if (!is_team_owner && !is_hot_seat)
                    {
                        m_race_chassis = race_chassis;
                    }
                }
            }

            if (get_career_progress_state() == CareerProgressState.POST_SEASON)
            {
                // Uses the planned, unfinished post-season league first, else the first unfinished
                // league in league priority order.
                PostSeasonStatus post_season_status = get_current_post_season_planned_status();
                if(post_season_status == null)
                    post_season_status = m_post_season_league_status.GetByLeaguePriority(pss => pss.state != PostSeasonState.PSS_COMPLETE);
                List<ITeamDisplay> joined_teams = cps.GetJoinedTeams();

                // Each joined team's league is made current before reading its car number, because
                // get_player_car_number reads the LeagueManager's current league.
                for (int i = 0; i < joined_teams.Count; ++i)
                {
                    LeagueType league = joined_teams[i].league;
                    yield return DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(league);
                    DORNEMEX.Utility.Coroutines.ProductiveCoroutine<string> get_player_car_num = new DORNEMEX.Utility.Coroutines.ProductiveCoroutine<string>(get_player_car_number());
                    yield return get_player_car_num;
                    m_post_season_league_status.GetByLeague(league).carNum = get_player_car_num.Value();
                }
                // The post-season league is left current afterwards; this step needs one of the
                // two lookups above to have found a status.
                yield return DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(post_season_status.league);
            }
        }

        /// <summary>
        /// Coroutine whose final yielded value is the player's car number as a string for the
        /// LeagueManager's current league; prepare_season wraps it in a ProductiveCoroutine and
        /// reads that value. A non-career appearance gives its persona's car number. The career
        /// appearance is loaded if needed and gives its own car number.
        /// </summary>
        private IEnumerator get_player_car_number()
        {
            LeagueType league = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            CarAppearanceId car_appearance_id = get_player_car_appearance(league);
            if (car_appearance_id != CarAppearanceId.CAREER_ID)
            {
                PersonaId persona_id = CarAppearanceManager.GetPersonaForCarAppearance(car_appearance_id);
                IPersona persona = GSProxy.gameState.GetGameDataProvider().personaList.GetById(persona_id);
                yield return persona.carNumberString;
            }
            else
            {
                if (!CarAppearanceManager.IsCarAppearanceLoaded(car_appearance_id))
                {
                    // The career appearance must be loaded before GetCarAppearance can return it.
                    yield return CarAppearanceManager.LoadCarAppearance(car_appearance_id, false);
                }
                ICarAppearance car_appearance = CarAppearanceManager.GetCarAppearance(car_appearance_id);
                yield return car_appearance.car_number.ToString();
                yield break;
            }
        }
		#endregion
        #region non-interface methods
        #region basic methods
        private void init_validation(string caller)
		{
		}

        /// <summary>
        /// Replaces the league's current facility with a new one configured for the team being
        /// joined. A player-owned previous team's facility state is first stored in
        /// m_paused_team_facilities.
        /// </summary>
        private void update_facilities_for_joined_team(LeagueType league, ITeamDisplay last_season_team, ITeamDisplay next_season_team)
        {
            if (last_season_team != null)
            {
                // Save the team facilities that were replaced by joining another team.
                if (last_season_team.isPlayerOwned)
                {
                    m_paused_team_facilities.SetByLeague(league, m_current_team_facility_bundle.GetByLeague(league).GetSaveData());
                }
            }
            TeamFacility new_facility = new TeamFacility(league);
            new_facility.ConfigureFacility(TeamDataLibrary.GetFacilityConfigForTeam(next_season_team));
            m_current_team_facility_bundle.SetByLeague(league, new_facility);
        }

        /// <summary>
        /// Adjusts a facility at a season change. A player-owned team for the coming season has its
        /// work and employees reset. Leaving a team returns a new, unconfigured facility. In every
        /// other case the passed facility is returned unchanged.
        /// </summary>
        private TeamFacility update_facilities_for_new_season(TeamFacility facility, LeagueType league)
        {
            ICareerPlayerState cps = m_career_player_state;
            ITeamDisplay last_season_team = cps.GetJoinedTeamByLeagueInRecentSeason(league);
            ITeamDisplay next_season_team = cps.GetJoinedTeamByLeague(league);

            if((next_season_team != null) && next_season_team.isPlayerOwned)
            { 
                // if player is on the same team reset facility work.
                facility.ResetWorkDone();
                facility.UnassignAllEmployees();
            }

            if((last_season_team != null) && (next_season_team == null))
            {
                // only when player is off the team at the beginning of new season do we need to do things.
                if (last_season_team.isPlayerOwned)
                {
                    // Save the team facilities that were replaced by joining another team.
                    m_paused_team_facilities.SetByLeague(league, m_current_team_facility_bundle.GetByLeague(league).GetSaveData());
                }
                TeamFacility new_facility = new TeamFacility(league);
                return new_facility;
            }
            return facility;
        }
		#endregion

		#region public methods
		/// <summary>
		/// Returns the track name of the current event in the current series, or "Post Season" when
		/// no series manager is current.
		/// </summary>
		private string get_next_track_name()
		{
            CareerSeriesManager mgr = get_current_series_manager();
            if (mgr == null)
            {
                return "Post Season";
            }
            ISeasonProgress season_progress = mgr.GetSeasonProgress();
            SeasonEvent season_event = season_progress.GetSeasonInfo().seasonEventList[season_progress.GetCurrentEventIdx()];
            return season_event.eventInfo.track.trackName;
        }

		/// <summary>
		/// Builds contract displays for the league's team picks, skipping null ids and ids the team
		/// manager cannot find. A special invite team, if any, is added last.
		/// </summary>
		private List<TeamContractDisplay>	get_team_contracts(LeagueType league)
		{
            ICareerPlayerStateController cpsc = m_career_player_state;
			List<TeamId> team_picks = cpsc.GetTeamPicks(league);
            List<TeamContractDisplay> team_contracts = new List<TeamContractDisplay>();
            for (int i = 0; i < team_picks.Count; i++)
            {
                if (team_picks[i] == null)
                {
                    continue;
                }

                ITeamInfo team_info = m_team_manager.FindTeamByIdAndLeague(team_picks[i], league);
                if (team_info == null)
                {
                    continue;
                }
                TeamContractDisplay team_contract = new TeamContractDisplay();
                team_contract.team = new TeamDisplay(team_info, m_sponsor_manager.GetSponsorByTeam(team_info));
                team_contracts.Add(team_contract);
            }

			TeamId special_team = cpsc.GetSpecialInviteTeam(league);
			if (special_team != null)
			{
                ITeamInfo team_info = m_team_manager.FindTeamByIdAndLeague(special_team, league);
				TeamContractDisplay team_contract = new TeamContractDisplay();
				team_contract.team = new TeamDisplay(team_info, m_sponsor_manager.GetSponsorByTeam(team_info));
				team_contracts.Add(team_contract);
			}

			return team_contracts;
		}


        /// <summary>
        /// Picks the signable sponsor with the highest rank for the league, given the player's
        /// standing, fans and reputation.
        /// </summary>
        private SponsorId find_highest_ranked_available_sponsor(LeagueType league)
        {
            ISeasonProgressPlayerViewModel view_model = m_career_series_managers.GetByLeague(league).GetSeasonProgressPlayerViewModel();
            ICareerPlayerState cps = m_career_player_state;
            bool deserve_top = is_in_higher_league(league, cps);
            // In post-season, membership means having a team in the recent season; at other times
            // it means being in the league now.
            bool player_is_in_series = get_career_progress_state() == CareerProgressState.POST_SEASON ?
                                       cps.GetJoinedTeamByLeagueInRecentSeason(league) != null :
                                       cps.PlayerIsInLeague(league);
            // A player not in the series is placed last: with a 40-car maximum the position is 39.
            // A player in a higher league is placed at 0.
            int team_position   = player_is_in_series ? view_model.GetBracketPos() : DORNEMEXOptionsHub.GetMaxRacingCars(league) - 1;
            if (deserve_top)
            {
                team_position = 0;
            }

            int rep = m_relation_manager.CalcReputation();
            int fans = cps.GetFans();
            List<ISponsorInfo> signable_sponsors = m_sponsor_manager.GetSignableSponsors(league, team_position, fans, rep);
            // Sorted by rank descending, so index 0 has the highest rank value.
            signable_sponsors.Sort((a, b) => b.rank - a.rank);
            return signable_sponsors[0].id;
        }

        /// <summary>
        /// Chooses the car appearance the player uses in a league. In post-season it is the career
        /// car for an owned team, the next-season car for another team, or null without a team. A
        /// hot seat in this league gives the hot seat's car, or null with no active hot seat.
        /// Otherwise it is the season progress's player car.
        /// </summary>
        private CarAppearanceId get_player_car_appearance(LeagueType league)
        {
            ICareerPlayerState cps = m_career_player_state;
            if(get_career_progress_state() == CareerProgressState.POST_SEASON)
            {
                ITeamDisplay player_team = cps.GetJoinedTeamByLeague(league);
                if (player_team != null)
                {
                    if (player_team.isPlayerOwned)
                    {
                        return CarAppearanceId.CAREER_ID;
                    }
                    else
                    {
					    ICareerPlayerStateController cpsc = m_career_player_state;
					    return cpsc.GetNextSeasonCar(league);
				    }
                }
                return null;
            }

            if (cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == league)
            {
                HotSeatDisplay hot_seat = cps.GetActiveHotSeat();
                return hot_seat != null ? hot_seat.carToDrive : null;
            }

            ISeasonProgress season_progress = m_career_series_managers.GetByLeague(league).GetSeasonProgress();
			return season_progress.GetPlayerCarAppearanceId();
        }

        /// <summary>
        /// Returns the first league, by league priority, whose post-season status is planned and
        /// not complete, or null when no league qualifies.
        /// </summary>
        private PostSeasonStatus get_current_post_season_planned_status()
        {
            PostSeasonStatus status = m_post_season_league_status.GetByLeaguePriority(pss => pss.isPlanned && pss.state != PostSeasonState.PSS_COMPLETE);
            if (status == null)
                return null;

            bool is_null = status.state == PostSeasonState.PSS_COMPLETE || !status.isPlanned;
            return is_null ? null : status;
        }

        /// <summary>
        /// Training employees moves the league to the templating step; otherwise its post-season is
        /// marked complete.
        /// </summary>
        private void complete_post_season_team_state(LeagueType league, bool should_train_employees)
        {
            PostSeasonStatus status = m_post_season_league_status.GetByLeague(league);
            status.state = should_train_employees ? PostSeasonState.PSS_TEMPLATING : PostSeasonState.PSS_COMPLETE;
        }

        /// <summary>
        /// True only right after an event, in POST_EVENT, when the current series' view model
        /// reports the player just made the playoffs. It is false with no current series or when
        /// the player is in a hot seat in the current league.
        /// </summary>
        private bool just_made_the_playoffs()
        {
			CareerSeriesManager mgr = get_current_series_manager();
            if(mgr == null)
            {
                return false;
            }
            ICareerPlayerState cps = m_career_player_state;
            if (cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == get_current_league())
            {
                return false;
            }
			ISeasonProgressPlayerViewModel view_model = mgr.GetSeasonProgressPlayerViewModel();
			return get_career_progress_state() == CareerProgressState.POST_EVENT && view_model.JustMadePlayoffs();
        }
        #endregion
        #endregion

        #region career mode interface implementation
        #region DORNEMEX.GameState.ISeasonCareerMode implementation

        #region DORNEMEX.SeasonProgressWatcher.ISeasonDataProvider implementation
        /// <summary>
        /// Needs a current series manager; the same holds for the two view-model getters below.
        /// </summary>
        public ISeasonProgress GetCurrentSeasonProgress()
        {
            init_validation("SeasonProgress");
            return get_current_series_manager().GetSeasonProgress();
        }

        public ISeasonProgressViewModel GetCurrentSeasonProgressViewModel()
        {
            init_validation("SeasonProgressViewModel");
            return get_current_series_manager().GetSeasonProgressViewModel();
        }

        public ISeasonProgressPlayerViewModel GetCurrentSeasonProgressPlayerViewModel()
        {
            init_validation("SeasonProgressPlayerViewModel");
            return get_current_series_manager().GetSeasonProgressPlayerViewModel();
        }
        #endregion
        #endregion

        #region DORNEMEX.GameState.IUpgradeProvider implementation
		public IUpgradeCollection GetUpgrades()
		{
            return m_upgrades;
		}
        #endregion

        #region DORNEMEX.SceneInput.IDriverDifficulty implementation
        /// <summary>
        /// Sets how long a driver stays in the player's draft while the player is active or
        /// inactive. Rivals leave at once while the player is active and stay 600 when inactive.
        /// Otherwise the chassis rating sets a required rank: 3, 4 at 82 or more, 5 at 92 or more.
        /// For example a rating of 85 gives 4; a friend ranked 6 (4 &lt; 6) gets 75, one ranked 2
        /// gets 180. Neutral drivers pick one of two timings at random.
        /// </summary>
        public PhysType.DraftBuddyConfiguration GetDraftBuddyConfiguration(PersonaId persona_id)
        {
            PhysType.DraftBuddyConfiguration draft_buddy_configuration;
            draft_buddy_configuration = new PhysType.DraftBuddyConfiguration();
            if (m_relation_manager.IsPersonaNeutralOrBetter(persona_id))
            {
                TeamChassis chassis = get_race_chassis();
                float chassis_rating = get_chassis_rating(chassis);

                // Set the overall value.
                int required_rank = 3;
                if (chassis_rating >= 92.0f) { required_rank = 5; }
                else if (chassis_rating >= 82.0f) { required_rank = 4; }

                // Get the persona's rank in league.
                int persona_rank = m_team_manager.GetRankByPersonaAndLeague(persona_id, get_current_league());

                // Given the rankings of the buddy (lowest is the best) and the player, 
                // we set how fast the buddy will go based on if the player's car rating
                // his ranking.
                if (m_relation_manager.IsPersonaFriend(persona_id))
                {
                    // Player friends come out a bit early to make sure the player has a chance to see them.
                    draft_buddy_configuration.vs_player_inactive_t = 2.0f;

                    if (required_rank < persona_rank)
                    {
                        // Player and friend slow at the same time.
                        draft_buddy_configuration.vs_player_active_t = 75.0f;
                    }
                    else
                    {
                        // Player fast, so friend fast.
                        draft_buddy_configuration.vs_player_active_t = 180.0f;
                    }
                }
                else
                {
                    // Neutral drivers are neutral about if the player tries to draft with them active.
                    // Only into the player is the early return for a draft really important.
                    float chance = UnityS.Random.Range(0.0f, 1.0f);
                    // Half of neutral drivers behave like rivals; the other half get 20 active and
                    // an inactive time that depends on the rank check.
                    if (chance < 0.5f)
                    {
                        draft_buddy_configuration.vs_player_active_t = 0.0f;
                        draft_buddy_configuration.vs_player_inactive_t = 600.0f; // This is insanely long, they will never leave.
                    }
                    else
                    {
                        draft_buddy_configuration.vs_player_active_t = 20.0f;
                        if (required_rank < persona_rank)
                        {
                            // Player slow but neutral driver stays with the player.
                            draft_buddy_configuration.vs_player_inactive_t = 10.0f;
                        }
                        else
                        {
                            // Player fast, neutral driver leaves him.
                            draft_buddy_configuration.vs_player_inactive_t = 6.0f;
                        }
                    }
                }
            }
            else
            {
                // Rivals don't want to stay with the player ever.
                draft_buddy_configuration.vs_player_active_t = 0.0f;
                draft_buddy_configuration.vs_player_inactive_t = 600.0f; // This is insanely long, they will never leave.
            }
            return draft_buddy_configuration;
        }
        #endregion

        #region DORNEMEX.GameState.ICharacterNameProvider implementation
        public string GetCharacterFirstName()
        {
            ICareerPlayerStateController cpsc = m_career_player_state;
            return cpsc.GetCharacterFirstName();
        }

        public string GetCharacterLastName()
        {
            ICareerPlayerStateController cpsc = m_career_player_state;
            return cpsc.GetCharacterLastName();
        }
        #endregion
        #endregion

        #region CareerMode ICareerProgress implementation
        /// <summary>
        /// Returns an empty summary when no save is loaded.
        /// </summary>
        CareerSummary ICareerProgress.GetSummary()
        {
            if (m_save == null)
            {
                return new CareerSummary();
            }

            return m_save.summary;
        }

        CareerProgressState ICareerProgress.GetCurrentState()
        {
            return get_career_progress_state();
        }

        bool ICareerProgress.IsCareerInProgress()
        {
            return is_career_in_progress();
        }

        /// <summary>
        /// Reads the league's series manager from m_career_series_managers, which prepare_season
        /// fills, so these two lookups need prepare_season to have run.
        /// </summary>
        ISeasonProgress ICareerProgress.GetSeasonProgressByLeague(LeagueType league_type)
        {
            init_validation("SeasonProgress");
            CareerSeriesManager mgr = m_career_series_managers.GetByLeague(league_type);
            return mgr.GetSeasonProgress();
        }

        ISeasonProgressViewModel ICareerProgress.GetSeasonProgressViewModelByLeague(LeagueType league_type)
        {
            init_validation("SeasonProgressViewModel");
            CareerSeriesManager mgr = m_career_series_managers.GetByLeague(league_type);
            return mgr.GetSeasonProgressViewModel();
        }
        #endregion
    }
}
