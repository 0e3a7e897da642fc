/*
 * Carries the paint kit handler's result back to its caller: the exit action, which of three
 * outcomes happened and, on a vehicle switch, the chosen league and make.
 */
using DORNEMEX.CarManager;

namespace DORNEMEX.UI.Screens.Common_PaintKit
{
	public class Common_PaintKitReturn : MachUI.HandlerReturn
	{
		public Common_PaintKitReturn(MachUI.HandlerAction action_to_exit) : base(action_to_exit)
		{}

		public enum ReturnValue
		{
			EXIT,
			EXIT_AND_SAVED,
			SWITCH_SERIES_AND_MAKE
		}

		public ReturnValue selection;

		//only meaningful if selection == SWITCH_SERIES_AND_MAKE
		public LeagueType league_type_selected;
		public CarModel make_selected;
	}
}
