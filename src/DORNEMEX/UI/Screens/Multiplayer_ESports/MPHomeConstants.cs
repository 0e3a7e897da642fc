/*
 * Shared constants: a user limit of five and four menu label strings, stored already upper-cased.
 */
namespace DORNEMEX.UI.Screens.Multiplayer_ESports
{
    public class MPHomeConstants
    {
        public const int MAX_USERS = 5;
        
        public const string RACE = "JOIN RACES";
        public const string LEADERBOARD = "LEADERBOARDS";
        public const string COMPETITION = "WORLD CHALLENGE STATS";
        public const string VEHICLES = "SET VEHICLES";
    }
}
