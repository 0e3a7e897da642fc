/*
 * Bundles the league, car model and sponsor index that the paint kit handler passes to the
 * screen's LoadPaintKit action.
 */
using DORNEMEX.CarManager;

namespace DORNEMEX.UI.Screens.Common_PaintKit
{
	public struct CommonPaintKitParams
	{
		public CommonPaintKitParams(LeagueType league, CarModel car, int sponsor_idx_value)
		{
			league_type = league;
			car_model = car;
			sponsor_idx = sponsor_idx_value;
		}

		public LeagueType league_type;
		public CarModel car_model;
		public int sponsor_idx;
	}
}
