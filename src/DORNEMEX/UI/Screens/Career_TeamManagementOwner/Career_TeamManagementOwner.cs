/*
 * Screen side of team management, driven by its handler through named messages. CreateDisplay
 * rebuilds a strip of 12 tiles: hired employees, then open hire slots up to the team maximum, then
 * disabled slots. SelectLeft and SelectRight move the tile selection, and GetSelectedPayload
 * returns the selected tile's EmployeeDisplay. After every rebuild or move, the side panel is
 * redrawn from that payload. It shows skills and a specialty for an employee, or a hire prompt for
 * a payload with no id. UpdateDepartments and UpdateSortLabels refresh the department cards and
 * the sort captions.
 */
using System.Collections;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Types;

using System;
using System.Collections.Generic;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Career_TeamManagementOwner
{
	public class Career_TeamManagementOwner : AMachScreen
	{
		/// <summary>
		/// Owns the tiles and the current selection; the selected panel reads everything it shows
		/// from this controller's selected payload.
		/// </summary>
		[SerializeField] private EmployeeTeamHorizontalController m_tile_controller;

		[SerializeField] private SkillDisplayCard m_engine_skill_card;
		[SerializeField] private SkillDisplayCard m_aerodynamics_skill_card;
		[SerializeField] private SkillDisplayCard m_suspension_skill_card;

		[SerializeField] private Image m_selected_employee_photo;

		[SerializeField] private DORNEMEX.UI.Elements.MachElements.DepartmentTeamDisplayCard m_engine_dept;
		[SerializeField] private DORNEMEX.UI.Elements.MachElements.DepartmentTeamDisplayCard m_aerodynamics_dept;
		[SerializeField] private DORNEMEX.UI.Elements.MachElements.DepartmentTeamDisplayCard m_suspension_dept;
		[SerializeField] private DORNEMEX.UI.Elements.MachElements.DepartmentTeamDisplayCard m_pit_speed;
		[SerializeField] private DORNEMEX.UI.Elements.MachElements.DepartmentTeamDisplayCard m_pit_accuracy;

		[SerializeField] private TextMeshProUGUI m_current_sort_label;
		[SerializeField] private TextMeshProUGUI m_sort_action_label;

		[SerializeField] private GameObject m_stats_display;
		[SerializeField] private GameObject m_specialty_display;

		//Design Labels

		[SerializeField] private TextMeshProUGUI m_selected_action_text;
		/// <summary>
		/// Sprite shown in the selected panel when the selected tile is an open slot rather than an
		/// employee.
		/// </summary>
		[SerializeField] private Sprite m_no_employee_selected;
		[SerializeField] private TextMeshProUGUI m_selected_employee_name;

		[SerializeField] private TextMeshProUGUI m_specialty_text;
		[SerializeField] private Image m_specialty_dot;

		/// <summary>
		/// Label i is shown when its block of slots lies beyond the current maximum; see
		/// update_headers.
		/// </summary>
		[SerializeField] private GameObject[] m_locked_position_labels;
		[SerializeField] private TextMeshProUGUI m_positions_available_text;
		
		/// <summary>
		/// Set on the first update_selected_panel call so the one-time department setup of the
		/// skill cards runs once.
		/// </summary>
		private bool m_skills_intialized = false;
		/// <summary>
		/// False until the first tile build; after that, rebuilds try to keep the previous
		/// selection.
		/// </summary>
		private bool m_employee_controller_intialized = false;

		private const int MAX_WINDOW_SIZE = 5;

		private const string ENGINE_SPECIALIST_TEXT = "Engine Specialist";
		private const string AERO_SPECIALIST_TEXT = "Aero Specialist";
		private const string SUSP_SPECIALIST_TEXT = "Suspension Specialist";

		#region Init

		protected override void mach_init()
		{
			// These names are the keys the handler passes to DoImmediateAction and GetValue;
			// renaming one on either side breaks the link.
			m_msg_handler_registry.RegisterImmediateAction<EmployeeListDisplay>("CreateDisplay", create_display);
			m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterRequest<EmployeeDisplay>("GetSelectedPayload", get_selected_payload);


			m_msg_handler_registry.RegisterImmediateAction<TeamDepartmentInfo>("UpdateDepartments", update_departments);
			m_msg_handler_registry.RegisterImmediateAction<SortDisplay>("UpdateSortLabels", update_sort_labels);
		}
		protected override IEnumerator mach_transition_on()
		{
			// The tile controller finishes its own transition before the base screen transition
			// starts.
			yield return m_tile_controller.TransitionOn();
			yield return base.mach_transition_on();
		}
		#endregion

		#region Employee Panel 
		private EmployeeCardDataElement make_employee_data(EmployeeDisplay display)
		{
			// The card copies the name, photo and the three skill/cap pairs. The payload keeps the
			// whole display so GetSelectedPayload can hand it back.
			EmployeeCardDataElement dataElement = new EmployeeCardDataElement(display.name, display.photo, display.engineSkill, display.engineSkillCap, display.aerodynamicsSkill, display.aerodynamicsSkillCap, display.suspensionSkill, display.suspensionSkillCap);

			dataElement.SetPayload<EmployeeDisplay>(display);

			return dataElement;
		}
		
		private EmployeeCardDataElement make_empty_employee_data(int id, bool is_enabled, bool is_selectable, bool is_visible)
		{
			EmployeeCardDataElement dataElement = new EmployeeCardDataElement(id, is_enabled, is_selectable, is_visible);

			// Empty slots carry a blank EmployeeDisplay; a payload with no id is what the panel
			// and the handler treat as an open slot.
			dataElement.SetPayload<EmployeeDisplay>(new EmployeeDisplay());

			return dataElement;
		}

		private void create_display(EmployeeListDisplay employee_list_display)
		{
			// Tiles must be built first, because update_selected_panel reads the selection from
			// the freshly initialized tile controller.
			create_employee_tiles(employee_list_display);
			update_selected_panel();
			update_headers(employee_list_display.maxEmployees);
		}

		private void update_headers(int max_employees)
		{
			for(int i = 0; i < m_locked_position_labels.Length; i ++)
			{
				// Label i stays hidden while 4 + 2i slots fit under the maximum. Example:
				// maxEmployees = 6 gives 4 > 6 false and 6 > 6 false, then 8 > 6 true, so labels
				// from index 2 on are shown.
				m_locked_position_labels[i].SetActive(2 + ((i + 1) * 2) > max_employees);
			}

			m_positions_available_text.text = string.Format("{0} POSITIONS AVAILABLE", max_employees);
		}

		private void create_employee_tiles(EmployeeListDisplay employee_display_list)
		{
			List<EmployeeCardDataElement> cards = new List<EmployeeCardDataElement>();

			//MAKE cards from employees in list
			foreach (EmployeeDisplay emp_display in employee_display_list.employeeList)
			{
				cards.Add(make_employee_data(emp_display));
			}

			//Fill out window frame with empty cards to an amount
			int num_empty_cards = employee_display_list.maxEmployees - employee_display_list.employeeList.Count;
			for (int i = 0; i < num_empty_cards; i++)
			{
				// Ids continue after the employees, and only the first open slot is selectable.
				// With 3 employees and a max of 6, slots 3, 4 and 5 are added and only slot 3 can
				// be selected.
				cards.Add(make_empty_employee_data(i + employee_display_list.employeeList.Count, true, i == 0, true));
			}

			//Make the rest of the window empty and disabled
			int num_invis_cards = 12 - employee_display_list.maxEmployees;
			for(int i = 0; i < num_invis_cards; i ++)
			{
				cards.Add(make_empty_employee_data(i + employee_display_list.maxEmployees, false, false, true));
			}

			// The default selection is the first card; with no cards it is an empty string.
			var starting_id = cards.Count > 0 ? cards[0].GetId() : string.Empty;

			if (m_employee_controller_intialized)
			{
				// On rebuilds, the previous selection is kept if a card with the same id still
				// exists; otherwise selection falls back to the first card.
				string current_employee = m_tile_controller.GetCurrentSelectedID();

				for (int i = 0; i < cards.Count; i++)
				{
					if (cards[i].GetId() == current_employee)
					{
						starting_id = current_employee;
						break;
					}
				}
			}
			else
			{
				m_employee_controller_intialized = true;
			}

			// The controller is reinitialized from scratch on every CreateDisplay, so any tile
			// state not carried in the cards or in starting_id is lost.
			m_tile_controller.Initialize(cards, starting_id, m_anim_system);
		}
		#endregion

		#region Input Actions

		private EmployeeDisplay get_selected_payload()
		{
			return m_tile_controller.GetSelectedPayload<EmployeeDisplay>();
		}

		private void select_left()
		{
			m_tile_controller.SelectLeft();
			update_selected_panel();
		}

		private void select_right()
		{
			m_tile_controller.SelectRight();
			update_selected_panel();
		}

		private void update_selected_panel()
		{
			if (!m_skills_intialized)
			{
				m_engine_skill_card.SetDepartment(TeamDepartmentType.TDT_ENGINE);
				m_aerodynamics_skill_card.SetDepartment(TeamDepartmentType.TDT_AERODYNAMICS);
				m_suspension_skill_card.SetDepartment(TeamDepartmentType.TDT_SUSPENSION);
				m_skills_intialized = true;
			}

			EmployeeDisplay emp = m_tile_controller.GetSelectedPayload<EmployeeDisplay>();

			// A null id marks an open slot; the text, photo and panels below switch between train
			// and hire modes on this flag.
			bool isEmployee = emp.id != null;

			m_stats_display.SetActive(isEmployee);
			m_specialty_display.SetActive(isEmployee);

			
			m_selected_action_text.text = isEmployee ? "Train Employee" : "Hire Employee";
			m_selected_employee_photo.sprite = isEmployee ? emp.photo : m_no_employee_selected;
			m_selected_employee_name.text = isEmployee ? emp.name : "Hire New Employee";


			// For an open slot, the skill cards keep whatever values they last showed; they are
			// only hidden, through m_stats_display.
			if (isEmployee)
			{
				m_engine_skill_card.SetDepartment(TeamDepartmentType.TDT_ENGINE);
				m_engine_skill_card.SetSkillAndMax(emp.engineSkill, emp.engineSkillCap);
				m_engine_skill_card.Select();

				m_aerodynamics_skill_card.SetDepartment(TeamDepartmentType.TDT_AERODYNAMICS);
				m_aerodynamics_skill_card.SetSkillAndMax(emp.aerodynamicsSkill, emp.aerodynamicsSkillCap);
				m_aerodynamics_skill_card.Select();

				m_suspension_skill_card.SetDepartment(TeamDepartmentType.TDT_SUSPENSION);
				m_suspension_skill_card.SetSkillAndMax(emp.suspensionSkill, emp.suspensionSkillCap);
				m_suspension_skill_card.Select();

				// The specialty is the largest cap, and ties go to engine, then aero, then
				// suspension, by the order of the checks. Example: caps of engine 5, aero 8 and
				// suspension 8 give Aero Specialist.
				int specialty = DORNEMEXMath.iMax(emp.engineSkillCap, DORNEMEXMath.iMax(emp.aerodynamicsSkillCap, emp.suspensionSkillCap));

				if (emp.engineSkillCap == specialty)
				{
					m_specialty_dot.color = MachStyleSupplier.chassisEngineColor;
					// The specialty block's own text takes the department colour as well as the
					// dot.
					m_specialty_display.GetComponent<TextMeshProUGUI>().color = MachStyleSupplier.chassisEngineColor;
					m_specialty_text.text = ENGINE_SPECIALIST_TEXT;
				}
				else if (emp.aerodynamicsSkillCap == specialty)
				{
					m_specialty_dot.color = MachStyleSupplier.chassisAeroColor;
					m_specialty_display.GetComponent<TextMeshProUGUI>().color = MachStyleSupplier.chassisAeroColor;
					m_specialty_text.text = AERO_SPECIALIST_TEXT;
				}
				else if (emp.suspensionSkillCap == specialty)
				{
					m_specialty_dot.color = MachStyleSupplier.chassisSuspensionColor;
					m_specialty_display.GetComponent<TextMeshProUGUI>().color = MachStyleSupplier.chassisSuspensionColor;
					m_specialty_text.text = SUSP_SPECIALIST_TEXT;
				}
				else
				{
					// this shouldn't happen
				}

			}
		}
		#endregion

		#region Update Displays
		private void update_departments(TeamDepartmentInfo dept_info)
		{
			// Pit speed and pit accuracy cards are hidden in DIRT leagues; the three chassis
			// departments are always shown.
			bool pit_dept_visible = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType != LeagueType.DIRT;
			
			// All five cards share departmentMax as their scale.
			m_engine_dept.UpdateDisplay(TeamDepartmentDisplayType.TDT_ENGINE, dept_info.engine, dept_info.departmentMax, true);
			m_aerodynamics_dept.UpdateDisplay(TeamDepartmentDisplayType.TDT_AERODYNAMICS, dept_info.aerodynamics, dept_info.departmentMax, true);
			m_suspension_dept.UpdateDisplay(TeamDepartmentDisplayType.TDT_SUSPENSION, dept_info.suspension, dept_info.departmentMax, true);
			m_pit_speed.UpdateDisplay(TeamDepartmentDisplayType.TDT_PIT_SPEED, dept_info.pitSpeed, dept_info.departmentMax, pit_dept_visible);
			m_pit_accuracy.UpdateDisplay(TeamDepartmentDisplayType.TDT_PIT_ACCURACY, dept_info.pitAccuracy, dept_info.departmentMax, pit_dept_visible);
		}

		private void update_sort_labels(SortDisplay sort_display)
		{
			// The handler sends the current sort as a lowercased enum name, such as "aero", and
			// the next sort as a full word, such as "Suspension".
			m_current_sort_label.text = string.Format(" - sorted by {0}", sort_display.currentSort);
			m_sort_action_label.text = string.Format("Sort by {0}", sort_display.nextSort);
		}

		#endregion

	}
}
