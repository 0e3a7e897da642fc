/*
 * Runs a multiplayer leaderboard screen. It lets the player browse filter options, fetches the
 * matching leaderboard page from the net game model and can open a listed user's platform profile.
 * mach_init builds alphabetised, de-duplicated track lists for each series. mach_transition_on
 * sets the default category and timeframe, lays out the filters, fetches once and only then marks
 * the screen live. mach_update loops until exit and handles at most one input per iteration. It
 * waits two seconds after a filter change before fetching, refreshes on a timer while recent input
 * keeps an idle countdown positive, and ends when the net model is missing or in error.
 * m_we_are_live and m_we_doing_network_stuff drive should_allow_quit and
 * doing_network_communication.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Multiplayer_Home;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.UI.Screens.Multiplayer_Leaderboards
{
	/// <summary>
	/// Screen handler whose state lives in the fields below and in the values the bound screen
	/// returns for its payload getters.
	/// </summary>
	public class Multiplayer_LeaderboardsHandler : AMachScreenHandler<Multiplayer_LeaderboardsReturn> {
		/// <summary>
		/// Stays HA_ERROR unless the cancel path in mach_update replaces it with HA_BACK.
		/// </summary>
		private Multiplayer_LeaderboardsReturn m_return_value = new Multiplayer_LeaderboardsReturn(HandlerAction.HA_ERROR);

		/// <summary>
		/// LEADERBOARD means left/right change filter options; USER_SELECTION means up/down scroll
		/// the result list and accept opens a profile.
		/// </summary>
		private ScreenState m_screen_state;
		private bool m_should_exit;
		private bool m_searched_leaderboard_entries_at_least_once;
		/// <summary>
		/// Set by lock_leaderboards after a filter change; mach_update clears it once
		/// m_leaderboard_lock_counter reaches LEADERBOARD_ACCEPTANCE_DELAY.
		/// </summary>
		private bool m_leaderboards_locked;
		private bool m_users_found;
		private bool m_we_are_live;
		private bool m_we_doing_network_stuff;

		/// <summary>
		/// Starts at MAX so the first FASTESTLAP pass in run_tests_and_adjustments always sees a
		/// series change and fills the track options.
		/// </summary>
		private LeagueType m_last_series = LeagueType.MAX;
		private List<ITrackInfo> m_cup_tracks = new List<ITrackInfo>();
		private List<ITrackInfo> m_xfinity_tracks = new List<ITrackInfo>();
		private List<ITrackInfo> m_truck_tracks = new List<ITrackInfo>();
		private List<ITrackInfo> m_dirt_tracks = new List<ITrackInfo>();
		/// <summary>
		/// Seconds since the last lock_leaderboards call; it stops growing once it reaches the
		/// acceptance delay.
		/// </summary>
		private float m_leaderboard_lock_counter = 0f;

		private const int START_SEARCH = 0;
		/// <summary>
		/// All three delays are compared against sums of Time.deltaTime, so they are in seconds:
		/// 150 s between automatic refreshes, a 2 s debounce after a filter change, and a 600 s
		/// idle window.
		/// </summary>
		private const float UPDATE_LEADERBOARD_DELAY = 150.0f;
		private const float LEADERBOARD_ACCEPTANCE_DELAY = 2.0f;
		private const float UPDATE_LOCK_COUNTDOWN = 600.0f;

		private enum ScreenState {
			LEADERBOARD,
			USER_SELECTION
		}

		public Multiplayer_LeaderboardsHandler() : base(typeof(Multiplayer_Leaderboards).ToString(), HandlerAction.HA_PRESENT) {}

		protected override void mach_init() {
			m_we_are_live = false;
			m_we_doing_network_stuff = false;
			base.mach_init();

			TrackList track_list = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueDataProvider().trackList;
			// Each series keeps one entry per track even when several events share it, because
			// Contains skips tracks already added.
			EventList event_list = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(LeagueType.CUP).eventList;
			for (int i = 0; i < event_list.Count; i++) {
				if (!m_cup_tracks.Contains(event_list[i].track)) {
					m_cup_tracks.Add(event_list[i].track);
				}
			}
			event_list = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(LeagueType.XFINITY).eventList;
			for (int i = 0; i < event_list.Count; i++) {
				if (!m_xfinity_tracks.Contains(event_list[i].track)) {
					m_xfinity_tracks.Add(event_list[i].track);
				}
			}
			event_list = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(LeagueType.TRUCK).eventList;
			for (int i = 0; i < event_list.Count; i++) {
				if (!m_truck_tracks.Contains(event_list[i].track)) {
					m_truck_tracks.Add(event_list[i].track);
				}
			}
			event_list = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(LeagueType.DIRT).eventList;
			for (int i = 0; i < event_list.Count; i++) {
				if (!m_dirt_tracks.Contains(event_list[i].track)) {
					m_dirt_tracks.Add(event_list[i].track);
				}
			}
			// Sorting by trackName makes the track option list alphabetical for each series.
			m_cup_tracks.Sort(compare_track_info);
			m_xfinity_tracks.Sort(compare_track_info);
			m_truck_tracks.Sort(compare_track_info);
			m_dirt_tracks.Sort(compare_track_info);
		}

		protected override IEnumerator mach_transition_on() {
			// RACES hides the series and track options, so the first fetch needs no track choice.
			m_screen.DoImmediateAction("SetLeaderboardType", LeaderboardSearchParams.LeaderboardType.RACES);
			m_screen.DoImmediateAction("SetTimeframe", LeaderboardHelper.Kind.Daily);
			yield return run_tests_and_adjustments();
			// Showing the waiting display also clears
			// m_searched_leaderboard_entries_at_least_once, so the first update_leaderboard hides
			// it again.
			activate_waiting_display(true);
			adjust_display(m_screen_state);
			adjust_display_type();
			yield return update_leaderboard();
			yield return base.mach_transition_on();
			// Set only after the first fetch and the base transition finish, so until then
			// doing_network_communication reports true and should_allow_quit reports false.
			m_we_are_live = true;
		}

		protected override IEnumerator mach_update() {
			// did_yield is passed by ref to update_yield; the closing yield null runs only while
			// it is still false, so each iteration yields at least once.
			bool did_yield = false;
			float leaderboard_update_counter = 0f;
			float overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;

			while (!m_should_exit) {

				did_yield = false;

				// check input
				if (m_input_state.ACCEPT_BTN) {
					// Accept does nothing in the leaderboard view, though it still resets the idle
					// countdown below.
					switch (m_screen_state) {
					case ScreenState.LEADERBOARD:
						break;
					case ScreenState.USER_SELECTION:
						// view user info
						play_sound(HandlerAction.HA_ACCEPT);
						string selected_user = m_screen.GetValue<string>("GetSelectedUser");
						// An empty selection drops back to the leaderboard view instead of opening
						// a profile.
						if (!string.IsNullOrEmpty(selected_user)) {
							yield return update_yield(view_user_info(selected_user), ref did_yield);
						} else {
							m_screen_state = ScreenState.LEADERBOARD;
							adjust_display(m_screen_state);
						}
						break;
					}

					overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
				} else if (m_input_state.CANCEL_BTN) {
					switch (m_screen_state) {
					case ScreenState.LEADERBOARD:
						// The loop ends at the next while check, so the rest of this iteration,
						// including the refresh timers and login check, still runs.
						m_return_value = new Multiplayer_LeaderboardsReturn(HandlerAction.HA_BACK);
						SetReturnValue(m_return_value);
						m_should_exit = true;
						//back
						break;
					case ScreenState.USER_SELECTION:
						//goto leaderboard screen
						play_sound(HandlerAction.HA_BACK);
						m_screen_state = ScreenState.LEADERBOARD;
						adjust_display(m_screen_state);
						overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
						break;
					}
				}else if(m_input_state.ALT2_BTN){
					
					// ALT2 counts only as activity that keeps refreshes alive.
					overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
				} else if (m_users_found && m_input_state.ALT1_BTN) {
					if (m_screen_state == ScreenState.LEADERBOARD) {
						play_sound(HandlerAction.HA_OPTION);
						m_screen_state = ScreenState.USER_SELECTION;
						adjust_display(m_screen_state);
					}
					overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
				} else if (m_input_state.UP) {
					switch (m_screen_state) {
					case ScreenState.LEADERBOARD:
						m_screen.DoImmediateAction("SelectUp");
						break;
					case ScreenState.USER_SELECTION:
						m_screen.DoImmediateAction("ScrollUp");
						break;
					}

					overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
				} else if (m_input_state.DOWN) {
					switch (m_screen_state) {
					case ScreenState.LEADERBOARD:
						m_screen.DoImmediateAction("SelectDown");
						break;
					case ScreenState.USER_SELECTION:
						m_screen.DoImmediateAction("ScrollDown");
						break;
					}
					overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
				} else if (m_input_state.LEFT_BUMPER) {
					// The bumpers likewise only reset the idle countdown.
					overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
				} else if (m_input_state.RIGHT_BUMPER) {
					overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
				} else if (m_input_state.LEFT) {
					// A filter change shows the waiting display and restarts the 2 s debounce, so
					// rapid presses fetch only once, two seconds after the last one.
					if (m_screen_state == ScreenState.LEADERBOARD) {
						yield return m_screen.DoAction("SelectLeft");
						lock_leaderboards();
						yield return run_tests_and_adjustments();
					}
					overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
				} else if (m_input_state.RIGHT) {
					if (m_screen_state == ScreenState.LEADERBOARD) {
						yield return m_screen.DoAction("SelectRight");
						lock_leaderboards();
						yield return run_tests_and_adjustments();
					}
					overall_update_lock_countdown_counter = UPDATE_LOCK_COUNTDOWN;
				}

				// After 600 s without input the countdown goes negative and both timers freeze, so
				// neither the debounce nor the periodic refresh fires until an input resets it to
				// UPDATE_LOCK_COUNTDOWN.
				if (overall_update_lock_countdown_counter >= 0f) {
					// At 60 fps the lock counter gains about 0.0167 per frame and passes 2.0 after
					// about 120 frames. The refresh counter is then forced to 150, so the check
					// below fetches in this same iteration and resets it to 0.
					if (m_leaderboard_lock_counter >= LEADERBOARD_ACCEPTANCE_DELAY) {
						if (m_leaderboards_locked) {
							leaderboard_update_counter = UPDATE_LEADERBOARD_DELAY;
							m_leaderboards_locked = false;
						}
					} else {
						m_leaderboard_lock_counter += Time.deltaTime;
					}

					if (leaderboard_update_counter >= UPDATE_LEADERBOARD_DELAY && !m_leaderboards_locked) {
						yield return update_yield(update_leaderboard(), ref did_yield);
						leaderboard_update_counter = 0f;
					} else {
						leaderboard_update_counter += Time.deltaTime;
					}
					overall_update_lock_countdown_counter -= Time.deltaTime;
				}

				//check login state
				INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
				// A missing or failed net model ends the loop; the return value is left as it was.
				if (ngm == null || ngm.HasError()) {
					m_should_exit = true;
				}

				if (!did_yield) {
					yield return null;
				}
			}
		}

		protected override string get_tab_name() {
			return "LEADERBOARDS";
		}

		protected override bool should_allow_quit() {
			// Quitting is allowed only once live, with no fetch or profile call in progress, and
			// from the leaderboard view.
			return m_we_are_live && !m_we_doing_network_stuff && m_screen_state == ScreenState.LEADERBOARD;
		}

		protected override bool doing_network_communication() {
			return !m_we_are_live || m_we_doing_network_stuff;
		}

		public override Multiplayer_LeaderboardsReturn GetExitValue() {
			return new Multiplayer_LeaderboardsReturn(HandlerAction.HA_EXIT);
		}

		/// <summary>
		/// Switches button labels and visibility between the two states; the user button in the
		/// leaderboard view follows m_users_found.
		/// </summary>
		private void adjust_display(ScreenState desired_state) {
			switch (desired_state) {
			case ScreenState.LEADERBOARD:
				m_screen.DoImmediateAction("SetBackButtonText", "Back");
				
				m_screen.DoImmediateAction("DisplayUserButton", m_users_found);
				m_screen.DoImmediateAction("DisplayAcceptButton",false);
				m_screen.DoImmediateAction("ActivateLeaderboardDisplay", false);
				m_screen.DoImmediateAction("EnableLeaderboardUserSelection", false);
				break;
			case ScreenState.USER_SELECTION:
				m_screen.DoImmediateAction("SetBackButtonText", "Cancel");
				
				m_screen.DoImmediateAction("DisplayUserButton", false);
				m_screen.DoImmediateAction("DisplayAcceptButton", true);
				m_screen.DoImmediateAction("SetAcceptButtonText", "View User");
				m_screen.DoImmediateAction("ActivateLeaderboardDisplay", true);
				m_screen.DoImmediateAction("EnableLeaderboardUserSelection", true);
				break;
			}
		}

		private Sprite get_car_num_image(PersonaId p_id) {
			// Returns null for a null or invalid persona id instead of asking the asset warehouse.
			if (p_id == null || p_id == PersonaId.INVALID_PERSONA_ID) {
				return null;
			}
			return PersonaAssetWarehouse.GetCarNumberImageByPersonaId(p_id);
		}

		/// <summary>
		/// true shows the spinner, marks entries as not yet searched, clears m_users_found, hides
		/// the user button and passes -1 as personal best. false only hides the spinner and marks
		/// the entries as searched.
		/// </summary>
		private void activate_waiting_display(bool activate) {
			m_screen.DoImmediateAction("DisplayWaiting", activate);
			m_searched_leaderboard_entries_at_least_once = !activate;
			if (activate) {
				m_users_found = false;
				m_screen.DoImmediateAction("DisplayUserButton", false);
				m_screen.DoImmediateAction("SetPersonalBest", -1f);
			}
		}

		private void adjust_display_type() {
			m_screen.DoImmediateAction("SetLeaderboardDisplay", m_screen.GetValue<LeaderboardSearchParams.LeaderboardType>("GetLeaderboardTypePayload"));
		}

		/// <summary>
		/// Returns null for a null id; otherwise it looks the name up in the game data provider's
		/// track list.
		/// </summary>
		private string convert_track_id_to_string(TrackId ti) {
			if (ti == null)
				return null;
			ITrackList tiList = GSProxy.gameState.GetGameDataProvider().trackList;
			return tiList.GetById(ti).trackName;
		}

		/// <summary>
		/// Reads the category, series, track and timeframe from the screen, builds the leaderboard
		/// name, queries the first page and pushes the entries to the screen. It returns early,
		/// clearing the network flag, if the model is null or in error.
		/// </summary>
		private IEnumerator update_leaderboard() {
			m_we_doing_network_stuff = true;
			INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
			if (ngm == null) {
				m_we_doing_network_stuff = false;
				yield break;
			}
			if (ngm.HasError()) {
				m_we_doing_network_stuff = false;
				yield break;
			}

			// Only the first fetch after the waiting display was shown hides it; later timed
			// refreshes leave it as it is.
			if(!m_searched_leaderboard_entries_at_least_once){
				activate_waiting_display(false);
			}

			TrackId track_id = m_screen.GetValue<TrackId>("GetTrackIdPayload");
			LeagueType series = m_screen.GetValue<LeagueType>("GetSeriesTypePayload");
			bool expert_driving_aids = VSDrivingAids.AreDrivingAidsExpert(GSProxy.playerState.GetSettingsData());
			// Players with expert driving aids are matched to the Forbidden lap board and everyone
			// else to Permitted, so lap times are grouped by aid setting.
			LeaderboardHelper.DrivingAidsMode driving_aids = expert_driving_aids ? LeaderboardHelper.DrivingAidsMode.Forbidden : LeaderboardHelper.DrivingAidsMode.Permitted;
			LeaderboardSearchParams.LeaderboardType board_type = m_screen.GetValue<LeaderboardSearchParams.LeaderboardType>("GetLeaderboardTypePayload");
			string lb_name;
			switch (board_type) {
			case LeaderboardSearchParams.LeaderboardType.FASTESTLAP:
				lb_name = LeaderboardHelper.GetBestLapTimeName(track_id, series, driving_aids);
				int no_laps = 0;
				// The personal record is read with a lap count of zero and only for the
				// fastest-lap category; the other categories show -1.
				float personal_record = GSProxy.playerState.GetTrackRecord(series, track_id, no_laps).fastest_lap;
				m_screen.DoImmediateAction("SetPersonalBest", personal_record);
				break;
			case LeaderboardSearchParams.LeaderboardType.RACES:
				lb_name = LeaderboardHelper.GetRacesCompletedName();
				m_screen.DoImmediateAction("SetPersonalBest", -1f);
				break;
			case LeaderboardSearchParams.LeaderboardType.WINS:
				lb_name = LeaderboardHelper.GetWinsName();
				m_screen.DoImmediateAction("SetPersonalBest", -1f);
				break;
			default:
				lb_name = null;
				break;
			}
			LeaderboardHelper.Kind time_frame = m_screen.GetValue<LeaderboardHelper.Kind>("GetTimeframePayload");
			// START_SEARCH 0 with MAX_USERS 10 requests ranks from the top, ten entries at most.
			ProductiveCoroutine<WebAPI.Responses.LeaderboardQueryResponse> get_leaderboards = new ProductiveCoroutine<WebAPI.Responses.LeaderboardQueryResponse>(ngm.LeaderboardQuery(lb_name, time_frame, START_SEARCH, Multiplayer_LeaderboardConstants.MAX_USERS));
			yield return get_leaderboards;

			// A query with no value still pushes an empty LeaderboardEntryInfo so the screen
			// clears stale rows.
			if (get_leaderboards.HasValue()) {
				WebAPI.Responses.LeaderboardQueryResponse lgr = get_leaderboards.Value();
				m_screen.DoImmediateAction("SetLeaderboards", new LeaderboardEntryInfo(lgr.entries, board_type));
				// For example, an empty entries array gives false, which hides the user button and
				// makes ALT1 ignored.
				m_users_found = (lgr.entries.Length > 0);
			} else {
				m_screen.DoImmediateAction("SetLeaderboards", new LeaderboardEntryInfo(null, board_type));
				m_users_found = false;
			}

			m_screen.DoImmediateAction("DisplayUserButton", m_users_found);
			m_we_doing_network_stuff = false;
		}

		private void lock_leaderboards() {
			m_leaderboard_lock_counter = 0f;
			m_leaderboards_locked = true;
			activate_waiting_display(true);
		}

		/// <summary>
		/// Shows or hides the series and track options for the current category, refreshes track
		/// choices when the series changed, and writes the title text. It never yields before its
		/// end, so all of it runs on the first MoveNext.
		/// </summary>
		private IEnumerator run_tests_and_adjustments() {
			m_we_doing_network_stuff = true;
			string category_text = string.Empty;
			string time_text = string.Empty;
			bool track_id_necessary = false;
			switch (m_screen.GetValue<LeaderboardSearchParams.LeaderboardType>("GetLeaderboardTypePayload")) {
			case LeaderboardSearchParams.LeaderboardType.FASTESTLAP:
				category_text = "Fastest Lap";
				track_id_necessary = true;
				// Only the series option's state is tested; the track option is shown and hidden
				// together with it.
				if (!m_screen.GetValue<string,bool>("IsOptionSelectable", Multiplayer_LeaderboardConstants.SERIES_ID)) {
					m_screen.DoImmediateAction("SetOptionAsVisible", Multiplayer_LeaderboardConstants.SERIES_ID);
					m_screen.DoImmediateAction("SetOptionAsVisible", Multiplayer_LeaderboardConstants.TRACK_ID);
				}
				// Track options are replaced only when the series changed since the last pass, so
				// the current track choice survives other filter changes.
				if (m_last_series != m_screen.GetValue<LeagueType>("GetSeriesTypePayload")) {
					m_last_series = m_screen.GetValue<LeagueType>("GetSeriesTypePayload");
					switch (m_last_series) {
					case LeagueType.CUP:
						m_screen.DoImmediateAction("SetTrackOptions", m_cup_tracks);
						break;
					case LeagueType.XFINITY:
						m_screen.DoImmediateAction("SetTrackOptions", m_xfinity_tracks);
						break;
					case LeagueType.TRUCK:
						m_screen.DoImmediateAction("SetTrackOptions", m_truck_tracks);
						break;
					case LeagueType.DIRT:
						m_screen.DoImmediateAction("SetTrackOptions", m_dirt_tracks);
						break;
					}
				}
				TrackId track_id = m_screen.GetValue<TrackId>("GetTrackIdPayload");
				ITrackInfo track_info = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueDataProvider().trackList.GetById(track_id);
				m_screen.DoImmediateAction("SetTitleTrackImage", track_info.logoTexture);
				m_screen.DoImmediateAction("DisplayTitleImage", true);
				break;
			case LeaderboardSearchParams.LeaderboardType.RACES:
				category_text = "Races Raced";
				if (m_screen.GetValue<string,bool>("IsOptionSelectable", Multiplayer_LeaderboardConstants.SERIES_ID)) {
					m_screen.DoImmediateAction("SetOptionAsHidden", Multiplayer_LeaderboardConstants.SERIES_ID);
					m_screen.DoImmediateAction("SetOptionAsHidden", Multiplayer_LeaderboardConstants.TRACK_ID);
				}
				m_screen.DoImmediateAction("DisplayTitleImage", false);
				break;
			case LeaderboardSearchParams.LeaderboardType.WINS:
				category_text = "Races Won";
				if (m_screen.GetValue<string,bool>("IsOptionSelectable", Multiplayer_LeaderboardConstants.SERIES_ID)) {
					m_screen.DoImmediateAction("SetOptionAsHidden", Multiplayer_LeaderboardConstants.SERIES_ID);
					m_screen.DoImmediateAction("SetOptionAsHidden", Multiplayer_LeaderboardConstants.TRACK_ID);
				}
				m_screen.DoImmediateAction("DisplayTitleImage", false);
				break;
			}

			time_text = LeaderboardHelper.GetKindPublicString(m_screen.GetValue<LeaderboardHelper.Kind>("GetTimeframePayload"));
			adjust_display_type();
			// The track is looked up for every category, but its name is appended only for
			// FASTESTLAP. For example, a daily fastest-lap board gives the timeframe text, then "
			// Fastest Lap", then " " and the track name.
			TrackId id = m_screen.GetValue<TrackId>("GetTrackIdPayload");
			ITrackInfo ti = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueDataProvider().trackList.GetById(id);
			string track = (track_id_necessary) ? " " + ti.trackName : string.Empty;
			m_screen.DoImmediateAction("SetTitleTimeAndCategoryframe", time_text + " " + category_text + track);
			m_we_doing_network_stuff = false;
			yield break;
		}

		private int compare_track_info(ITrackInfo a, ITrackInfo b) {
			// Uses string.Compare on trackName, which gives the ordering used by the Sort calls in
			// mach_init.
			return string.Compare(a.trackName, b.trackName);
		}

		private IEnumerator view_user_info(string user) {
			// The flag brackets a synchronous platform call, so it is already cleared before the
			// coroutine ends.
			m_we_doing_network_stuff = true;

			PlatformProxy.platformUserFeatures.GetPlayerTools().ViewPlayerInfo(user);
			m_we_doing_network_stuff = false;
			yield break;
		}
	}

	/// <summary>
	/// SERIES_ID and TRACK_ID are the option keys passed to IsOptionSelectable and the show and
	/// hide actions; MAX_USERS is the leaderboard page size.
	/// </summary>
	internal class Multiplayer_LeaderboardConstants
	{
		#region EditorData
		public const string SERIES_ID = "Series";
		public const string LEADERBOARD_TYPE_ID = "Category";
		public const string TIMEFRAME_ID = "Timeframe";
		public const string TRACK_ID = "Track";
		public const int MAX_USERS = 10;

		#endregion EditorData
	}
}
