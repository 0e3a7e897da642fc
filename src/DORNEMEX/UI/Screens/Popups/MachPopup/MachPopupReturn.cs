/*
 * Result of a MachPopup: OPTION1 counts as accepted, OPTION3 as canceled, and OPTION2 as neither.
 */
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.MachPopup
{
	public class MachPopupReturn : HandlerReturn
	{
		public OptionChosen option;

		public bool Accepted()
		{
			return option == OptionChosen.OPTION1;
		}

		public bool Canceled()
		{
			return option == OptionChosen.OPTION3;
		}

		public MachPopupReturn(HandlerAction action_on_exit)
			: base(action_on_exit)
		{
		}
	}
}
