/*
 * Vertical list controller for track selection buttons; it passes caller-built data and buttons
 * straight to the base list controller and does no setup of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class TrackSelectionVerticalMenuController_N19 : MachVerticalMenuController<PopupMenuDataElement_N19, TrackSelectionMenuButton_N19>
	{
		public void Initialize(List<PopupMenuDataElement_N19> data_els, List<TrackSelectionMenuButton_N19> display_btns, string starting_id, DORNEMEXAnimationSystem anim_sys)
		{
			init_list_controller(data_els, display_btns, starting_id, anim_sys);
		}
	}
}
