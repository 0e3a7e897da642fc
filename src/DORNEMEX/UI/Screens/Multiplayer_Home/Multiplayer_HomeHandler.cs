/*
 * Drives the multiplayer home tab. It fills the screen with live server stats and a short
 * leaderboard, then turns controller input into a return value for the tab root. On transition on
 * it shows a waiting state and sets the button labels. It then fetches stats and the leaderboard
 * before the base transition runs and the pop-out bar appears, and only after that marks the
 * screen live. The update loop switches between a normal state and a user-selection state over the
 * leaderboard, and keeps refreshing stats while input is recent. The live and network flags shared
 * by these coroutines decide whether quitting is allowed and whether network work is reported.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Multiplayer_TabRoot;
using DORNEMEX.GameState;
using DORNEMEX.Utility.Coroutines;
using WebAPI.Responses;

namespace DORNEMEX.UI.Screens.Multiplayer_Home
{
    public class Multiplayer_HomeHandler : AMachScreenHandler<Multiplayer_TabRoot.Multiplayer_TabRootReturn>
    {
        /// <summary>
        /// The screen is identified by the full type name of Multiplayer_Home, and the handler is
        /// registered with the HA_PRESENT action.
        /// </summary>
        public Multiplayer_HomeHandler() : base(typeof(Multiplayer_Home).ToString(), HandlerAction.HA_PRESENT) {}

	protected override void mach_init()
	{
                // Both flags are cleared first, so until mach_transition_on finishes the screen
                // reports network work and refuses to quit; the default search is the daily races
                // board for the cup league.
                m_we_are_live = false;
                m_we_doing_network_stuff = false;
                base.mach_init();

                m_leaderboard_search = new LeaderboardSearchParams();
                m_leaderboard_search.SetSearch(LeaderboardSearchParams.LeaderboardType.RACES, LeaderboardHelper.Kind.Daily, LeagueType.CUP);
	}

	protected override IEnumerator mach_transition_on()
	{
                // Order matters. The waiting display resets user state and the labels are set
                // before any network call. Stats and then the leaderboard are fetched, one after
                // the other, before the base transition. m_we_are_live is set last, so
                // doing_network_communication stays true and should_allow_quit stays false for the
                // whole transition.
                activate_waiting_display(true);
                adjust_display();
                yield return update_counts();
                yield return update_leaderboard();

                yield return base.mach_transition_on();

                yield return m_screen.DoAction<bool>("ShowPopOutBar", true);

                m_we_are_live = true;
	}

	protected override IEnumerator mach_transition_off()
	{
                // Hides the pop-out bar before the base transition runs, the reverse of the order
                // used when the screen comes on.
                yield return m_screen.DoAction<bool>("ShowPopOutBar", false);
                yield return base.mach_transition_off();
	}

	protected override IEnumerator mach_update()
	{
		// Runs once per frame until m_should_exit is set. Inputs are tested in an else-if chain,
		// so a frame acts on at most one button, in the order accept, cancel, alt2, alt1, up,
		// down, then the rest; any recognized input resets the idle countdown. did_yield is reset
		// on each pass, and update_yield is the only call given it by reference.
		bool did_yield = false;
		// Seconds since the last stats refresh; it only advances while the idle countdown is
		// non-negative.
		float stats_update_counter = 0.0f;
                // Idle time left, in seconds, before background stats refresh stops; after 600
                // seconds without input the refresh pauses until the next button press resets it.
                float overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;

		while (!m_should_exit)
		{
			did_yield = false;

                        if (m_input_state.ACCEPT_BTN)
                        {
                                // The interact action runs for every accept press, before the
                                // state decides what the press means.
                                yield return m_screen.DoAction("OnInteract");

                                switch (m_state)
                                {
                                case ScreenState.NORMAL:
                                {
                                        // In the normal state, accept leaves the tab with the
                                        // lobby selection.
                                        m_return_value = new Multiplayer_TabRootReturn(HandlerAction.HA_ACCEPT);
                                        m_return_value.selection = Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION;
                                        SetReturnValue(m_return_value);
                                        m_should_exit = true;

                                        break;
                                }

                                case ScreenState.USER_SELECTION:
                                {
                                        play_sound(HandlerAction.HA_ACCEPT);

                                        // A null or empty selection drops back to the normal state
                                        // instead of opening a player profile.
                                        string selected_user = m_screen.GetValue<string>("GetSelectedUser");

                                        if(!string.IsNullOrEmpty(selected_user))
                                        {
                                                yield return update_yield(view_user_info(selected_user), ref did_yield);
                                        }
                                        else
                                        {
                                                m_state = ScreenState.NORMAL;
                                                adjust_display();
                                        }

                                        break;
                                }
                                }

                                overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                        else if (m_input_state.CANCEL_BTN)
                        {
                                switch (m_state)
                                {
                                case ScreenState.NORMAL:
                                {
                                        // Cancel in the normal state leaves with HA_BACK and no
                                        // selection set.
                                        m_return_value = new Multiplayer_TabRootReturn(HandlerAction.HA_BACK);
                                        SetReturnValue(m_return_value);
                                        m_should_exit = true;

                                        break;
                                }
                                case ScreenState.USER_SELECTION:
                                {
                                        // In selection mode, cancel only leaves selection and
                                        // brings back the pop-out bar that was hidden when
                                        // selection began.
                                        play_sound(HandlerAction.HA_BACK);

                                        m_state = ScreenState.NORMAL;
                                        adjust_display();

                                        yield return m_screen.DoAction<bool>("ShowPopOutBar", true);

                                        break;
                                }
                                }

                                overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                        else if (m_input_state.ALT2_BTN)
                        {
                                // Alt2 works in either state and leaves with the driver selection.
                                m_return_value = new Multiplayer_TabRootReturn(HandlerAction.HA_ACCEPT);
                                m_return_value.selection = Multiplayer_TabRootReturn.ReturnValue.DRIVER_SELECTION;
                                SetReturnValue(m_return_value);
                                m_should_exit = true;

                                overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                        else if (m_input_state.ALT1_BTN)
                        {
                                // Selection mode can be entered only from the normal state, and
                                // only after the last leaderboard query returned at least one
                                // entry; otherwise the press just resets the countdown.
                                if(m_state == ScreenState.NORMAL && m_users_found)
                                {
                                        play_sound(HandlerAction.HA_OPTION);

                                        m_state = ScreenState.USER_SELECTION;
                                        adjust_display();

                                        yield return m_screen.DoAction<bool>("ShowPopOutBar", false);
                                }

                                overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                        else if (m_input_state.UP)
                        {
                                // Scrolling is ignored outside selection mode.
                                if (m_state == ScreenState.USER_SELECTION)
                                {
                                        m_screen.DoImmediateAction("ScrollUp");
                                }

                                overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                        else if (m_input_state.DOWN)
                        {
                                if (m_state == ScreenState.USER_SELECTION)
                                {
                                        m_screen.DoImmediateAction("ScrollDown");
                                }

                                overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                        else if (m_input_state.LEFT_BUMPER)
                        {
                                // These inputs have no action on this screen; they only count as
                                // activity for the idle countdown.
                                overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                        else if (m_input_state.RIGHT_BUMPER)
                        {
                                overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                        else if (m_input_state.START)
                        {
                                overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                        else if (m_input_state.LEFT)
                        {
                                overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                        else if (m_input_state.RIGHT)
                        {
                                overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }
                        else if (m_input_state.UP || m_input_state.DOWN)
                        {
                                overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
                        }

                        // Stats refresh every UPDATE_STATS_DELAY seconds while the countdown is
                        // non-negative. At 60 fps the counter grows by about 0.0167 each frame and
                        // passes 30 after about 1800 frames. It then triggers update_counts and is
                        // set back to 0; the frame that refreshes adds no delta time. The
                        // leaderboard is not refreshed here, only during transition on.
                        if (overall_update_lock_countdown_counter >= 0)
                        {
                                if (stats_update_counter >= UPDATE_STATS_DELAY)
                                {
                                        yield return update_yield(update_counts(), ref did_yield);
                                        stats_update_counter = 0;
                                }
                                else
                                {
                                        stats_update_counter += Time.deltaTime;
                                }

                                // The countdown goes down only inside this block, so once it drops
                                // below zero it stays there until an input resets it.
                                overall_update_lock_countdown_counter -= Time.deltaTime;
                        }

			// yield if we haven't already
			if (!did_yield)
			{
				yield return null;
			}
		}
	}

        //--------------------------------------------------------------------------------

        protected override string get_tab_name()
        {
                return "HOME";
        }

        //--------------------------------------------------------------------------------

        protected override bool should_allow_quit()
        {
                // Quitting is allowed only after transition on has finished, while no fetch or
                // profile view is running, and outside selection mode.
                bool retval = ((m_we_are_live) && (!m_we_doing_network_stuff) && (m_state == ScreenState.NORMAL));
                return retval;
        }

        //--------------------------------------------------------------------------------

        protected override bool doing_network_communication()
        {
                // Reports network work for the whole time before the screen goes live, not only
                // while a fetch is running.
                bool retval = ((!m_we_are_live) || (m_we_doing_network_stuff));
                return retval;
        }

        //--------------------------------------------------------------------------------

        public override Multiplayer_TabRoot.Multiplayer_TabRootReturn GetExitValue()
        {
                // A new exit value is built on each call instead of reusing m_return_value.
                return new Multiplayer_TabRoot.Multiplayer_TabRootReturn(HandlerAction.HA_EXIT);
        }

        //--------------------------------------------------------------------------------

        public void ShowTournamentsAvailable(int total_tournaments)
        {
                // A count of zero or less hides the banner and leaves the last shown count as it
                // was; a positive count updates the text before showing the banner.
                if (total_tournaments > 0)
                {
                        m_screen.DoImmediateAction<int>("UpdateESportsBannerCount", total_tournaments);
                        m_screen.DoImmediateAction<bool>("ShowESportsBanner", true);
                }
                else
                {
                        m_screen.DoImmediateAction<bool>("ShowESportsBanner", false);
                }
        }

        //--------------------------------------------------------------------------------

        private void adjust_display()
        {
                // The title, pop-out, accept and alt1 labels are the same in both states; only the
                // back label and which controls are shown change with m_state.
                m_screen.DoImmediateAction<string>("SetESportsTitle", "World Challenge");
                m_screen.DoImmediateAction<string>("SetPopoutText", "JOIN RACES  >");

                m_screen.DoImmediateAction<string>("SetAcceptButtonText", "View User");
                m_screen.DoImmediateAction<string>("SetAlt1ButtonText", "Select User");

                switch (m_state)
                {
                case ScreenState.NORMAL:
                {
                        // In the normal state the leaderboard display and its selection are off
                        // and the accept button is hidden, while alt1 offers a way into selection.
                        m_screen.DoImmediateAction<string>("SetBackButtonText", "Back");
                        m_screen.DoImmediateAction<bool>("DisplayAlt1Button", true);
                        m_screen.DoImmediateAction<bool>("DisplayAcceptButton", false);
                        m_screen.DoImmediateAction<bool>("ActivateLeaderboardDisplay", false);
                        m_screen.DoImmediateAction<bool>("EnableLeaderboardUserSelection", false);
                        break;
                }
                case ScreenState.USER_SELECTION:
                {
                        // Selection mode swaps this: accept and the selectable leaderboard are
                        // shown, alt1 is hidden, and back reads Cancel.
                        m_screen.DoImmediateAction<string>("SetBackButtonText", "Cancel");
                        m_screen.DoImmediateAction<bool>("DisplayAlt1Button", false);
                        m_screen.DoImmediateAction<bool>("DisplayAcceptButton", true);
                        m_screen.DoImmediateAction<bool>("ActivateLeaderboardDisplay", true);
                        m_screen.DoImmediateAction<bool>("EnableLeaderboardUserSelection", true);
                        break;
                }
                }
        }

        //--------------------------------------------------------------------------------

        private IEnumerator update_counts()
        {
                // The flag is set before the model checks and cleared on each return path here, so
                // doing_network_communication covers the whole fetch.
                m_we_doing_network_stuff = true;

                INetGameModel ngm = GSProxy.gameState.GetNetGameModel();

                // A missing model, or one that reports an error, skips the fetch and leaves the
                // current numbers on screen.
                if (ngm == null)
                {
                        m_we_doing_network_stuff = false;
                        yield break;
                }

                if (ngm.HasError())
                {
                        m_we_doing_network_stuff = false;
                        yield break;
                }

                // GetStats is wrapped in a ProductiveCoroutine so its result can be read after
                // yielding to it; when it produces no value, the four counters keep their earlier
                // values.
                ProductiveCoroutine<StatsResponse> get_stats = new ProductiveCoroutine<StatsResponse>(ngm.GetStats());
                yield return get_stats;

                if (get_stats.HasValue())
                {
                        StatsResponse stats = get_stats.Value();

                        m_screen.DoImmediateAction<int>("UpdateRacers", stats.active_players);
                        m_screen.DoImmediateAction<int>("UpdateTotalLobbies", stats.active_lobbies);
                        m_screen.DoImmediateAction<int>("UpdateDailyRaces", stats.races_in_last_24hours);
                        m_screen.DoImmediateAction<int>("UpdateTotalRaces", stats.total_races);
                }

                m_we_doing_network_stuff = false;
        }

        private IEnumerator update_leaderboard()
        {
                // Uses the same flag handling and model checks as update_counts.
                m_we_doing_network_stuff = true;

                INetGameModel ngm = GSProxy.gameState.GetNetGameModel();

                if (ngm == null)
                {
                        m_we_doing_network_stuff = false;
                        yield break;
                }

                if (ngm.HasError())
                {
                        m_we_doing_network_stuff = false;
                        yield break;
                }

                // The first query that gets past the model checks hides the waiting display, and
                // activate_waiting_display(false) sets the flag so later queries skip this step.
                // If the checks fail, the waiting display stays up.
                if (!m_searched_leaderboard_entries_at_least_once)
                {
                        activate_waiting_display(false);
                }

                TrackId track_id = m_leaderboard_search.GetTrackId();
                bool expert_driving_aids = VSDrivingAids.AreDrivingAidsExpert(GSProxy.playerState.GetSettingsData());
                // Expert driving aids select the Forbidden mode for the board name; any other
                // setting selects Permitted.
                LeaderboardHelper.DrivingAidsMode driving_aids = expert_driving_aids ? LeaderboardHelper.DrivingAidsMode.Forbidden : LeaderboardHelper.DrivingAidsMode.Permitted;

                string lb_name;
                switch (m_leaderboard_search.GetLeaderBoardType())
                {
                case LeaderboardSearchParams.LeaderboardType.FASTESTLAP:
                {
                        // Only the fastest-lap board depends on track, series and aids mode, and
                        // it shows the player's stored fastest lap for league type 0 as the
                        // personal best.
                        lb_name = LeaderboardHelper.GetBestLapTimeName(track_id, m_leaderboard_search.GetSeries(), driving_aids);

                        int league_type = 0;
                        float fastest_lap = GSProxy.playerState.GetTrackRecord(m_leaderboard_search.GetSeries(), track_id, league_type).fastest_lap;
                        m_screen.DoImmediateAction<float>("SetPersonalBest", fastest_lap);
                        break;
                }

                case LeaderboardSearchParams.LeaderboardType.RACES:
                {
                        lb_name = LeaderboardHelper.GetRacesCompletedName();
                        // Count-based boards pass -1 as the personal best, the same value
                        // activate_waiting_display uses to clear it.
                        m_screen.DoImmediateAction<float>("SetPersonalBest", -1);
                        break;
                }

                case LeaderboardSearchParams.LeaderboardType.WINS:
                {
                        lb_name = LeaderboardHelper.GetWinsName();
                        m_screen.DoImmediateAction<float>("SetPersonalBest", -1);
                        break;
                }

                default:
                {
                        // Any other board type queries with a null name and leaves the personal
                        // best unchanged.
                        lb_name = null;
                        break;
                }
                }

                // Asks for MAX_USERS entries (7), with 0 as the third argument and the search's
                // time frame.
                ProductiveCoroutine<LeaderboardQueryResponse> get_leaderboards = new ProductiveCoroutine<LeaderboardQueryResponse>(ngm.LeaderboardQuery(lb_name,
                                                                                                                                                       m_leaderboard_search.GetTimeFrame(),
                                                                                                                                                       0,
                                                                                                                                                       MPHomeConstants.MAX_USERS));
                yield return get_leaderboards;

                if (get_leaderboards.HasValue())
                {
                        LeaderboardQueryResponse response = get_leaderboards.Value();

                        m_screen.DoImmediateAction<LeaderboardEntryInfo>("SetLeaderboards", new LeaderboardEntryInfo(response.entries, m_leaderboard_search.GetLeaderBoardType()));

                        // Users count as found only when the response has at least one entry; a
                        // query with no value sends null entries to the screen and clears the
                        // flag.
                        m_users_found = (response.entries.Length > 0);
                }
                else
                {
                        m_screen.DoImmediateAction<LeaderboardEntryInfo>("SetLeaderboards", new LeaderboardEntryInfo( null, m_leaderboard_search.GetLeaderBoardType()));

                        m_users_found = false;
                }

                // The user button follows m_users_found, and if the list comes back empty during
                // selection mode, the screen is forced back to the normal state and its labels.
                m_screen.DoImmediateAction<bool>("DisplayUserButton", m_users_found);

                if(!m_users_found && m_state == ScreenState.USER_SELECTION)
                {
                        m_state = ScreenState.NORMAL;
                        adjust_display();
                }

                m_we_doing_network_stuff = false;
        }

        //--------------------------------------------------------------------------------

        private void activate_waiting_display(bool activate)
        {
                // Passing true shows the waiting display, marks that no query has hidden it yet,
                // and clears users found, the user button and the personal best. Passing false
                // only hides it and sets the searched flag.
                m_screen.DoImmediateAction<bool>("DisplayWaiting", activate);

                m_searched_leaderboard_entries_at_least_once = !activate;

                if(activate)
                {
                        m_users_found = false;
                        m_screen.DoImmediateAction<bool>("DisplayUserButton", false);
                        m_screen.DoImmediateAction<float>("SetPersonalBest", -1);
                }
        }

        //--------------------------------------------------------------------------------

        private string convert_track_id_to_string(TrackId ti)
        {
                // A null id returns null without touching the track list; otherwise the name comes
                // from the game data track list lookup.
                if (ti == null)
                {
                        return null;
                }

                ITrackList track_list = GSProxy.gameState.GetGameDataProvider().trackList;
                return track_list.GetById(ti).trackName;
        }

        //--------------------------------------------------------------------------------

        private Sprite get_car_num_image(PersonaId p_id)
        {
                // A null or INVALID_PERSONA_ID persona returns a null sprite instead of doing a
                // lookup.
                if ((p_id == null) || (p_id == PersonaId.INVALID_PERSONA_ID))
                {
                        return null;
                }

                return PersonaAssetWarehouse.GetCarNumberImageByPersonaId(p_id);
        }

//--------------------------------------------------------------------------------
//Platform Specific User Controls


        private IEnumerator view_user_info(string user)
        {
                // The network flag wraps a single call, and the coroutine then ends at yield break
                // without waiting, so the flag is set and cleared in the same step.
                m_we_doing_network_stuff = true;

                PlatformProxy.platformUserFeatures.GetPlayerTools().ViewPlayerInfo(user);

                m_we_doing_network_stuff = false;

                yield break;
        }

        //===============================================================================
        //                                  DATA
        //===============================================================================

	#region "DATA"

        private enum ScreenState
        {
                /// <summary>
                /// NORMAL shows the stats and allows leaving the tab; USER_SELECTION enables
                /// leaderboard row selection for viewing a player.
                /// </summary>
                NORMAL,
                USER_SELECTION
        }
        private ScreenState m_state;

        /// <summary>
        /// Set by the accept, cancel and alt2 branches after a return value is stored; it ends the
        /// mach_update loop.
        /// </summary>
        private bool m_should_exit;

        private const int START_SEARCH = 0;

        /// <summary>
        /// True once a leaderboard query has hidden the waiting display; false again whenever the
        /// display is shown.
        /// </summary>
        private bool m_searched_leaderboard_entries_at_least_once;
        /// <summary>
        /// Whether the last leaderboard query returned entries; it gates entry into selection mode.
        /// </summary>
        private bool m_users_found;

        /// <summary>
        /// Board type, time frame, series and track used by update_leaderboard; set to the daily
        /// races board in mach_init.
        /// </summary>
        private LeaderboardSearchParams m_leaderboard_search;

        /// <summary>
        /// Starts as HA_ERROR and is replaced with a new value before each SetReturnValue call.
        /// </summary>
        private Multiplayer_TabRoot.Multiplayer_TabRootReturn m_return_value = new Multiplayer_TabRoot.Multiplayer_TabRootReturn(HandlerAction.HA_ERROR);

        /// <summary>
        /// False until mach_transition_on completes; read by should_allow_quit and
        /// doing_network_communication.
        /// </summary>
        private bool m_we_are_live;
        /// <summary>
        /// True while a stats fetch, leaderboard fetch or profile view is running.
        /// </summary>
        private bool m_we_doing_network_stuff;

        /// <summary>
        /// Seconds between stats refreshes while the screen is active.
        /// </summary>
        private const float UPDATE_STATS_DELAY = 30f;

        /// <summary>
        /// Seconds without input after which stats refresh stops: 600 seconds, or ten minutes.
        /// </summary>
        private const float UPDATE_LOCK_COUNTDOWN = 600f;
	#endregion

        //===============================================================================
}
}
