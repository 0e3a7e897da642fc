/*
 * Plain value types that bundle leaderboard data: one holds a board's title details and current
 * page, the other pairs an array of entries with their board type.
 */
using UnityEngine;

namespace DORNEMEX.UI.Screens.Multiplayer_ESports
{   
    public struct TitleDisplayInfo
    {
        public string categoryName;
        public string subCategoryName;
        public string trackName;
        public bool simPhysics;
        public Sprite leagueLogo;
        public LeaderboardSearchParams.LeaderboardType boardType;
        public int pageNumber; //this is the current page number in action

        /// <summary>
        /// Takes the board type first, unlike the field order, and assigns every field, as a struct
        /// constructor must.
        /// </summary>
        public TitleDisplayInfo(LeaderboardSearchParams.LeaderboardType board_type, string category_name, string sub_category_name, string track_name, bool sim_physics, Sprite league_logo, int page_number)
        {
            trackName = track_name;
            categoryName = category_name;
            subCategoryName = sub_category_name;
            simPhysics = sim_physics;
            leagueLogo = league_logo;
            boardType = board_type;
            pageNumber = page_number;
        }
    }

    public struct LeaderboardEntryInfo
    {
        public WebAPI.Responses.LeaderboardEntry[] entryList;
        public LeaderboardSearchParams.LeaderboardType boardType;

        /// <summary>
        /// Keeps the given array reference itself, so later changes to that array show through this
        /// struct.
        /// </summary>
        public LeaderboardEntryInfo(WebAPI.Responses.LeaderboardEntry[] _entries, LeaderboardSearchParams.LeaderboardType board_type)
        {
            entryList = _entries;
            boardType = board_type;
        }
    }
}
