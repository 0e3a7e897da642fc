/*
 * Holds the row cap for the competition leaderboard and the row record that pairs a leaderboard
 * entry with its display row and rank position.
 */
using WebAPI.Responses;

namespace DORNEMEX.UI.Screens.Multiplayer_CompetitionStats
{
    public class CompetitonStatsConstants
    {
        public const int MAX_USERS = 10;
    }

    public class LeaderboardEntryInfo
    {
        public LeaderboardEntryInfo(int this_row, int pos, LeaderboardEntry entry_info)
        {
            row = this_row;
            position = pos;
            entryInfo = entry_info;
        }

        public LeaderboardEntry entryInfo;
        public int row;
        public int position;
    }
}
