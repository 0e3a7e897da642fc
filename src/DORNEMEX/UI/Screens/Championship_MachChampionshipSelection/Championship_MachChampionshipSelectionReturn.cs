/*
 * Result of the slot selection screen: where to go next, and for CONTINUE and CREATE, the chosen
 * slot index and season id. EXIT results leave selection and selectedSeasonId at their defaults.
 */
using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.Screens.Championship_MachChampionshipSelection
{
	public class Championship_MachChampionshipSelectionReturn : HandlerReturn 
	{
		public enum NEXT_SCREEN
		{
			CONTINUE,
			CREATE,
			EXIT
		}
		public NEXT_SCREEN nextScreen;
		public int selection;
		public SeasonId selectedSeasonId;

        public Championship_MachChampionshipSelectionReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
		{
            
        }
    }
}
