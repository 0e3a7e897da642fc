/*
 * Runs a horizontal list of training sub-controls alongside an array of StatCostDisplay panels,
 * one per list position. It keeps the highlighted panel in step with the selected entry. After the
 * base increment or decrement succeeds, the old panel is deselected before the new one is
 * selected. The bool passed is true for a move right and false for a move left.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{	
	public class DepartmentHorizontalListController : HorizontalListController<MachVListSubTrainingDataElement, AMachVerticalListBase>
	{
		[SerializeField] private StatCostDisplay[] m_cost_displays;
		/// <summary>
		/// Holds the panel index from before a move, so the override can deselect it after the base
		/// has already changed m_selected_display_idx.
		/// </summary>
		private int m_selected_cost_display_idx = 0;

		public void Initialize(List<MachVListSubTrainingDataElement> data_list, string starting_id, DORNEMEXAnimationSystem anim_system)
		{
			init_list_controller(data_list, get_display_elements(), starting_id, anim_system);

			//Set dept numbers in cost displays
			m_selected_cost_display_idx = m_selected_display_idx;

			// Each panel gets its position as the department number; data_list must hold at least
			// as many entries as there are panels.
			for (int i = 0; i < m_cost_displays.Length; i++)
			{
				IMachMenuButtonDisplayable menu_el = (IMachMenuButtonDisplayable)data_list[i];
				m_cost_displays[i].SetDept(i, menu_el.IsEnabled());
			}
			m_cost_displays[m_selected_cost_display_idx].OnSelect(true);//Cant use set selected because we are setting the menu index
		}

		protected override bool decrement_selected()
		{
			bool success = base.decrement_selected();
			if (success)
			{
				m_cost_displays[m_selected_cost_display_idx].OnDeselect(false);
				m_selected_cost_display_idx = m_selected_display_idx;
				m_cost_displays[m_selected_cost_display_idx].OnSelect(false);
			}
			return success;
		}

		protected override bool increment_selected()
		{
			bool success = base.increment_selected();
			if (success)
			{
				m_cost_displays[m_selected_cost_display_idx].OnDeselect(true);
				m_selected_cost_display_idx = m_selected_display_idx;
				m_cost_displays[m_selected_cost_display_idx].OnSelect(true);
			}
			return success;
		}
	}
}
