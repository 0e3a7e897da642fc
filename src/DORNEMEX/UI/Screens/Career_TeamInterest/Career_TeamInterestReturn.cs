/*
 * Return type for the team interest screen, carrying nothing beyond the handler action.
 */
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using Type = DORNEMEX.UI.MachUI.AMachScreenHandler<DORNEMEX.UI.Screens.Career_TeamInterest.Career_TeamInterestReturn>;

namespace DORNEMEX.UI.Screens.Career_TeamInterest
{
	public class Career_TeamInterestReturn : HandlerReturn
	{
		public Career_TeamInterestReturn(HandlerAction ha) : base(ha) {}
	}
}
