/*
 * Runs the multiplayer competition stats screen: it fetches tournament history and the leaderboard
 * for the chosen league through the net game model, passes the results to the screen as named
 * actions, and turns button input into scrolling, league switching and player selection.
 * mach_transition_on resets the league to CUP and loads everything once before the base transition
 * runs; mach_update then loops until m_should_exit is set, either by cancel or by a network error
 * that requires leaving. Both fetch coroutines read m_league_type, so it must be set before they
 * run. update_leaderboard writes m_users_found and can pull m_current_state back to NORMAL. Data
 * refreshes every 60 seconds while the player is active and stops after 600 seconds without input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using UnityEngine;
using WebAPI.Responses;

namespace DORNEMEX.UI.Screens.Multiplayer_CompetitionStats
{
    public class Multiplayer_CompetitionStatsHandler : AMachScreenHandler<Multiplayer_CompetitionStatsReturn>
    {
        /// <summary>
        /// NORMAL browses the leaderboard and past competitions; USER_SELECT moves a highlight over
        /// leaderboard users. update_leaderboard forces this back to NORMAL when no users remain.
        /// </summary>
        private ScreenState m_current_state = ScreenState.NORMAL;
        /// <summary>
        /// True only when the last successful leaderboard fetch produced at least one row. It gates
        /// ALT1 entry into USER_SELECT and the visibility of the select-user button.
        /// </summary>
        private bool m_users_found  = false;
        private bool m_should_exit  = false;
        private LeagueType m_league_type;
        /// <summary>
        /// Starts as HA_ERROR. handle_mp_errors passes this object to SetReturnValue once
        /// catch_bounce_error has set drop_out, and nothing here clears drop_out again.
        /// </summary>
        private Multiplayer_CompetitionStatsReturn m_return_value
            = new Multiplayer_CompetitionStatsReturn ( HandlerAction.HA_ERROR );

        /// <summary>
        /// Registers under the type name of Multiplayer_CompetitionStats and is presented with
        /// HA_PRESENT.
        /// </summary>
        public Multiplayer_CompetitionStatsHandler()
            : base(typeof(Multiplayer_CompetitionStats).ToString(), HandlerAction.HA_PRESENT)
        { }

        protected override IEnumerator mach_transition_on()
        {
            // The screen opens on CUP each time it is shown, whatever league was viewed before.
            m_league_type = LeagueType.CUP;
            update_series_logos();

            // Past competitions load before the leaderboard, and each waits for its network round
            // trip, so the screen is filled before the base transition runs.
            yield return update_past_competitions();

            yield return update_leaderboard();

            // m_users_found is only settled after update_leaderboard, so the button is set here,
            // and the user board starts closed.
            m_screen.DoImmediateAction<bool>("DisplaySelectUserButton", m_users_found);
            m_screen.DoImmediateAction<bool>("ActivateUserBoard", false);
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            float stats_update_counter = 0f;
            // Inactivity window in seconds. Every handled input resets the countdown to 600, and
            // refreshes only happen while it is at or above zero; after ten idle minutes it drops
            // below zero and polling stops until the next input.
            const float freeze_time = 600f;
            float overall_update_lock_countdown_counter = freeze_time;

            while (!m_should_exit)
            {
                // Passed by reference to update_yield. If it is true at the end of the pass, the
                // trailing yield null is skipped.
                bool did_yield = false;

                switch (m_current_state)
                {
                    case ScreenState.NORMAL:
                        // Cancel returns HA_BACK. Setting m_should_exit ends the loop once this
                        // pass finishes.
                        if (m_input_state.CANCEL_BTN)
                        {
                            SetReturnValue(
                                new Multiplayer_CompetitionStatsReturn(
                                    HandlerAction.HA_BACK));
                            m_should_exit = true;
                        }
                        else if (m_users_found && m_input_state.ALT1_BTN)
                        {
                            // User selection needs at least one leaderboard row. The board is
                            // activated and the select-user button hidden while selecting.
                            play_sound(HandlerAction.HA_OPTION);
                            m_screen.DoImmediateAction<bool>("ActivateUserBoard", true);
                            m_screen.DoImmediateAction<bool>("DisplaySelectUserButton", false);
                            m_current_state = ScreenState.USER_SELECT;
                            overall_update_lock_countdown_counter = freeze_time;
                        }
                        else if (m_input_state.ALT2_BTN)
                        {
                            play_sound(HandlerAction.HA_OPTION);
                            // This cycles through league types, wrapping back to CUP once the
                            // value reaches MAX.
                            m_league_type++;
                            if (m_league_type >= LeagueType.MAX)
                            {
                                m_league_type = LeagueType.CUP;
                            }

                            // The new league's logo, history and leaderboard reload in the same
                            // order as on transition, and input waits until both fetches finish.
                            update_series_logos();

                            yield return update_past_competitions();

                            yield return update_leaderboard();
                            overall_update_lock_countdown_counter = freeze_time;
                        }
                        else if (m_input_state.UP)
                        {
                            m_screen.DoImmediateAction("ScrollUp");
                            overall_update_lock_countdown_counter = freeze_time;
                        }
                        else if (m_input_state.DOWN)
                        {
                            m_screen.DoImmediateAction("ScrollDown");
                            overall_update_lock_countdown_counter = freeze_time;
                        }
                        break;

                    case ScreenState.USER_SELECT:
                        if (m_input_state.ACCEPT_BTN)
                        {
                            play_sound(HandlerAction.HA_ACCEPT);
                            // A null or empty name means nothing is highlighted, so no profile
                            // opens, but the inactivity countdown is still reset.
                            string selected_user = m_screen.GetValue<string>("GetSelectedUser");

                            if ( !String.IsNullOrEmpty ( selected_user ) )
                            {
                                yield return update_yield ( view_user_info(selected_user) , ref did_yield ) ;
                            }
                            overall_update_lock_countdown_counter = freeze_time;
                        }
                        else if (m_input_state.CANCEL_BTN)
                        {
                            play_sound(HandlerAction.HA_BACK);
                            // Undoes the ALT1 step: the board closes and the select-user button
                            // shows again.
                            m_screen.DoImmediateAction<bool>("ActivateUserBoard", false);
                            m_screen.DoImmediateAction<bool>("DisplaySelectUserButton", true);
                            m_current_state = ScreenState.NORMAL;
                            overall_update_lock_countdown_counter = freeze_time;
                        }
                        else if (m_input_state.UP)
                        {
                            m_screen.DoImmediateAction("SelectUp");
                            overall_update_lock_countdown_counter = freeze_time;
                        }
                        else if (m_input_state.DOWN)
                        {
                            m_screen.DoImmediateAction("SelectDown");
                            overall_update_lock_countdown_counter = freeze_time;
                        }
                        break;
                    default:
                        break;
                }

                if (overall_update_lock_countdown_counter >= 0)
                {
                    // Time.deltaTime accumulates once per pass. When 60 seconds have gathered, the
                    // three updates run and the counter restarts from zero; the pass that
                    // refreshes adds no time.
                    if (stats_update_counter >= 60f)
                    {
                        update_series_logos();

                        yield return update_yield ( update_past_competitions() , ref did_yield ) ;

                        yield return update_yield ( update_leaderboard() , ref did_yield ) ;

                        stats_update_counter = 0f;
                    }
                    else
                    {
                        stats_update_counter += Time.deltaTime;
                    }

                    overall_update_lock_countdown_counter -= Time.deltaTime;
                }

                // Guarantees each loop pass yields at least once, so the while loop cannot spin
                // within a single frame.
                if (!did_yield)
                {
                    yield return null;
                }
            }
        }

        public override Multiplayer_CompetitionStatsReturn GetExitValue()
        {
            // Returns a fresh HA_EXIT result every time, independent of m_return_value.
            return new Multiplayer_CompetitionStatsReturn(HandlerAction.HA_EXIT);
        }

        private void update_rank_badges ( TRNEventInfoResponse r )
        {
            // MultiplayerUtil derives the per-rank counts from the event info response, and the
            // screen draws the badges from that list.
            m_screen.DoImmediateAction<List<int>>("SetRankCounts", MultiplayerUtil.GetRankCounts(r));
        }

        private void update_series_logos()
        {
            // The logo is looked up per league through the LeagueManager singleton, so it follows
            // m_league_type.
            Sprite logo = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(m_league_type).logo;
            m_screen.DoImmediateAction<Sprite>("UpdateSeriesIcon", logo);
        }

        private IEnumerator update_leaderboard()
        {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();

            // With no net game model, nothing on screen changes, including the select-user button.
            if (ngm == null)
            {
                yield break;
            }

            if (ngm.HasError())
            {
                // Errors are reported instead of fetching, and handle_mp_errors may set
                // m_should_exit.
                yield return handle_mp_errors(ngm);
                yield break;
            }

            string trn_id = ngm.GetTournamentIdForLeague(m_league_type);
            // Wraps the event info request so its result can be read through HasValue and Value
            // after the yield.
            ProductiveCoroutine<TRNEventInfoResponse> get_leaderboard =
                new ProductiveCoroutine<TRNEventInfoResponse>(ngm.GetTournamentEventInfo(trn_id));

            yield return get_leaderboard;

            if (get_leaderboard.HasValue())
            {
                TRNEventInfoResponse leaderboard = get_leaderboard.Value();

                update_rank_badges(leaderboard);

                List<LeaderboardEntryInfo> leaderboard_for_screen = new List<LeaderboardEntryInfo>();
                // Copies at most MAX_USERS (10) rows, with row and position both set to the
                // zero-based index i. A null Leaderboard array gives an empty list.
                for (int i = 0; leaderboard.Leaderboard != null && i < leaderboard.Leaderboard.Length &&
                                i < CompetitonStatsConstants.MAX_USERS; i++)
                {
                    LeaderboardEntryInfo collated_entry = new LeaderboardEntryInfo(i, i, leaderboard.Leaderboard[i]);
                    leaderboard_for_screen.Add(collated_entry);
                }

                m_users_found = leaderboard_for_screen.Count > 0;
                m_screen.DoImmediateAction<bool>("DisplayLeaderboardLoading", false);

                // Init, Complete and Invalid hide the board behind a text message. The season
                // states show it and use the rank that matches the phase: RegularSeasonRank or
                // FinalRank.
                switch (leaderboard.EventInfo.State)
                {
                    case TRNEventState.ES_Init:
                    case TRNEventState.ES_Complete:
                    case TRNEventState.ES_Invalid:
                        {
                            m_screen.DoImmediateAction<bool>("DisplayLeaderboard", false);
                            m_screen.DoImmediateAction<String>("SetWaitingDisplayText", "No Competition\nCurrently Active");
                            break;
                        }
                    case TRNEventState.ES_RegularSeason:
                    case TRNEventState.ES_PostRegularSeason:
                    case TRNEventState.ES_WaitingForFinalSeason:
                        {
                            m_screen.DoImmediateAction<bool>("DisplayLeaderboard", true);
                            m_screen.DoImmediateAction<DORNEMEX.GameState.TournamentClass>("SetLeaderboardImage", leaderboard.LeaderboardClass);

                            // When the player's regular-season rank is at or beyond MAX_USERS, the
                            // last visible row gives way to the player's own row. Example: with 10
                            // rows fetched and Rank 37, row 9 is removed, players_rank_index
                            // becomes 9, and the new entry has row 9 and position 37. With no
                            // rows, the player's entry becomes row 0.
                            if (leaderboard.RegularSeasonRank != null && leaderboard.RegularSeasonRank.Rank >= CompetitonStatsConstants.MAX_USERS)
                            {
                                // remove the last result item
                                if (leaderboard_for_screen.Count > 0)
                                    leaderboard_for_screen.RemoveAt(leaderboard_for_screen.Count - 1);

                                int players_rank_index = leaderboard_for_screen.Count;

                                // add the player's score at the end and adjust display string
                                leaderboard_for_screen.Add(new LeaderboardEntryInfo(players_rank_index,
                                    leaderboard.RegularSeasonRank.Rank, new LeaderboardEntry()));
                                // A bogus rank shows a value of -1; otherwise RaceTime is cast to
                                // float. The display name comes from the local platform user.
                                leaderboard_for_screen[players_rank_index].entryInfo.val = leaderboard.RegularSeasonRank.IsBogus()
                                    ? -1f
                                    : (float)leaderboard.RegularSeasonRank.RaceTime;
                                leaderboard_for_screen[players_rank_index].entryInfo.display_name = PlatformProxy.platformUserFeatures.GetUserInfo().name;
                            }

                            m_screen.DoImmediateAction<List<LeaderboardEntryInfo>>("UpdateLeaderboard", leaderboard_for_screen);

                            break;
                        }
                    case TRNEventState.ES_FinalSeason:
                    case TRNEventState.ES_PostFinalSeason:
                        {
                            m_screen.DoImmediateAction<bool>("DisplayLeaderboard", true);
                            m_screen.DoImmediateAction<DORNEMEX.GameState.TournamentClass>("SetLeaderboardImage", leaderboard.LeaderboardClass);

                            // Same substitution as the regular-season case, but driven by
                            // FinalRank.
                            if (leaderboard.FinalRank != null && leaderboard.FinalRank.Rank >= CompetitonStatsConstants.MAX_USERS)
                            {
                                // remove the last result item
                                if (leaderboard_for_screen.Count > 0)
                                    leaderboard_for_screen.RemoveAt(leaderboard_for_screen.Count - 1);

                                int players_rank_index = leaderboard_for_screen.Count;

                                // add the player's score at the end and adjust display string
                                leaderboard_for_screen.Add(new LeaderboardEntryInfo(players_rank_index,
                                    leaderboard.FinalRank.Rank, new LeaderboardEntry()));
                                leaderboard_for_screen[players_rank_index].entryInfo.val = leaderboard.FinalRank.IsBogus()
                                    ? -1f
                                    : (float)leaderboard.FinalRank.RaceTime;
                                leaderboard_for_screen[players_rank_index].entryInfo.display_name = PlatformProxy.platformUserFeatures.GetUserInfo().name;
                            }

                            m_screen.DoImmediateAction<List<LeaderboardEntryInfo>>("UpdateLeaderboard", leaderboard_for_screen);

                            break;
                        }
                }
            }
            else
            {
                // With no response, the board hides behind its loading indicator with empty
                // waiting text, and user selection is turned off.
                m_screen.DoImmediateAction<bool>("DisplayLeaderboard", false);
                m_screen.DoImmediateAction<bool>("DisplayLeaderboardLoading", true);
                m_screen.DoImmediateAction<String>("SetWaitingDisplayText", String.Empty);
                m_users_found = false;
            }
            m_screen.DoImmediateAction<bool>("DisplaySelectUserButton", m_users_found);

            // Leaves USER_SELECT when the refreshed leaderboard has no rows, so input returns to
            // the browsing branch.
            if (!m_users_found &&
                m_current_state == ScreenState.USER_SELECT)
            {
                m_current_state = ScreenState.NORMAL;
            }
        }

        private IEnumerator update_past_competitions()
        {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();

            if (ngm == null)
            {
                yield break;
            }

            if (ngm.HasError())
            {
                yield return handle_mp_errors(ngm);
                yield break;
            }

            string trn_id = ngm.GetTournamentIdForLeague(m_league_type);
            ProductiveCoroutine<TRNHistory> get_past_competitions =
                new ProductiveCoroutine<TRNHistory>(ngm.GetTournamentHistory(trn_id));

            yield return get_past_competitions;

            if (get_past_competitions.HasValue())
            {
                TRNHistory past_comps = get_past_competitions.Value();

                List<TRNPastEvent> queued_past_events = new List<TRNPastEvent>();
                // A null or empty PastEvents array becomes an empty list, so the screen always
                // receives a list.
                if (past_comps.PastEvents != null && past_comps.PastEvents.Length > 0)
                {
                    queued_past_events = new List<TRNPastEvent>(past_comps.PastEvents);
                }
                m_screen.DoImmediateAction<List<TRNPastEvent>>("InitializePastCompetitions", queued_past_events);
            }
            else
            {
                // A failed history request clears the past competitions rather than keeping stale
                // ones.
                m_screen.DoImmediateAction<List<TRNPastEvent>>("InitializePastCompetitions", new List<TRNPastEvent>());
            }
        }

        private IEnumerator view_user_info ( string user )
        {
            // Opens the platform's player view right away. The coroutine form only lets it pass
            // through update_yield.
            PlatformProxy.platformUserFeatures.GetPlayerTools().ViewPlayerInfo ( user );
            yield break;
        }

        private IEnumerator handle_mp_errors ( DORNEMEX.GameState.INetGameModel ngm )
        {
            // catch_bounce_error runs for reported errors and marks m_return_value when one
            // requires a return to the main menu; only then does the screen exit with that value.
            yield return MultiplayerErrorHelper.ReportErrors (ngm, catch_bounce_error ) ;

            if ( m_return_value.drop_out )
            {
                SetReturnValue ( m_return_value ) ;
                m_should_exit = true ;
            }
        }

        private void catch_bounce_error ( DORNEMEX.GameState.INetError e ) 
        {
            if ( e.UserShouldGetBouncedToMainMenu() )
            {
                m_return_value.drop_out = true ;
            }
        }
    }
}
