/*
 * Vertical list controller whose tournament buttons come from the attach point's children instead
 * of from the caller.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class TournamentSelectVerticalMenuController : MachVerticalMenuController<TournamentSelectDataElement, TournamentSelectVerticalButton>
	{
		[SerializeField]
		private Transform m_button_attach_point;

		public void Initialize(List<TournamentSelectDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
		{
			List<TournamentSelectVerticalButton> display_btns = new List<TournamentSelectVerticalButton>();
			// Buttons are gathered from the attach point's direct children in sibling order, so
			// that order becomes the display order given to the base controller. Their visuals are
			// initialized before init_list_controller runs.
			for(int ii = 0; ii < m_button_attach_point.childCount; ii++)
			{
				Transform child = m_button_attach_point.GetChild(ii);
				TournamentSelectVerticalButton btn = child.GetComponent<TournamentSelectVerticalButton>();
				display_btns.Add(btn);
			}
			for(int ii = 0; ii < display_btns.Count; ii++)
			{
				display_btns[ii].InitVisuals();
			}
			init_list_controller(data_els, display_btns, starting_id, anim_sys);
		}
	}
}
