using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using WebAPI;
using WebAPI.Responses;
using DORNEMEX.GameState;

namespace DORNEMEX.NG
{
    /// <summary>
    /// Client side of online play. Owns the web service, the platform auth, the packet handler and
    /// at most one title connection. The current session id is set and cleared only together with
    /// the title connection.
    /// </summary>
    public class NetBridge : INetBridge
    {

        private IWWWService m_ws = null;
        private NetGameId m_cur_session = NetGameId.nullId;
        
        private ITitleConnection m_tconn = null;
        private PacketHandler m_packethandler = null;
        
        private IPlatformAuth m_platauth;

        // 'N2019' is the start of all browse ids -- lobbies etc. 
        private const string LOBBY_BROWSE_KEY = "N2019";
        private const string KIOSK_LOBBY_BROWSE_KEY = "KIOSK_N2019";


        public NetBridge()
        {
        }


        // handle the t-conn setting, including side effects
        private void set_tconn(ITitleConnection tc, NetGameId id)
        {
            // The previous connection is disposed before being replaced, so at most one connection
            // is alive at a time.
            if (m_tconn != null)
                m_tconn.Dispose();

            m_tconn = tc;
            m_cur_session = id;

            // The platform round-end hook fires only when the connection is cleared, not when a
            // new one is installed.
            if (m_tconn == null && m_platauth != null)
            {
                IPlatformRoundHook prh = m_platauth.RoundHook();
                if (prh != null)
                    prh.NotifyRoundEnd();
            }
        }

        // Creates a new game session -- bridging between the NG and the 'NetBridge' namespaces
        private static NetGameCreateGameSessionResult convert_create_gamesession_result(GameSessionCreateResponse r)
        {
            NetGameCreateGameSessionResult output = new NetGameCreateGameSessionResult
            {
                id = new NetGameId(r.id)
            };
            return output;
        }
        
        // Browse all game sessions.
        private static Func<BrowseResponse, NetGameBrowseResult> convert_browse_result_f(string[] keys)
        {

            return (result) =>
            {
                List<NetGameSessionInfo> game_session_list;
                // A response with no games gives an empty read-only list, never null.
                if (result.games != null)
                {
                    game_session_list = new List<NetGameSessionInfo>(result.games.Length);
                    foreach (GameSessionInfo gsi in result.games)
                    {
                        NetGameSessionInfo info = NGUtil.GameSessionInfo2NetGameSessionInfo(gsi, keys);
                        game_session_list.Add(info);
                    }
                }
                else
                    game_session_list = new List<NetGameSessionInfo>(0);

                NetGameBrowseResult output = new NetGameBrowseResult()
                {
                    games = game_session_list.AsReadOnly()
                };

                return output;
            };
        }


        // Get a single game session's info (the first one of the browse result).
        private static Func<BrowseResponse, NetGameSessionInfo> convert_game_session_info_f(string[] keys)
        {
            return 
                result =>
                {
                    NetGameBrowseResult ngbr = convert_browse_result_f(keys)(result);
                    // An empty browse result yields a default NetGameSessionInfo instead of an
                    // error.
                    return (ngbr.games.Count > 0) ? ngbr.games[0] : new NetGameSessionInfo();
                };
        }

        // Subfunction of GetUserInfoForCurrentGameSession
        private static NetGameUserInfoList convert_userlist(UserSessionInfoList result, string user_id, string[] keys)
        {
            List<NetGameUserInfo> us_list;
            if (result.users != null)
            {
                us_list = new List<NetGameUserInfo>(result.users.Length);
                foreach (UserSessionInfo us in result.users)
                {
                    NetGameUserInfo info = NGUtil.UserSessionInfo2NetGameUserInfo(us, user_id, keys);
                    us_list.Add(info);
                }
            }
            else
                us_list = new List<NetGameUserInfo>(0);

            NetGameUserInfoList output = new NetGameUserInfoList()
            {
                users = us_list.AsReadOnly()
            };

            return output;
        }

        private static void add_keys(Dictionary<string, string> dst, NetGameUserConfigParams uc)
        {
            // A null config adds no keys, so only the user state is sent.
            if (uc == null)
                return;
            // Dictionary.Add throws on a duplicate key. SetUserData fills one dictionary from both
            // add_keys overloads, so their key sets must stay disjoint.
            dst.Add("user_driver", NGUtil.SerializeId(uc.base_persona_id));
            dst.Add("appearance_id", NGUtil.SerializeId(uc.appearance_id));
            dst.Add("custom_paintjob", uc.base64_encoded_custom_paintjob);
            dst.Add("jingle", uc.jingle);
            dst.Add("rolling_points", uc.rollingPoints.ToString());
        }

        private static void add_keys(Dictionary<string, string> dst, NetGameUserState s)
        {                      
            // c.state is actually a user state...
            dst.Add("c.state", NGUtil.UserStateToString(s));
        }

        // Note: If you successfully join a gamesession, you get the location of a webserver -- 
        // and t-conn.
        private Func<JoinResponse, NetGameEmptyResult> handle_successful_join_f(bool enable_chat, int local_user_platform_id)
        {
            return result =>
            {
                // On a bad response or missing packet handler, the error goes to NetErrorQueue.
                // The op still returns an empty result either way, so callers find failures only
                // through the queue.
                if (m_packethandler == null || result == null || !result.IsValid())
                {
                    NetErrorQueue.Global().Add(
                        new ConvertedWWWError(
                            new WebAPI.TransportError("Unexpected join response.")));
                    return new NetGameEmptyResult();
                }
                // The headless multiplayer test build replaces the default port with 0.
                uint port = 34825;
                if(PlatformProxy.platformFeatures.GetCommandLineParams().IsHeadlessMultiplayerTestBuild())
                {
                    // this is only used for headless multiplayer testing, 
                    // and only on pc right now.
                    port = 0;
                }

                CryptoDLL.StaticConnectionData tcci = new CryptoDLL.StaticConnectionData(result, port, enable_chat, local_user_platform_id);
                // This is the same packet handler returned by GetSyncPointHandler, so in-race
                // packets and sync points share one state.
                ITitleConnection tc = TitleConnection.Create(tcci, m_packethandler);
                if (tc != null)
                    set_tconn(tc, new NetGameId(result.game_id));
                else
                {
                    NetErrorQueue.Global().Add(
                        new ConvertedWWWError(
                            new WebAPI.TransportError("Failed to create socket.")));
                }
                return new NetGameEmptyResult();
            };
        }



        /// <summary>
        /// Any connection error is reported and tears down the connection, which also clears the
        /// current session and fires the round-end hook.
        /// </summary>
        private void handle_tconn_result(IWWWError e)
        {
            if (e != null)
            {
                WWWIterator.OnFailure("TConn", e);
                set_tconn(null, NetGameId.nullId);                
            }
        }


        // We will look for +lan_bs if we are trying to runs multiple tests on one machine
        // For all other cases, connect to the regular servers
        private static bool should_use_lan_discovery()
        {
            var cmd_line = PlatformProxy.platformFeatures.GetCommandLineParams();
            return cmd_line.IsLANServiceDiscoveryEnabled();
        }


        /***************************************************************************
        These are the API operations 
        ***************************************************************************/
        public IEnumerator Init()
        {
            // Note: we preemptively configure the server to match the config for
            // 'using LAN', just to make our code more obviously correct.
            string base_url = "http://0.0.0.0/";

            // Yield until we get the service from the LAN setup -- also, can't continue
            // if the broadcast fails.
            bool use_lan = should_use_lan_discovery();
            // LAN discovery polls once per frame until a service answers or about 5 seconds of
            // frame time have accumulated. If it times out, or DiscoveryBegin fails, base_url
            // keeps its placeholder value.
            if (use_lan)
            {
                TitleConnection.InstallCryptoLogFunc();
                
                // Activates the discovery service.
                if (CryptoDLL.DiscoveryBegin(4555, "n2019-browsesrv") == true)
                {
                    CryptoDLL.Service s = new CryptoDLL.Service();
                    float elapsed_t = 0.0f;
                    
                    while (true)
                    {
                        // Checks for 'compatible' packets that might have appeared over the network
                        // and updates the service object if there is one, as well as the 'is_valid' field.
                        CryptoDLL.DiscoveryPoll(s);
                        
                        if (s.is_valid)
                        {
                            base_url = s.endpoint_address;
                            break;
                        }

                        // update the elapsed time.
                        elapsed_t += UnityEngine.Time.deltaTime;

                        // this hardcodes the keepalive.
                        if (elapsed_t > 5.0f)
                            break; // Failed to get an update in time!
                        else
                            yield return null; //yield until the next service 'keepalive' should be broadcast.

                    }
                    // Discovery is shut down on both the success and the timeout path.
                    CryptoDLL.DiscoveryShutdown(); 
                }
            }
            else
            {
                base_url = NGUtil.GetBaseURL();
            }
            // Platform auth is created after discovery finishes because the browse service is
            // built from it.
            m_platauth = PlatAuth.Create();

            m_ws = new BrowseServiceAPI(base_url, m_platauth);

            // This can never return NULL from this constructor
            m_packethandler = new PacketHandler();
        }

        /// <summary>
        /// Requires Init to have completed, since m_platauth is used without a null check. The
        /// connection is cleared before m_platauth is released, so the round-end hook can still
        /// reach it.
        /// </summary>
        public void Dispose()
        {
            set_tconn(null, NetGameId.nullId);
            m_platauth.Dispose();
            m_ws = null;
            m_packethandler = null;
            m_platauth = null;
        }

        public void ClearErrorState()
        {
            if (m_ws == null)
                return; 

            m_ws.ClearErrorState();
        }

        public void Disconnect()
        {
            set_tconn(null, NetGameId.nullId);
        }

        /// <summary>
        /// Requires Init to have completed, since m_ws is used without a null check.
        /// </summary>
        public string LocalUserID()
        {
            return m_ws.UserID();
        }
        
        /// <summary>
        /// True from the end of Init until Dispose.
        /// </summary>
        public bool IsValid()
        {
            return m_ws != null;
        }

        /// <summary>
        /// The session id is set only when a join creates a title connection, so this also means a
        /// connection exists.
        /// </summary>
        public bool IsInGameSession()
        {
            return m_ws != null && m_cur_session.IsValid();
        }

        public IPlatformAuth GetPlatform()
        {
            return m_platauth;
        }

        public ITitleConnection GetTConn()
        {
            return m_tconn;
        }

        public ISyncPointHandler GetSyncPointHandler()
        {
            return m_packethandler;
        }

        public void Update()
        {
            if (m_tconn != null)
                handle_tconn_result(m_tconn.Update());            
        }

        /// <summary>
        /// While connected, the platform's online hook is notified on every fixed update.
        /// </summary>
        public void FixedUpdate()
        {
            if (m_tconn != null)
            {
                handle_tconn_result(m_tconn.FixedUpdate());
                // 'm_platauth' has two interfaces: 
                // the normal 'platform API' with a few hooks,
                // then this is another set of interfaces on the same object.
                IPlatformOnlineHook poh = m_platauth.OnlineHook();
                if (poh != null)
                {
                    poh.NotifyOnline();
                }
            }
        }
               
        public INetBridgeOp<NetGameCreateGameSessionResult> CreateGameSession(NetGameCreateGameSessionParams p)
        {
            Dictionary<string, string> metadata = new Dictionary<string, string>();
            // -1 means no idle-time key is sent. Only kiosk lobbies set it, to 24 * 60 * 60 =
            // 86400 seconds.
            int lobby_idle_time = -1;

            // NOTICE the event set id isn't a placeholder in this step, its 
            // actually put in the right position.
            metadata.Add("event_set_id", NGUtil.SerializeId(p.eventSetId));
            metadata.Add("c.randomize_user_list", NGUtil.BoolToString(p.randomizeUserList));
            metadata.Add("session_type", NGUtil.EnumToString<NetGameSessionType>(p.lobbyType));
            metadata.Add("c.force_sim_physics", NGUtil.BoolToString(p.forceSimPhysics));
            metadata.Add("c.allow_custom_setups", NGUtil.BoolToString(p.allowCustomSetups));
            metadata.Add("c.is_private", NGUtil.BoolToString(p.isPrivate));
            metadata.Add("league", NGUtil.EnumToString<LeagueType>(p.league));
            metadata.Add("enable_ai", NGUtil.BoolToString(p.enableAI));
            metadata.Add("enable_chat", NGUtil.BoolToString(p.enableChat));
            metadata.Add("game_year", NGUtil.EnumToString<GameYearManager.GameYear>(p.gameYear));

            string browse_id;

            if(p.isKioskMode)
            {
                browse_id = KIOSK_LOBBY_BROWSE_KEY;
                // 24 hours : this is a little bit of a hack, but we need to do this in case PCs 
                // go to sleep
                lobby_idle_time = 24 * 60 * 60;
            }
            else
            {
                browse_id = LOBBY_BROWSE_KEY;
                if(p.isPrivate)
                    browse_id = "PRIVATE_N2019";
            }
            

            if (lobby_idle_time > 0) // add dynamic key so we can set this dynamically when needed
                metadata.Add("hack.lobby_idle_time", Convert.ToString(lobby_idle_time));

            // Creating a session does not join it, so m_cur_session is left unchanged here.
            IEnumerator<IWWWResult> create_gs = m_ws.CreateGameSession(p.trnId, 
                p.maxPlayers, 
                browse_id,
                metadata);
            var io = new IterateAndConvert<GameSessionCreateResponse,
                                    NetGameCreateGameSessionResult>(
                                    "CreateGameSession",
                                    create_gs,
                                    NetBridge.convert_create_gamesession_result
                );
            return io;
        }

        // Kicks off an iterator that sets a set of game information on the user's current gamesession structure.
        // This is a bulk set operation -- since various features of the runtime game will inadvertently
        // set all properties at the exact same time (singleplayer, multiplayer, etc)
        public IEnumerator SetGameInfo(NetGameSetGameInfoParams p)
        {
            // Dictionary.Add throws on duplicate keys, so each key is written exactly once.
            Dictionary<string, string> kv = new Dictionary<string, string>();
            kv.Add("event_id", NGUtil.SerializeId(p.eventId));
            kv.Add("race_length", NGUtil.EnumToString<TrackSettingsConfig.RaceLengthType>(p.raceLength));
            kv.Add("num_laps", p.numLaps.ToString());
            kv.Add("wear_factor", NGUtil.EnumToString<TrackSettingsConfig.WearFactorType>(p.wearFactor));
            kv.Add("draft_influence", NGUtil.EnumToString<PhysType.DraftInfluenceFactor>(p.draftInfluence));
            kv.Add("flags", NGUtil.EnumToString<TrackSettingsConfig.FlagSettingsType>(p.flagSetting));
            kv.Add("damage", NGUtil.EnumToString<TrackSettingsConfig.DamageSettings>(p.damageMode));
            kv.Add("csenv.track_name", p.trackResourceId);

            // The stage config travels as a JSON string inside the flat key/value map.
            kv.Add("stage_cfg", JsonConvert.SerializeObject(p.stageCfg));
            kv.Add("friendly_track_name", p.friendlyTrackName);

            // Uses the current session id, which stays nullId until a join has created a
            // connection.
            return WWWIterator.RunOp("SetGameInfo", m_ws.SetGameInfo(m_cur_session._id, kv));
        }


        // Browse over all game sessions.
        public INetBridgeOp<NetGameBrowseResult> Browse(int start_idx, int cnt, bool is_kiosk_mode)
        {
            // Note: The games we browse are sort of context dependant, i.e. we put up one kind of view
            // in kiosk mode and a different kind of view in other cases
            // We really don't want to do this on the client, but we have to.
            string browse_id = is_kiosk_mode ? KIOSK_LOBBY_BROWSE_KEY : LOBBY_BROWSE_KEY;
            // The command-line override replaces both the kiosk and the normal browse id.
            if (PlatformProxy.platformFeatures.GetCommandLineParams().CanBrowseAllMultiplayerGameSessions())
            {
                browse_id = "ALL_PLATFORMS";
            }

            string[] keys = NGKeys.GetGameSessionBrowseKeys();
            IEnumerator<IWWWResult> browse = m_ws.Browse(start_idx, cnt, browse_id, keys);

            IterateAndConvert<BrowseResponse,
                                NetGameBrowseResult> ic 
                = new IterateAndConvert<BrowseResponse,
                                        NetGameBrowseResult>(
                            "Browse", 
                            browse, 
                            convert_browse_result_f(keys));
            return ic;
        }

        
        // Gets current game session info.
        public INetBridgeOp<NetGameSessionInfo> GetAnyGameSessionInfo(NetGameId game_id)
        {
            string[] keys = NGKeys.GetGameSessionBrowseKeys();
            IEnumerator<IWWWResult> gcsi = m_ws.GetGameInfo(game_id._id, keys);

            IterateAndConvert<BrowseResponse,
                                NetGameSessionInfo> ic
                = new IterateAndConvert<BrowseResponse,
                                        NetGameSessionInfo>(
                            "GetCurrentGameSessionInfo",
                            gcsi,
                            convert_game_session_info_f(keys));
            return ic;
        }
        public INetBridgeOp<NetGameSessionInfo> GetCurrentGameSessionInfo()
        {
            // Before a successful join this queries nullId.
            return GetAnyGameSessionInfo(m_cur_session);
        }

        public INetBridgeOp<NetGameSessionInfo> GetRoundInfo(string round_id)
        {
            string[] keys = NGKeys.GetGameSessionBrowseKeys();
            IEnumerator<IWWWResult> gcsi = m_ws.GetRoundInfo(m_cur_session._id, round_id, keys);

            IterateAndConvert<BrowseResponse,
                                NetGameSessionInfo> ic
                = new IterateAndConvert<BrowseResponse,
                                        NetGameSessionInfo>(
                            "GetRoundInfo",
                            gcsi,
                            convert_game_session_info_f(keys));
            return ic;
        }


        // Just attempts to join the game session -- so long as it is in the list.
        public INetBridgeOp<NetGameEmptyResult> JoinGameSession(NetGameId id, bool enable_chat, string trn_user_subgroup)
        {
            string query_cfg = "none"; // {'none', 'random' }
            IEnumerator<IWWWResult> js = m_ws.JoinGameSession(id._id,
                                                query_cfg, 
                                                trn_user_subgroup);
            var io = new IterateAndConvert<JoinResponse,
                                            NetGameEmptyResult>(
                                            "JoinGameSession",
                                            js,
                                            handle_successful_join_f(enable_chat, m_platauth.GetChatUserID()));
            return io;
        }

        // Attempts to leave the current game session, if we're in it.
        public IEnumerator LeaveGameSession(string reason)
        {
            // The id must be captured before set_tconn resets m_cur_session to nullId. Otherwise
            // the leave request would carry the null id.
            string cur_session_id = m_cur_session._id;
            // The local connection is dropped right away, before the server has answered the leave
            // request.
            set_tconn(null, NetGameId.nullId);

            return WWWIterator.RunOp("LeaveGameSession", m_ws.LeaveGameSession(cur_session_id, reason));
        }


        public IEnumerator SetRawUserData(Dictionary<string, string> data)
        {
            return WWWIterator.RunOp("SetRawUserData", m_ws.SetUserInfo(data));
        }

        // Set user data was sort of confusing, because one set of data is the 'user state',
        // the other set is called 'user config'
        public IEnumerator SetUserData(NetGameUserState s, NetGameUserConfigParams uc, Action<IWWWResult> success_action)
        {

            // this makes sure we get a sane result when we call 'success_action' , which
            // performs custom configuration code variously.
            Dictionary<string, string> kv = new Dictionary<string, string>();
            add_keys(kv, s);
            add_keys(kv, uc);

            // success_action runs only when the request returned no error; the follow-up itself
            // always yields null.
            return WWWIterator.RunOpThen("SetUserData",
                               m_ws.SetUserInfo(kv),
                               (wr) => {
                                   if (wr.Error() == null)
                                       success_action(wr);
                                   return null;
                               });
        }


        public IEnumerator SetRaceConfigurationOpinion(int num_laps, float ghostcar_time)
        {
            Dictionary<string, string> kv = new Dictionary<string, string>();
            kv.Add("c.num_laps", num_laps.ToString());
            kv.Add("c.ghostcar_time", ghostcar_time.ToString());
            return WWWIterator.RunOp("SetRaceConfigurationOpinion", m_ws.SetUserInfo(kv));
        }

        // Get user info for current game session. -- [just puts the singular state it gets back into the keys specified.]
        public INetBridgeOp<NetGameUserInfoList> GetUserInfoForCurrentGameSession(string trn_user_subgroup)
        {
            // Requests the entire session info object. Converts to interface synonym.
            string[] keys = NGKeys.GetUserSessionInfoKeys(trn_user_subgroup);
            IEnumerator<IWWWResult> gui = m_ws.GetUserInfoForGameSession(m_cur_session._id, keys);
            // Read when the op is created; the conversion uses it to mark the local user in the
            // returned list.
            string user_id = m_ws.UserID();

            IterateAndConvert<UserSessionInfoList,
                              NetGameUserInfoList> ic
                          = new IterateAndConvert<UserSessionInfoList,
                                                  NetGameUserInfoList>(
                                      "GetUserInfoForCurrentGameSession",
                                      gui,
                                      ul => NetBridge.convert_userlist(ul, user_id, keys));
            return ic;
        }

        public INetBridgeOp<UserSessionInfoList> GetRawParticipantInfoForRound(string round_id, string[] keys)
        {
            IEnumerator<IWWWResult> gate = m_ws.GetParticipantInfoForRound(m_cur_session._id, round_id, keys);
            IterateAndConvert<UserSessionInfoList,
                              UserSessionInfoList> ic
                          = new IterateAndConvert<UserSessionInfoList,
                                                  UserSessionInfoList>(
                                      "GetRawParticipantInfoForRound",
                                      gate,
                                      ul => ul
                                      );
            return ic;
        }

        // Get user info for current game session. -- [just puts the singular state it gets back into the keys specified.]
        public INetBridgeOp<NetGameUserInfoList> GetParticipantInfoForRound(string round_id, string trn_user_subgroup)
        {
            // Requests the entire session info object. Converts to interface synonym.
            string[] keys = NGKeys.GetUserSessionInfoKeys(trn_user_subgroup);
            IEnumerator<IWWWResult> gate = m_ws.GetParticipantInfoForRound(m_cur_session._id, round_id, keys);
            string user_id = m_ws.UserID();

            IterateAndConvert<UserSessionInfoList,
                              NetGameUserInfoList> ic
                          = new IterateAndConvert<UserSessionInfoList,
                                                  NetGameUserInfoList>(
                                      "GetParticipantInfoForRound",
                                      gate,
                                      ul => NetBridge.convert_userlist(ul, user_id, keys));
            return ic;
        }



        public INetBridgeOp<StatsResponse> GetStats()
        {
            // Stats always use the normal lobby browse key, even in kiosk mode.
            IEnumerator<IWWWResult> opiter = m_ws.GetStats(LOBBY_BROWSE_KEY);
            IterateAndConvert<StatsResponse,
                              StatsResponse> ic
                          = new IterateAndConvert<StatsResponse,
                                                  StatsResponse>(
                                      "GetStats",
                                      opiter,
                                      ul => ul);
            return ic;
        }


        public INetBridgeOp<LeaderboardQueryResponse> LeaderboardQuery(
                string lb_name, string kind, int start_at, int count)
        {
            IEnumerator<IWWWResult> opiter = m_ws.LeaderboardQuery(lb_name, kind, start_at, count);
            IterateAndConvert<LeaderboardQueryResponse,
                              LeaderboardQueryResponse> ic
                          = new IterateAndConvert<LeaderboardQueryResponse,
                                                  LeaderboardQueryResponse>(
                                      "LeaderboardQuery",
                                      opiter,
                                      ul => ul);
            return ic;
        }

        public INetBridgeOp<TRNEventInfoResponse> GetTournamentEventInfo(WebAPI.TournamentIdentification tid)
        {
            IEnumerator<IWWWResult> opiter = m_ws.GetTournamentEventInfo(tid);
            IterateAndConvert<TRNEventInfoResponse,
                              TRNEventInfoResponse> ic
                          = new IterateAndConvert<TRNEventInfoResponse,
                                                  TRNEventInfoResponse>(
                                      "GetTournamentEventInfo",
                                      opiter,
                                      ul => ul);
            return ic;
        }

        public INetBridgeOp<TRNHistory> GetTournamentHistory(WebAPI.TournamentIdentification tid)
        {
            IEnumerator<IWWWResult> opiter = m_ws.GetTournamentHistory(tid);
            IterateAndConvert<TRNHistory,
                              TRNHistory> ic
                          = new IterateAndConvert<TRNHistory,
                                                  TRNHistory>(
                                      "GetTournamentHistory",
                                      opiter,
                                      ul => ul);
            return ic;
        }

        


        public bool IsWebServiceRunning()
        {
            // True from the end of Init until Dispose.
            return IsValid(); // This is the way we're expected to tell them they cant call certain functions...
        }

        public IEnumerator SubmitLeaderboardPosts(LeaderboardPost[] posts)
        {
            return WWWIterator.RunOp("SubmitLeaderboardPosts", m_ws.SubmitLeaderboardPosts(posts));
        }

        public IEnumerator SubmitLapTime(string round_id, float laptime, int clean_driver_rating)
        {
            // the only condition under which you can do this is if you're active in a game session.
            WebAPI.ApplicationData.LapData data = new WebAPI.ApplicationData.LapData();
            data.laptime = laptime;
            data.clean_driver_rating = clean_driver_rating;

            // Uses the current session id, which stays nullId outside a joined session.
            return WWWIterator.RunOp("SubmitLapTime", m_ws.PostLapEvent(m_cur_session._id, round_id, data));
        }

        public IEnumerator SubmitRaceTime(string round_id, float race_time, int laps_down, int finish_place)
        {
            // the only condition under which you can do this is if you're active in a game session.
            WebAPI.ApplicationData.RaceTimeData race_time_data = new WebAPI.ApplicationData.RaceTimeData();
            race_time_data.racetime = race_time;
            race_time_data.laps_down = laps_down;
            race_time_data.finish_place = finish_place;

            return WWWIterator.RunOp("SubmitLapTime", m_ws.PostRaceTimeEvent(m_cur_session._id, round_id, race_time_data));
        }

        public INetBridgeOp<OperationResponse> DoGameOperation(string op)
        {
            IEnumerator<IWWWResult> opiter = m_ws.DoGameOperation(m_cur_session._id, op);
            IterateAndConvert<OperationResponse,
                              OperationResponse> ic
                          = new IterateAndConvert<OperationResponse,
                                                  OperationResponse>(
                                      "DoGameOperation",
                                      opiter,
                                      ul => ul);
            return ic;
        }

        public IEnumerator KickUser(string userId)
        {
            return WWWIterator.RunOp("KickUser", m_ws.KickUser(userId, m_cur_session._id));
        }

        public IEnumerator TestAuthentication()
        {
            return WWWIterator.RunOp("TestAuthentication", m_ws.TestAuth());
        }

        public IEnumerator ReportConnectionInfo(ConnectionInfoMessage m)
        {
            return WWWIterator.RunOp("ReportConnectionInfo", m_ws.ReportConnectionInfo(m));
        }

        public IEnumerator ConsumeInvitation(string invitation_id)
        {
            // A null or empty invitation id returns a null enumerator instead of an op, so callers
            // must handle null.
            if (invitation_id == null || invitation_id == string.Empty)
                return null; // No op

            return WWWIterator.RunOp("ConsumeInvitation", m_ws.ConsumeInvitation(invitation_id));
        }

        public IEnumerator InviteABunchOfPeople(string platform_session_id, string[] platform_user_ids)
        {
            return WWWIterator.RunOp("InviteABunchOfPeople", m_ws.InviteABunchOfPeople(platform_session_id, platform_user_ids));
        }
    }
}
