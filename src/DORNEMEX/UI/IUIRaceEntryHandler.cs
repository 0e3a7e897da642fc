/*
 * UI hook that receives race results through a RaceResultsHandler.
 */
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI
{
    public interface IUIRaceEntryHandler
	{
		void HandleResults(DORNEMEX.Game.RaceResultsHandler rh);
	}
}
