/*
 * Handles the career-mode work that follows a race, along with the helpers that set up the next
 * one. commit_race_results is the hub. It commits standings and degrades a player-owned chassis
 * after damage. It resets the team facility, may add team pick slots and special invites, and
 * reports incidents, relationships and playoff awards. It then settles the hot seat, incentive,
 * money and fans. Other helpers choose the race chassis and turn its stats and pit crew levels
 * into upgrade modifiers, list joinable teams sorted by difficulty, and total the player's
 * per-league stats. fake_race simulates a race and feeds it through the same submit-then-commit
 * interface, with m_incidents_this_race set between the two calls.
 */
using System;
using System.Collections.Generic;

using DORNEMEX;
using DORNEMEX.Game;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using NMGIEngineCore;

namespace DORNEMEX.GameState {
    public partial class CareerProgress : ICareerProgress, IStandingsResultsHandler, IParticipantAngerCoordinator {

        /// <summary>
        /// Returns how far a department stat drops after race damage, scaled between 0 and
        /// max_damage. Each department weights its own damage type double and divides by the total
        /// weight, so equal damage in every area gives the same fraction for all three. Departments
        /// other than engine, aerodynamics and suspension return 0.
        /// </summary>
        private float calculate_damage_factor(TeamDepartmentType department_type, NHostData.DamageReport damage_report, int start_stat) {
            // Integer division truncates. Start stat 85 gives (85 - 70) / 3 = 5, 100 gives 10, and
            // 72 gives 0. A stat under 70 gives zero or a negative cap.
            int max_damage = (start_stat - 70) / 3;

            // With the track set to no damage, the method returns max_damage itself and skips the
            // weighted mix.
            if (GSProxy.gameState.GetTrackSettingsData().damage == TrackSettingsConfig.DamageSettings.NO_DAMAGE) {
                return max_damage;
            }

            float damage_factor = 0f;

            switch(department_type) {
                case TeamDepartmentType.TDT_ENGINE:
                    // Engine and radiator damage count double for the engine department. Example:
                    // engine damage 0.5 with the rest at 0 gives 1.0 / 6, about 0.17 of max_damage.
                    damage_factor = (damage_report.damage_engine + damage_report.damage_radiator) * 2f + 
                        damage_report.damage_aero + damage_report.damage_chassis;
                    // The weights total 6 (2 + 2 + 1 + 1). If each damage value lies in 0..1, the
                    // factor stays in 0..1, which is the input range Map expects.
                    damage_factor /= 6f;
                    return DORNEMEXMath.Map(0f, 1f, 0f, max_damage, damage_factor);
                // Aero damage counts double here and the weights total 5. Example: aero 0.5 with
                // the rest at 0 gives 1.0 / 5 = 0.2, and with max_damage 5 that is a drop of 1.
                case TeamDepartmentType.TDT_AERODYNAMICS:
                    damage_factor = damage_report.damage_engine + damage_report.damage_radiator + 
                        damage_report.damage_aero * 2f + damage_report.damage_chassis;
                    damage_factor /= 5f;
                    return DORNEMEXMath.Map(0f, 1f, 0f, max_damage, damage_factor);
                // Chassis damage counts double for suspension, again over a total weight of 5.
                case TeamDepartmentType.TDT_SUSPENSION:
                    damage_factor = damage_report.damage_engine + damage_report.damage_radiator + 
                        damage_report.damage_aero + damage_report.damage_chassis * 2f;
                    damage_factor /= 5f;
                    return DORNEMEXMath.Map(0f, 1f, 0f, max_damage, damage_factor);
            }

            return 0f;
        }

        /// <summary>
        /// Comparator for List.Sort; the first element after sorting becomes the special invite. A
        /// larger ranking sorts first, then a larger friend invite requirement, then a larger
        /// reputation requirement. Teams without the no-rivals requirement come before teams that
        /// have it, and any remaining tie is broken by team name in reverse order.
        /// </summary>
        private int sort_for_special_invite(TeamDisplay a, TeamDisplay b) {
            if (a.ranking != b.ranking) {
                return b.ranking - a.ranking;
            }

            if (a.friendInviteReq != b.friendInviteReq) {
                return b.friendInviteReq - a.friendInviteReq;
            }

            if (a.reputationReq != b.reputationReq) {
                return b.reputationReq - a.reputationReq;
            }

            if (a.noRivalsOnTeamReq != b.noRivalsOnTeamReq) {
                // When a has the no-rivals requirement it returns 1, so a sorts after b.
                return a.noRivalsOnTeamReq ? 1 : -1;
            }

            return b.teamName.CompareTo(a.teamName);
        }

        /// <summary>
        /// Adds at most one special invite per call, and only when the scheduler says so for the
        /// current pick count and invite state. The player's picks, the existing invite, the
        /// scheduled hot seat team and the joined team are all excluded, so the invite never
        /// repeats a team the player already has access to. Nothing happens when no team qualifies.
        /// </summary>
        private void maybe_create_a_team_invite(LeagueType league, ICareerPlayerStateController cpsc, ICareerPlayerState cps) {
            int team_picks = cpsc.GetTeamPicks(league).Count;
            bool has_team_invite = cpsc.GetSpecialInviteTeam(league) != null;
            bool should_trigger = m_team_pick_scheduler.ShouldTriggerSpecialInvite(team_picks, has_team_invite);
            if (should_trigger) {
                ITeamDisplay current_team = cps.GetJoinedTeamByLeague(league);
                TeamId current_team_id = current_team != null ? current_team.id : null;
                List<TeamId> excluded_team_ids = get_excluded_teams_for_special_contracts(league, cpsc);
                // The joined team is excluded on top of the shared exclusion list. When no team is
                // joined, a null id is added.
                excluded_team_ids.Add(current_team_id);
                List<TeamDisplay> invite_teams = m_team_manager.FindSpecialInviteTeams(league, m_relation_manager, excluded_team_ids, m_sponsor_manager);
                invite_teams.Sort(sort_for_special_invite);
                TeamDisplay invite_team = invite_teams.Count > 0 ? invite_teams[0] : null;
                if (invite_team != null) {
                    cpsc.SetSpecialInviteTeam(league, invite_team.id);
                    fill_special_invite_display(invite_team);
                }
            }
        }

        /// <summary>
        /// Offers a team in the next league up once the player has just made the playoffs, unless
        /// the player already races in a higher league. The search first tries max(hot seat rank,
        /// 3) and, if nothing is found, one step further, capped at 5.
        /// </summary>
        private void maybe_create_a_playoff_team_invite(LeagueType current_league, ICareerPlayerStateController cpsc) {
            if(just_made_the_playoffs() && !is_in_higher_league(current_league, m_career_player_state)) {
                LeagueType next_league = get_next_league_up(current_league);
                // get_next_league_up returns its input for the top league, so this test skips
                // leagues with nothing above them.
                if(next_league != current_league) {
                    int lowest_pos = DORNEMEXMath.iMax(cpsc.GetHotSeatRank(), 3);
                    List<TeamId> excluded_team_ids = get_excluded_teams_for_special_contracts(next_league, cpsc);
                    ITeamInfo team = m_team_manager.FindRandomTeamByRankExcludingTeams(lowest_pos, excluded_team_ids, next_league);
                    if(team == null) {
                        // Example: hot seat rank 2 gives 3, then a retry with 4. Rank 5 gives 5
                        // and retries with min(5, 6) = 5, the same value again.
                        lowest_pos = DORNEMEXMath.iMin(5, lowest_pos + 1);
                        team = m_team_manager.FindRandomTeamByRankExcludingTeams(lowest_pos, excluded_team_ids, next_league);
                    }
                    if(team != null) {
                        cpsc.SetSpecialInviteTeam(next_league, team.id);
                        TeamDisplay team_display = new TeamDisplay(team, m_sponsor_manager.GetSponsorByTeam(team));
                        fill_special_invite_display(team_display);
                    }
                }
            }
        }

        /// <summary>
        /// A championship counts only when the season is finished and the player's bracket position
        /// is 0. It then grants a new team pick in the next league up, filled with a random team
        /// found with rank argument 5 that isn't excluded.
        /// </summary>
        private void maybe_create_a_champion_team_pick(LeagueType current_league, ICareerPlayerStateController cpsc) {
            CareerSeriesManager series_manager = m_career_series_managers.GetByLeague(current_league);
            bool is_season_finished = series_manager.GetSeasonProgress().IsSeasonFinished();
            bool won_championship = is_season_finished && series_manager.GetSeasonProgressPlayerViewModel().GetBracketPos() == 0;
            if(won_championship && !is_in_higher_league(current_league, m_career_player_state)) {
                LeagueType next_league = get_next_league_up(current_league);
                if(next_league != current_league) {
                    int top_ranking = 5;
                    List<TeamId> excluded_team_ids = get_excluded_teams_for_special_contracts(next_league, cpsc);
                    ITeamInfo team = m_team_manager.FindRandomTeamByRankExcludingTeams(top_ranking, excluded_team_ids, next_league);
                    if(team != null) {
                        cpsc.AddTeamPickSlot(next_league);
                        // Count - 1 is read after AddTeamPickSlot, so the team goes into the slot
                        // just added.
                        cpsc.SetTeamPick(next_league, team.id, cpsc.GetTeamPicks(next_league).Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Teams the player already has a route into are kept out of invites: every team pick, the
        /// special invite (which may be null), and the scheduled hot seat team when it belongs to
        /// the same league.
        /// </summary>
        private List<TeamId> get_excluded_teams_for_special_contracts(LeagueType league, ICareerPlayerStateController cpsc) {
            List<TeamId> excluded_team_ids = new List<TeamId>();
            excluded_team_ids.AddRange(cpsc.GetTeamPicks(league));
            excluded_team_ids.Add(cpsc.GetSpecialInviteTeam(league));
            HotSeatDisplay hot_seat = cpsc.GetScheduledHotSeat();
            if (hot_seat != null && hot_seat.team.league == league) {
                excluded_team_ids.Add(hot_seat.team.id);
            }
            return excluded_team_ids;
        }

        /// <summary>
        /// Commits the last race and carries out everything that depends on its result; the order
        /// of steps matters. Standings are committed before money, chassis wear and pick slots.
        /// Result displays are filled before the player state is notified. Relationships and awards
        /// come next, then invites, then the hot seat and incentive, and last the money and fans.
        /// </summary>
        private void commit_race_results(RaceResultsHandler race_results_handler, bool should_display_results, bool should_enforce_state = true) {
            SeasonProgress season_progress = get_current_series_manager().GetSeasonProgress();
            // The event index comes from SeasonProgressUtil.GetValidPreviousEventIndex. event_info
            // and the finish-position check further down both use this same index.
            int event_idx = SeasonProgressUtil.GetValidPreviousEventIndex(season_progress);
            IEventInfo event_info = season_progress.GetSeasonInfo().seasonEventList[event_idx].eventInfo;
            m_tweet_manager.SetLastTrack(event_info.track.trackName);
            // Standings are committed through season progress's IStandingsResultsHandler interface
            // before anything else reads the season.
            var participant_handler = (IStandingsResultsHandler)season_progress;
            participant_handler.CommitRaceResults(race_results_handler);
            add_event_and_team_money();
            // The raced league comes from today's calendar day rather than from
            // get_current_league. team_league then drives the facility, the chassis, the pick
            // slots and the invites.
            CalendarDay team_day_info = m_current_week.days[(int)m_current_day];
            LeagueType team_league = team_day_info.eventsLeague;
            TeamFacility team_facility = m_current_team_facility_bundle.GetByLeague(team_league);
            ICareerPlayerStateController cpsc = m_career_player_state;
            ICareerPlayerState player_state = m_career_player_state;
            IHotSeat hot_seat = cpsc.GetHotSeat();
            // This hot seat check compares against the raced league. Further down, the variable is
            // reassigned against the league of the next event.
            bool will_be_in_hot_seat = player_state.PlayerIsInHotSeatLeague() && player_state.GetHotSeatLeague() == team_league;
            TeamChassis team_chassis = null;
            TeamChassis original_chassis = null;
            // With a null handler, team_chassis and original_chassis stay null and are passed to
            // fill_result_displays that way.
            if (race_results_handler != null) {
                // In the hot seat, the chassis is the hot seat chassis matching m_race_chassis.
                // Otherwise it comes from the player's bay in the team facility.
                team_chassis = will_be_in_hot_seat ?
                    Array.Find(hot_seat.allChassis, hs => hs.type == m_race_chassis) :
                    team_facility.GetChassis(team_facility.GetPlayerBayIdx(), m_race_chassis);
                original_chassis = TeamFacility.AdjustChassisByTrack(team_chassis, event_info, team_league);
                ITeamDisplay player_team = player_state.GetJoinedTeamByLeague(team_league);
                // Only a player-owned team outside the hot seat has its chassis stats reset to the
                // track-adjusted values and then worn by the player's damage report.
                bool is_race_with_player_team = !will_be_in_hot_seat && player_team.isPlayerOwned;
                if(is_race_with_player_team) {
                    team_chassis.aerodynamics = original_chassis.aerodynamics;
                    team_chassis.engine = original_chassis.engine;
                    team_chassis.suspension = original_chassis.suspension;
                    if (race_results_handler.GetPlayerResult() != null) {
                        degrade_chassis(team_chassis, race_results_handler.GetPlayerResult().DamageReport);
                    }
                }
                // A configured facility has its work done reset and all employees unassigned after
                // every race, whoever owns the team.
                if (team_facility.IsConfigured()) {
                    team_facility.ResetWorkDone();
                    team_facility.UnassignAllEmployees();
                }
                ITeamDisplay team = player_state.GetJoinedTeamByLeague(team_league);
                // The employee pool is refreshed only when the player owns the joined team in this
                // league.
                bool player_owns_team = team_facility.IsConfigured() && team != null && team.isPlayerOwned;
                if (player_owns_team) {
                    team_facility.RefreshEmployeePool();
                }
            }

            int team_picks_size = cpsc.GetTeamPicks(team_league).Count;
            int current_reputation = m_relation_manager.CalcReputation();
            ISeasonProgressPlayerViewModel season_progress_player_view_model = get_current_series_manager().GetSeasonProgressPlayerViewModel();
            // A finish position of 0 or more for this event means the player took part and counts
            // as eligible for a new pick slot.
            bool player_is_eligible = season_progress_player_view_model.GetFinishPos(event_idx) >= 0;
            bool should_add_team_pick_slot = m_team_pick_scheduler.ShouldAddTeamPickSlot(team_league, event_info, team_picks_size, current_reputation, player_is_eligible, will_be_in_hot_seat);
            if (should_add_team_pick_slot) {
                // The new-pick flag is set per league. The slot is added before
                // maybe_create_a_team_invite, which re-reads the pick count and so sees the new
                // slot.
                m_has_new_team_pick.SetByLeague(team_league, true);
                cpsc.AddTeamPickSlot(team_league);
                maybe_create_a_team_invite(team_league, cpsc, player_state);
            }

            if (should_display_results) {
                PlayerRaceResult player_result = race_results_handler != null ? race_results_handler.GetPlayerResult() : null;
                fill_result_displays(player_result, original_chassis, team_chassis);
            }
            
            cpsc.NotifyCommitRaceResults(race_results_handler, get_current_league());
            
            // Recomputed for the next event. Incidents are reported in every case except a hot
            // seat whose next event is in DIRT, and teammate relations are adjusted only outside
            // the hot seat when results are displayed.
            will_be_in_hot_seat = player_state.PlayerIsInHotSeatLeague() && player_state.GetHotSeatLeague() == get_league_type_for_next_event();
            if (!will_be_in_hot_seat ||  get_league_type_for_next_event() != LeagueType.DIRT) {
                m_relation_manager.ReportIncidents(m_incidents_this_race, event_info.track.trackType);
            }
            if (!will_be_in_hot_seat && should_display_results) {
                m_relation_manager.AdjustTeammateRelations(player_state.GetJoinedTeamByLeague(team_league));
            }
            // The list is cleared here so this race's incidents are not reported again after a
            // later race.
            m_incidents_this_race.Clear();
            
            // All four leagues are checked, not only the one just raced, so any league's playoff
            // position can complete its award.
            if (m_career_series_managers.dirt.GetSeasonProgressPlayerViewModel().IsInChase()) {
                AwardManager.NotifyAwardCompleted(AwardType.CAREER_DIRT_PLAYOFFS);
            }
            if (m_career_series_managers.truck.GetSeasonProgressPlayerViewModel().IsInChase()) {
                AwardManager.NotifyAwardCompleted(AwardType.CAREER_TRUCK_PLAYOFFS);
            }
            if (m_career_series_managers.xfinity.GetSeasonProgressPlayerViewModel().IsInChase()) {
                AwardManager.NotifyAwardCompleted(AwardType.CAREER_XFINITY_PLAYOFFS);
            }
            if (m_career_series_managers.cup.GetSeasonProgressPlayerViewModel().IsInChase()) {
                AwardManager.NotifyAwardCompleted(AwardType.CAREER_CUP_PLAYOFFS);
            }
            
            // One pass grants at most one rival award (score -100 or lower) and one friend award
            // (score 100 or higher). The loop stops early once both have been given.
            List<RelationshipPacket> relationships = m_relation_manager.GetRelationships(season_progress);
            bool gave_rival_award = false;
            bool gave_friend_award = false;
            for (int i = 0; i < relationships.Count; i++) {
                RelationshipPacket relationship_packet = relationships[i];
                if(!gave_rival_award && relationship_packet.relationshipScore <= -100) {
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_GOT_RIVAL);
                    gave_rival_award = true;
                    if (gave_friend_award) {
                        break;
                    }
                } else if (!gave_friend_award && relationship_packet.relationshipScore >= 100)  {
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_GOT_FRIEND);
                    gave_friend_award = true;
                    if (gave_rival_award) {
                        break;
                    }
                }
            }

            // Both invite checks run after the standings update, so the playoff and championship
            // tests see this race's result.
            maybe_create_a_playoff_team_invite(team_league, m_career_player_state);
            maybe_create_a_champion_team_pick(team_league, m_career_player_state);
            
            // The hot seat is settled against get_previous_event_idx for the current series.
            if (player_state.GetActiveHotSeat() != null) {
                int season_idx = get_previous_event_idx(get_current_series_manager().GetSeasonProgress());
                complete_hot_seat(get_current_series_manager(), season_idx);
            }
            cpsc.CompleteIncentive(get_current_league());
            // get_post_race_money_earned reads m_hot_seat_result_display and
            // m_incentive_result_display as they stand at this point in the sequence.
            cpsc.AddMoney(get_post_race_money_earned());
            cpsc.AddFans(get_post_race_fans_earned());
        }

        /// <summary>
        /// A lower enum value is treated as a higher league. The value is lowered by 1 and clamped
        /// at 0, so the league at value 0 maps to itself, and callers detect that by comparing.
        /// </summary>
        private LeagueType get_next_league_up(LeagueType league) {
            return (LeagueType)DORNEMEXMath.iMax((int)league - 1, 0);
        }

        /// <summary>
        /// Builds an empty slot for a league: its logo comes from LeagueManager and teamDisplayInfo
        /// is left null for the caller to fill.
        /// </summary>
        private TeamSlot make_team_slot(LeagueType league, TeamDisplayType team_state) {
            return new TeamSlot {
                league = league,
                leagueLogo = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league).logo,
                teamState = team_state,
                teamDisplayInfo = null
            };
        }

        /// <summary>
        /// Judges the active hot seat from the player's finish at event_idx, reports success, event
        /// id and finish position to the player state, then switches the player car back to the
        /// career appearance.
        /// </summary>
        private void complete_hot_seat(CareerSeriesManager series_manager, int event_idx) {
            ICareerPlayerStateController cpsc = m_career_player_state;
            ICareerPlayerState player_state = m_career_player_state;
            SeasonProgress season_progress = series_manager.GetSeasonProgress();
            ISeasonInfo season_info = season_progress.GetSeasonInfo();
            EventId event_id = season_info.seasonEventList[event_idx].eventInfo.id;
            ISeasonProgressPlayerViewModel season_progress_player_view_model = series_manager.GetSeasonProgressPlayerViewModel();

            // this. is needed because the local variable has the same name as the method.
            bool hot_seat_succeeded = this.hot_seat_succeeded(season_progress_player_view_model, event_idx, player_state.GetActiveHotSeat());
            cpsc.CompleteHotSeat(
                hot_seat_succeeded,
                event_id,
                season_progress_player_view_model.GetFinishPos(event_idx)
            );
            season_progress.SetPlayerCarAppearanceId(CarAppearanceId.CAREER_ID);
        }

        /// <summary>
        /// Only successful results pay. A null display or a failed one adds 0, so with both
        /// succeeding at 500 and 200 the total is 700.
        /// </summary>
        private int get_post_race_money_earned() {
            bool hot_seat_success = m_hot_seat_result_display != null && m_hot_seat_result_display.success;
            int hot_seat_payout = hot_seat_success ? m_hot_seat_result_display.payout : 0;

            bool incentive_success = m_incentive_result_display != null && m_incentive_result_display.success;
            int incentive_payout = incentive_success ? m_incentive_result_display.payout : 0;

            int post_race_earnings = hot_seat_payout + incentive_payout;
            return post_race_earnings;
        }

        private int get_post_race_fans_earned() {
            // Fans gained during the race. The value is negative when fanFinish is below fanStart,
            // and 0 with no display.
            return m_race_result_display != null ? m_race_result_display.fanFinish - m_race_result_display.fanStart : 0;
        }

        /// <summary>
        /// Turns chassis stats into upgrade modifiers. Each stat is mapped from 70..100 onto 1..0,
        /// so 70 gives 1, 85 gives 0.5 and 100 gives 0. Pit crew modifiers use the bay's crew
        /// levels for a player-owned team and a fixed level otherwise (0 in DIRT, 4 elsewhere), and
        /// are 0 when the facility is missing or not configured. Mass is always 1.
        /// </summary>
        private UpgradeModAmount calc_upgrade_from_chassis(TeamChassis chassis, bool is_player_owned) {
            UpgradeModAmount new_amount = new UpgradeModAmount();
            new_amount.drag = DORNEMEXMath.Map(70f, 100f, 1f, 0f, chassis.aerodynamics);
            new_amount.grip = DORNEMEXMath.Map(70f, 100f, 1f, 0f, chassis.suspension);
            new_amount.power = DORNEMEXMath.Map(70f, 100f, 1f, 0f, chassis.engine);

            LeagueType current_league = get_current_league();
            int npc_pit_crew_level = current_league == LeagueType.DIRT ? 0 : 4;
            TeamFacility team_facility = m_current_team_facility_bundle.GetByLeague(current_league);
            bool is_configured = team_facility != null ? team_facility.IsConfigured() : false;
            if(is_configured) {
                TeamPitCrew team_pit_crew = team_facility.GetPitCrew(team_facility.GetPlayerBayIdx());
                new_amount.pitcrew_accuracy = calc_pit_crew_accuracy_equivalent(
                    current_league,
                    (is_player_owned ? team_pit_crew.accuracyLevel : npc_pit_crew_level)
                );
                new_amount.pitcrew_speed = calc_pit_crew_speed_equivalent(
                    current_league,
                    (is_player_owned ? team_pit_crew.speedLevel : npc_pit_crew_level),
                    (is_player_owned ? team_pit_crew.accuracyLevel : npc_pit_crew_level)
                );
            } else {
                new_amount.pitcrew_speed = 0f;
                new_amount.pitcrew_accuracy = 0f;
            }
            new_amount.mass = 1f;
            return new_amount;
        }

        /// <summary>
        /// Normalises a crew level to 0..1 by where its skill sits between the first and last
        /// entries of the league's training table. Example: bottom skill 10, top 50 and this level
        /// 30 give 0.5. stat_level indexes the table directly, so it must be within the table's
        /// length. A flat table returns 1, which avoids a zero-width range in Map.
        /// </summary>
        private float calc_pit_crew_stat_equivalent(LeagueType league, int stat_level) {
            EmployeeTrainingNode[] curve = TeamDataLibrary.GetStaticDataByLeague(league).pitCrewTrainingTable;
            int this_level = curve[stat_level].skillLevel;
            int bottom_level = curve[0].skillLevel;
            int top_level = curve[curve.Length - 1].skillLevel;
            if (bottom_level == top_level) {
                return 1f;
            }
            return DORNEMEXMath.Map(bottom_level, top_level, 0f, 1f, this_level);
        }

        private float calc_pit_crew_accuracy_equivalent(LeagueType league, int level) {
            // Widens 0..1 to -1..1: level fraction 0 gives -1, 0.5 gives 0 and 1 gives 1.
            return DORNEMEXMath.Map(0f, 1f, -1f, 1f, calc_pit_crew_stat_equivalent(league, level));
        }

        /// <summary>
        /// Speed combines a time term and a bonus. The speed fraction maps to -0.3..0, and the
        /// squared accuracy fraction maps to 0..the threshold for speed_level. Example: accuracy
        /// 0.5 squares to 0.25, which at threshold 0.17 (level 3) gives 0.0425; speed 0.5 gives
        /// -0.15; the total is -0.1075.
        /// </summary>
        private float calc_pit_crew_speed_equivalent(LeagueType league, int speed_level, int accuracy_level) {
            // speed_level indexes this six-entry table, so it must be 0..5.
            float[] pit_thresholds = new float[] { 0.11f, 0.125f, 0.125f, 0.17f, 0.17f, 0.2f };
            float values_from_careerScripts = calc_pit_crew_stat_equivalent(league, accuracy_level);
            float pit_boost_1 = DORNEMEXMath.Map(0f, 1f, 0f, pit_thresholds[speed_level], (values_from_careerScripts * values_from_careerScripts));
            float speed_equivalent = calc_pit_crew_stat_equivalent(league, speed_level);
            float pit_output_pit_time = DORNEMEXMath.Map(0f, 1f, -0.3f, 0f, speed_equivalent);
            return pit_output_pit_time + pit_boost_1;
        }

        private UpgradeId get_upgrade_for_event(LeagueType league, IEventInfo event_info) {
            TeamChassisType pref_chassis = TeamFacility.GetPreferredChassisType(league, event_info);
            // Picks the class C upgrade for the track type. Flat tracks use the flat upgrade only
            // in DIRT and the speedway upgrade elsewhere, and any other type falls back to road.
            switch (event_info.track.careerTrackUpgradeType) {
                case CareerTrackUpgradeType.BANKED:
                    return UpgradeId.CAREER_CLASS_C_BANKED_UPGRADE_ID;
                case CareerTrackUpgradeType.FLAT:
                    return (league == LeagueType.DIRT) ? UpgradeId.CAREER_CLASS_C_FLAT_UPGRADE_ID : UpgradeId.CAREER_CLASS_C_SPEEDWAY_UPGRADE_ID;
                case CareerTrackUpgradeType.ROAD:
                    return UpgradeId.CAREER_CLASS_C_ROAD_UPGRADE_ID;
                case CareerTrackUpgradeType.SHORT:
                    return UpgradeId.CAREER_CLASS_C_SHORT_UPGRADE_ID;
                case CareerTrackUpgradeType.SPEEDWAY:
                    return UpgradeId.CAREER_CLASS_C_SPEEDWAY_UPGRADE_ID;
                case CareerTrackUpgradeType.SUPER_SPEEDWAY:
                    return UpgradeId.CAREER_CLASS_C_SUPER_SPEEDWAY_UPGRADE_ID;
            }
            return UpgradeId.CAREER_CLASS_C_ROAD_UPGRADE_ID;
        }

        /// <summary>
        /// Rebuilds m_upgrades from scratch for the current event. It holds the track upgrade with
        /// modifiers taken from the race chassis, plus the momentum upgrade, which carries no
        /// amounts, when the player has momentum.
        /// </summary>
        private void update_upgrades() {
            IUpgradeList upgrade_list = GSProxy.gameState.GetGameDataProvider().upgradeList;
            m_upgrades = new UpgradeCollection();
            ICareerPlayerState cps = m_career_player_state;
            IEventInfo event_info = get_current_event_info(get_current_series_manager().GetSeasonProgress());
            LeagueType current_league = get_current_league();
            UpgradeId event_upgrade = get_upgrade_for_event(current_league, event_info);
            if (event_upgrade != null) {
                TeamChassis chassis = get_race_chassis();
                // A player with no team in this league counts as not owning one, which gives the
                // fixed NPC pit crew levels.
                bool is_player_owned = cps.PlayerIsInLeague(current_league) ?
                    cps.GetJoinedTeamByLeague(current_league).isPlayerOwned :
                    false;
                m_upgrades.AddUpgrade(event_upgrade, calc_upgrade_from_chassis(chassis, is_player_owned));
            }
            if (cps.HasMomentum()) {
                m_upgrades.AddUpgrade(UpgradeId.MOMENTUM_UPGRADE_ID, null);
            }
        }

        /// <summary>
        /// In the hot seat, or on a team the player doesn't own, the chassis type is the league's
        /// preferred type for the current event. Only a player-owned team uses the player's chosen
        /// m_race_chassis.
        /// </summary>
        private TeamChassisType get_race_chassis_type() {
            ICareerPlayerState cps = m_career_player_state;
            LeagueType current_league = get_current_league();
            bool in_hot_seat = cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == current_league;
            ITeamDisplay team_display = cps.GetJoinedTeamByLeague(get_current_league());
            bool is_player_owned = team_display != null ? team_display.isPlayerOwned : false;
            if (in_hot_seat || !is_player_owned) {
                ISeasonProgress season_progress = get_current_series_manager().GetSeasonProgress();
                int event_idx = season_progress.GetCurrentEventIdx();
                IEventInfo event_info = season_progress.GetSeasonInfo().seasonEventList[event_idx].eventInfo;
				return TeamFacility.GetPreferredChassisType(current_league, event_info);
            } else {
                return m_race_chassis;
            }
        }

        /// <summary>
        /// Builds the track-adjusted chassis for the current event. An invalid m_race_chassis falls
        /// back to the league default type. With an active hot seat, the chassis comes from the hot
        /// seat's set; otherwise the facility builds it from the player's bay.
        /// </summary>
        private TeamChassis get_race_chassis() {
            ICareerPlayerState cps = m_career_player_state;
            ICareerPlayerStateController cpsc = m_career_player_state;
            HotSeatDisplay hot_seat = cps.GetActiveHotSeat();
            ISeasonProgress season_progress = get_current_series_manager().GetSeasonProgress();
            int event_idx = season_progress.GetCurrentEventIdx();
            IEventInfo event_info = season_progress.GetSeasonInfo().seasonEventList[event_idx].eventInfo;
            TeamChassis team_chassis;
            LeagueType current_league = get_current_league();
            TeamChassisType race_chassis_type = m_race_chassis != TeamChassisType.TCT_INVALID ?
                m_race_chassis :
                TeamFacility.GetDefaultChassisTypeForLeague(current_league);
            if (hot_seat != null) {
                team_chassis = Array.Find(cpsc.GetHotSeat().allChassis, (c) => c.type == race_chassis_type);
                team_chassis = TeamFacility.AdjustChassisByTrack(team_chassis, event_info, current_league);
            } else {
                TeamFacility team_facility = m_current_team_facility_bundle.GetByLeague(current_league);
                team_chassis = team_facility.CreateTrackAdjustedChassis(team_facility.GetPlayerBayIdx(), race_chassis_type, event_info, current_league);
            }
            return team_chassis;
        }

        private IEventInfo get_current_event_info(ISeasonProgress season_progress) {
            // Uses the current event index, while commit_race_results works on the previous valid
            // event.
            int event_idx = season_progress.GetCurrentEventIdx();
            return season_progress.GetSeasonInfo().seasonEventList[event_idx].eventInfo;
        }

        /// <summary>
        /// Wraps each team with its sponsor, keeping the input order.
        /// </summary>
        private List<TeamDisplay> convert_team_list_to_team_display_list(ITeamList team_list) {
            List<TeamDisplay> teamDisplays = new List<TeamDisplay>();
            for (int i = 0; i < team_list.Count; i++) {
                teamDisplays.Add(new TeamDisplay(team_list[i], m_sponsor_manager.GetSponsorByTeam(team_list[i])));
            }
            return teamDisplays;
        }

        private TeamStatusDisplay create_team_status_display(ITeamInfo team, ITeamDisplay current_team) {
            ISeasonProgressPlayerViewModel season_progress_player_view_model = m_career_series_managers.GetByLeague(team.league).GetSeasonProgressPlayerViewModel();
            // In a higher league the player is checked with position 0 rather than the league's
            // bracket position.
            int season_pos = is_in_higher_league(team.league, m_career_player_state) ? 0 : season_progress_player_view_model.GetBracketPos();
            int cur_rep = m_relation_manager.CalcReputation();
            int friend_score = m_relation_manager.CalcFriendScore(team.members);
            bool has_rivals = m_relation_manager.HasRivalsInList(team.members);
            ICareerPlayerStateController cpsc = m_career_player_state;
            // The flags report each unlock requirement separately and whether this team is the
            // league's special invite or the player's current team.
            return new TeamStatusDisplay {
                team = new TeamDisplay(team, m_sponsor_manager.GetSponsorByTeam(team)),
                metPosReq = m_team_manager.MeetsPosReq(season_pos, team),
                metRepReq = m_team_manager.MeetsRepReq(cur_rep, team),
                metNoRivalsReq = m_team_manager.MeetsNoRivalsReq(has_rivals, team),
                metInviteReq = m_team_manager.MeetsInviteFriendReq(friend_score, team),
                isSpecialInviteTeam = cpsc.GetSpecialInviteTeam(team.league) == team.id,
                isCurrentTeam = current_team != null ? team.id == current_team.id : false
            };
        }

        /// <summary>
        /// Career totals per league add the historic seasons to the current season's stats. In
        /// POST_SEASON the current season is left out; every calc_*_in_league helper below follows
        /// the same rule.
        /// </summary>
        private int calc_races_in_league(LeagueType league) {
            SeasonProgress current_season = m_career_series_managers.GetByLeague(league).GetSeasonProgress();
            int races = SeasonHistorian.GetTotalRaces(m_historic_seasons.GetHistoricSeasonsByLeague(league), current_season.GetPlayerParticipantId());
            bool seasonFinished = get_career_progress_state() == CareerProgressState.POST_SEASON;
            races += seasonFinished ? 0 : current_season.CalcPlayerSeasonStats().races;
            return races;
        }

        private int calc_laps_completed_in_league(LeagueType league) {
            SeasonProgress current_season = m_career_series_managers.GetByLeague(league).GetSeasonProgress();
            int laps_completed = SeasonHistorian.GetTotalLapsCompleted(m_historic_seasons.GetHistoricSeasonsByLeague(league), current_season.GetPlayerParticipantId());
            bool seasonFinished = get_career_progress_state() == CareerProgressState.POST_SEASON;
            laps_completed += seasonFinished ? 0 : current_season.CalcPlayerSeasonStats().lapsCompleted;
            return laps_completed;
        }

        private int calc_laps_led_in_league(LeagueType league) {
            SeasonProgress current_season = m_career_series_managers.GetByLeague(league).GetSeasonProgress();
            int laps_led = SeasonHistorian.GetTotalLapsLed(m_historic_seasons.GetHistoricSeasonsByLeague(league), current_season.GetPlayerParticipantId());
            bool seasonFinished = get_career_progress_state() == CareerProgressState.POST_SEASON;
            laps_led += seasonFinished ? 0 : current_season.CalcPlayerSeasonStats().lapsLed;
            return laps_led;
        }

        private int calc_pole_qualifies_in_league(LeagueType league) {
            SeasonProgress current_season = m_career_series_managers.GetByLeague(league).GetSeasonProgress();
            int pole_qualifies = SeasonHistorian.GetTotalPoleQualifies(m_historic_seasons.GetHistoricSeasonsByLeague(league), current_season.GetPlayerParticipantId());
            bool seasonFinished = get_career_progress_state() == CareerProgressState.POST_SEASON;
            pole_qualifies += seasonFinished ? 0 : current_season.CalcPlayerSeasonStats().poleQualifies;
            return pole_qualifies;
        }

        private int calc_top20s_in_league(LeagueType league) {
            SeasonProgress current_season = m_career_series_managers.GetByLeague(league).GetSeasonProgress();
            int top_20s = SeasonHistorian.GetTotalTop20s(m_historic_seasons.GetHistoricSeasonsByLeague(league), current_season.GetPlayerParticipantId());
            bool seasonFinished = get_career_progress_state() == CareerProgressState.POST_SEASON;
            top_20s += seasonFinished ? 0 : current_season.CalcPlayerSeasonStats().top20s;
            return top_20s;
        }

        private int calc_top10s_in_league(LeagueType league) {
            SeasonProgress current_season = m_career_series_managers.GetByLeague(league).GetSeasonProgress();
            int top_10s = SeasonHistorian.GetTotalTop10s(m_historic_seasons.GetHistoricSeasonsByLeague(league), current_season.GetPlayerParticipantId());
            bool seasonFinished = get_career_progress_state() == CareerProgressState.POST_SEASON;
            top_10s += seasonFinished ? 0 : current_season.CalcPlayerSeasonStats().top10s;
            return top_10s;
        }

        private int calc_top5s_in_league(LeagueType league) {
            SeasonProgress current_season = m_career_series_managers.GetByLeague(league).GetSeasonProgress();
            int top_5s = SeasonHistorian.GetTotalTop5s(m_historic_seasons.GetHistoricSeasonsByLeague(league), current_season.GetPlayerParticipantId());
            bool seasonFinished = get_career_progress_state() == CareerProgressState.POST_SEASON;
            top_5s += seasonFinished ? 0 : current_season.CalcPlayerSeasonStats().top5s;
            return top_5s;
        }

        private int calc_wins_in_league(LeagueType league) {
            SeasonProgress current_season = m_career_series_managers.GetByLeague(league).GetSeasonProgress();
            int wins = SeasonHistorian.GetTotalWins(m_historic_seasons.GetHistoricSeasonsByLeague(league), current_season.GetPlayerParticipantId());
            bool seasonFinished = get_career_progress_state() == CareerProgressState.POST_SEASON;
            wins += seasonFinished ? 0 : current_season.CalcPlayerSeasonStats().wins;
            return wins;
        }

        /// <summary>
        /// The current season adds one title when it is finished with bracket position 0. Like the
        /// other totals, it is dropped in POST_SEASON.
        /// </summary>
        private int calc_championship_wins_in_league(LeagueType league) {
            CareerSeriesManager season_manager = m_career_series_managers.GetByLeague(league);
            SeasonProgress current_season = season_manager.GetSeasonProgress();
            int championship_wins = SeasonHistorian.CalcChampionshipWins(m_historic_seasons.GetHistoricSeasonsByLeague(league), current_season.GetPlayerParticipantId());
            
            int current_season_championships = 0;
            if (current_season.IsSeasonFinished() && season_manager.GetSeasonProgressPlayerViewModel().GetBracketPos() == 0) {
                current_season_championships = 1;
            }
            
            bool seasonFinished = get_career_progress_state() == CareerProgressState.POST_SEASON;
            current_season_championships = seasonFinished ? 0 : current_season_championships;
            
            return championship_wins + current_season_championships;
        }

        /// <summary>
        /// Same order as the special invite sort, except that the unlock finish position replaces
        /// the friend invite requirement as the second key.
        /// </summary>
        private int sort_by_difficulty(TeamStatusDisplay a, TeamStatusDisplay b) {
            if (a.team.ranking != b.team.ranking) {
                return b.team.ranking - a.team.ranking;
            }

            if (a.team.unlockFinishPosition != b.team.unlockFinishPosition) {
                return b.team.unlockFinishPosition - a.team.unlockFinishPosition;
            }

            if (a.team.reputationReq != b.team.reputationReq) {
                return b.team.reputationReq - a.team.reputationReq;
            }

            if (a.team.noRivalsOnTeamReq != b.team.noRivalsOnTeamReq) {
                return a.team.noRivalsOnTeamReq ? 1 : -1;
            }

            return b.team.teamName.CompareTo(a.team.teamName);
        }

        /// <summary>
        /// Returns true when the player is in any league above the given one, taking CUP over
        /// XFINITY over TRUCK over DIRT. Example: TRUCK with the player in XFINITY gives true. CUP
        /// and unlisted leagues give false.
        /// </summary>
        private bool is_in_higher_league(LeagueType league, ICareerPlayerState cps) {
            bool is_player_in_cup_league = cps.PlayerIsInLeague(LeagueType.CUP);
            bool is_player_in_xfinity_league = cps.PlayerIsInLeague(LeagueType.XFINITY);
            bool is_player_in_truck_league = cps.PlayerIsInLeague(LeagueType.TRUCK);
            switch (league) {
                case LeagueType.CUP:
                    return false;
                case LeagueType.DIRT:
                    return is_player_in_cup_league || is_player_in_xfinity_league || is_player_in_truck_league;
                case LeagueType.TRUCK:
                    return is_player_in_cup_league || is_player_in_xfinity_league;
                case LeagueType.XFINITY:
                    return is_player_in_cup_league;
            }
            return false;
        }

        private List<TeamStatusDisplay> get_available_teams(LeagueType league) {
            List<TeamStatusDisplay> teamDisplays = get_available_teams_helper(league);
            teamDisplays.Sort(sort_by_difficulty);
            return teamDisplays;
        }

        /// <summary>
        /// Four cases. In a higher league, position is ignored. In the hot seat league, only
        /// unlocked hot seat teams are listed, with no current team. In a league the player has
        /// joined, the bracket position is used. Otherwise the list is empty.
        /// </summary>
        private List<TeamStatusDisplay> get_available_teams_helper(LeagueType league) {
            ICareerPlayerStateController cpsc = m_career_player_state;
            ICareerPlayerState cps = m_career_player_state;
            if (is_in_higher_league(league, m_career_player_state)) {
                return get_availiable_teams_ignoring_pos(league);
            }
            if (cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == league) {
                List<TeamId> hot_seat_team_ids = cpsc.GetUnlockedHotSeatTeamIds();
                List<TeamStatusDisplay> available_teams = new List<TeamStatusDisplay>();
                
                ITeamDisplay no_current_team = null;
                // Passing a null current team marks none of the hot seat teams as current.
                hot_seat_team_ids.ForEach(t_id => available_teams.Add(create_team_status_display(m_team_manager.FindTeamByIdAndLeague(t_id, league), no_current_team)));
                
                return available_teams;
            } else if (cps.PlayerIsInLeague(league)) {
                CareerSeriesManager series_manager = m_career_series_managers.GetByLeague(league);
                ISeasonProgressPlayerViewModel season_progress_ivm = series_manager.GetSeasonProgressPlayerViewModel();
                int pos = season_progress_ivm.GetBracketPos();
                return get_current_available_teams(league, pos);
            }
            return new List<TeamStatusDisplay>();
        }

        private List<TeamStatusDisplay> get_availiable_teams_ignoring_pos(LeagueType league) {
            // Position 0 is passed so the position requirement is judged as for the best placing.
            return get_current_available_teams(league, 0);
        }

        private List<TeamStatusDisplay> get_current_available_teams(LeagueType league, int pos) {
            ICareerPlayerState cps = m_career_player_state;
            CareerSeriesManager series_manager = m_career_series_managers.GetByLeague(league);
            SeasonProgress season_progress = series_manager.GetSeasonProgress();
            int current_rep = m_relation_manager.CalcReputation();
            // In POST_SEASON the current team is the one from the recent season.
            ITeamDisplay current_team = get_career_progress_state() == CareerProgressState.POST_SEASON ? cps.GetJoinedTeamByLeagueInRecentSeason(league) : cps.GetJoinedTeamByLeague(league);
            TeamId current_team_id = current_team != null ? current_team.id : null;
            // Rivals at anger level 5 are passed so that teams containing them can be avoided.
            List<PersonaId> avoid_rivals = m_relation_manager.GetRivalsByAngerLevel(5, season_progress);

            ICareerPlayerStateController cpsc = m_career_player_state;
            List<TeamId> invite_team_ids = new List<TeamId>();
            invite_team_ids.AddRange(cpsc.GetTeamPicks(league));
            TeamId special_invite_team_id = cpsc.GetSpecialInviteTeam(league);
            // The special invite is added only when one exists, unlike the exclusion list, which
            // may hold null.
            if (special_invite_team_id != null) {
                invite_team_ids.Add(special_invite_team_id);
            }

            List<TeamStatusDisplay> available_teams = m_team_manager.FindAvailableTeams(
                pos, current_rep, avoid_rivals, current_team_id, league, invite_team_ids, m_sponsor_manager
            );

            return available_teams;
        }

        private float get_chassis_rating(TeamChassis chassis) {
            // Plain mean of the three stats: 80, 90 and 100 give 90.
            return (chassis.aerodynamics + chassis.engine + chassis.suspension) / 3f;            
        }
        
        /// <summary>
        /// Simulates a race without driving it. A roster is built for the current season, the race
        /// model is weighted by the race chassis rating, and the results are submitted and then
        /// committed through this class's IStandingsResultsHandler interface.
        /// </summary>
        private void fake_race() {
            IRosterGenerator roster_generator = new SimpleRosterGenerator();
            ISeasonProgress season_progress = GSProxy.gameState.GetSeasonProgress();
            List<CarEntry> roster = roster_generator.CreateRosterWithPlayers(season_progress);
            LeagueType current_league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            
            TeamChassis team_chassis = get_race_chassis();
            float player_team_rating = get_chassis_rating(team_chassis);
            
            ISimRaceModel sim_race_model = new SimpleSimRaceModel(season_progress, roster, player_team_rating);

            IStandingsResultsHandler standings_results_handler = this;
            standings_results_handler.SubmitRaceResults(sim_race_model.GetResults());
            PersonaId player_id = season_progress.GetParticipantSeasonInfo(season_progress.GetPlayerParticipantId()).personaId;
            // The player's incidents are stored before CommitRaceResults, because
            // commit_race_results reads m_incidents_this_race and then clears it.
            m_incidents_this_race = sim_race_model.GetIncidentsWithPersona(player_id);
            RaceResultsHandler race_results_handler = sim_race_model.GetRaceResultsHandler();
            standings_results_handler.CommitRaceResults(race_results_handler);
        }
    }
} // end namespace DORNEMEX.GameState
