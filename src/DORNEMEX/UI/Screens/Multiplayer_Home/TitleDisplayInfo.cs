/*
 * Bundles the title details for a leaderboard view: board type, category and sub-category names,
 * track name, a physics flag, a league logo sprite and a page number. The constructor copies each
 * argument into the matching public field. Because it is a struct, it is copied by value whenever
 * it is passed or assigned.
 */
using UnityEngine;
using WebAPI.Responses;

using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Multiplayer_Home
{
public struct TitleDisplayInfo
{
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

	public string categoryName;
	public string subCategoryName;
	public string trackName;
	public bool simPhysics;
	public Sprite leagueLogo;
        public LeaderboardSearchParams.LeaderboardType boardType;
	public int pageNumber;
};
}
