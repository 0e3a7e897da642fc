/*
 * Sits between the game and a network bridge object, exposing it through the INetGameModel
 * interface. It owns the bridge, at most one live session connection, an error queue and small
 * time-limited response caches. Init must run first: it initializes the bridge and then hooks the
 * per-frame update, fixed-update and suspend events, which Dispose unhooks after tearing down the
 * connection. Lobby creation and joining run as coroutines guarded against re-entry, and a
 * connection is kept only once it reports essential game data. Each frame the connection is
 * updated and dropped when it stops being connected or the player should be removed, with some
 * disconnect reasons turned into queued errors.
 */
using NMGIEngineCore;
namespace DORNEMEX.GameState
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using UnityEngine;

    using DORNEMEX.NG;
	using Utility.Coroutines;
	using Globals;

	public class NetGameModel : INetGameModel
	{
		/// <summary>
		/// Every member except the connection and the cached race info is created here; the browser
		/// shares the same bridge, stats responses are cached for 60 seconds and tournament data
		/// for 15, measured in Unity game time.
		/// </summary>
		public NetGameModel()
		{
			m_eq = new NetErrorQueue();
			m_ng = new NetBridge();
			m_conn = null;
			m_cached_race_info = null;
			m_browser = new NetGameBrowser(m_ng);
			m_busy = new BusyIndicator();
			m_carappearance = new NetCustomCarAppearanceManager();
			m_stats_cache = new ResponseCache<WebAPI.Responses.StatsResponse>(60f);
			m_trn_eventinfo_cache = new ResponseCache<WebAPI.Responses.TRNEventInfoResponse>(15f);
			m_trn_history_cache = new ResponseCache<WebAPI.Responses.TRNHistory>(15f);
		}

		/// <summary>
		/// Wraps an already available value as a one-step enumerator, so a cached result is
		/// returned in the same IEnumerator&lt;T&gt; shape as a live request.
		/// </summary>
		static IEnumerator<T>
		enumify<T>(T t)
		{
			yield return t;
		}

		static NetGameCreateGameSessionParams
		NGMCreateParams_to_BridgeCreateParams(NGMSessionCreateParams p)
		{
			NetGameCreateGameSessionParams wp = new NetGameCreateGameSessionParams();
			wp.lobbyType = p.session_type;
			wp.maxPlayers = p.maxPlayers;
			wp.eventSetId = p.eventSetId;
			wp.isPrivate = p.isPrivate;
			wp.forceSimPhysics = p.forceSimPhysics;
			wp.allowCustomSetups = p.allowCustomSetups;
			wp.league = p.league;
			wp.enableAI = p.enableAI;
			wp.enableChat = p.enableChat;
			wp.isKioskMode = p.isKioskMode;
			// User order is randomized only for NO_RULES lobbies or kiosk mode.
			wp.randomizeUserList = (wp.lobbyType == NetGameSessionType.NO_RULES) || p.isKioskMode;
			if (p.is_tournament_session) {
				// Tournament sessions get an identifier built from the league; for example, a
				// release build with league CUP yields adv "release-CUP" with subgroup "unified".
				wp.trnId = get_tournament_id(get_tournament_adv_for_league(p.league));
			} else {
				wp.trnId = null;
			}
			return wp;
		}

		void
		destroy_conn()
		{
			// Does nothing when there is no connection, so callers can invoke it repeatedly;
			// clearing the field is what makes Connection() and the per-frame checks treat the
			// session as gone.
			if (m_conn == null) {
				return;
			}

			m_conn.Destroy();
			m_conn = null;
		}

		/// <summary>
		/// Suppresses online notification for the connection when physics is running and the car in
		/// focus slot 0 is not flagged as the player; it returns early if the connection, the game
		/// master or the focus stats are missing.
		/// </summary>
		void
		inhibit_round_reporting_without_player_focus()
		{
			if (m_conn == null) {
				return;
			}

			var gm = DORNEMEXGameMaster.TryGlobal();
			if (gm == null  ||  gm.HasPhysicsStarted() == false) {
				return;
			}

			var cs = gm.GetFocusCarStats(0);
			if (cs == null) {
				return;
			}

			if ((cs.driver_status & PhysType.DriverStatus.DRIVERSTATUS_IS_PLAYER) != 0) {
				return;
			}

			m_conn.InhibitOnlineNotification();
		}

		void
		on_suspend()
		{
			if (m_ng == null) {
				return;
			}

			if (m_conn == null) {
				return;
			}

			// GameIsSuspended falls to the default case in shared_disconnect_impl, so suspending
			// drops the connection without queuing an error before the bridge itself disconnects.
			shared_disconnect_impl(DisconnectReason.GameIsSuspended);
			m_ng.Disconnect();
		}

		void
		on_update()
		{
			// The bridge updates before the connection, notification is inhibited before the
			// connection's own update, and a connection found disconnected here is destroyed
			// quietly without queuing an error.
			m_ng.Update();

			if (m_conn != null) {
				inhibit_round_reporting_without_player_focus();

				m_conn.Update();
				if (m_conn.IsConnected() == false) {
					destroy_conn();
				}
				// Still runs after a destroy above; disconnect then queues the reason, if it has a
				// message, and leaves the bridge session if one is open.
				disconnect_player_for_cause();
			}
		}

		void
		on_fixed_update()
		{
			m_ng.FixedUpdate();

			if (m_conn != null) {
				m_conn.FixedUpdate();
				// Unlike on_update, a dropped connection or any queued error here goes through the
				// full disconnect, which also leaves the bridge session.
				if (m_conn.IsConnected() == false  ||  m_eq.HasError()) {
					disconnect(DisconnectReason.ReceivedError);	
				}
			}
		}

		static NetGameUserConfigParams
		make_userdata()
		{
			// Builds the local player's profile for a new connection from the first selected
			// driver.
			var ad = new NetGameUserConfigParams();

			var sel_driver = GSProxy.gameState.GetSelectedDrivers()[0];
			ad.base_persona_id = sel_driver.base_persona_id;
			ad.appearance_id = sel_driver.appearance_id;
			ad.appearance_id = CarAppearanceManager.FixupUnavailableCarAppearance(
				"NetGameUserConfigParams/make_userdata",
				ad.appearance_id,
				sel_driver.base_persona_id);

			// Only a local custom appearance carries paint data, taken from the corrected id
			// above: the current league's paint kit is serialized to JSON and base64-encoded;
			// otherwise the field is empty.
			if (CarAppearanceId.IsLocalCustomAppearanceId(ad.appearance_id)) {
				var paint_pkd = GSProxy.playerState.GetPaintKitDefinition(
					DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType);
				ad.base64_encoded_custom_paintjob = NGUtil.EncodeBase64(paint_pkd.SerializeToJSON());
			} else {
				ad.base64_encoded_custom_paintjob = string.Empty;
			}

			ad.jingle = DORNEMEX.AudioSystem.DORNEMEXAudio.jinglePlayer.GetSelectedPlayerJingle();

			// Encoded with the profile
			ad.rollingPoints = 0;

			return ad;
		}

		void
		disconnect_player_for_cause()
		{
			var ggm = DORNEMEXGameMaster.TryGlobal();
			if (ggm == null) {
				return;
			}

			if (ggm.ShouldPlayerBeDisconnectedForBeingUnengaged()) {
				disconnect(DisconnectReason.PlayerInactivity);
			}

			if (ggm.ShouldPlayerBeDisconnectedForDrivingBackwards()) {
				disconnect(DisconnectReason.PlayerDrivingBackwards);
			}
		}

		void
		shared_disconnect_impl(DisconnectReason r)
		{
			// Only these three reasons add a message to the error queue; every other reason just
			// drops the connection. The bridge session is left open here, and callers decide how
			// to leave it.
			switch (r) {
			case DisconnectReason.HorrificSynchronization:
				m_eq.Add(new SimpleNetError("Failed to synchronize with server."));
				break;

			case DisconnectReason.PlayerInactivity:
				m_eq.Add(new SimpleNetError("Player wasn't participating."));
				break;

			case DisconnectReason.PlayerDrivingBackwards:
				m_eq.Add(new SimpleNetError("Player was driving backwards."));
				break;

			default:
				break;
			}

			destroy_conn();
		}

		void
		disconnect(DisconnectReason r)
		{
			shared_disconnect_impl(r);

			// The leave runs as a background coroutine, so this returns without waiting for it to
			// finish.
			if (m_ng.IsInGameSession()) {
				IEnumerator op = m_ng.LeaveGameSession(r.ToString());
				DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("multiplayer-disconnect", op);
			}
		}

		IEnumerator
		INetGameModel.Init()
		{
			// Old errors are cleared and bridge init is awaited before the handlers are attached,
			// so on_update never drives the bridge before it is initialized.
			m_eq.Clear();
			yield return m_ng.Init();

	        var mr = MessageRelay.Instance;
	        mr.e_OnFixedUpdate += on_fixed_update;
	        mr.e_OnUpdate += on_update;
	        mr.e_OnSuspend += on_suspend;
		}

		void
		INetGameModel.Dispose()
		{
			destroy_conn();

	        // Handlers are removed before the bridge is disposed, so no update reaches it
	        // afterwards.
	        var mr = MessageRelay.Instance;
	        mr.e_OnFixedUpdate -= on_fixed_update;
	        mr.e_OnUpdate -= on_update;
	        mr.e_OnSuspend -= on_suspend;

			m_ng.Dispose();
		}

		INetGameBrowser
		INetGameModel.Browser()
		{
			return m_browser;
		}

		INetGameConnection
		INetGameModel.Connection()
		{
			// Returns null both when there is no connection and when one exists but has dropped
			// and not yet been destroyed by the next update.
			return (m_conn != null  &&  m_conn.IsConnected()) ? (m_conn) : (null);
		}

        public static string GetTournamentUserSubgroup()
        {
            // Always "unified"; session joins and tournament identifiers both use it.
            string subgroup = "unified";

            return subgroup;
        }

		static WebAPI.TournamentIdentification
		get_tournament_id(string adv)
		{
			string subgroup = GetTournamentUserSubgroup();
			return new WebAPI.TournamentIdentification(adv, subgroup);
		}

		static string
		get_tournament_adv_for_league(LeagueType league)
		{
			// For example, a dev build and TRUCK give "dev-TRUCK".
			string target = Policy.IsReleaseBuild() ? "release" : "dev";
			return string.Format("{0}-{1}", target, league.ToString());
		}

		IEnumerator
		join_lobby(NetGameId id, bool enable_chat)
		{
			// Fixing a race condition where a user can access multiple
			// rapid-fire joinlobby elements from the UI. This just saves
			// us from authoring a rat's nest of code in the UI.
			string busy_guard = m_busy.Try("JoinLobby");
			// A second call while the key is held ends at once with no effect.
			if (busy_guard == null) {
				yield break;
			}

            var op = m_ng.JoinGameSession(id, enable_chat, GetTournamentUserSubgroup()); 
			yield return op;
			// The new connection is polled once per frame until it either drops or has essential
			// game data; only in the latter case does it become m_conn.
			var r = op.GetResult();
			if (r != null) {
				var c = new NetGameConnection(m_ng, make_userdata());
				while (true) {
					// If the bridge leaves the session during the wait, the pending connection is
					// destroyed before the connected check below.
					if (m_ng.IsInGameSession() == false) {
						//logoff happened unexpectedly
						c.Destroy();
					}
					if (c.IsConnected() == false) {
						// Failed.
						break;
					} else if (c.HasEssentialGameData()) {
						// Success!
						m_conn = c;
						break;
					}
					yield return null;
				}
			}
			
			// Released on every path past the guard, including a failed join, so later joins are
			// not blocked.
			m_busy.Release(busy_guard);
		}

		private static IEnumerator<DstT>
		convert_netbridgeop_and_type<SrcT, DstT>(INetBridgeOp<SrcT> op, Func<SrcT, DstT> cvt_f)
		where DstT : class
		{
			// Runs the bridge operation to completion, yielding null each step, then yields the
			// converted result once; a null result yields nothing further, so callers see only
			// nulls.
			NestedCoroutineIterator iter = new NestedCoroutineIterator(op);
			while (iter.MoveNext()) {
				yield return null;
			}

			var r = op.GetResult();
			if (r == null) {
				yield break;
			}

			yield return cvt_f(r);
		}

		private static IEnumerator<T>
		convert_netbridgeop<T>(INetBridgeOp<T> op)
		where T : class
		{
			// Identity conversion for operations whose result type is already the wanted one.
			return convert_netbridgeop_and_type(op, q => q);
		}

		IEnumerator<INetLobby>
		INetGameModel.GetAnyLobbyInfo(NetGameId id)
		{
            return convert_netbridgeop_and_type<NetGameSessionInfo, INetLobby>(
                m_ng.GetAnyGameSessionInfo(id),
                src => {
                    return new NetLobby(src);
                }
            );
		}

		IEnumerator
		INetGameModel.JoinLobby(NetGameId id, bool enable_chat)
		{
			return join_lobby(id, enable_chat);
		}

		IEnumerator
		INetGameModel.CreateAndJoinLobby(NGMSessionCreateParams p)
		{
			// Fixing a race condition where a user can access multiple
			// rapid-fire create-session UI elements from the UI. This just saves
			// us from authoring a rat's nest of code in the UI.
			string busy_guard = m_busy.Try("CreateAndJoinLobby");
			// Uses its own busy key, separate from the one join_lobby takes while it runs inside
			// this coroutine.
			if (busy_guard == null) {
				yield break;
			}

			NetGameCreateGameSessionParams bridge_p = NGMCreateParams_to_BridgeCreateParams(p);
			bridge_p.gameYear = Types.LazySingleton<GameYearManager>.Instance.GetCurrentYear();
			var op = m_ng.CreateGameSession(bridge_p);
			yield return op;
			var r = op.GetResult();
			if (r != null) {
				var id = op.GetResult().id;
				yield return join_lobby(id, p.enableChat);
				
				// The initial configuration is applied only if the join produced a connection.
				if (m_conn != null) {
					yield return m_conn.MakeConfigureSessionProcess(p.initial_cfg);
				}
			}
			
			m_busy.Release(busy_guard);
		}


		IEnumerator
		INetGameModel.TestAuthentication()
		{
			return m_ng.TestAuthentication();
		}

		bool
		INetGameModel.CacheRaceInfo()
		{
			// With no connection this returns false and keeps any previous snapshot.
			if (m_conn != null) {
				var car_list = new List<CarEntry>();
				var persona_list = new List<IPersona>();

				m_cached_race_info = new CachedRaceInfo();
				// The car list is attached before the connection fills it, so the filled contents
				// are what the getters return.
				m_cached_race_info.car_list = car_list;
				m_cached_race_info.persona_list = new SimplePersonaList(persona_list);
				m_cached_race_info.info = m_conn.GetOfficialRoundInfo();

				// Include all valid AI cars for this league.  Will fill any empty spaces up to this amount,
				// possibly less if not enough AI cars are available.
				int max_ai = 0;
				if (m_cached_race_info.info.enableAI) {
					max_ai = DORNEMEXOptionsHub.GetMaxRacingCars(m_cached_race_info.info.league);
				}
				if (m_conn.CreateCarAndPersonaLists(car_list, persona_list, max_ai)) {
					return true;
				}
				// A failed fill drops the whole snapshot, so every getter reports none.
				m_cached_race_info = null;
			}
			return false;
		}

		void
		INetGameModel.ClearRaceInfoCache()
		{
			m_cached_race_info = null;
		}

		INetLobby
		INetGameModel.GetCachedGameInfo()
		{
			if (m_cached_race_info == null) {
				return null;
			}
			return m_cached_race_info.info;
		}

		List<CarEntry>
		INetGameModel.GetCarList()
		{
			if (m_cached_race_info == null) {
				return null;
			}
			return m_cached_race_info.car_list;
		}

		int
		INetGameModel.GetCarsCount()
		{
			if (m_cached_race_info == null) {
				return 0;
			}

			// Returns 0 rather than failing when no snapshot exists, matching the null returns of
			// the other getters.
			return m_cached_race_info.car_list.Count;
		}

		IPersonaList
		INetGameModel.GetPersonaList()
		{
			if (m_cached_race_info == null) {
				return null;
			}
			return m_cached_race_info.persona_list;
		}

		void
		INetGameModel.Disconnect(DisconnectReason r)
		{
			disconnect(r);
		}

		IEnumerator
		INetGameModel.GracefullyDisconnect(DisconnectReason r)
		{
			// Unlike Disconnect, this hands back the leave operation for the caller to run and
			// wait on, instead of starting it in the background, and does not check whether a
			// session is active.
			shared_disconnect_impl(r);

			return m_ng.LeaveGameSession(r.ToString());
		}

		bool
		INetGameModel.HasError()
		{
			return m_eq.HasError();
		}

		INetError
		INetGameModel.PeekError()
		{
			return m_eq.PeekError();
		}

		void
		INetGameModel.ConsumeError()
		{
			m_eq.ConsumeError();
		}

		void
		INetGameModel.NotifyErrorDialogHasBeenShown()
		{
			// Clears only the bridge's error state; queued errors are removed separately through
			// ConsumeError.
			m_ng.ClearErrorState();
		}

		IEnumerator
		INetGameModel.ConsumeInvitation(string invitation_id)
		{
			return m_ng.ConsumeInvitation(invitation_id);
		}

		IEnumerator<WebAPI.Responses.StatsResponse>
		INetGameModel.GetStats()
		{
			// All stats share the empty-string key. A response younger than 60 seconds is returned
			// immediately; otherwise the request is wrapped so the cache fills as its non-null
			// result passes through.
			var result = m_stats_cache.Retrieve(string.Empty);
			if (result != null) {
				return enumify(result);
			}

			return m_stats_cache.Update(string.Empty, convert_netbridgeop<WebAPI.Responses.StatsResponse>(m_ng.GetStats()));
		}

		IEnumerator<WebAPI.Responses.LeaderboardQueryResponse>
		INetGameModel.LeaderboardQuery(string lb_name, LeaderboardHelper.Kind kind, int start_at, int count)
		{
			var op = m_ng.LeaderboardQuery(lb_name, LeaderboardHelper.GetKindString(kind), start_at, count);
			return convert_netbridgeop(op);
		}

		void
		INetGameModel.SubmitLeaderboardData(TrackId track_id,
		                                    LeagueType league,
		                                    LeaderboardHelper.DrivingAidsMode driving_aids,
		                                    float best_laptime,
		                                    bool is_win)
		{
			var posts = new List<WebAPI.LeaderboardPost>();
			// Lap times of 1 or less, including 0, are not posted; a win entry is added only on a
			// win, and a races-completed entry of 1 is always added.
			if (best_laptime > 1) {
				posts.Add(WebAPI.LeaderboardPost.Create(
					LeaderboardHelper.GetBestLapTimeName(track_id, league, driving_aids), best_laptime));
			}
			if (is_win) {
				posts.Add(WebAPI.LeaderboardPost.Create(LeaderboardHelper.GetWinsName(), 1f));
			}
			posts.Add(WebAPI.LeaderboardPost.Create(LeaderboardHelper.GetRacesCompletedName(), 1f));

			var op = m_ng.SubmitLeaderboardPosts(posts.ToArray());
			DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("UpdateLeaderboards", op);
		}

		IEnumerator
		INetGameModel.LoadCustomCarAppearances(LeagueType league)
		{
			// Quits without loading anything if there is no connection, no round id, no result, or
			// a user count that differs from the round's user list.
			if (m_conn == null) {
				yield break;
			}

			string round_id = m_conn.GetRoundID();
			if (round_id == null) {
				yield break;
			}

			var round_users = m_conn.GetRoundUsers();
			{
				// Only the custom_paintjob field is requested, which is why each user must return
				// exactly one field.
				var nb_op = m_ng.GetRawParticipantInfoForRound(round_id, new[] { "custom_paintjob" });
				var pkds = new ProductiveCoroutine<WebAPI.Responses.UserSessionInfoList>(
					convert_netbridgeop(nb_op));
				yield return pkds;
				if (pkds.HasValue() == false) {
					yield break;
				}

				var usl = pkds.Value();

				int n = round_users.Count;
				if (usl == null  ||  usl.users == null  ||  usl.users.Length != n) {
					yield break;
				}

				// Entries line up by index with round_users; a user with missing or unexpected
				// fields keeps an empty string.
				var pkd_json = new string[n];
				for (int i = 0; i != n; ++i) {
					pkd_json[i] = string.Empty;
					var ui = usl.users[i];
					if (ui == null  ||  ui.fields == null  ||  ui.fields.Length != 1) {
						continue;
					}
					NGUtil.TryDecodeBase64(ui.fields[0], out pkd_json[i]); // ignore result -- leave as empty string
				}

				// The appearance manager is started before appearances are made;
				// UnloadCustomCarAppearances shuts it down.
				yield return m_carappearance.Startup();
				yield return m_carappearance.MakeCarAppearances(round_users, pkd_json, league);
			}
		}


		ICarAppearance
		INetGameModel.GetCarAppearance(CarAppearanceId id)
		{
			return m_carappearance.GetCarAppearance(id);
		}

		void
		INetGameModel.UnloadCustomCarAppearances()
		{
			m_carappearance.Shutdown();
		}

		bool
		INetGameModel.DoesPlatformSupportChat()
		{
			return m_ng.GetPlatform().IsChatSupported();
		}

		string
		INetGameModel.GetTournamentIdForLeague(LeagueType league)
		{
			return get_tournament_adv_for_league(league);
		}

		string[]
		INetGameModel.GetAllTournamentIds()
		{
			// Lists ids for four leagues in this fixed order; in a release build they are
			// "release-CUP", "release-XFINITY", "release-TRUCK" and "release-DIRT".
			var league_list = new LeagueType[] {
				LeagueType.CUP,
				LeagueType.XFINITY,
				LeagueType.TRUCK,
				LeagueType.DIRT,
			};
			var q = new List<string>();
			foreach (var league in league_list) {
				var ss = get_tournament_adv_for_league(league);
				q.Add(ss);
			}

			return q.ToArray();
		}

		IEnumerator<WebAPI.Responses.TRNEventInfoResponse>
		INetGameModel.GetTournamentEventInfo(string adv)
		{
			var ident = get_tournament_id(adv);

			// The key is the identification's string form, so different adv values are cached
			// apart; entries expire after 15 seconds.
			var result = m_trn_eventinfo_cache.Retrieve(ident.ToString());
			if (result != null) {
				return enumify(result);
			}
			return m_trn_eventinfo_cache.Update(ident.ToString(), convert_netbridgeop(m_ng.GetTournamentEventInfo(ident)));
		}

		IEnumerator<WebAPI.Responses.TRNHistory>
		INetGameModel.GetTournamentHistory(string adv)
		{
			var ident = get_tournament_id(adv);

			var result = m_trn_history_cache.Retrieve(ident.ToString());
			if (result != null) {
				return enumify(result);
			}
			return m_trn_history_cache.Update(ident.ToString(), convert_netbridgeop(m_ng.GetTournamentHistory(ident)));
		}

		public bool IsWebServiceRunning()
		{
			return m_ng.IsValid();
		}
		


		NetErrorQueue	m_eq;
		INetBridge	m_ng;
		NetGameConnection	m_conn;

		NetGameBrowser	m_browser;
		NetCustomCarAppearanceManager m_carappearance;

		// This isn't the place for this.  But it's not clear what is.
	    private class
		BusyIndicator
		{
			private Dictionary<string, bool> m_busy_dict = new Dictionary<string, bool>();

			public
			BusyIndicator()
			{
			}

			public string	// return null if failed. return non-null if success
			Try(string name)
			{
				// Marks a name busy and returns it as a token, or null if it is already busy;
				// names are independent, and Release must get the same name to free it.
				if (m_busy_dict.ContainsKey(name)  &&  m_busy_dict[name] == true) {
					return null;
				}

				m_busy_dict[name] = true;

				return name;
			}

			public void
			Release(string name)
			{
				m_busy_dict[name] = false;
			}
		}

		private BusyIndicator	m_busy;

	    /// <summary>
	    /// Holds the last non-null response per key with an expiry in Unity game time.
	    /// </summary>
	    private class
		ResponseCache<ResponseT>
		where ResponseT : class
		{
	        private class
			Entry
			{
				public ResponseT resp;
				public float expiration_t;
			}

			public
			ResponseCache(float lifetime)
			{
				m_lifetime = lifetime;
				m_dict = new Dictionary<string, Entry>();
			}

			private static float
			now()
			{
				return UnityEngine.Time.time;
			}

			public ResponseT
			Retrieve(string key)
			{
				Entry entry;
				if (m_dict.TryGetValue(key, out entry)) {
					// An entry exactly at its expiry time counts as stale; expired entries stay in
					// the dictionary until the next Update for that key overwrites them.
					if (now() < entry.expiration_t) {
						return entry.resp;
					}
				}
				return null;
			}

			public IEnumerator<ResponseT>
			Update(string key, IEnumerator<ResponseT> enumerator)
			{
				// Passes each element through unchanged, storing each non-null one, so the cache
				// fills only if the caller iterates; with lifetime 15 at time 100 the entry is
				// valid until 115.
				while (enumerator.MoveNext()) {
					if (enumerator.Current != null) {
						Entry entry;
						if (m_dict.TryGetValue(key, out entry) == false) {
							entry = new Entry();
							m_dict[key] = entry;
						}
						entry.resp = enumerator.Current;
						entry.expiration_t = now() + m_lifetime;
					}
					yield return enumerator.Current;
				}
			}
			
			private Dictionary<string, Entry>	m_dict;
			private float	m_lifetime;
		}

	    private class
		CachedRaceInfo
		{
			public List<CarEntry>	car_list;
			public IPersonaList		persona_list;
			public INetLobby		info;
		}

		ResponseCache<WebAPI.Responses.StatsResponse>	m_stats_cache;
		ResponseCache<WebAPI.Responses.TRNEventInfoResponse>	m_trn_eventinfo_cache;
		ResponseCache<WebAPI.Responses.TRNHistory>	m_trn_history_cache;
		CachedRaceInfo	m_cached_race_info;
	}
}
