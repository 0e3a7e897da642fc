/*
 * Covers the calendar, save-loading and post-race reporting parts of the career: looking up days
 * and events in a fixed week schedule, restoring career subsystems from save data, computing race
 * money and chassis wear, and building the result and offer displays shown after an event. After a
 * race, submit_race_results pushes results into the current series manager's season progress. The
 * display builders then read the event just raced through get_previous_event_idx, and
 * crt_fill_offer_displays builds the offers for the coming event. They share
 * m_career_player_state, m_career_series_managers, m_current_week and m_current_day, and each
 * display field stays null until it is filled. Order matters: fill_race_result_display must run
 * before a hot seat result is built, because that builder reads m_race_result_display for its fan
 * total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Game;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using NHostData;

namespace DORNEMEX.GameState
{
    public partial class CareerProgress : ICareerProgress, IStandingsResultsHandler, IParticipantAngerCoordinator
    {
        /// <summary>
        /// Returns the current day of the week for the given target date.
        /// </summary>
        /// <param name="target_date">The target date.</param>
        /// <param name="week_start">The week start.</param>
        /// <param name="week_end">The week end.</param>
        /// <returns></returns>
        private DayOfWeek get_day_of_week(SeasonEvent.Date target_date, SeasonEvent.Date week_start, SeasonEvent.Date week_end)
        {
            // Compares the target's month with the week start's month, not the start with the end.
            // When they match, the day is found by counting forward from the start. Otherwise the
            // target lies in the next month, so it is counted back from the end. Example: for a
            // week running 27..5 across a month change, target day 2 matches 5 - 3, giving
            // (DayOfWeek)(6 - 3) = 3. Target day 28 matches 27 + 1, giving 1.
            bool week_start_and_end_have_same_month = target_date.month == week_start.month;
            if (week_start_and_end_have_same_month)
            {
                // The cast depends on DayOfWeek values 0..6 following the order of days from the
                // week's start, the same index check_event_is_on_calendar uses into week.days.
                for (int idx = 0; idx < 7; idx++)
                {
                    if (target_date.day == week_start.day + idx)
                        return (DayOfWeek)idx;
                }
            }
            else
            {
                for (int idx = 0; idx < 7; idx++)
                {
                    if (target_date.day == week_end.day - idx)
                        return (DayOfWeek)(6 - idx);
                }
            }

            // If no offset within seven days matches, the target is outside the week and MONDAY is
            // returned instead of an error.
            return DayOfWeek.MONDAY;
        }

        /// <summary>
        /// Returns true if the player has races in the specified league
        /// </summary>
        /// <param name="league"></param>
        /// <returns></returns>
        private bool player_has_races_in_league(LeagueType league)
        {
            ICareerPlayerState cps = m_career_player_state;
            bool player_is_in_league = cps.PlayerIsInLeague(league);
            // A hot seat league counts only when the player is in a hot seat league at all.
            // Otherwise GetHotSeatLeague is never consulted.
            bool scheduled_to_do_hotseat = cps.PlayerIsInHotSeatLeague() ? cps.GetHotSeatLeague() == league : false;
            return player_is_in_league || scheduled_to_do_hotseat;
        }

        /// <summary>
        /// Returns the next event on the calendar from given season progress
        /// Returns null if the given season progress is finished and has no next event
        /// </summary>
        /// <param name="season_progress"></param>
        /// <returns></returns>
        private SeasonEvent get_next_event_from_season(SeasonProgress season_progress)
        {
            ISeasonInfo season_info = season_progress.GetSeasonInfo();

            // While the season runs, the current event index points at the event still to be
            // raced. A finished season has no such event, so null is returned.
            if (!season_progress.IsSeasonFinished())
            {
                int current_event_idx = season_progress.GetCurrentEventIdx();
                return season_info.seasonEventList[current_event_idx];
            }

            return null;
        }

        /// <summary>
        /// Returns the previous event on the calendar from the given season progress
        /// Returns null if the player has no races in the season's league
        /// Returns null if there is no previous event on the calendar
        /// </summary>
        /// <param name="season_progress"></param>
        /// <returns></returns>
        private SeasonEvent get_prev_event_from_season(ISeasonProgress season_progress)
        {
            ISeasonInfo season_info = season_progress.GetSeasonInfo();

            if (player_has_races_in_league(season_info.leagueType))
            {
                // For a finished season, counting from Count makes the backward search start at
                // the last event. Otherwise it starts just before the current event.
                int next_event_index = season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count : season_progress.GetCurrentEventIdx();

                // Events not present on the week calendar are skipped. A result of -1 means
                // nothing earlier qualifies.
                int previous_event_index = find_valid_previous_event_index(next_event_index, season_info.seasonEventList);

                if (previous_event_index < 0)
                {
                    return null;
                }

                if (check_event_is_on_calendar(season_info.seasonEventList[previous_event_index]))
                {
                    return season_info.seasonEventList[previous_event_index];
                }

            }
            return null;
        }

        /// <summary>
        /// Walks back from next_event_index - 1 to the nearest event that
        /// check_event_is_on_calendar accepts, or returns -1. Example: next index 3 with event 2
        /// off the calendar and event 1 on it returns 1. With next index 0 the loop never runs and
        /// -1 is returned.
        /// </summary>
        private int find_valid_previous_event_index(int next_event_index, List<SeasonEvent> event_list)
        {
            int index = next_event_index - 1;

            while (index >= 0)
            {
                if (check_event_is_on_calendar(event_list[index]))
                {
                    break;
                }
                index--;
            }

            return index;
        }

        private bool check_event_is_on_calendar(SeasonEvent season_event)
        {
            Week week = find_week_of_date(season_event.date);
            // Turns the event date into a slot in week.days with the same rule as get_day_of_week.
            // Example: in a 7-day week ending on day 5 of the next month, day 3 maps to 7 - 1 - (5
            // - 3) = 4.
            int index = (season_event.date.month == week.startDate.month) ? season_event.date.day - week.startDate.day
                : week.days.Length - 1 - (week.endDate.day - season_event.date.day);
            // The slot must hold an event and its id must equal this event's id. An empty day, or
            // a different event on that date, means the event is not on the calendar.
            return week.days[index].todaysEvent != null && week.days[index].todaysEvent.id == season_event.eventInfo.id;
        }

        private Week find_week_of_date(SeasonEvent.Date date)
        {
            // Linear scan over the schedule built by create_season_week_schedule. The first week
            // whose range contains the date wins.
            for (int idx = 0; idx < m_season_weeks.Count; ++idx)
            {
                if (is_date_between_dates(date, m_season_weeks[idx].startDate, m_season_weeks[idx].endDate))
                {
                    return m_season_weeks[idx];
                }
            }
            // A date outside every scheduled week yields a freshly constructed Week rather than
            // null, so callers always get an object back.
            return new Week();
        }

        /// <summary>
        /// Removes all references of any series manager to their view models
        /// This is done so that when we want to revert to data from a previous week, eventually only the current view model will update when we revert
        /// Because we branch off from the view model data (ie no reverting to it)
        /// </summary>
        private void disconnect_view_models()
        {
            // Runs over every league's series manager held in the bundle, not only the current
            // one.
            m_career_series_managers.DoForAllLeagues((CareerSeriesManager series_manager) =>
            {
                series_manager.DisconnectViewModels();
            });
        }

        private IEnumerator crt_prepare_season_progress(LeagueType league_type, IGameDataProvider game_data_provider, bool should_load_from_save, CarAppearanceId next_season_car)
        {
            // The coroutine waits until the league switch completes, so the series manager is
            // constructed while that league is current.
            yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(league_type);

            CareerSeriesManager career_series_manager = new CareerSeriesManager(league_type, game_data_provider, game_data_provider.careerSeasonDefinition.GetByLeague(league_type), next_season_car);

            if (should_load_from_save)
            {
                // Saved state is applied only when loading. A new career keeps the freshly
                // constructed manager built from the season definition.
                career_series_manager.NotifyLoad(m_save.careerSeriesManagers.GetByLeague(league_type));
            }

            // Stores the manager under its league, so the bundle entry for that league is
            // replaced.
            m_career_series_managers.SetByLeague(league_type, career_series_manager);
        }

        /// <summary>
        /// Restores plain fields first, then each subsystem through its NotifyLoad. It returns
        /// false at the first subsystem that fails. Fields assigned before the failure keep their
        /// loaded values, and later ones are left untouched.
        /// </summary>
        private bool load_from_save()
        {
            // week properties
            m_current_week_idx = m_save.currentWeekIdx;
            m_current_day = m_save.currentDay;

            // chassis
            m_race_chassis = m_save.raceChassis;

            // The player state is restored here without its hot seat, team and sponsor links;
            // load_hot_seats_from_save feeds the same saved data to LoadExtraData together with
            // those dependencies.
            if (!m_career_player_state.NotifyLoad(m_save.careerPlayerState))
            {
                return false;
            }

            // A fresh bundle is created, and each of its four league histories is then loaded from
            // the matching saved entry.
            m_historic_seasons = new HistoricSeasonBundle();
            if (!m_historic_seasons.historicSeasons.cup.NotifyLoad(m_save.historicSeasons.cup))
            {
                return false;
            }

            if (!m_historic_seasons.historicSeasons.xfinity.NotifyLoad(m_save.historicSeasons.xfinity))
            {
                return false;
            }

            if (!m_historic_seasons.historicSeasons.truck.NotifyLoad(m_save.historicSeasons.truck))
            {
                return false;
            }

            if (!m_historic_seasons.historicSeasons.dirt.NotifyLoad(m_save.historicSeasons.dirt))
            {
                return false;
            }

            // rival manager
            if (!m_relation_manager.NotifyRelationManagerLoad(m_save.rivalManager))
            {
                return false;
            }

            // Facilities are loaded per league in the same cup, xfinity, truck, dirt order as the
            // historic seasons.
            if (!m_current_team_facility_bundle.cup.NotifyLoad(m_save.facilities.cup))
            {
                return false;
            }

            if (!m_current_team_facility_bundle.xfinity.NotifyLoad(m_save.facilities.xfinity))
            {
                return false;
            }

            if (!m_current_team_facility_bundle.truck.NotifyLoad(m_save.facilities.truck))
            {
                return false;
            }

            if (!m_current_team_facility_bundle.dirt.NotifyLoad(m_save.facilities.dirt))
            {
                return false;
            }

            m_paused_team_facilities = m_save.pausedFacilities;

            if (!m_tweet_manager.NotifyLoad(m_save.tweetManager))
            {
                return false;
            }

            m_post_season_league_status = m_save.postSeasonLeagueStatus;

            m_has_seen_series_intro = m_save.hasSeenSeriesIntro;

            m_has_new_team_pick = m_save.hasNewTeamPick;

            m_career_started = m_save.careerStarted;

            m_can_view_garage_setups = m_save.canViewGarageSetups;

            if (!m_tutorial_manager.NotifyLoad(m_save.tutorialManager))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Packs the saved player state and every manager it references into one parameter object.
        /// It then reports whether LoadExtraData accepted it.
        /// </summary>
        private bool load_hot_seats_from_save(ICareerPlayerState cps, HotSeatScheduler hot_seat_scheduler, TeamManager team_manager, IncentiveFactory incentive_factory, IIncentiveList incentive_list, SponsorManager sponsor_manager, LeagueBundle<TeamFacility> team_facility_bundle)
        {
            ICareerPlayerStateController cpsc = m_career_player_state;
            CPS_ExtraDataParams save_data = new CPS_ExtraDataParams();
            save_data.data = m_save.careerPlayerState;
            save_data.hot_seat_scheduler = hot_seat_scheduler;
            save_data.team_manager = team_manager;
            save_data.incentive_factory = incentive_factory;
            save_data.incentive_list = incentive_list;
            save_data.sponsor_manager = sponsor_manager;
            save_data.team_facility_bundle = team_facility_bundle;

            if (!cpsc.LoadExtraData(save_data))
            {
                return false;
            }

            return true;
        }

        private IEnumerator set_league_for_next_event()
        {
            CareerSeriesManager series_manager = get_current_series_manager();
            LeagueType league = series_manager.GetLeague();
            // The league switch must finish before the chassis choice below, which depends on the
            // same league.
            yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(league);
            bool player_owns_team = does_player_own_team(league);
            // A player-owned team gets TeamChassisType.None here. Any other case, including no
            // joined team, uses the league's default chassis type.
            m_race_chassis = player_owns_team ? TeamChassisType.None : TeamFacility.GetDefaultChassisTypeForLeague(league);
        }

        private bool does_player_own_team(LeagueType league)
        {
            ICareerPlayerState cps = m_career_player_state;
            ITeamDisplay team = cps.GetJoinedTeamByLeague(league);
            // With no joined team in the league the player is treated as not owning one.
            return team != null && team.isPlayerOwned;
        }

        /// <summary>
        /// Builds 39 consecutive seven-day weeks. Several span a month change, which is why the day
        /// and slot lookups count back from the end date when the months differ.
        /// </summary>
        private void create_season_week_schedule()
        {
            // this organizes the data of each day into weeks
            m_season_weeks = new List<Week>
            {
                new Week(new SeasonEvent.Date(2017, 02, 20), new SeasonEvent.Date(2017, 02, 26)),
                new Week(new SeasonEvent.Date(2017, 02, 27), new SeasonEvent.Date(2017, 03, 05)),
                new Week(new SeasonEvent.Date(2017, 03, 06), new SeasonEvent.Date(2017, 03, 12)),
                new Week(new SeasonEvent.Date(2017, 03, 13), new SeasonEvent.Date(2017, 03, 19)),
                new Week(new SeasonEvent.Date(2017, 03, 20), new SeasonEvent.Date(2017, 03, 26)),
                new Week(new SeasonEvent.Date(2017, 03, 27), new SeasonEvent.Date(2017, 04, 02)),
                new Week(new SeasonEvent.Date(2017, 04, 03), new SeasonEvent.Date(2017, 04, 09)),
                new Week(new SeasonEvent.Date(2017, 04, 10), new SeasonEvent.Date(2017, 04, 16)),
                new Week(new SeasonEvent.Date(2017, 04, 17), new SeasonEvent.Date(2017, 04, 23)),
                new Week(new SeasonEvent.Date(2017, 04, 24), new SeasonEvent.Date(2017, 04, 30)),
                new Week(new SeasonEvent.Date(2017, 05, 1), new SeasonEvent.Date(2017, 05, 7)),
                new Week(new SeasonEvent.Date(2017, 05, 8), new SeasonEvent.Date(2017, 05, 14)),
                new Week(new SeasonEvent.Date(2017, 05, 15), new SeasonEvent.Date(2017, 05, 21)),
                new Week(new SeasonEvent.Date(2017, 05, 22), new SeasonEvent.Date(2017, 05, 28)),
                new Week(new SeasonEvent.Date(2017, 05, 29), new SeasonEvent.Date(2017, 06, 04)),
                new Week(new SeasonEvent.Date(2017, 06, 5), new SeasonEvent.Date(2017, 06, 11)),
                new Week(new SeasonEvent.Date(2017, 06, 12), new SeasonEvent.Date(2017, 06, 18)),
                new Week(new SeasonEvent.Date(2017, 06, 19), new SeasonEvent.Date(2017, 06, 25)),
                new Week(new SeasonEvent.Date(2017, 06, 26), new SeasonEvent.Date(2017, 07, 02)),
                new Week(new SeasonEvent.Date(2017, 07, 03), new SeasonEvent.Date(2017, 07, 09)),
                new Week(new SeasonEvent.Date(2017, 07, 10), new SeasonEvent.Date(2017, 07, 16)),
                new Week(new SeasonEvent.Date(2017, 07, 17), new SeasonEvent.Date(2017, 07, 23)),
                new Week(new SeasonEvent.Date(2017, 07, 24), new SeasonEvent.Date(2017, 07, 30)),
                new Week(new SeasonEvent.Date(2017, 07, 31), new SeasonEvent.Date(2017, 08, 06)),
                new Week(new SeasonEvent.Date(2017, 08, 07), new SeasonEvent.Date(2017, 08, 13)),
                new Week(new SeasonEvent.Date(2017, 08, 14), new SeasonEvent.Date(2017, 08, 20)),
                new Week(new SeasonEvent.Date(2017, 08, 21), new SeasonEvent.Date(2017, 08, 27)),
                new Week(new SeasonEvent.Date(2017, 08, 28), new SeasonEvent.Date(2017, 09, 03)),
                new Week(new SeasonEvent.Date(2017, 09, 04), new SeasonEvent.Date(2017, 09, 10)),
                new Week(new SeasonEvent.Date(2017, 09, 11), new SeasonEvent.Date(2017, 09, 17)),
                new Week(new SeasonEvent.Date(2017, 09, 18), new SeasonEvent.Date(2017, 09, 24)),
                new Week(new SeasonEvent.Date(2017, 09, 25), new SeasonEvent.Date(2017, 10, 01)),
                new Week(new SeasonEvent.Date(2017, 10, 02), new SeasonEvent.Date(2017, 10, 08)),
                new Week(new SeasonEvent.Date(2017, 10, 09), new SeasonEvent.Date(2017, 10, 15)),
                new Week(new SeasonEvent.Date(2017, 10, 16), new SeasonEvent.Date(2017, 10, 22)),
                new Week(new SeasonEvent.Date(2017, 10, 23), new SeasonEvent.Date(2017, 10, 29)),
                new Week(new SeasonEvent.Date(2017, 10, 30), new SeasonEvent.Date(2017, 11, 05)),
                new Week(new SeasonEvent.Date(2017, 11, 06), new SeasonEvent.Date(2017, 11, 12)),
                new Week(new SeasonEvent.Date(2017, 11, 13), new SeasonEvent.Date(2017, 11, 19))
            };

        }

        private bool is_activated()
        {
            // The career counts as activated once the series manager bundle exists, whatever it
            // holds.
            return m_career_series_managers != null;
        }

        private void fill_result_displays(PlayerRaceResult pr, TeamChassis chassis_before_race, TeamChassis chassis_after_race)
        {
            ICareerPlayerStateController cpsc = m_career_player_state;
            ICareerPlayerState cps = m_career_player_state;
            HotSeatDisplay active_hot_seat = cps.GetActiveHotSeat();
            // The league of today's event comes from the current week's day slot, indexed by
            // m_current_day.
            LeagueType event_league = m_current_week.days[(int)m_current_day].eventsLeague;

            DamageReport dr;
            // Without a player result a zero-damage report is built, so the race display still has
            // a report to receive.
            if (pr != null)
            {
                dr = pr.DamageReport;
            }
            else
            {
                dr = new DamageReport();
                dr.damage_aero = 0.0f;
                dr.damage_chassis = 0.0f;
                dr.damage_engine = 0.0f;
                dr.damage_radiator = 0.0f;
            }

            // The race display is attempted first in every case. The hot seat result builder reads
            // its fanFinish, and the method returns early by itself when there is no finish
            // position.
            fill_race_result_display(chassis_before_race, chassis_after_race, dr);
            // Only one extra display is built, checked in this order. An active hot seat comes
            // first. An intro-season event in the hot seat league comes next and gets the sim
            // summary. Any other race with a player result gets the incentive result.
            if (active_hot_seat != null)
            {
                fill_hot_seat_result_display(active_hot_seat);
            }
            else if (cps.PlayerIsInHotSeatLeague() && event_league == cps.GetHotSeatLeague() && cpsc.IsIntroSeason())
            {
                fill_sim_result_display();
            }
            else if (pr != null)
            {
                fill_incentive_result_display(pr);
            }
        }

        private void fill_race_result_display(TeamChassis chassis_before_race, TeamChassis chassis_after_race, DamageReport damage_report)
        {
            CareerSeriesManager series_manager = get_current_series_manager();
            ISeasonProgress season_progress = series_manager.GetSeasonProgress();
            // The event just raced is the one before the current index, or the last event once the
            // season has finished.
            int event_idx = get_previous_event_idx(season_progress);
            int finish_pos = series_manager.GetSeasonProgressPlayerViewModel().GetFinishPos(event_idx);
            // A negative finish position means the player has no result for that event. In that
            // case no race display is built and m_race_result_display keeps its previous value.
            if (finish_pos < 0)
            {
                return;
            }

            m_race_result_display = new RaceResultDisplay();
            m_race_result_display.chassisBeforeRace = new ChassisDisplay(chassis_before_race);
            m_race_result_display.chassisAfterRace = new ChassisDisplay(chassis_after_race);
            m_race_result_display.aeroMaxReturn = calc_max_stat_return_after_race(chassis_before_race.aerodynamics);
            m_race_result_display.engineMaxReturn = calc_max_stat_return_after_race(chassis_before_race.engine);
            m_race_result_display.suspensionMaxReturn = calc_max_stat_return_after_race(chassis_before_race.suspension);

            // The status of every repaired department after a race is a special case
            if (chassis_after_race.aerodynamics == 70 && chassis_after_race.engine == 70 && chassis_after_race.suspension == 70)
            {
                m_race_result_display.returnDamageState = ReturnDamageState.ROUGH;
            }
            else
            {
                // The average damage fraction picks the label: 0.05 or less is CLEAN, up to 0.66
                // is AVERAGE, and anything higher is OK. Example: 0.3 gives AVERAGE.
                float return_damage_percent = calc_chassis_return_damage_percent(chassis_before_race, chassis_after_race);
                if (return_damage_percent <= 0.05f)
                {
                    m_race_result_display.returnDamageState = ReturnDamageState.CLEAN;
                }
                else if (return_damage_percent <= 0.66f)
                {
                    m_race_result_display.returnDamageState = ReturnDamageState.AVERAGE;
                }
                else
                {
                    m_race_result_display.returnDamageState = ReturnDamageState.OK;
                }
            }

            ICareerPlayerState cps = m_career_player_state;
            // The start amount is rebuilt by subtracting the event, team and merch money and the
            // practice award from current money. Current money must therefore already include
            // them, and get_event_team_and_merch_money_earned must return the same sum it did when
            // the money was added.
            m_race_result_display.moneyStart = cps.GetMoney() - get_event_team_and_merch_money_earned() - cps.GetPracticeAwardMoney();
            m_race_result_display.moneyFinish = cps.GetMoney();
            m_race_result_display.fanStart = cps.GetFans();
            LeagueType league_type = m_current_week.days[(int)m_current_day].eventsLeague;
            // Fans earned for the finish are added on top of current fans, so current fans are
            // treated as the pre-race count.
            m_race_result_display.fanFinish = cps.GetFans() + EventUtil.CalculateFansEarned(league_type, finish_pos);
            m_race_result_display.finishPos = finish_pos;
            m_race_result_display.eventInfo = m_current_week.days[(int)m_current_day].todaysEvent;
        }

        private void fill_hot_seat_result_display(HotSeatDisplay hot_seat_display)
        {
            CareerSeriesManager series_manager = get_current_series_manager();
            ISeasonProgress season_progress = series_manager.GetSeasonProgress();
            int event_idx = get_previous_event_idx(season_progress);
            // Builds a result-type display for the event just raced, so success and finish
            // position are filled in.
            m_hot_seat_result_display = make_hot_seat_display(hot_seat_display, season_progress, event_idx, HotSeatOfferType.HST_RESULT);
        }

        private bool hot_seat_succeeded(ISeasonProgressPlayerViewModel sp_player_vm, int event_idx, HotSeatDisplay hot_seat_display)
        {
            return finish_pos_achieved(sp_player_vm, event_idx, hot_seat_display.finishPosRequired);
        }

        private bool finish_pos_achieved(ISeasonProgressPlayerViewModel sp_player_vm, int event_idx, int finish_pos_req)
        {
            // Lower positions are better, and equalling the required position counts as success.
            // Example: required 10 and finished 10 succeeds, while finishing 11 fails.
            return sp_player_vm.GetFinishPos(event_idx) <= finish_pos_req;
        }

        private HotSeatOfferDisplay make_hot_seat_display(HotSeatDisplay hot_seat_display, ISeasonProgress season_progress, int event_idx, HotSeatOfferType offer_type)
        {
            ICareerPlayerState cps = m_career_player_state;
            ISeasonInfo season_info = season_progress.GetSeasonInfo();
            ISeasonProgressPlayerViewModel sp_player_vm = get_current_series_manager().GetSeasonProgressPlayerViewModel();
            // Offers and results share this builder. Fields that only make sense after the race
            // are filled only for results.
            bool result_offer = (offer_type == HotSeatOfferType.HST_RESULT);
            SeasonEvent season_event = season_info.seasonEventList[event_idx];

            HotSeatOfferDisplay hotseat_offer = new HotSeatOfferDisplay();
            hotseat_offer.carNumber = hot_seat_display.carNumber;
            hotseat_offer.finishPosGoal = hot_seat_display.finishPosRequired;
            hotseat_offer.offerType = offer_type;
            LeagueType league = cps.GetHotSeatLeague();
            hotseat_offer.leagueInfo = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league);
            hotseat_offer.eventInfo = season_event.eventInfo;
            hotseat_offer.payout = hot_seat_display.payout;
            hotseat_offer.teamLogo = hot_seat_display.team.teamLogo;
            hotseat_offer.teamName = hot_seat_display.team.teamName;
            hotseat_offer.teamRating = hot_seat_display.team.ranking;
            hotseat_offer.trackName = season_event.eventInfo.track.trackName;
            // A result is shown on the current day. An offer shows the day of the event's date
            // within the current week.
            hotseat_offer.weekDay = result_offer ? m_current_day : get_day_of_week(season_event.date, m_current_week.startDate, m_current_week.endDate);
            // Offers have no finish yet, so 0 is used for them.
            int finish_result = result_offer ? sp_player_vm.GetFinishPos(event_idx) : 0;
            hotseat_offer.finishResult = finish_result;
            hotseat_offer.success = result_offer ? hot_seat_succeeded(sp_player_vm, event_idx, hot_seat_display) : false;
            hotseat_offer.moneyStart = cps.GetMoney();
            // Payout is added only on success. Offers never succeed, so for an offer the finish
            // amount is the current money summed with 0.
            hotseat_offer.moneyFinish = cps.CalculateMoneySum(cps.GetMoney(), hotseat_offer.success ? hot_seat_display.payout : 0);
            if (result_offer)
            {
                int money_earned = hotseat_offer.success ? hotseat_offer.payout : 0;
                hotseat_offer.moneyFinish = cps.CalculateMoneySum(cps.GetMoney(), money_earned);
            }
            hotseat_offer.fanStart = cps.GetFans();
            // The fan total from the race display is reused when one exists. Otherwise fans are
            // shown as unchanged.
            hotseat_offer.fanFinish = m_race_result_display != null ? m_race_result_display.fanFinish : cps.GetFans();
            return hotseat_offer;
        }

        private void fill_sim_result_display()
        {
            LeagueType event_league = m_current_week.days[(int)m_current_day].eventsLeague;
            CareerSeriesManager series_manager = get_current_series_manager();
            ISeasonProgress season_progress = series_manager.GetSeasonProgress();
            ISeasonInfo season_info = season_progress.GetSeasonInfo();
            int event_idx = get_previous_event_idx(season_progress);
            ISeasonProgressViewModel result_view_model = series_manager.GetSeasonProgressViewModel();

            m_sim_result_display = new SimResultDisplay();
            m_sim_result_display.league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(event_league);
            m_sim_result_display.seasonEvent = season_info.seasonEventList[event_idx];
            // Row 0 of the event's results supplies the winner's name and number.
            SPParticipantResultDisplayRow result = result_view_model.GetResultsForEventAtPosition(event_idx, 0);
            m_sim_result_display.winnerName = result.driverName;
            m_sim_result_display.winnerNumber = result.driverNumber;
            m_sim_result_display.winnerNumberImg = result.driverNumberImg;
        }

        private void fill_incentive_result_display(PlayerRaceResult pr)
        {
            m_incentive_result_display = new IncentiveResultDisplay();

            ICareerPlayerStateController cpsc = m_career_player_state;
            LeagueType league = get_current_league();
            // Snapshots the incentive goals before update_incentive changes them, so each goal can
            // be shown with its before and after values.
            Incentive initial_incentive = cpsc.GetIncentive(league);
            if (initial_incentive != null)
            {
                m_incentive_result_display.initialNumberOfRacesCompleted = initial_incentive.racesCompleted;
                m_incentive_result_display.goals = new IncentiveGoalDisplayDelta[initial_incentive.goals.Count];
                for (int goal_idx = 0; goal_idx < initial_incentive.goals.Count; ++goal_idx)
                {
                    m_incentive_result_display.goals[goal_idx] = new IncentiveGoalDisplayDelta();
                    m_incentive_result_display.goals[goal_idx].initialGoal = new IncentiveGoalDisplay(initial_incentive.goals[goal_idx]);
                }
            }

            // The incentive is updated here as a side effect of building the display. Calling this
            // twice for the same race would apply the result twice.
            update_incentive(pr);

            Incentive updated_incentive = cpsc.GetIncentive(league);
            // If no incentive exists after the update, the partly filled display is dropped.
            if (updated_incentive == null)
            {
                m_incentive_result_display = null;
                return;
            }
            // Updated goals are paired by index with the snapshot taken above, so this relies on
            // the goal count not changing during the update.
            for (int goal_idx = 0; goal_idx < updated_incentive.goals.Count; ++goal_idx)
            {
                m_incentive_result_display.goals[goal_idx].currentGoal = new IncentiveGoalDisplay(updated_incentive.goals[goal_idx]);
            }

            ICareerPlayerState cps = m_career_player_state;
            m_incentive_result_display.id = updated_incentive.id;
            m_incentive_result_display.moneyStart = cps.GetMoney();
            // Payout is added to the finish amount only when the incentive succeeded.
            m_incentive_result_display.moneyFinish = updated_incentive.success ? cps.CalculateMoneySum(cps.GetMoney(), updated_incentive.payout) : cps.GetMoney();
            m_incentive_result_display.numberOfRaces = updated_incentive.races;
            m_incentive_result_display.currentNumberOfRacesCompleted = updated_incentive.racesCompleted;
            m_incentive_result_display.payout = updated_incentive.payout;
            m_incentive_result_display.success = updated_incentive.success;
            m_incentive_result_display.complete = updated_incentive.complete;
            ITeamDisplay team = cps.GetJoinedTeamByLeague(league);
            // A player-owned team shows its sponsor's logo. Any other team shows its own logo.
            m_incentive_result_display.teamLogo = team.isPlayerOwned ? team.sponsor.logo : team.teamLogo;
            m_incentive_result_display.fanStart = cps.GetFans();
            // Fans are unchanged by incentives, so the start and finish amounts are equal.
            m_incentive_result_display.fanFinish = cps.GetFans();
        }

        private void fill_special_invite_display(TeamDisplay team)
        {
            m_special_invite_display = new TeamInviteDisplay();
            m_special_invite_display.team = team;
            // Each member's relationship score must be strictly greater than the running maximum
            // to be chosen, so ties keep the earlier member. If no score exceeds this starting
            // value, invitePersona is left unset.
            int cur_max_rel_score = -101 - 40;
            for (int sp_i = 0; sp_i < team.members.Count; ++sp_i)
            {
                int person_rel_score = m_relation_manager.GetRelationshipScore(team.members[sp_i].id);
                if (cur_max_rel_score < person_rel_score)
                {
                    m_special_invite_display.invitePersona = team.members[sp_i];
                    cur_max_rel_score = person_rel_score;
                }
            }
        }

        private int get_current_event_idx(ISeasonProgress season_progress)
        {
            ISeasonInfo season_info = season_progress.GetSeasonInfo();
            // A finished season reports its last event. Example: with 10 events, finished gives 9,
            // while current index 4 gives 4.
            int event_idx = season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count - 1 : season_progress.GetCurrentEventIdx();
            return event_idx;
        }

        private int get_previous_event_idx(ISeasonProgress season_progress)
        {
            ISeasonInfo season_info = season_progress.GetSeasonInfo();
            // Mirrors get_current_event_idx but steps back one. With 10 events, a finished season
            // gives 9 and current index 4 gives 3. At the first event the result is -1.
            int event_idx = season_progress.IsSeasonFinished() ? season_info.seasonEventList.Count : season_progress.GetCurrentEventIdx();
            --event_idx;
            return event_idx;
        }

        private LeagueType get_current_league()
        {
            CareerSeriesManager series_manager = get_current_series_manager();
            LeagueType league = series_manager.GetLeague();
            return league;
        }

        private void update_incentive(PlayerRaceResult pr)
        {
            // Does nothing when there is no race result or no incentive for the current league.
            // Otherwise the incentive object is updated in place.
            if (pr != null)
            {
                ICareerPlayerStateController cpsc = m_career_player_state;
                LeagueType league = get_current_league();
                Incentive incentive = cpsc.GetIncentive(league);
                if (incentive != null)
                {
                    incentive.UpdateIncentive(pr);
                }
            }
        }

        private void update_incentive_offer()
        {
            CareerSeriesManager series_manager = get_current_series_manager();
            if (series_manager == null)
            {
                return;
            }

            ICareerPlayerStateController cpsc = m_career_player_state;
            ICareerPlayerState cps = m_career_player_state;
            LeagueType league = get_current_league();
            SeasonProgress season_progress = m_career_series_managers.GetByLeague(league).GetSeasonProgress();
            // A new random offer is created only while the season is running, the player is in the
            // league and no offer is pending, so an existing offer is never replaced.
            if (!season_progress.IsSeasonFinished() && cps.PlayerIsInLeague(league) && cpsc.GetIncentiveOffer(league) == null)
            {
                RandomIncentiveOfferCreationParams incentive_params;
                incentive_params = new RandomIncentiveOfferCreationParams();
                incentive_params.league = league;
                incentive_params.seasonProgress = series_manager.GetSeasonProgress();
                // The player's standings bracket position and the joined team's ranking feed the
                // random offer.
                incentive_params.standingsPosition = series_manager.GetSeasonProgressPlayerViewModel().GetBracketPos();
                incentive_params.leagueRank = cps.GetJoinedTeamByLeague(incentive_params.league).ranking;
                IncentiveOffer inc_offer = m_incentive_factory.MakeRandomIncentiveOffer(incentive_params);
                cpsc.SetIncentiveOffer(inc_offer, league);
            }
        }

        private IEnumerator crt_fill_offer_displays()
        {
            ICareerPlayerStateController cpsc = m_career_player_state;
            ICareerPlayerState cps = m_career_player_state;
            // Intro-season careers get the looking-for-offer display first, before any other offer
            // display is built.
            if (cpsc.IsIntroSeason())
            {
                fill_looking_for_offer_display();
            }

            // hot seat offer
            if (cps.GetActiveHotSeat() != null)
            {
                // we must set the league to the hotseat league so that we can generate an offer for that league
                LeagueType init_league = get_current_league();
                // Each league switch is awaited before continuing, and the starting league is
                // restored after the hot seat offer is built.
                yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(cps.GetHotSeatLeague());

                fill_hot_seat_offer_display();
                yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(init_league); // reset back to init league
            }

            // incentive offers
            LeagueType current_league = get_current_league();
            // Incentive contracts are offered only when the player holds no current incentive for
            // the league and an offer is waiting.
            if (cps.GetCurrentIncentive(current_league) == null && cpsc.GetIncentiveOffer(current_league) != null)
            {
                fill_available_incentive_contracts();
            }
            yield break;
        }

        private void fill_looking_for_offer_display()
        {
            ICareerPlayerStateController cpsc = m_career_player_state;
            m_offer = new OfferDisplay();
            // The display reports an offer only when a hot seat is scheduled. The week number
            // shown is one-based.
            m_offer.hasOffer = cpsc.GetScheduledHotSeat() != null;
            m_offer.weekNumber = m_current_week_idx + 1;
        }

        private void fill_hot_seat_offer_display()
        {
            ICareerPlayerState cps = m_career_player_state;
            ICareerPlayerStateController cpsc = m_career_player_state;
            // Uses the hot seat league's own season progress and its current event, not the
            // current league's.
            ISeasonProgress season_progress = m_career_series_managers.GetByLeague(cps.GetHotSeatLeague()).GetSeasonProgress();
            int event_idx = get_current_event_idx(season_progress);
            m_hot_seat_offer_display = make_hot_seat_display(cpsc.GetScheduledHotSeat(), season_progress, event_idx, HotSeatOfferType.HST_OFFER);
        }

        /// <summary>
        /// Expects a non-null incentive offer for the current league. crt_fill_offer_displays
        /// checks for one before calling.
        /// </summary>
        private void fill_available_incentive_contracts()
        {
            m_incentive_offer_display = new IncentiveOfferDisplay();

            ICareerPlayerStateController cpsc = m_career_player_state;
            LeagueType league = get_current_league();
            IncentiveOffer incentive_offer = cpsc.GetIncentiveOffer(league);
            m_incentive_offer_display.easyIncentive = new IncentiveDisplay(incentive_offer.easyIncentive);
            m_incentive_offer_display.mediumIncentive = new IncentiveDisplay(incentive_offer.mediumIncentive);
            m_incentive_offer_display.hardIncentive = new IncentiveDisplay(incentive_offer.hardIncentive);
            int cur_pos = m_career_series_managers.GetByLeague(league).GetSeasonProgressPlayerViewModel().GetBracketPos();
            m_incentive_offer_display.currentStandingsPos = cur_pos;
            m_incentive_offer_display.nextUpgradeStandingsPos = m_incentive_factory.GetNextPayoutIncreasePos(cur_pos, league);
            // A negative next position from the incentive factory means no further payout increase
            // is reachable.
            m_incentive_offer_display.canUpgradePayout = m_incentive_offer_display.nextUpgradeStandingsPos >= 0;
            ICareerPlayerState cps = m_career_player_state;
            ITeamDisplay joined_team = cps.GetJoinedTeamByLeague(league);
            m_incentive_offer_display.teamLogo = joined_team.isPlayerOwned ? joined_team.sponsor.logo : joined_team.teamLogo;
        }

        private void reset_result_displays()
        {
            // A null field means no display of that kind is present.
            m_sim_result_display = null;
            m_hot_seat_result_display = null;
            m_incentive_result_display = null;
            m_race_result_display = null;
        }

        private void reset_offer_displays()
        {
            m_offer = null;
            m_hot_seat_offer_display = null;
            m_incentive_offer_display = null;
        }

        private void submit_race_results(ISPParticipantRaceResults[] race, bool should_enforce_state = true)
        {
            CareerProgressState state = get_career_progress_state();

            // The SeasonProgress must be for the same league as the race results
            if (!should_override_current_league())
            {
                // When no league override applies, the override is set to the league of the
                // manager that is current at this moment.
                override_current_series_manager(get_current_series_manager().GetLeague());
            }

            // The season progress itself consumes the results. It is assumed to be the one that
            // advances the current event index read later by get_previous_event_idx.
            IStandingsResultsHandler results_handler = get_current_series_manager().GetSeasonProgress();
            results_handler.SubmitRaceResults(race);
        }

        private int get_event_team_and_merch_money_earned()
        {
            ICareerPlayerState cps = m_career_player_state;
            ITeamDisplay team = cps.GetJoinedTeamByLeague(get_current_league());
            int money = 0;
            // With no joined team in the current league the amount is 0.
            if (team != null)
            {
                CareerSeriesManager series_manager = get_current_series_manager();
                SeasonProgress season_progress = series_manager.GetSeasonProgress();
                int event_idx = get_previous_event_idx(season_progress);
                SeasonEvent season_event = season_progress.GetSeasonInfo().seasonEventList[event_idx];
                int player_finish_pos = series_manager.GetSeasonProgressPlayerViewModel().GetFinishPos(event_idx);
                int race_participant_count = series_manager.GetSeasonProgressViewModel().GetEventResults(event_idx).Length;
                // Event payout depends on the finish position and on how many participants the
                // event's results hold.
                int payout = EventUtil.GetPayoutBasedOnFinishPosition(season_event.eventInfo, player_finish_pos, race_participant_count);

                int fan_count = cps.GetFans();

                // adds merch money to event and team money
                LeagueType type = season_progress.GetSeasonInfo().leagueType;
                // Merch money depends on the current fan count, so computing it before and after
                // fans change can give different sums.
                int merch_money = MerchandiseCalculator.CalcMerchPayout(type, race_participant_count, player_finish_pos, fan_count);

                money = payout + team.payout + merch_money;
                // The total is halved with integer division unless the team is player-owned.
                // Example: 5000 + 2000 + 1001 = 8001 becomes 4000.
                money /= team.isPlayerOwned ? 1 : 2;
            }

            return money;
        }

        private void add_event_and_team_money()
        {
            ICareerPlayerStateController cpsc = m_career_player_state;
            // Adds the same amount that fill_race_result_display later subtracts to rebuild the
            // start amount.
            cpsc.AddMoney(get_event_team_and_merch_money_earned());
        }

        private void degrade_chassis(TeamChassis chassis, DamageReport damage_report)
        {
            float damage_factor_reduction_multiplier_for_aero = 1.0f; // The percentage of damage_factor that is applied to aero (0.0 to 1.0)
            float damage_factor_reduction_multiplier_for_engine = 1.0f; // The percentage of damage_factor that is applied to engine (0.0 to 1.0)
            float damage_factor_reduction_multiplier_for_suspension = 1.0f; // The percentage of damage_factor that is applied to suspension(0.0 to 1.0)

            // For each department, the target is the lower of the post-race cap from
            // calc_max_stat_return_after_race minus the damage factor, floored at 70. The stat is
            // interpolated toward that target and rounded down. Example: engine 100 has cap 80,
            // and a damage factor of 4 gives a target of 76.
            float damage_factor = calculate_damage_factor(TeamDepartmentType.TDT_ENGINE, damage_report, chassis.engine);
            int max_stat_after_return = calc_max_stat_return_after_race(chassis.engine);
            chassis.engine = Mathf.FloorToInt(DORNEMEXMath.Interpolate(chassis.engine, DORNEMEXMath.Max(70f, max_stat_after_return - damage_factor), damage_factor_reduction_multiplier_for_engine));

            damage_factor = calculate_damage_factor(TeamDepartmentType.TDT_AERODYNAMICS, damage_report, chassis.aerodynamics);
            max_stat_after_return = calc_max_stat_return_after_race(chassis.aerodynamics);
            chassis.aerodynamics = Mathf.FloorToInt(DORNEMEXMath.Interpolate(chassis.aerodynamics, DORNEMEXMath.Max(70f, max_stat_after_return - damage_factor), damage_factor_reduction_multiplier_for_aero));

            damage_factor = calculate_damage_factor(TeamDepartmentType.TDT_SUSPENSION, damage_report, chassis.suspension);
            max_stat_after_return = calc_max_stat_return_after_race(chassis.suspension);
            chassis.suspension = Mathf.FloorToInt(DORNEMEXMath.Interpolate(chassis.suspension, DORNEMEXMath.Max(70f, max_stat_after_return - damage_factor), damage_factor_reduction_multiplier_for_suspension));

            // Marks the chassis for repair whatever damage was applied.
            chassis.needsRepairs = true;
        }

        private int calc_max_stat_return_after_race(int stat_before_race)
        {
            // Only a third of the amount above 70 survives a race, using integer division.
            // Example: 100 gives 80, 85 gives 75, 71 gives 70.
            return 70 + (stat_before_race - 70) / 3;
        }

        private float calc_chassis_return_damage_percent(TeamChassis before_chassis, TeamChassis after_chassis)
        {
            // To calculate the damage percent of the return, we take a percent of damage of each
            // department and average them.
            // Ex. Max value before with not damage 100, after = 90 -> 100 - 90 = 10/(100-70) = 10/30
            // This total number of statuses of all 3 degradeable departments (excludes Operations since that is never repaired)
            float percent = 0f;
            int max_stat_before = calc_max_stat_return_after_race(before_chassis.aerodynamics);
            int damage_dealt = max_stat_before - after_chassis.aerodynamics;
            int max_damage_possible = max_stat_before - 70;
            // A department whose cap is 70 has no room for damage, so it contributes 0 and is
            // excluded from the divisor below.
            float sub_percent = max_stat_before == 70 ? 0f : (float)damage_dealt / (float)max_damage_possible;
            percent += max_stat_before == 70 ? 0 : 1;

            max_stat_before = calc_max_stat_return_after_race(before_chassis.engine);
            damage_dealt = max_stat_before - after_chassis.engine;
            max_damage_possible = max_stat_before - 70;
            float sub_percent_2 = max_stat_before == 70 ? 0f : (float)damage_dealt / (float)max_damage_possible;
            percent += max_stat_before == 70 ? 0 : 1;

            max_stat_before = calc_max_stat_return_after_race(before_chassis.suspension);
            damage_dealt = max_stat_before - after_chassis.suspension;
            max_damage_possible = max_stat_before - 70;
            float sub_percent_3 = max_stat_before == 70 ? 0f : (float)damage_dealt / (float)max_damage_possible;
            percent += max_stat_before == 70 ? 0 : 1;

            // Averages only the departments that could take damage. Example: aero 100 to 74 gives
            // cap 80 and 6 of 10 = 0.6. Engine at 70 is excluded. Suspension 91 to 77 gives cap 77
            // and 0. The result is (0.6 + 0) / 2 = 0.3.
            return (sub_percent + sub_percent_2 + sub_percent_3) / percent;
        }
    } // class CareerProgress
} // namespace DORNEMEX.GameState
