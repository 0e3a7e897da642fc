/*
 * Pairs a leaderboard entry array, which may be null, with its board type, so the home screen can
 * pass both in one SetLeaderboards action.
 */
using UnityEngine;
using WebAPI.Responses;

namespace DORNEMEX.UI.Screens.Multiplayer_Home
{
public struct LeaderboardEntryInfo
{
	public LeaderboardEntryInfo(LeaderboardEntry[] _entries, LeaderboardSearchParams.LeaderboardType board_type)
	{
                entryList = _entries;
                boardType = board_type;
	}

	public LeaderboardEntry[] entryList;
        public LeaderboardSearchParams.LeaderboardType boardType;
};
}
