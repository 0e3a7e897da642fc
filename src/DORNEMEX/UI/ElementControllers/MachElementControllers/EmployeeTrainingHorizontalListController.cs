/*
 * Shows one employee's headshot, name and specialty above a horizontal list of training
 * sub-controls, with one StatCostDisplay panel per list position. The specialty, with its label
 * and its color, comes from whichever skill cap matches the combined maximum, checked in the order
 * engine, aero, suspension. Initialize sets this header before the base list is built. Then it
 * numbers the panels and highlights the panel at the starting selection. The increment and
 * decrement overrides move the panel highlight only when the base move succeeds, deselecting the
 * old panel before selecting the new one. The bool passed is true for a move right and false for a
 * move left.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class EmployeeTrainingHorizontalListController : HorizontalListController<MachVListSubTrainingDataElement, AMachVerticalListBase>
	{
		[SerializeField] private Image m_headhot;
		[SerializeField] private TextMeshProUGUI m_employee_name;
		[SerializeField] private StatCostDisplay[] m_cost_displays;
		[SerializeField] private TextMeshProUGUI m_specialty_text;
		[SerializeField] private Image m_specialty_dot;

		/// <summary>
		/// Remembers the panel highlighted before a move so it can be deselected after the base has
		/// updated m_selected_display_idx.
		/// </summary>
		private int m_selected_cost_display_idx = 0;
		private const string ENGINE_SPECIALIST_TEXT = "Engine Specialist";
		private const string AERO_SPECIALIST_TEXT = "Aero Specialist";
		private const string SUSP_SPECIALIST_TEXT = "Suspension Specialist";

		public void Initialize(List<MachVListSubTrainingDataElement> data_list, string starting_id, DORNEMEXAnimationSystem anim_system, EmployeeDisplay employee_info)
		{
			//Set headshot
			m_headhot.sprite = employee_info.photo;
			m_employee_name.text = employee_info.name;

			// The caps are compared against this value in order engine, aero, suspension and the
			// first equal one wins, so engine 5, aero 7, suspension 7 with a result of 7 gives the
			// aero label.
			int specialist_stat = DORNEMEXMath.iMax(employee_info.engineSkillCap, DORNEMEXMath.iMax(employee_info.aerodynamicsSkillCap, employee_info.suspensionSkillCap));

			//Set specialty info
			if (employee_info.engineSkillCap == specialist_stat)
			{
				m_specialty_dot.color = MachStyleSupplier.chassisEngineColor;
				m_specialty_text.color = MachStyleSupplier.chassisEngineColor;
				m_specialty_text.text = ENGINE_SPECIALIST_TEXT;
			}
			else if (employee_info.aerodynamicsSkillCap == specialist_stat)
			{
				m_specialty_dot.color = MachStyleSupplier.chassisAeroColor;
				m_specialty_text.color = MachStyleSupplier.chassisAeroColor;
				m_specialty_text.text = AERO_SPECIALIST_TEXT;
			}
			else if (employee_info.suspensionSkillCap == specialist_stat)
			{
				m_specialty_dot.color = MachStyleSupplier.chassisSuspensionColor;
				m_specialty_text.color = MachStyleSupplier.chassisSuspensionColor;
				m_specialty_text.text = SUSP_SPECIALIST_TEXT;
			}

			init_list_controller(data_list, get_display_elements(), starting_id, anim_system);

			//Set dept numbers in cost displays
			m_selected_cost_display_idx = m_selected_display_idx;

			// Each panel is numbered by its position, and data_list must have at least as many
			// entries as there are panels.
			for (int i = 0; i < m_cost_displays.Length; i++)
			{
				IMachMenuButtonDisplayable menu_el = (IMachMenuButtonDisplayable)data_list[i];
				m_cost_displays[i].SetDept(i, menu_el.IsEnabled());
			}
			m_cost_displays[m_selected_cost_display_idx].OnSelect(true);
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
