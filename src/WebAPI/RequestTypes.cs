/*
 * Plain request-body classes for web API calls, one per kind of call. Each is only a set of public
 * fields that the caller fills, and none of them checks or converts its values.
 */
using System;
using System.Collections.Generic;

namespace WebAPI.Request
{
    public class UserSessionCreateRequest
    {
        public String platform;
        public String auth_token;
        public String version;
        public String client_version;
    }

    public class EmptyRequest
    {
    }

    public class ReservationRequest
    {
        public Int32 count;
    }

    public class GSCR_BackendParams
    {
        public Int32 capacity;
    }

    public class GameSessionCreateRequest
    {
        /// <summary>
        /// backend, config and tid are reference types and stay null unless they are set, like
        /// every string and array field in these classes.
        /// </summary>
        public GSCR_BackendParams backend;
        /// <summary>
        /// Config values are strings, so numbers or flags must be turned into text before they go
        /// in.
        /// </summary>
        public Dictionary<string, string> config;
        public String category;
        public TournamentIdentification tid;
    }

    public class JoinRequest
    {
        public String reservation;
        public String trn_user_subgroup;
    }

    public class GameSessionConfigRequest
    {
        public Dictionary<string, string> config;
    }

    public class UserSessionConfigRequest
    {
        public Dictionary<string, string> config;
    }

    public class LeaveRequest
    {
        public String reason;
    }

    public class GameSessionScoreEvent
    {
        public WebAPI.ApplicationData.LapData data;
        public WebAPI.ApplicationData.RaceTimeData racetime_data;
    }

    public class ConsumeInvitationRequest
    {
        public String invitation_id;
    }

    public class MultipleInviteRequest
    {
        public String platform_session_id;
        public String[] platform_user_ids;
    }

    public class LeaderboardPostRequest
    {
        public LeaderboardPost[] posts;
    }

    public class LeaderboardAdvanceTimeRequest
    {
        public String[] names;
    }
}
