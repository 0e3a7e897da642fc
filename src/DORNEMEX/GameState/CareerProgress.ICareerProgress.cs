/*
 * Implements the ICareerProgress members of CareerProgress explicitly, so they are reached only
 * through that interface, and most of them forward to collaborators held in fields: per-league
 * series managers, the historic-season store, the team, sponsor and relation managers, and
 * per-league facility bundles. Player state lives in m_career_player_state, which is cast to
 * ICareerPlayerState for reads and to ICareerPlayerStateController for changes. Several queries
 * first call init_validation with a label naming the data they rely on. Calendar queries index
 * m_current_week.days with m_current_day, and the IEnumerator members let the caller's coroutine
 * runner wait for season preparation and event completion.
 */
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX.GameState
{
    public partial class CareerProgress : ICareerProgress, IStandingsResultsHandler, IParticipantAngerCoordinator
    {
        /// <summary>
        /// Returns null instead of a view model when no series manager is registered for the
        /// requested league. Callers must handle that null before reading player progress.
        /// </summary>
        ISeasonProgressPlayerViewModel ICareerProgress.GetSeasonProgressPlayerViewModelByLeague(LeagueType league_type)
        {
            init_validation("SeasonProgressPlayerViewModel");
            CareerSeriesManager series_manager = m_career_series_managers.GetByLeague(league_type);
            if (series_manager == null)
            {
                return null;
            }
            return series_manager.GetSeasonProgressPlayerViewModel();
        }

        IHistoricSeasons ICareerProgress.GetHistoricSeasonsByLeague(LeagueType league)
        {
            // Passes the league straight to the historic-season store; no init_validation call is
            // made here.
            return m_historic_seasons.GetHistoricSeasonsByLeague(league);
        }

        /// <summary>
        /// The participant id comes from the league's current season progress, and SeasonHistorian
        /// counts the stored seasons for that id. The league's series manager is dereferenced
        /// without a null check, so one must exist for the league.
        /// </summary>
        int ICareerProgress.GetHistoricParticipatedSeasonCountByLeague(LeagueType league)
        {
            SeasonProgress season_progress = m_career_series_managers.GetByLeague(league).GetSeasonProgress();

            return SeasonHistorian.GetTotalSeasons(m_historic_seasons.GetHistoricSeasonsByLeague(league), season_progress.GetPlayerParticipantId());
        }

        bool ICareerProgress.IsFirstFullSeason(LeagueType league)
        {
            // Only a history of exactly one season for the league gives true; a count of 0, or of
            // 2 or more, gives false.
            int num_historical_seasons_for_this_league = m_historic_seasons.GetCount(league);

            return num_historical_seasons_for_this_league == 1;
        }

        LeagueType ICareerProgress.GetLeagueTypeForNextEvent()
        {
            return get_league_type_for_next_event();
        }

        LeagueType ICareerProgress.GetLeagueTypeForPreviousEvent()
        {
            // LeagueType.MAX acts as the "no previous event" result in two cases: there is no
            // current series manager, or the current event index is 0, meaning the current season
            // has not moved past its first event.
            CareerSeriesManager current_series_manager = get_current_series_manager();
            if (current_series_manager == null)
            {
                return LeagueType.MAX;
            }

            if (current_series_manager.GetSeasonProgress().GetCurrentEventIdx() == 0)
            {
                return LeagueType.MAX;
            }

            // Otherwise the league is read from the season info of the series manager that
            // get_series_manager_for_prev_event picks, which may differ from the current one.
            return get_series_manager_for_prev_event().GetSeasonProgress().GetSeasonInfo().leagueType;
        }

        LeagueType ICareerProgress.GetLeagueTypeForHighestJoinedTeam()
        {
            return get_league_type_for_highest_joined_team();
        }

        bool ICareerProgress.ArePlayoffsActiveForAnySeason()
        {
            // The four leagues are tested in the order dirt, truck, xfinity, cup, and the ||
            // operator stops at the first league whose playoffs are active.
            init_validation("SeasonProgress");

            return  are_playoffs_active_for_season(m_career_series_managers.dirt)  ||
                    are_playoffs_active_for_season(m_career_series_managers.truck) ||
                    are_playoffs_active_for_season(m_career_series_managers.xfinity)    ||
                    are_playoffs_active_for_season(m_career_series_managers.cup);
        }

        CareerStatusPacket ICareerProgress.GetCareerStatusPacket()
        {
            // Fields not assigned below keep the packet's default values; for example numCars and
            // numEmployees stay untouched when the player has neither a joined team nor a hot seat
            // in the current league.
            CareerStatusPacket career_status = new CareerStatusPacket();

            var cps = m_career_player_state as ICareerPlayerState;
            var cpsc = m_career_player_state as ICareerPlayerStateController;

            career_status.currentLeague = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;

            LeagueBundle<bool> league_bundle = new LeagueBundle<bool>();
            // Flags each league where the player's rank is above 0; GetLeagueByPriority then
            // chooses one flagged league using the bundle's own priority rule.
            league_bundle.SetForEachLeague(league => cps.GetPlayerRank(league) > 0);
            career_status.highestLeague = league_bundle.GetLeagueByPriority(rl => rl);

            var joined_team = cps.GetJoinedTeamByLeague(career_status.currentLeague);

            bool has_joined_team = joined_team != null;

            // A hot seat only counts here when its league is the league currently being played, so
            // a hot seat elsewhere leaves the car and employee counts alone.
            bool player_is_in_hot_seat_league = cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == career_status.currentLeague;

            var current_hot_seat = cpsc.GetHotSeat(); 

            // A garage is reported only for a joined team in the current league that is player
            // owned; a hot seat never gives a garage.
            career_status.hasGarage = has_joined_team && joined_team.isPlayerOwned;

            if (has_joined_team)
            {
                // Both counts come from the player's bay in the current league's facility, so
                // chassis or employees in other bays are not counted.
                var facility = m_current_team_facility_bundle.GetByLeague(career_status.currentLeague);

                career_status.numCars = facility.GetAllChassis(facility.GetPlayerBayIdx()).Length;
                career_status.numEmployees = facility.GetAllEmployees(facility.GetPlayerBayIdx()).Length;
            }
            else if (player_is_in_hot_seat_league)
            {
                if (current_hot_seat != null)
                {
                    // In a hot seat the car count is the hot seat's chassis list length and the
                    // employee count is forced to 0.
                    career_status.numCars = current_hot_seat.allChassis.Length;
                    career_status.numEmployees = 0;
                }
            }
 
            return career_status;
        }

        IEnumerator ICareerProgress.NotifyEventComplete()
        {
            // Yielding the inner enumerator lets the caller's coroutine runner drive
            // notify_event_complete to its end before this one finishes.
            yield return notify_event_complete();
        }

        void ICareerProgress.NotifyReadyToRace()
        {
            notify_ready_to_race();
        }

        IEnumerator ICareerProgress.NotifyStartNewSeason()
        {
            // The career is marked as started and every league's facility is updated for the new
            // season before anything else changes.
            m_career_started = true;

            m_current_team_facility_bundle.SetForEachLeague(update_facilities_for_new_season);

            ICareerPlayerStateController cpsc = m_career_player_state as ICareerPlayerStateController;
            // The next-season cars for all four leagues are read before cpsc.NotifyStartNewSeason
            // runs, and those captured values are what prepare_season receives.
            CarAppearanceId next_season_cup_car = cpsc.GetNextSeasonCar(LeagueType.CUP);
            CarAppearanceId next_season_xfinity_car = cpsc.GetNextSeasonCar(LeagueType.XFINITY);
            CarAppearanceId next_season_truck = cpsc.GetNextSeasonCar(LeagueType.TRUCK);
            CarAppearanceId next_season_dirt = cpsc.GetNextSeasonCar(LeagueType.DIRT);

            cpsc.NotifyStartNewSeason();

            PrepareSeasonParams prepare_season_params = new PrepareSeasonParams();
            prepare_season_params.gameDataProvider = GSProxy.gameState.GetGameDataProvider();
            prepare_season_params.shouldLoadFromSave = false;
            prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler = false;
            // A league with no next-season car falls back to CarAppearanceId.CAREER_ID, the value
            // is_player_driving_custom_car treats as the custom car.
            prepare_season_params.nextSeasonVehicle = new LeagueBundle<CarAppearanceId>
                {
                    cup = next_season_cup_car != null ? next_season_cup_car : CarAppearanceId.CAREER_ID,
                    xfinity = next_season_xfinity_car != null ? next_season_xfinity_car : CarAppearanceId.CAREER_ID,
                    truck = next_season_truck != null ? next_season_truck : CarAppearanceId.CAREER_ID,
                    dirt = next_season_dirt != null ? next_season_dirt : CarAppearanceId.CAREER_ID
                };

            // Season preparation runs with shouldLoadFromSave and
            // shouldCreateTeamManagerAndHotSeatScheduler both false, and this coroutine waits for
            // it before notifying the relation manager.
            yield return prepare_season( prepare_season_params );

            // Walks league values 0 to MAX-1 by cast, which relies on LeagueType values being
            // contiguous from 0 with MAX last; only leagues whose facility is configured pass
            // their season progress to the relation manager.
            for (int i = 0; i < (int)LeagueType.MAX; ++i)
            {
                LeagueType l = (LeagueType)i;
                if ( m_current_team_facility_bundle.GetByLeague(l).IsConfigured() )
                    m_relation_manager.NotifyStartNewSeason( m_career_series_managers.GetByLeague(l).GetSeasonProgress() );
            }
        }

        IEnumerator ICareerProgress.NotifyPreSeasonComplete()
        {
            // The incentive offer is refreshed first so the offer displays filled by
            // crt_fill_offer_displays see the updated value.
            update_incentive_offer();

            yield return crt_fill_offer_displays();
            yield break;
        }

        void ICareerProgress.SimRace()
        {
            // Forwards to sim_race with both flags set to true.
            sim_race(true, true);
        }

        bool ICareerProgress.IsPlayerInRace()
        {
            ICareerPlayerState cps = m_career_player_state as ICareerPlayerState;
            // The day is chosen by casting DayOfWeek to an index, where Sunday is 0 and Saturday
            // is 6, so the week's days array needs an entry for each of the seven values.
            CalendarDay calendar_event = m_current_week.days[(int)m_current_day];
            LeagueType event_league = calendar_event.eventsLeague;
            bool player_is_in_events_league = cps.PlayerIsInLeague( event_league );

            // The hot-seat league is compared with the event's league only when the player
            // actually holds a hot seat; otherwise this is false.
            bool player_is_in_hot_seat_league = cps.PlayerIsInHotSeatLeague() ? cps.GetHotSeatLeague() == event_league : false;

            // A hot-seat match only counts when today's calendar entry is itself marked as a
            // hot-seat event.
            bool player_in_hot_seat = calendar_event.isHotSeat && player_is_in_hot_seat_league;

            return player_is_in_events_league || player_in_hot_seat;
        }

        DayOfWeek ICareerProgress.GetCurrentDay()
        {
            return m_current_day;
        }

        int ICareerProgress.GetCurrentWeek()
        {
            // Converts the zero-based stored index to a one-based week number; index 0 is reported
            // as week 1.
            return m_current_week_idx + 1;
        }

        int ICareerProgress.GetCurrentSeasonCount()
        {
            return get_season_count();
        }

        int ICareerProgress.GetCurrentSeasonCount(LeagueType series)
        {
            // Starts from the league's historic season count and subtracts one when the current
            // season is finished. For example, 3 stored seasons with the current season finished
            // gives 2, and with it still running gives 3.
            int num_historical_seasons = m_historic_seasons.GetCount(series);

            var manager = m_career_series_managers.GetByLeague(series);
            if (manager.GetSeasonProgress().IsSeasonFinished())
            {
                num_historical_seasons -= 1;
            }

            return num_historical_seasons;
        }

        List<CalendarDay> ICareerProgress.GetNextWeeksSchedule()
        {
            // A week with no days yields an empty list rather than null.
            if (m_current_week.days == null)
            {
                return new List<CalendarDay>();
            }

            // Returns a new list built from the week's days, so adding or removing entries does
            // not change m_current_week.
            return new List<CalendarDay>(m_current_week.days);
        }
        
        bool ICareerProgress.ShouldStartSeriesIntro(LeagueType league)
        {
            ICareerPlayerState cps = m_career_player_state as ICareerPlayerState;

            // The player counts as on a team when in the league, or during post season while that
            // league's post-season state is not yet PSS_COMPLETE.
            bool player_on_team = cps.PlayerIsInLeague(league) || (is_post_season() && m_post_season_league_status.GetByLeague(league).state != PostSeasonState.PSS_COMPLETE);
            bool has_seen_intro = m_has_seen_series_intro.GetByLeague(league);

            // Hot seats only trigger an intro for DIRT, and only when both the requested league
            // and the player's hot-seat league are DIRT.
            bool in_hot_seat = cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == LeagueType.DIRT && league == LeagueType.DIRT;

            // An intro already seen for the league blocks it regardless of the other conditions;
            // NotifySeriesIntroStarted sets that flag.
            return !has_seen_intro && (in_hot_seat || player_on_team);
        }

        bool ICareerProgress.ShouldTakeIntroPath()
        {
            ICareerPlayerState cps = m_career_player_state as ICareerPlayerState;

            CareerSeriesManager csm = get_current_series_manager();
            ISeasonProgress sp = csm != null ? csm.GetSeasonProgress() : null;
            // The scheduler is asked about today's event only when a current season progress
            // exists; without one this stays false.
            bool first_hot_seat = sp != null ? m_hot_seat_scheduler.IsFirstHotSeat(m_current_week.days[(int)m_current_day].todaysEvent.id, LeagueType.DIRT) : false;

            bool in_hot_seat_league = cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == LeagueType.DIRT;

            // Both conditions must hold: the player's hot seat is in DIRT and today's event is the
            // first DIRT hot seat.
            return in_hot_seat_league && first_hot_seat;
        }

        void ICareerProgress.NotifySeriesIntroStarted(LeagueType league)
        {
            // After this, ShouldStartSeriesIntro returns false for the league.
            m_has_seen_series_intro.SetByLeague( league, true );
        }

        LeagueType ICareerProgress.GetIntroSeries()
        {
            ICareerPlayerStateController cpsc = m_career_player_state as ICareerPlayerStateController;
            return cpsc.GetIntroLeague();
        }

        /// <summary>
        /// First and last names are stored through two separate controller calls, first name first.
        /// </summary>
        void ICareerProgress.SetCharacterName(string first_name, string last_name)
        {
            ICareerPlayerStateController cpsc = m_career_player_state as ICareerPlayerStateController;
            cpsc.SetCharacterFirstName(first_name);
            cpsc.SetCharacterLastName(last_name);
        }

        private bool is_player_driving_custom_car(LeagueType league)
        {
            // CarAppearanceId.CAREER_ID marks the custom car; any other appearance id means a
            // non-custom car.
            return get_player_car_appearance(league) == CarAppearanceId.CAREER_ID;
        }

        bool ICareerProgress.IsPlayerDrivingCustomCar(LeagueType league)
        {
            return is_player_driving_custom_car(league);
        }

        CarAppearanceId ICareerProgress.GetPlayerCarAppearance(LeagueType league)
        {
            return get_player_car_appearance(league);
        }

        bool ICareerProgress.IsGarageSetupAvailable(LeagueType league)
        {
            return false;
        }

        SimResultDisplay ICareerProgress.GetSimResult()
        {
            return m_sim_result_display;
        }

        HotSeatOfferDisplay ICareerProgress.GetHotSeatResult()
        {
            return m_hot_seat_result_display;
        }

        IncentiveResultDisplay ICareerProgress.GetIncentiveResult()
        {
            return m_incentive_result_display;
        }

        RaceResultDisplay ICareerProgress.GetRaceResultDisplay()
        {
            return m_race_result_display;
        }

        DORNEMEX.GameState.OfferDisplay ICareerProgress.GetOffer()
        {
            return m_offer;
        }
        HotSeatOfferDisplay ICareerProgress.GetHotSeatOffer()
        {
            return m_hot_seat_offer_display;
        }

        IncentiveOfferDisplay ICareerProgress.GetIncentiveOffer()
        {
            return m_incentive_offer_display;
        }

        TeamInviteDisplay ICareerProgress.GetTeamInvite()
        {
            return m_special_invite_display;
        }

        bool ICareerProgress.JustMadeThePlayoffs()
        {
            return just_made_the_playoffs();
        }

        bool ICareerProgress.JustMadeBracketX(int participant_count)
        {
            // Returns false when there is no current series manager.
            CareerSeriesManager series_manager = get_current_series_manager();
            if (series_manager == null)
            {
                return false;
            }
            ICareerPlayerState cps = m_career_player_state as ICareerPlayerState;

            // A player racing in a hot seat in the current league never triggers this.
            if (cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == get_current_league())
            {
                return false;
            }

            ISeasonProgressPlayerViewModel season_progress_player_view_model = series_manager.GetSeasonProgressPlayerViewModel();

            // Only the POST_EVENT state can report true; the bracket check itself is left to the
            // season view model.
            return get_career_progress_state() == CareerProgressState.POST_EVENT && season_progress_player_view_model.JustMadeBracketX(participant_count);
        }

        List<TeamSlot> ICareerProgress.GetTeamSlots()
        {
            // Builds the team slots in three passes, each league guarded by its added_ flag:
            // joined teams, then contract, hot-seat or unassigned slots, then unavailable fillers.
            // For example, a player on a truck team outside post season, with no hot seat and open
            // cup teams only, gets truck joined, cup unassigned, dirt unavailable and xfinity
            // unavailable.
            List<TeamSlot> team_slots = new List<TeamSlot>();

            ICareerPlayerState cps = m_career_player_state as ICareerPlayerState;

            bool added_cup = false;
            bool added_xfinity = false;
            bool added_truck = false;
            bool added_dirt = false;

            // service joined teams
            LeagueType league;
            // Joined-team slots are added in the order cup, xfinity, truck, dirt.
            league = LeagueType.CUP;
            if (is_player_on_team_for_league(league))
            {
                TeamSlot cup_team_slot = make_team_slot(league, TeamDisplayType.TDT_JOINED_TEAM);
                cup_team_slot.teamDisplayInfo = cps.GetJoinedTeamByLeague(league);
                team_slots.Add(cup_team_slot);
                added_cup = true;
            }
            league = LeagueType.XFINITY;
            // The flag is assigned from the check inside the condition, so it already holds the
            // result whether or not the branch runs.
            if ((added_xfinity = is_player_on_team_for_league(league)) == true)
            {
                TeamSlot xfinity_team_slot = make_team_slot(league, TeamDisplayType.TDT_JOINED_TEAM);
                xfinity_team_slot.teamDisplayInfo = cps.GetJoinedTeamByLeague(league);
                team_slots.Add(xfinity_team_slot);
                added_xfinity = true;
            }
            league = LeagueType.TRUCK;
            if ((added_truck = is_player_on_team_for_league(league)) == true)
            {
                TeamSlot truck_team_slot = make_team_slot(league, TeamDisplayType.TDT_JOINED_TEAM);
                truck_team_slot.teamDisplayInfo = cps.GetJoinedTeamByLeague(league);
                team_slots.Add(truck_team_slot);
                added_truck = true;
            }
            league = LeagueType.DIRT;
            if ((added_dirt = is_player_on_team_for_league(league)) == true)
            {
                TeamSlot dirt_team_slot = make_team_slot(league, TeamDisplayType.TDT_JOINED_TEAM);
                dirt_team_slot.teamDisplayInfo = cps.GetJoinedTeamByLeague(league);
                team_slots.Add(dirt_team_slot);
                added_dirt = true;
            }

            // service hot seat/post season actions
            CareerProgressState progress_state = get_career_progress_state();
            // During post season, leagues without a joined team get a contracts-available slot
            // when they have at least one available team.
            if (progress_state == CareerProgressState.POST_SEASON)
            {
                league = LeagueType.CUP;
                if (!added_cup && get_available_teams(league).Count > 0)
                {
                    team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_CONTRACTS_AVAILABLE));
                    added_cup = true;
                }
                league = LeagueType.XFINITY;
                if (!added_xfinity && get_available_teams(league).Count > 0)
                {
                    team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_CONTRACTS_AVAILABLE));
                    added_xfinity = true;
                }
                league = LeagueType.TRUCK;
                if (!added_truck && get_available_teams(league).Count > 0)
                {
                    team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_CONTRACTS_AVAILABLE));
                    added_truck = true;
                }
                league = LeagueType.DIRT;
                if (!added_dirt && get_available_teams(league).Count > 0)
                {
                    team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_CONTRACTS_AVAILABLE));
                    added_dirt = true;
                }
            }
            else if (progress_state != CareerProgressState.POST_CAREER && progress_state != CareerProgressState.RETIRED )
            {
                // The hot-seat slot is added for the player's hot-seat league without consulting
                // that league's added_ flag.
                if (cps.PlayerIsInHotSeatLeague())
                {
                    league = cps.GetHotSeatLeague();
                    switch (league)
                    {
                        case LeagueType.CUP:
                            team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_HOT_SEATS_AVAILABLE));
                            added_cup = true;
                            break;
                        case LeagueType.XFINITY:
                            team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_HOT_SEATS_AVAILABLE));
                            added_xfinity = true;
                            break;
                        case LeagueType.TRUCK:
                            team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_HOT_SEATS_AVAILABLE));
                            added_truck = true;
                            break;
                        case LeagueType.DIRT:
                            team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_HOT_SEATS_AVAILABLE));
                            added_dirt = true;
                            break;
                    }
                }
                // Leagues still without a slot get an unassigned slot when they have at least one
                // available team.
                league = LeagueType.CUP;
                if (!added_cup && get_available_teams(league).Count > 0)
                {
                    team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_UNASSIGNED));
                    added_cup = true;
                }
                league = LeagueType.XFINITY;
                if (!added_xfinity && get_available_teams(league).Count > 0)
                {
                    team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_UNASSIGNED));
                    added_xfinity = true;
                }
                league = LeagueType.TRUCK;
                if (!added_truck && get_available_teams(league).Count > 0)
                {
                    team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_UNASSIGNED));
                    added_truck = true;
                }
                league = LeagueType.DIRT;
                if (!added_dirt && get_available_teams(league).Count > 0)
                {
                    team_slots.Add(make_team_slot(league, TeamDisplayType.TDT_UNASSIGNED));
                    added_dirt = true;
                }
            }

            // fill out unavailable leagues
            if(!added_dirt)
            {
                team_slots.Add(make_team_slot(LeagueType.DIRT, TeamDisplayType.TDT_UNAVAILABLE));
                added_dirt = true;
            }
            if (!added_truck)
            {
                team_slots.Add(make_team_slot(LeagueType.TRUCK, TeamDisplayType.TDT_UNAVAILABLE));
                added_truck = true;
            }
            if (!added_xfinity)
            {
                team_slots.Add(make_team_slot(LeagueType.XFINITY, TeamDisplayType.TDT_UNAVAILABLE));
                added_xfinity = true;
            }
            if (!added_cup)
            {
                team_slots.Add(make_team_slot(LeagueType.CUP, TeamDisplayType.TDT_UNAVAILABLE));
                added_cup = true;
            }
            
            return team_slots;
        }

        List<TeamStatusDisplay> ICareerProgress.GetAvailableTeams(LeagueType league_type)
        {
            // Returns the list from get_available_teams after the teams validation step.
            init_validation("Teams");

            return get_available_teams(league_type);
        }

        List<TeamDisplay> ICareerProgress.GetAllTeams(LeagueType league_type)
        {
            init_validation("Teams");

            // Every team in the league is converted, whether or not the player can join it.
            var league_teams = m_team_manager.GetAllTeamsByLeague(league_type);
            return convert_team_list_to_team_display_list(league_teams);
        }

        List<TeamStatusDisplay> ICareerProgress.GetAllTeamStatuses( LeagueType league )
        {
            init_validation("TeamContracts");
            
            ITeamList teams = m_team_manager.GetAllTeamsByLeague(league);
            var statuses = new List<TeamStatusDisplay>();
            ICareerPlayerState cps = m_career_player_state as ICareerPlayerState;
            // During post season the player's team is taken from the most recent season rather
            // than the current one, and each status is built against that team, which may be null.
            ITeamDisplay team = get_career_progress_state() == CareerProgressState.POST_SEASON ? cps.GetJoinedTeamByLeagueInRecentSeason(league) : cps.GetJoinedTeamByLeague(league);

            for( int i = 0; i < teams.Count; ++i)
                statuses.Add( create_team_status_display( teams[i], team ) );
            return statuses;
        }

        List<TeamContractDisplay> ICareerProgress.GetTeamContracts(LeagueType league)
        {
            return get_team_contracts(league);
        }

        TeamDisplay ICareerProgress.GetTeamById(TeamId team_id)
        {
            // Looks up the team by id and pairs it with its sponsor for display.
            init_validation("Teams");

            ITeamInfo team = m_team_manager.FindTeamById(team_id);
            return new TeamDisplay( team, m_sponsor_manager.GetSponsorByTeam( team ) );
        }

        TeamDisplay ICareerProgress.GetTeamByEventId(EventId event_id)
        {
            init_validation("Teams");

            return new TeamDisplay();
        }

        void ICareerProgress.JoinTeam(TeamId team_id, PersonaId persona_to_replace, CarAppearanceId car_to_drive)
        {
            ICareerPlayerStateController cpsc = m_career_player_state as ICareerPlayerStateController;

            // The display is built from the team manager's data plus its sponsor before its member
            // list is changed below.
            ITeamInfo team = m_team_manager.FindTeamById(team_id);
            TeamDisplay team_display = new TeamDisplay(team, m_sponsor_manager.GetSponsorByTeam(team));

            // this team has teammates we need to replace 
            if (persona_to_replace != null)
            {
                // The persona to replace is located by id and removed before the player is added,
                // so the member count stays the same.
                int replace_idx = team_display.members.FindIndex(
                    p =>
                        persona_to_replace == p.id
                    );
                team_display.members.RemoveAt(replace_idx);
            }

            // add the player to the team
            var player_persona = GSProxy.gameState.GetGameDataProvider().personaList.GetById(PersonaId.CAREER_PERSONA_ID);
            team_display.members.Add(player_persona);

            // if leaving another team, leave that team first
            var cps = m_career_player_state as ICareerPlayerState;
            // Any team already joined in the new team's league is left before the new one is
            // joined, so the player holds one joined team per league.
            ITeamDisplay current_team_display = cps.GetJoinedTeamByLeague(team_display.league);
            if (current_team_display != null)
            {
                cpsc.LeaveTeam(current_team_display.id);
            }

            // update career state
            cpsc.JoinTeam(team_display, car_to_drive); 
            // Signing with a team completes the award matching its league.
            switch(team_display.league)
            {
                case LeagueType.DIRT:
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_DIRT);
                    break;
                case LeagueType.TRUCK:
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_TRUCK);
                    break;
                case LeagueType.XFINITY:
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_XFINITY);
                    break;
                case LeagueType.CUP:
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_CUP);
                    break;
            }


            // Facilities are updated using the team the player had in the league's most recent
            // season together with the new team, and the league's post-season team state is
            // completed with false.
            update_facilities_for_joined_team(team_display.league, cps.GetJoinedTeamByLeagueInRecentSeason(team_display.league), team_display);
            complete_post_season_team_state(team_display.league, false);
        }

        void ICareerProgress.LeaveTeam(TeamId team_id)
        {
        }

        /// <summary>
        /// Entries line up with the controller's pick slots: a null id keeps a null entry in its
        /// place, while an id with no matching team in the league is skipped.
        /// </summary>
        List<ITeamDisplay> ICareerProgress.GetTeamPicks( LeagueType league )
        {
            ICareerPlayerStateController cpsc = m_career_player_state as ICareerPlayerStateController;
            List<TeamId> teams = cpsc.GetTeamPicks( league );
            List<ITeamDisplay> team_picks = new List<ITeamDisplay>();
            
            for(int i = 0; i < teams.Count; ++i)
            {
                TeamId team_id = teams[i];
                if(team_id != null)
                {
                    ITeamInfo team = m_team_manager.FindTeamByIdAndLeague(team_id, league);
                    if (team != null)
                    {
                        team_picks.Add( new TeamDisplay(team, m_sponsor_manager.GetSponsorByTeam(team)) as ITeamDisplay);
                    }
                }
                else
                {
                    team_picks.Add( null );
                }
            }
            return team_picks;
        }

        void ICareerProgress.SetTeamPick(LeagueType league, TeamId team_id, int slot_idx)
        {
            ICareerPlayerStateController cpsc = m_career_player_state as ICareerPlayerStateController;

            // A null team id is stored without any availability check, which clears the slot.
            if (team_id == null)
            {
                cpsc.SetTeamPick(league, team_id, slot_idx);
                return;
            }

            ISeasonProgressPlayerViewModel season_view_model = m_career_series_managers.GetByLeague(league).GetSeasonProgressPlayerViewModel();
            // A player who is in a higher league than this one is treated as bracket position 0;
            // otherwise the player's bracket position in this league is used.
            int player_bracket_pos = is_in_higher_league(league, m_career_player_state) ? 0 : season_view_model.GetBracketPos();

            int reputation_score = m_relation_manager.CalcReputation();
 
            ITeamInfo team_info = m_team_manager.FindTeamByIdAndLeague(team_id, league);
            // The team's members are checked against the relation manager for rivals, which feeds
            // the availability test.
            bool has_rivals = m_relation_manager.HasRivalsInList(team_info.members);

            ICareerPlayerState cps = m_career_player_state as ICareerPlayerState;
            ITeamDisplay joined_team = cps.GetJoinedTeamByLeague(league);
            bool is_joined_team = joined_team == null ? false : joined_team.id == team_id;

            // The special invite team for the league is compared by id with the requested team.
            bool is_special_invite = cpsc.GetSpecialInviteTeam(league) == team_id;

            bool is_available = m_team_manager.CalcIsTeamAvailable(team_info, player_bracket_pos, reputation_score, has_rivals, is_joined_team, is_special_invite);

            // The pick is stored only when the team manager reports the team as available;
            // otherwise the call does nothing and reports nothing.
            if (is_available)
            {
                cpsc.SetTeamPick(league, team_id, slot_idx);
            }
        }

        bool ICareerProgress.HasNewTeamPick(LeagueType league)
        {
            // Reads the per-league flag from m_has_new_team_pick without changing it.
            return m_has_new_team_pick.GetByLeague( league );
        }

        ITeamDisplay ICareerProgress.GetSpecialInviteTeam(LeagueType league)
        {
            ICareerPlayerStateController cpsc = m_career_player_state as ICareerPlayerStateController;
            TeamId team_id = cpsc.GetSpecialInviteTeam(league);
            // No special invite in the league returns null rather than an empty display.
            if (team_id == null)
            {
                return null;
            }

            ITeamInfo team = m_team_manager.FindTeamByIdAndLeague(team_id, league);
           
            return new TeamDisplay(team, m_sponsor_manager.GetSponsorByTeam(team));
        }

        ICustomTeamLogoList ICareerProgress.GetCustomTeamLogoList()
        {
            return DORNEMEX.Game.TeamDataLibrary.GetCustomTeamLogoList();
        }

        string[] ICareerProgress.GetCustomTeamNameList()
        {
            return DORNEMEX.Game.TeamDataLibrary.GetCustomTeamNameList();
        }

        /// <summary>
        /// Forwards to can_player_own_team.
        /// </summary>
        bool ICareerProgress.CanPlayerOwnTeam()
        {
            return can_player_own_team();
        }

        void ICareerProgress.StartPlayerOwnedTeam(string team_name, CustomTeamLogoId team_logo_id, LeagueType league, TeamChassisType chassis, EmployeeId employee_id, SponsorId sponsor_id)
        {
            // build sponsor for this team
            ISponsorInfo sponsor_info = m_sponsor_manager.GetSponsor(league, sponsor_id);
            // The sponsor's logo is looked up by the sponsor's id before the display is built.
            SponsorDisplay sponsor_display = new SponsorDisplay(sponsor_info, m_sponsor_manager.GetLogo(sponsor_info.id));

            // build the player owned team
            PlayerOwnedTeam team = new PlayerOwnedTeam(team_name, team_logo_id, league, sponsor_display);

            // build the facility
            TeamFacility facility = m_current_team_facility_bundle.GetByLeague(league);
            // A new facility for the league is configured with the player-owned setup, then its
            // player bay gets the chosen chassis upgrade and the chosen employee.
            facility = new TeamFacility(league);
            facility.ConfigureFacility( TeamFacility.CreatePlayerOwnedConfig(league) );
            facility.UpgradeFacility(facility.GetPlayerBayIdx(), chassis);
            facility.HireEmployee(facility.GetPlayerBayIdx(), employee_id);

            team.SetFacility(facility);

            // notify the CPS
            ICareerPlayerStateController cpsc = m_career_player_state as ICareerPlayerStateController;
            // The controller stores the team, remembers the sponsor name for the league and then
            // activates the team; ContinuePlayerOwnedTeam later reads that name back.
            cpsc.SetPlayerOwnedTeamForLeague( team, league);
            cpsc.SetSponsorName( league, sponsor_display.name );
            cpsc.ActivatePlayerOwnedTeamForLeague( league );


            ICareerPlayerState cps = m_career_player_state as ICareerPlayerState;
            // The sponsor's signing bonus is added before the start-up cost is removed.
            cpsc.AddMoney( sponsor_display.signingBonus );

            StaticTeamFacilityData static_team_data = TeamDataLibrary.GetStaticDataByLeague(league);
            // Start-up cost is the purchase cost plus the initial hire cost and the initial
            // facility upgrade cost. For example, 100000 purchase, 20000 hire and 30000 upgrade
            // remove 150000.
            int start_up_cost = static_team_data.purchaseCost;

            start_up_cost += TeamFacility.CalcInitialHireCost(league, employee_id);
            start_up_cost += TeamFacility.GetInitialFacilityUpgradeCost(league);

            cpsc.RemoveMoney( start_up_cost );

            // persist the facility to the career data
            m_current_team_facility_bundle.SetByLeague(league, facility);

            switch (team.league)
            {
                case LeagueType.DIRT:
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_DIRT);
                    break;
                case LeagueType.TRUCK:
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_TRUCK);
                    break;
                case LeagueType.XFINITY:
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_XFINITY);
                    break;
                case LeagueType.CUP:
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_CUP);
                    break;
            }

            // The league's post-season team state is completed with true here, where JoinTeam and
            // ContinuePlayerOwnedTeam pass false.
            complete_post_season_team_state(league, true);
        }

        void ICareerProgress.ContinuePlayerOwnedTeam(LeagueType league, SponsorId sponsor_id)
        {
            // see if we had a paused facility here
            object paused_team_facility = m_paused_team_facilities.GetByLeague(league);

            TeamFacility facility = m_current_team_facility_bundle.GetByLeague(league);
            if(paused_team_facility != null)
            {
                // The facility is rebuilt from the paused data, written into the bundle and the
                // paused slot is cleared, so a later call does not reload it.
                facility = new TeamFacility(league);
                facility.NotifyLoad( paused_team_facility );
                m_current_team_facility_bundle.SetByLeague(league, facility);                           // update the management with the saved version
                m_paused_team_facilities.SetByLeague(league, null);  
                // clear the paused one since we didnt destroy the team
            }

            // notify the CPS
            ICareerPlayerStateController cpsc = m_career_player_state as ICareerPlayerStateController;
            // The existing player-owned team for the league is reused; no new team is built and no
            // start-up cost is charged here.
            PlayerOwnedTeam team = cpsc.GetPlayerOwnedTeamForLeague(league) as PlayerOwnedTeam;
            team.SetFacility( facility );

            // sponsor
            ISponsorInfo sponsor_info = m_sponsor_manager.GetSponsor(league, sponsor_id);
            SponsorDisplay sponsor_display = new SponsorDisplay(sponsor_info, m_sponsor_manager.GetLogo(sponsor_id));
            // The sponsor display keeps the name stored for the league rather than the name from
            // the sponsor info.
            sponsor_display.name = cpsc.GetSponsorName(league);
            team.sponsor = sponsor_display;

            cpsc.ActivatePlayerOwnedTeamForLeague( league );
            // The signing bonus is added again when the team continues, followed by the award for
            // the team's league.
            cpsc.AddMoney( sponsor_display.signingBonus );
            switch (team.league)
            {
                case LeagueType.DIRT:
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_DIRT);
                    break;
                case LeagueType.TRUCK:
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_TRUCK);
                    break;
                case LeagueType.XFINITY:
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_XFINITY);
                    break;
                case LeagueType.CUP:
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SIGN_WITH_CUP);
                    break;
            }

            // Post-season state is completed with false.
            complete_post_season_team_state(league, false);
        }

        ITeamDisplay ICareerProgress.GetPlayerOwnedTeam(LeagueType league)
        {
            ICareerPlayerStateController cpsc = m_career_player_state as ICareerPlayerStateController;
            // Returns the controller's player-owned team for the league, or null when it has none.
            ITeamDisplay team = cpsc.GetPlayerOwnedTeamForLeague(league);
            return team;
        }

        bool ICareerProgress.HasPlayerOwnedTeamInLeague(LeagueType league)
        {
            ICareerPlayerStateController cpsc = m_career_player_state as ICareerPlayerStateController;
            ITeamDisplay team = cpsc.GetPlayerOwnedTeamForLeague(league);
            return team != null;
        }

        int ICareerProgress.GetPlayerOwnedTeamCost(LeagueType league)
        {
            // This is only the purchase cost; StartPlayerOwnedTeam also charges the initial hire
            // and facility upgrade costs on top.
            return TeamDataLibrary.GetStaticDataByLeague(league).purchaseCost;
        }

        int ICareerProgress.GetReputationScore()
        {
            // Reputation is recomputed by the relation manager on every call.
            return m_relation_manager.CalcReputation();
        }

        List<RelationDisplay> ICareerProgress.GetCurrentRelations()
        {
            init_validation("Rivals");

            List<RelationDisplay> relation_list = new List<RelationDisplay>();

            IPersonaList list = GSProxy.gameState.GetGameDataProvider().personaList;
            // Every persona except the career persona gets a relation entry.
            foreach (IPersona persona in list)
            {
                if (persona.id == PersonaId.CAREER_PERSONA_ID)
                {
                    continue;
                }
                else
                {
                    relation_list.Add(create_relation_display(persona));
                }
            }
           
            // The list is ordered by sort_relations_by_score_then_alpha before returning.
            relation_list.Sort(sort_relations_by_score_then_alpha);

            return relation_list;
        }

        private RelationDisplay create_relation_display( IPersona persona )
        {
            RelationDisplay retVal = new RelationDisplay();
            retVal.personaId = persona.id;
            retVal.driverName = persona.driverName;
            retVal.driverLastName = persona.lastName;
            retVal.carNumber = persona.carNumber;
            retVal.carNumberImg = PersonaAssetWarehouse.GetCarNumberImage(persona);
            retVal.headShot = PersonaAssetWarehouse.GetHeadshot(persona);
            // The score comes from the relation manager for this persona, and the name, car number
            // images and headshot come from the persona and the asset warehouse.
            retVal.score = m_relation_manager.GetRelationshipScore(persona.id);
            return retVal;
        }

        RelationDisplay ICareerProgress.GetCurrentRelation(PersonaId requested_driver)
        {
            init_validation("Rivals");

            // The driver is looked up across all leagues, not only the current one.
            IPersona returned_persona = LeagueManager.Instance.GetPersonaFromAnyLeagueByPersonaId(requested_driver);

            return create_relation_display(returned_persona);
        }

        List<ResponseDisplay> ICareerProgress.GetRecentIncidentList()
        {
            init_validation("Rivals");

            List<IncidentPacket> incidents = m_relation_manager.GetRecentIncidentList();

            List<ResponseDisplay> responses = new List<ResponseDisplay>();

            for (int i = 0; i < incidents.Count; ++i)
            {
                ResponseDisplay response = new ResponseDisplay();
                response.personaId = incidents[i].personaId;

                // The status follows the score's sign: above 0 is FRIEND, below 0 is RIVAL, and 0
                // is NEUTRAL. For example, a score of -15 gives RIVAL.
                int score = m_relation_manager.GetRelationshipScore(incidents[i].personaId);
                if (score > 0)
                {
                    response.relationshipStatus = ResponseDisplay.Status.FRIEND;
                }
                else if (score < 0)
                {
                    response.relationshipStatus = ResponseDisplay.Status.RIVAL;
                }
                else
                {
                    response.relationshipStatus = ResponseDisplay.Status.NEUTRAL;
                }

               
                // The level is derived by the relation manager from the same score used for the
                // status.
                response.level = m_relation_manager.ConvertScoreToLevel(score);

                responses.Add(response);
            }

            return responses;
        }
    }
}
