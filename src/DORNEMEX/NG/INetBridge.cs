using System.Collections;
using WebAPI;
using WebAPI.Responses;

namespace DORNEMEX.NG
{
    /// <summary>
    /// This is much more like a state object than like a control
    /// into a state machine. It contains sync points
    /// to allow multiple objects to easily check up on their peers
    /// making this class suitable for implementing a Barrier class.
    /// 
    /// </summary>
    public interface INetBridge
    {
        /// <summary>
        /// A coroutine; run it to the end before using any other call.
        /// </summary>
        IEnumerator Init();
        void Dispose();

        /// <summary>
        /// Check this before starting network operations.
        /// </summary>
        bool IsValid();
        bool IsInGameSession();

        void ClearErrorState();

        void Disconnect();

        /// <summary>
        /// Both must be pumped each frame so the operations in flight keep moving.
        /// </summary>
        void FixedUpdate();
        void Update();

        string LocalUserID();
        IPlatformAuth GetPlatform();

        /// <summary>
        /// The title connection used for web requests.
        /// </summary>
        ITitleConnection GetTConn();

        ISyncPointHandler GetSyncPointHandler();

        // == Game Session API

        INetBridgeOp<NetGameBrowseResult> Browse(int start_idx, int cnt, bool is_kiosk_mode);

        INetBridgeOp<NetGameCreateGameSessionResult>    CreateGameSession( NetGameCreateGameSessionParams p );

        /// <summary>
        /// trn_user_subgroup is also passed when querying users in the same session.
        /// </summary>
        INetBridgeOp<NetGameEmptyResult> JoinGameSession( NetGameId id, bool enable_chat, string trn_user_subgroup );
        /// <summary>
        /// A coroutine; wait for it to finish before joining another session.
        /// </summary>
        IEnumerator                      LeaveGameSession(string reason);

        INetBridgeOp<NetGameSessionInfo> GetAnyGameSessionInfo( NetGameId game_id );
        /// <summary>
        /// GetAnyGameSessionInfo takes a session id; this one uses the joined session.
        /// </summary>
        INetBridgeOp<NetGameSessionInfo> GetCurrentGameSessionInfo();

        IEnumerator                                 SetGameInfo( NetGameSetGameInfoParams p );

        // Requests a named operation be executed by the ConnCommon. E.g. the "force end" operation
        // in tournament games
        //
        // The result of this is a config result object asynch. uh?
        INetBridgeOp< OperationResponse >   DoGameOperation( string op );
        /// <summary>
        /// Takes a user id string like the one LocalUserID returns.
        /// </summary>
        IEnumerator                         KickUser(string userId);

        INetBridgeOp<NetGameUserInfoList>           GetUserInfoForCurrentGameSession(string trn_user_subgroup);

        // Does not allow mixed config and state setting.
        // You can give NetGameUserState.INVALID and a valid configuration object to NOT set the state.
        // You can give a state object and a null config object to NOT set the configuration.
        // Additionally you can give empty UserConfigParams for no calls to configure.
        IEnumerator                                 SetUserData( NetGameUserState s, NetGameUserConfigParams uc, System.Action<IWWWResult> success_op );

        IEnumerator                                 SetRawUserData(System.Collections.Generic.Dictionary<string, string> data);

        /// <summary>
        /// Sends this client's preferred lap count and ghost car time.
        /// </summary>
        IEnumerator                                 SetRaceConfigurationOpinion(int num_laps, float ghostcar_time);

        /// <summary>
        /// Round queries take a round id instead of a game session id.
        /// </summary>
        INetBridgeOp< NetGameSessionInfo >          GetRoundInfo(string round_id);

        INetBridgeOp< NetGameUserInfoList >         GetParticipantInfoForRound(string round_id, string trn_user_subgroup);

        /// <summary>
        /// keys picks which raw user data fields come back.
        /// </summary>
        INetBridgeOp< WebAPI.Responses.UserSessionInfoList > GetRawParticipantInfoForRound(string round_id, string[] keys);

        /// <summary>
        /// The lap time is sent together with a clean driver rating.
        /// </summary>
        IEnumerator                                SubmitLapTime(string round_id, float laptime, int clean_driver_rating);
        IEnumerator                                SubmitRaceTime(string round_id, float race_time, int laps_down, int finish_place);

        IEnumerator TestAuthentication();

        // Here because I don't know where else to put it seemingly.
        //
        // Pretty few platforms other than steam was the reason for making it "virtual" to use the general platform requests.
        //
        // Consumes the invitation with #id.
        IEnumerator                 ConsumeInvitation(string invitation_id);

        // invites (platform_user_ids.length) people to join the game session (platform_session_id)
        IEnumerator                 InviteABunchOfPeople(string platform_session_id, string[] platform_user_ids);

        IEnumerator ReportConnectionInfo(ConnectionInfoMessage m);

        // Retrieve all stats for the logged in user
        INetBridgeOp<StatsResponse>                                 GetStats();

        INetBridgeOp<LeaderboardQueryResponse>                      LeaderboardQuery(string lb_name, string kind, int start_at, int count);
        /// <summary>
        /// Posts go up as a batch in a single call.
        /// </summary>
        IEnumerator                                                 SubmitLeaderboardPosts(LeaderboardPost[] posts);

        /// <summary>
        /// Both tournament lookups take the same identification.
        /// </summary>
        INetBridgeOp<TRNEventInfoResponse>      GetTournamentEventInfo(TournamentIdentification tid);
        INetBridgeOp<TRNHistory>                GetTournamentHistory(TournamentIdentification tid);
    }
} // end namespace NG
