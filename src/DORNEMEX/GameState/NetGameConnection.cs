using System.Collections;
using System.Collections.Generic;
using DORNEMEX.NG;
using UnityEngine;
using WebAPI;
using WebAPI.Responses;
using NMGIEngineCore;

namespace DORNEMEX.GameState
{
	public class NetGameConnection : INetGameConnection
	{
		public NetGameConnection(
			INetBridge nb,	// This must be valid for the lifetype of this object.
			NetGameUserConfigParams ud)
		{
			m_ng = nb;
			clear_game_data();
			m_state = ClientState.UNCONNECTED;
			m_gamestate_request_idx = 0;
			m_gamestate_response_idx = 0;
			// Starting one above the response index keeps the lobby timer locked until the first
			// full game-data pull has arrived, since get_lobby_timer_permission refuses while this
			// index is greater than the response index.
			m_lobby_timer_op_inhibited_idx = 1;

			// The bridge may already be in a session when this object is built; only then do the
			// push and pull loops start, and otherwise the connection stays UNCONNECTED.
			if (m_ng.IsInGameSession())
			{
				m_state = ClientState.LOBBY;
				start_recurring_push_userstate(ud);
				start_recurring_pull_game_data();
			}
		}

		/// <summary>
		/// SHOULD_LOAD and SYNCHRONIZING still report LOBBY to the server, so the server sees
		/// LOADED_AND_SYNCED only once the clock sync has finished and the state is RACING.
		/// </summary>
		private static NetGameUserState convert_to_ng_userstate(ClientState cs)
		{
			switch (cs)
			{
			case ClientState.UNCONNECTED:
				return NetGameUserState.INVALID;
			case ClientState.LOBBY:
			case ClientState.SHOULD_LOAD:
			case ClientState.SYNCHRONIZING:
				return NetGameUserState.LOBBY;
			case ClientState.RACING:
				return NetGameUserState.LOADED_AND_SYNCED;
			case ClientState.POSTRACE:
				return NetGameUserState.FINISHED;
			}
			return NetGameUserState.INVALID;
		}

		/// <summary>
		/// Runs a bridge operation to completion, then calls success with a non-null result, or
		/// failure when the result is null. Either callback may be null and is then skipped.
		/// </summary>
		private static IEnumerator do_the_thing<T>(INetBridgeOp<T> o, System.Action<T> success, System.Action failure) where T : class
		{
			yield return o;
			var result = o.GetResult();
			if (result != null)
			{
				if (success != null)
					success(result);
			}
			else
			{
				if (failure != null)
					failure();
			}
		}

		private static IEnumerator do_then_wait(float seconds, IEnumerator e)
		{
			yield return e;
			yield return new WaitForSeconds(seconds);
		}

		private static IEnumerator wait_then_do(float seconds, IEnumerator e)
		{
			yield return new WaitForSeconds(seconds);
			yield return e;
		}

		private static void run(string name, IEnumerator e)
		{
			Utility.Coroutines.DORNEMEXCoroutine<Utility.Coroutines.DORNEMEXCoroutineNoReturnVal>.Start(name, e);
		}

		private static bool i_am_participant(NetGameUserInfoList ul)
		{
			for (int jj = 0; jj < ul.users.Count; ++jj)
				if (ul.users[jj].isLocalUser)
					return true;
			return false;
		}

		// Turn a CarAppearanceId into one we can use for online play, PLUS verify that it's
		// appropriate for this persona.  Return the default if not.
		private static CarAppearanceId fixup_car_appearance(CarAppearanceId app_id, IPersona persona)
		{
			if (CarAppearanceId.IsNetCustomAppearanceId(app_id))
				return app_id;		// shortcut, because these are always OK.

			if (CarAppearanceId.IsLocalCustomAppearanceId(app_id))
				return app_id;

			// Attempt to pick a car that is age-appropriate and multiplayer-OK...
			if (!CarAppearanceManager.IsValidCarAppearanceForAnyPersona(app_id))
				return CarAppearanceManager.GetDefaultCarAppearanceForPersona(persona.id);

			// ...and then attempt to lookup a car that we're pretty sure they'll have (because they have a personal showroom copy).  May fall back to "non-cheesy" default for age.
			return CarAppearanceManager.FixupAgeRestrictedCarAppearance(app_id, persona.id);
		}

		// Returns whether or not we're getting a valid list.
		private static bool make_car_list(List<CarEntry> dst_cl, List<IPersona> dst_pl, List<NetUser> participants, int pad_pack_to_size)
		{
			IPersonaList pl = GameDataManager.GetLeagueData().personaList;
			// Index 0 stands in for any participant whose base persona can't be found, and for
			// users flagged as not valid.
			IPersona fallback_persona = pl[0];

			int pp = 0;
			for (; pp < participants.Count; ++pp)
			{
				var nuser = participants[pp];
				// The custom persona id is picked by list position, so participant order decides
				// which id each driver gets.
				var pers_id = PersonaId.CustomPersonaIds[pp];
				var pers = nuser.valid ? pl.GetById(nuser.basePersonaId) : fallback_persona;
				if (pers == null)
					pers = fallback_persona;
				var ppc = new PlayerPersona.PlayerPersonaConfig
				{
					handle = nuser.name,
					is_verified_player = nuser.isVerifiedUser,
					base_persona = pers,
				};
				dst_pl.Add(new PlayerPersona(pers_id, ppc));

				var car_app = NetCustomCarAppearanceManager.TranslateCarAppearanceId(nuser);
				car_app = fixup_car_appearance(car_app, pers);

				var cpass = new CarPassport(pers_id, nuser.participantId, car_app);
				// The local user always drives car 0; everyone else is driven from the network by
				// their mpIdx.
				if (nuser.isLocalUser)
					dst_cl.Add(new PlayerCarEntry(0, cpass));
				else
					dst_cl.Add(new NetCarEntry(nuser.mpIdx, cpass, NetCarEntry.DriverType.HUMAN));
			}

			// For the remaining ones, cheat more and allow duplicate appearances
			for (; pp < pad_pack_to_size; ++pp)
			{
				var nuser = participants[pp % participants.Count];
				var pers = pl[pp % pl.Count];
				dst_pl.Add(pers);
				var car_app = CarAppearanceManager.GetDefaultCarAppearanceForPersona(pers.id);
				// Negative ids keep padding cars apart from real participant ids. Slot 5 gets -5.
				var api_id = new ParticipantId(-pp);	// not used, but maybe nice for consistency
				var cpass = new CarPassport(pers.id, api_id, car_app);

				// A padding slot that lands on the local user becomes a local AI car, not a second
				// player car.
				if (nuser.isLocalUser)		// Could be anyone, but we can only drive our own cars
					dst_cl.Add(new AICarEntry(cpass));
				else
					dst_cl.Add(new NetCarEntry(nuser.mpIdx, cpass, NetCarEntry.DriverType.NONHUMAN));
			}

			return true;
		}

		IPersona INetGameConnection.GetAIPersona(int i)
		{
			IPersonaList pl = GameDataManager.GetLeagueData().personaList;
			// The modulo wraps any index onto the persona list, so index 10 on 8 personas gives
			// persona 2.
			return pl[i % pl.Count];
		}

		// Get the configured laps from CONFIG FILE, not the server
		private static int get_num_laps(IEventInfo ei, TrackSettingsConfig.RaceLengthType rl)
		{
			int num_laps_cmdline = PlatformProxy.platformFeatures.GetCommandLineParams().GetMultiplayerRaceLapsOverride();
			if (num_laps_cmdline > 0)
				return num_laps_cmdline;		// command-line wins in net races
			TrackSettingsConfig.RaceLengthInfo dtls = TrackSettingsConfig.GetRaceLengthInfo(rl);
			return dtls.GetLapCountForEvent(ei.id);
		}

		private static int get_num_laps(NetLobby l)
		{
			return get_num_laps(EventListUtil.GetEventInfo(l.eventId), l.raceLength);
		}

		private static bool physdll_is_live()
		{
			return DORNEMEXGameMaster.TryGlobal() != null;
		}

		System.Action<NetGameSessionInfo> handle_complete_game_data(NetGameUserInfoList ul)
		{
			return (gi) =>
			{
				if (!IsConnected())
					return;
				// The game data is replaced in full and never merged. Users are sorted before
				// anything reads them.
				m_game = new GameData();
				m_game.game_info = new NetLobby(gi);
				m_game.users = NetUser.ConvertToList(ul.users, m_game.game_info.masterUserId, -1);
				m_game.users = NetUser.Sort(m_game.users);
				// Records that the data now matches the latest request, which lets lobby timer
				// operations through again once the inhibit index has been reached.
				m_gamestate_response_idx = m_gamestate_request_idx;
				// Success also schedules the next pull, so this chain of calls is what keeps the
				// lobby polling.
				retry_gamedata_pull();
			};
		}
		private static bool users_are_equal(NetUser a, NetGameUserInfo b)
		{
			return a.mpIdx == b.mpIdx;
		}
		private static bool is_user_in_list(NetUser a, NetGameUserInfoList ul)
		{
			for (int jj = 0; jj < ul.users.Count; ++jj)
				if (users_are_equal(a,ul.users[jj]))
					return true;
			return false;
		}

		private void handle_game_users(NetGameUserInfoList ul)
		{
			if (!IsConnected())
				return;

			if (!m_ng.IsInGameSession())
				return;

			// Start pulling the gamedata over to us
			m_gamestate_request_idx++;
			run("pull-gamedata-1", do_the_thing(m_ng.GetCurrentGameSessionInfo(), handle_complete_game_data(ul), retry_failed_gamedata_pull));
		}

		private void retry_gamedata_pull()
		{
			float retry_interval;
			// Polls quickly while the lobby or results screen is showing the data, and slowly
			// during loading and racing.
			if (m_state == ClientState.LOBBY || m_state == ClientState.POSTRACE)
				retry_interval = 2.0f;
			else
				retry_interval = 20.0f;		// Don't retry a lot for something we aren't using right now.

			run("retry-pull-gamedata", wait_then_do(retry_interval, pull_gamedata()));
		}

		private void retry_failed_gamedata_pull()
		{
			retry_gamedata_pull();
		}

		private IEnumerator pull_gamedata()
		{
			// Ending here ends the polling chain for good, because nothing schedules a new pull
			// after a disconnect or leaving the session. The checks run when the pull does, after
			// retry_gamedata_pull's wait, so a session left meanwhile is not asked for.
			if (!IsConnected())
				yield break;
			if (!m_ng.IsInGameSession())
				yield break;
			yield return do_the_thing(m_ng.GetUserInfoForCurrentGameSession(NetGameModel.GetTournamentUserSubgroup()), handle_game_users, retry_failed_gamedata_pull);
		}

		// The ongoing updates of game info
		private void start_recurring_pull_game_data()
		{
			if (!IsConnected())
				return;

			run("pull-gamedata-0", pull_gamedata());
		}

		private IEnumerator push_userstate(NetGameUserConfigParams userdata)
		{
			// Keep going until disconnected
			var last_state = NetGameUserState.INVALID;
			// After the first successful send, the callback sets userdata to null, so later state
			// changes send only the state.
			while (IsConnected() && m_ng.IsInGameSession())
			{
				var ngs = convert_to_ng_userstate(m_state);
				if (ngs == NetGameUserState.INVALID)
					yield break;
				// Sends only on a change. last_state is set in the callback, so a failed send is
				// tried again on the next pass.
				if (last_state != ngs)
				{
					yield return m_ng.SetUserData(ngs,userdata, wr =>{ last_state = ngs; userdata = null;});
				}

				yield return new WaitForSeconds(2.0f);
			}
		}

		private void start_recurring_push_userstate(NetGameUserConfigParams userdata)
		{
			run("push-userinfo", push_userstate(userdata));
		}

		private static bool is_chat_inhibited_on_loading_screen()
		{
			return Policy.IsPS4();
		}

		private static bool is_chat_inhibited_when_spectating()
		{
			return Policy.IsPS4();
		}

		private static bool is_spectator_mode_enabled_at_all()
		{
			return true;
		}

		private void set_chat_channel(int c)
		{
			// A spectator has no in-game channel, so the request is sent to the lobby instead, or
			// to no channel on platforms that block spectator chat.
			if (m_is_spectator && c == CHAT_CHANNEL_IN_GAME)
			{
				c = CHAT_CHANNEL_LOBBY;
				if (is_chat_inhibited_when_spectating())
					c = CHAT_CHANNEL_NULL;
			}
			CryptoDLL.UpdateChatEnvironment(new CryptoDLL.ChatEnvironment(c));
		}

		private void set_chat_channel_for_loading_screen(int actual_channel_desired)
		{
			if (is_chat_inhibited_on_loading_screen())
				actual_channel_desired = CHAT_CHANNEL_NULL;
			set_chat_channel(actual_channel_desired);
		}

		private int get_my_mpidx()
		{
			if (m_game == null)
				return -1;

			for (int i = 0; i < m_game.users.Count; ++i)
			{
				var user = m_game.users[i];
				if (user.isLocalUser)
					return user.mpIdx;
			}
			return -1;
		}

		System.Action<NetGameSessionInfo> handle_complete_round_data(NetGameUserInfoList ul)
		{
			return (gi) =>
			{
				if (!IsConnected())
					return;

				m_round = new GameData();
				m_round.game_info = new NetLobby(gi);
				m_round.users = NetUser.ConvertToList(ul.users, m_round.game_info.masterUserId, get_my_mpidx());

				// Non-participants don't load in. The round is remembered so can_spectate can
				// offer it.
				if (i_am_participant(ul)) // Only race in races if you're racing
				{
					m_state = ClientState.SHOULD_LOAD;
					set_chat_channel_for_loading_screen(CHAT_CHANNEL_IN_GAME);
				}
				else
				{
					m_spectate_round = m_round.game_info.roundId;
				}
			};
		}

		private void handle_round_participant_list(NetGameUserInfoList ul)
		{
			if (!IsConnected())
				return;

			if (!m_ng.IsInGameSession())
				return;

			// We now get the server's opinion about the status of the race
			run("get-round-info", do_the_thing(m_ng.GetRoundInfo(m_game.game_info.roundId), handle_complete_round_data(ul), null));
		}

		private void start_pull_round_data()
		{
			// We've got a round our users are currently racing in
			if (!m_ng.IsInGameSession())
				return;
			// Asks for the round that FixedUpdate has just marked as checked. The participant list
			// comes first, and then the round info is fetched.
			run("get-participant-info", do_the_thing(m_ng.GetParticipantInfoForRound(m_checked_round,NetGameModel.GetTournamentUserSubgroup()), handle_round_participant_list, null));
		}

		private NetGameSessionState get_game_status()
		{
			return m_game != null ? m_game.game_info.status : NetGameSessionState.INVALID;
		}

		private bool should_pull_new_round_data()
		{
			// Race status AND it's not the one we already checked
			var gs = get_game_status();
			var is_racy = gs == NetGameSessionState.LOAD_AND_SYNC || gs == NetGameSessionState.RACING;
			if (!is_racy)
				return false;

			// The round id is compared with the last round checked, so each racing round is
			// fetched only once.
			var rd_is_fresh = m_checked_round == m_game.game_info.roundId;
			return !rd_is_fresh;
		}

		private void clear_game_data()
		{
			// We don't know if there's a game right now, or if there are, what the game ID is.
			m_game = m_round = null;
			// A placeholder that should never match a real round id, so the first racing round
			// found always triggers a fetch.
			m_checked_round = "invalid";
		}

		private void be_disconnected()
		{
			m_state = ClientState.UNCONNECTED;
			clear_game_data();
			if (physdll_is_live())
			{
				PhysDLL.MultiNotifyDisconnection();
			}
		}

		private void submit_race_configuration_opinion(float ghostcar_time)
		{
			if (m_round == null)
				return;
			if (!m_ng.IsInGameSession())
				return;
			run("racecfg-opine", m_ng.SetRaceConfigurationOpinion(get_num_laps(m_round.game_info),ghostcar_time));
		}

		private void notify_round_end()
		{
			if (m_is_spectator)
				return;
			var rh = m_ng.GetPlatform().RoundHook();
			if (rh == null)
				// Nothing to do if hook wasn't available
				return;
			rh.NotifyRoundEnd();
		}

		private void notify_round_start()
		{
			if (m_is_spectator)
				return;
			var rh = m_ng.GetPlatform().RoundHook();
			if (rh == null)
				// Nothing to do if hook wasn't available
				return;
			rh.NotifyRoundStart();
		}

		private void submit_connection_info(string gameId, string roundId, int twoway)
		{
			if (m_is_spectator)
				return;
			var ci = new ConnectionInfoMessage();
			ci.game_id = gameId;
			ci.round_id = roundId;
			ci.twoway = twoway;
			run("conn-info", m_ng.ReportConnectionInfo(ci));
		}

		// Sends live race status at the given interval, and right away whenever the race flag changes.
		private IEnumerator update_live_data(int update_interval_s)
		{
			// Starting at zero makes the first pass send at once.
			float next_update_t = 0.0f;
			var gm = DORNEMEXGameMaster.GetGlobal();
			var last_flag = gm.GetRaceFlag();
			var packet = new FrameworkNetPacket();
			while (true)
			{
				yield return null;
				if (m_state != ClientState.RACING && m_state != ClientState.POSTRACE)
					break;
				if (!m_ng.IsInGameSession()) break;
				if (!physdll_is_live()) break;
				// Only the instance that is responsible sends live data, but the loop keeps
				// running in case that responsibility changes.
				if (!PhysDLL.MultiIsResponsibleForLiveInfo()) continue;

				var now = Time.time;
				var cur_flag = gm.GetRaceFlag();
				// A change in the race flag skips the wait, so flag changes go out on the next
				// frame and don't wait up to a full interval.
				if (next_update_t > now && cur_flag == last_flag)
					continue;
				last_flag = cur_flag;
				next_update_t = now + update_interval_s;

				if (PhysDLL.MultiGetLiveStatusPacket(packet))
					CryptoDLL.LiveStatusSendPacket(packet);
			}
		}

		public void Destroy()
		{
			be_disconnected();
		}

		public bool HasEssentialGameData()
		{
			return m_game != null;
		}

		public IEnumerator MakeConfigureSessionProcess(NGMSessionConfigureParams cfg)
		{
			if (!m_ng.IsInGameSession())
				return null;
			var ngip = new NetGameSetGameInfoParams();
			ngip.eventId = cfg.eventId;
			ngip.raceLength = cfg.raceLength;
			ngip.wearFactor = cfg.wearFactor;
			ngip.draftInfluence = cfg.draftInfluence;
			ngip.stageCfg = cfg.stageCfg;
			ngip.flagSetting = cfg.flagSetting;
			ngip.damageMode = cfg.damageMode;
			var ei = EventListUtil.GetEventInfo(ngip.eventId);
			ngip.numLaps = get_num_laps(ei,cfg.raceLength);
			ngip.trackResourceId = ei.track.resourceId;
			ngip.friendlyTrackName = ei.track.trackName;
			return m_ng.SetGameInfo(ngip);
		}

		public bool IsConnected()
		{
			return m_state != ClientState.UNCONNECTED;
		}

		public INetLobby GetOfficialRoundInfo()
		{
			return m_round != null ? m_round.game_info : null;
		}

		public bool CreateCarAndPersonaLists(List<CarEntry> dst_cl, List<IPersona> dst_pl, int pad_pack_with_ai_to_size)
		{
			return m_round != null ? make_car_list(dst_cl, dst_pl, m_round.users, pad_pack_with_ai_to_size) : false;
		}

		public List<NetUser> GetRoundUsers()
		{
			return m_round != null ? m_round.users : null;
		}

		public string GetRoundID()
		{
			return m_round != null ? m_round.game_info.roundId : null;
		}

		public void Update()
		{
			if (!m_ng.IsInGameSession())
			{
				be_disconnected();
				return;
			}
		}

		public void FixedUpdate()
		{
			if (!m_ng.IsInGameSession())
			{
				be_disconnected();
				return;
			}

			switch (m_state)
			{
			case ClientState.LOBBY:
				// Don't do anything new until the game is racy
				if (should_pull_new_round_data())
				{
					// The round is marked as checked before the fetch starts, so a failed fetch is
					// not tried again for this round.
					m_checked_round = m_game.game_info.roundId;
					m_round = null;
					m_spectate_round = null;
					m_is_spectator = false;
					start_pull_round_data();
				}
				break;
			case ClientState.SHOULD_LOAD:
				break;
			case ClientState.SYNCHRONIZING:
				// The race start sync point is requested only after clock sync, because the time
				// until the start can't be worked out before that.
				if (m_ng.GetTConn().Synchronizer().IsSynced())
				{
					submit_connection_info(m_game.game_info.id.ToString(), m_game.game_info.roundId,
						m_ng.GetTConn().Synchronizer().GetLat2Way());
					m_ng.GetSyncPointHandler().RequestSyncPoint(SyncPointType.RaceStart);
					m_state = ClientState.RACING;
					set_chat_channel(CHAT_CHANNEL_IN_GAME);
				}
				break;
			case ClientState.RACING:
				if (PhysDLL.MultiIsEveryoneElseDisconnected())
				{
					notify_round_end();
				}
				// Spectators don't finish a race themselves, so they move to POSTRACE when the
				// server's session status does.
				if (m_is_spectator && m_game.game_info.status == NetGameSessionState.POSTRACE)
				{
					m_state = ClientState.POSTRACE;
				}
				break;
			case ClientState.POSTRACE:
				// Not much to do here, just wait.
				break;
			default:
				break;
			}
		}

		private static bool show_fake_users()
		{
			return false;
		}
		IList<INetUser> INetGameConnection.GetUsers()
		{
			if (m_game == null)
				return new List<INetUser>();
			if (show_fake_users() && m_game.users.Count > 0)
			{
				var fakelist = new List<INetUser>();
				for (int j = 0; j < 30; ++j)
					fakelist.Add(NetUser.MakeFake(m_game.users[0].basePersonaId,m_game.users[0].appearanceId,j));
				return fakelist;
			}
			return m_game.users.ConvertAll<INetUser>(x => x);
		}

		int INetGameConnection.GetUsersCount()
		{
			return m_game == null ? 0 : m_game.users.Count;
		}

		INetLobby INetGameConnection.GetInfo()
		{
			return m_game != null ? m_game.game_info : null;
		}

		int INetGameConnection.GetLat2Way()
		{
			var tconn = m_ng.GetTConn();
			if (tconn == null)
				return 0;
			if (!tconn.Synchronizer().IsSynced())
				return 0;
			return tconn.Synchronizer().GetLat2Way();
		}

		int INetGameConnection.GetMPIdxForCar(int car_idx)
		{
			if (m_round == null)
				return -1;

			// The modulo maps padding cars onto participants the same way make_car_list does, so
			// the car index and the driver stay aligned.
			return m_round.users[car_idx % m_round.users.Count].mpIdx;
		}

		void INetGameConnection.KickUser(INetUser u)
		{
			if (!m_ng.IsInGameSession())
				return;

			var t = u as NetUser;
			run("kick-user", m_ng.KickUser(t.userId));
		}

		private void do_lobby_timer_op(string operation)
		{
			// Blocks further timer operations for the next five data pulls, or until the server
			// answers. This stops the UI from acting on lobby data older than the operation.
			m_lobby_timer_op_inhibited_idx = m_gamestate_request_idx + 5;
			var finish_op = new System.Action(() =>
				{
					// So now we're actually back to knowing again that an op was processed on the server beginning after the last data pull occurred.
					m_lobby_timer_op_inhibited_idx = m_gamestate_request_idx + 1;
				});
			run("DoGameOperation", do_the_thing(m_ng.DoGameOperation(operation), (x) => finish_op(), finish_op));
		}

		private bool is_local_user_master()
		{
			if (m_game == null)
				return false;
			for (int j = 0; j < m_game.users.Count; ++j)
			{
				var u = m_game.users[j];
				if (u.isLocalUser)
					return u.isMasterUser;
			}
			return false;
		}

		private LobbyTimerPermission get_lobby_timer_permission()
		{
			if (m_game == null || !m_ng.IsInGameSession())
				return LobbyTimerPermission.None;

			if (!is_local_user_master())
				return LobbyTimerPermission.None;

			// Refuses while the data received is older than the last timer operation the inhibit
			// index is waiting on.
			if (m_lobby_timer_op_inhibited_idx > m_gamestate_response_idx)
				return LobbyTimerPermission.None;

			return m_game.game_info.get_lobby_timer_permission();
		}

		LobbyTimerPermission INetGameConnection.GetLobbyTimerPermission()
		{
			return get_lobby_timer_permission();
		}
		
		void INetGameConnection.PauseLobbyTimer()
		{
			if (get_lobby_timer_permission() != LobbyTimerPermission.CanPause)
				return;
			do_lobby_timer_op("PauseTimer");
		}
		
		void INetGameConnection.UnpauseLobbyTimer()
		{
			if (get_lobby_timer_permission() != LobbyTimerPermission.CanUnpause)
				return;
			do_lobby_timer_op("UnpauseTimer");
		}
		
		void INetGameConnection.ConfigureSession(NGMSessionConfigureParams cfg)
		{
			run("configure-session", MakeConfigureSessionProcess(cfg));
		}

		void INetGameConnection.SubmitLapTime(float laptime, int clean_driver_rating)
		{
			if (!m_ng.IsInGameSession())
				return;
			run("submit-laptime",m_ng.SubmitLapTime(m_round.game_info.roundId, laptime, clean_driver_rating));
		}
		
		void INetGameConnection.SubmitRaceTime(float race_time, int laps_down, int finish_place)
		{
			if (!m_ng.IsInGameSession())
				return;
			run("submit-racetime",m_ng.SubmitRaceTime(m_round.game_info.roundId, race_time, laps_down, finish_place));
		}

		IEnumerator INetGameConnection.AffirmKioskParticipation(string round_id)
		{
			var kv = new Dictionary<string, string>();
			kv.Add("kiosk_affirm_round", round_id);
			return m_ng.SetRawUserData(kv);
		}

		void INetGameConnection.NotifyEnteredLobby()
		{
			if (!IsConnected())
				return;
			m_state = ClientState.LOBBY;
			set_chat_channel(CHAT_CHANNEL_LOBBY);
		}

		IEnumerator INetGameConnection.SetRollingPoints(int points)
		{
			if (!IsConnected())
				return null;

			var kv = new Dictionary<string,string>();
			kv.Add("rolling_points", points.ToString());
			return m_ng.SetRawUserData(kv);
		}

		bool INetGameConnection.IsTimeToGoToTrack()
		{
			return m_state == ClientState.SHOULD_LOAD;
		}

		private bool can_spectate()
		{
			if (!is_spectator_mode_enabled_at_all())
				return false;

			// Spectating is allowed only for the round this client was told about but is not
			// racing in, and only while that round is loading or racing.
			var is_not_local_round = m_state == ClientState.LOBBY
				&& (m_spectate_round != null)
				&& (m_round != null)
				&& m_spectate_round == m_round.game_info.roundId;
			if (!is_not_local_round)
				return false;
			// and it's a race you can watch
			var gs = get_game_status();
			return gs == NetGameSessionState.RACING || gs == NetGameSessionState.LOAD_AND_SYNC;
		}

		bool INetGameConnection.CanSpectate()
		{
			return can_spectate();
		}

		void INetGameConnection.NotifyIntentToSpectate()
		{
			m_state = ClientState.SHOULD_LOAD;
			m_is_spectator = true;
		}

		bool INetGameConnection.IsTimeToReturnToLobbyAfterRace()
		{
			return get_game_status() == NetGameSessionState.LOBBY;
		}

		void INetGameConnection.NotifyLoadingIsComplete(float ghostcar_time)
		{
			if (!m_ng.IsInGameSession())
				return;
			submit_race_configuration_opinion(ghostcar_time);
			m_ng.GetTConn().Synchronizer().StartSync();
			m_ng.GetSyncPointHandler().ResetSyncPoints();
			m_state = ClientState.SYNCHRONIZING;
		}

		uint INetGameConnection.GetMillisecondsUntilRaceStart()
		{
			// A large value stands for an unknown start time, so callers keep waiting.
			if (!IsConnected())
				return 1000000u;
			if (!m_ng.IsInGameSession())
				return 1000000u;
			if (m_state != ClientState.RACING) // If the race has not yet started, you can't know when the start is
				return 1000000u;
			return m_ng.GetSyncPointHandler().GetMillisecondsUntilPoint(SyncPointType.RaceStart,
				m_ng.GetTConn().Synchronizer(), m_is_spectator);
		}

		void INetGameConnection.NotifyRaceStart()
		{
			if (m_ng.IsInGameSession())
				m_ng.GetSyncPointHandler().NotifySyncPointComplete(SyncPointType.RaceStart, m_is_spectator);
		}

		void INetGameConnection.StartFeedingLiveData()
		{
			if (!IsConnected() || !m_ng.IsInGameSession())
				return;

			// Default to never if the user doesn't specify
			if (m_game == null || m_game.game_info == null || m_game.game_info.liveDataInterval == 0)
				return;

			run("live-data", update_live_data(m_game.game_info.liveDataInterval));
		}

		void INetGameConnection.NotifyLocalUsersStartedRace()
		{
			if (!PhysDLL.MultiIsEveryoneElseDisconnected())
				notify_round_start();
		}

		void INetGameConnection.NotifyLocalUsersFinishedRace()
		{
			if (m_state == ClientState.RACING)
			{
				m_state = ClientState.POSTRACE;
				notify_round_end();
			}
		}

		void INetGameConnection.NotifyReturningToLobby()
		{
			set_chat_channel_for_loading_screen(CHAT_CHANNEL_IN_GAME);

			m_spectate_round = null;
			if (m_state == ClientState.RACING)
				m_state = ClientState.POSTRACE;
		}

		void INetGameConnection.NotifySYFStart()
		{
			if (m_ng.IsInGameSession())
				m_ng.GetSyncPointHandler().RequestSyncPoint(SyncPointType.SYF);
		}

		uint INetGameConnection.GetMillisecondsUntilSYF()
		{
			if (m_ng.IsInGameSession())
				return m_ng.GetSyncPointHandler().GetMillisecondsUntilPoint(SyncPointType.SYF, m_ng.GetTConn().Synchronizer(), m_is_spectator);
			return 1000000u;
		}

		void INetGameConnection.NotifySYFComplete()
		{
			if (m_ng.IsInGameSession())
				m_ng.GetSyncPointHandler().NotifySyncPointComplete(SyncPointType.SYF, m_is_spectator);
		}

		IEnumerator INetGameConnection.ProduceFriendInviteDialog()
		{
			if (m_game != null)
				yield return PlatformProxy.platformUserFeatures.GetPlayerTools().ProduceInviteDialog(m_game.game_info.platformSessionId);
		}

		IEnumerator INetGameConnection.InviteABunchOfPeople(string[] platformUserIds)
		{
			if (m_game == null)
				return null;
			return m_ng.InviteABunchOfPeople(m_game.game_info.platformSessionId, platformUserIds);
		}

		public void InhibitOnlineNotification()
		{
			// Spectators are not in the room, so their online notification is left alone.
			if (m_is_spectator)
				return;		// don't inhibit if we're not actually in the room
			if (m_ng == null)
				return;
			var plat = m_ng.GetPlatform();
			if (plat == null)
				return;
			var oh = plat.OnlineHook();
			if (oh == null)
				return;

			oh.InhibitOnlineNotification();
		}

		private class GameData
		{
			public NetLobby game_info = null;
			public List<NetUser> users = null;
		}

		public enum ClientState
		{
			UNCONNECTED,
			LOBBY,			// "Free-roam" state where the user is in the lobby.
			SHOULD_LOAD,	// User is in a racing game, but not yet connected
			SYNCHRONIZING,	// Connecting; no one is racing yet
			RACING,			// User is currently participating in a race
			POSTRACE		// We're post-race, but pre-lobby state.  Just a term used to distinguish lobby-as-staging from postrace screens.
		};

		private INetBridge m_ng = null;
		private NetGameConnection.GameData m_game = null;
		private NetGameConnection.GameData m_round = null; // This might not be int the lobby anymore and will contain race data, while m_game still has lobby data.
		private ClientState m_state = ClientState.UNCONNECTED;
		private string m_checked_round = null; // Most recent round our lobby has queried; we make sure not to query a lot
		private string m_spectate_round = null; // This is where we go to watch
		private bool m_is_spectator = false;	// only ever on in ONLINE sessions, only when you're actually WATCHING (as opposed to actually racing in the one you're viewing)
		
		private int m_gamestate_request_idx = 0;
		private int m_gamestate_response_idx = 0;
		/// <summary>
		/// Timer operations are allowed only when the response index has reached this value.
		/// </summary>
		private int m_lobby_timer_op_inhibited_idx = 0;	// We wait for the next update to know the result of our changes, to avoid UI state update conflicts.

		// From CryptoDLL:
		private const int CHAT_CHANNEL_NULL = 0xFF;
		private const int CHAT_CHANNEL_LOBBY = 0;
		private const int CHAT_CHANNEL_IN_GAME = 1;
	}
}
