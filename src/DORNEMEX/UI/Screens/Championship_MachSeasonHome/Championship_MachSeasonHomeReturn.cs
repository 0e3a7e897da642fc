using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Championship_MachSeasonHome
{
	/// <summary>
	/// Result of the season home screen: the chosen action in selection, plus an int for the
	/// highlighted track.
	/// </summary>
	public class Championship_MachSeasonHomeReturn : HandlerReturn 
	{
		public enum ReturnValue
		{
			//@Block ACTION_LAYOUT
			NONE,
			RACE,
			END_SEASON,
			STANDINGS,
			SETTINGS,
			OPTIONS,
			COMPETITION,
			//@BlockEnd
			// Names the season home handler uses for the same results.
			COMP_RACE = COMPETITION,
			CAREER_HOME = END_SEASON,
			BACK = NONE
		}
		public ReturnValue selection;
		public int trackCurrentlyHighlighted;
        public Championship_MachSeasonHomeReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
		{
            
        }
    }
}
