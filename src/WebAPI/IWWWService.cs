/*
 * Declares a web service whose calls, apart from UserID and ClearErrorState, all return an
 * enumerator of IWWWResult, so a caller steps each enumerator and reads the results it yields
 * instead of getting a value at once. The calls cover session browsing and joining, game, round
 * and user info, race events, leaderboards, invitations, newsfeed and tournament data.
 */
using System.Collections.Generic;

namespace WebAPI
{
	public interface IWWWService
	{
		/// <summary>
		/// Returns empty string when not connected to a well-known user id, like when we aren't logged in.
		/// </summary>
		string UserID();

		IEnumerator<IWWWResult> TestAuth();
		/// <summary>
		/// Returns void, so unlike the enumerator calls it takes effect immediately.
		/// </summary>
		void ClearErrorState();
		/// <summary>
		/// Start_idx and max_results select a window of results, and keys names the fields wanted.
		/// </summary>
		IEnumerator<IWWWResult> Browse(int start_idx, int max_results, string category, IEnumerable<string> keys);
		IEnumerator<IWWWResult> CreateGameSession(TournamentIdentification tid, int capacity, string category, Dictionary<string, string> config);
		IEnumerator<IWWWResult> ReserveSlots(string game_session_id, int slots);
		/// <summary>
		/// Needs a reservation id as well as the session id, which pairs it with ReserveSlots on
		/// the same session.
		/// </summary>
		IEnumerator<IWWWResult> JoinGameSession(string game_session_id, string reservation_id, string trn_user_subgroup);
		IEnumerator<IWWWResult> LeaveGameSession(string game_session_id, string reason);
		IEnumerator<IWWWResult> KickUser(string user_session_id, string game_session_id);
		IEnumerator<IWWWResult> SetGameInfo(string game_session_id, Dictionary<string, string> config);
		IEnumerator<IWWWResult> DoGameOperation(string game_session_id, string operation);
		IEnumerator<IWWWResult> GetGameInfo(string game_session_id, IEnumerable<string> keys);
		IEnumerator<IWWWResult> GetRoundInfo(string game_session_id, string round_id, IEnumerable<string> keys);
		IEnumerator<IWWWResult> SetUserInfo(Dictionary<string, string> config);
		IEnumerator<IWWWResult> GetUserInfo(string user_session_id, IEnumerable<string> keys);
		IEnumerator<IWWWResult> GetUserInfoForGameSession(string game_session_id, IEnumerable<string> keys);
		IEnumerator<IWWWResult> GetParticipantInfoForRound(string game_session_id, string round_id, IEnumerable<string> keys);

		IEnumerator<IWWWResult> ReportConnectionInfo(ConnectionInfoMessage conn);
		IEnumerator<IWWWResult> PostLapEvent(string game_session_id, string round_id, ApplicationData.LapData lap_event);
		IEnumerator<IWWWResult> PostRaceTimeEvent(string game_session_id, string round_id, ApplicationData.RaceTimeData racetime_event);
		IEnumerator<IWWWResult> LeaderboardQuery(string lb_name, string kind, int start_at, int count);
		/// <summary>
		/// Takes an array of posts, so several posts go in one call.
		/// </summary>
		IEnumerator<IWWWResult> SubmitLeaderboardPosts(LeaderboardPost[] posts);
		IEnumerator<IWWWResult> AdvanceLeaderboardTime(string[] names);
		IEnumerator<IWWWResult> GetStats(string category);

		IEnumerator<IWWWResult> ConsumeInvitation(string invitation_id);
		/// <summary>
		/// Takes an array of platform user ids for one platform session.
		/// </summary>
		IEnumerator<IWWWResult> InviteABunchOfPeople(string platform_session_id, string[] platform_user_ids);

		IEnumerator<IWWWResult> GetNewsfeedList();
		IEnumerator<IWWWResult> GetNewsfeedItem(int item_id);

		IEnumerator<IWWWResult> SubmitPostRaceAnalytics(PostRaceAnalyticsData d);
		IEnumerator<IWWWResult> GetTournamentEventInfo(TournamentIdentification tid);
		IEnumerator<IWWWResult> GetTournamentHistory(TournamentIdentification tid);
	}
}
