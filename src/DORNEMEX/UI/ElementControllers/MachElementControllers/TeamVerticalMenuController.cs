/*
 * Vertical list controller for team buttons. It initializes each supplied button's visuals with
 * the animation system before handing the lists to the base controller, and it can play a check
 * mark on the selected button.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class TeamVerticalMenuController : MachVerticalMenuController<BasicTitleSubTitleBoolDataElement, TeamVerticalButton>
	{
		[SerializeField]
		private Transform m_button_attach_point;

		private List<TeamVerticalButton> m_visual_controls;

		public void Initialize(List<BasicTitleSubTitleBoolDataElement> data_els, List<TeamVerticalButton> display_btns, string starting_id, DORNEMEXAnimationSystem anim_sys)
		{
			m_visual_controls = display_btns;
			for(int ii = 0; ii < display_btns.Count; ii++)
			{
				m_visual_controls[ii].InitVisuals(anim_sys);
			}
			init_list_controller(data_els, display_btns, starting_id, anim_sys);
		}

		public IEnumerator PlaySignedMark()
		{
			// m_selected_display_idx picks the on-screen button rather than the data entry; the
			// coroutine waits until the check mark finishes.
			TeamVerticalButton button_select = m_display_btns[m_selected_display_idx];
			yield return button_select.PlayCheckMark();
		}
	}
}
