/*
 * Carries a player's standing for display: the tournament class, their rank out of the bracket
 * size, the leader's race time and their own last race time, all set by the one constructor.
 */
using DORNEMEX.GameState;
namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer
{
    public struct CompetitionPositionDisplayInfo
    {
        public TournamentClass rsClass;
        public int playerRank;
        public int bracketSize;
        public float leaderRaceTime;
        public float lastRaceTime;

        public CompetitionPositionDisplayInfo(TournamentClass rs_class, int player_rank, int bracket_size, float leader_race_time, float last_race_time)
        {
            rsClass = rs_class;
            playerRank = player_rank;
            bracketSize = bracket_size;
            leaderRaceTime = leader_race_time;
            lastRaceTime = last_race_time;
        }
    }
}
