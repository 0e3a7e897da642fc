/*
 * Lets the player pick an employee to assign to one department (engine, aerodynamics or
 * suspension) of one bay. On init, the handler reads the current league's department from career
 * progress. It sends a title with base-stat info and the assignable employees with the number of
 * open slots, and the screen builds one card per employee plus empty cards. Whenever the selection
 * moves, the handler looks up the selected employee, adds their skill for that department to the
 * base stat, caps the sum at the department's chassisQualityMax, and sends the result back. The
 * screen plays the max indicator's appear or disappear animation only when the capped state
 * changes. Accept returns the matching AssignableEmployee.
 */
using DORNEMEX.Types;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.GameState;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Popups.Career_EmployeeAssignmentSelection_Popup
{
	public class Career_EmployeeAssignmentSelection_Popup : AMachScreen
	{
		[SerializeField] TextMeshProUGUI m_title;
		[SerializeField] AssignableEmployeeHorizontalListController m_list_controller;
		[SerializeField] Transform m_button_attach_point;
		[SerializeField] EmployeeCard_Assignable m_visual_prefab;
		[SerializeField] TextMeshProUGUI m_department_max;
		[SerializeField] TextMeshProUGUI m_base_stat;
		[SerializeField] TextMeshProUGUI m_work_stat;
		[SerializeField] TextMeshProUGUI m_final_stat;
		[SerializeField] GameObject m_max_display;
		[SerializeField] Animator m_max_display_anim;
		[SerializeField] Animator m_anim;
		/// <summary>
		/// Animation names handed to DORNEMEXAnimator when the max indicator is shown or hidden.
		/// </summary>
		private const string ANIM_MAXDISPLAY_TRANSITION_ON = "Appear";
		private const string ANIM_MAXDISPLAY_TRANSITION_OFF = "Disappear";
		/// <summary>
		/// Remembers which of the two animations played last, so each one plays only when the
		/// at-max state actually changes.
		/// </summary>
		private bool max_display_on = false;

		private void select_left()
		{
			m_list_controller.SelectLeft();
		}
		private void select_right()
		{
			m_list_controller.SelectRight();
		}
		private IEnumerator on_interact()
		{
			yield return m_list_controller.Interact();
		}

		private EmployeeId get_selected_payload()
		{
			return m_list_controller.GetSelectedPayload<EmployeeId>();
		}

		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterImmediateAction<MathTitleDisplayInfo>("InitializeMathDisplay", set_math_display);
			m_msg_handler_registry.RegisterImmediateAction<MathDisplayInfo>("UpdateMathDisplay", update_math_display);
			m_msg_handler_registry.RegisterImmediateAction<EmployeeButtonInfo>("InitializeEmployees", init_buttons);
			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
			m_msg_handler_registry.RegisterRequest<EmployeeId>("GetSelectedEmployee", get_selected_payload);
		}

		/// <summary>
		/// The list controller's own transition runs after the base screen transition completes.
		/// </summary>
		protected override IEnumerator mach_transition_on()
		{
			yield return base.mach_transition_on();
			yield return m_list_controller.TransitionOn();
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return base.mach_transition_off();
		}

		/// <summary>
		/// Builds a rich-text title and picks the department colour. For example, bayNumber 0 with
		/// TDT_ENGINE gives "Employee Assignment - &lt;color=#" plus the engine colour hex and
		/// "&gt;Bay 1 Engine", since bay indices are zero-based and shown plus one. Any other
		/// department type leaves stat_color at new Color(), which is all zero, and adds nothing
		/// after "#".
		/// </summary>
		void set_math_display(MathTitleDisplayInfo display_info)
		{
			string title_string = "Employee Assignment - <color=#";
			Color stat_color = new Color();
			switch (display_info.departmentType)
			{
				case TeamDepartmentType.TDT_ENGINE:
					stat_color = MachStyleSupplier.chassisEngineColor;
					title_string += ColorUtility.ToHtmlStringRGB(stat_color) + ">Bay " + (display_info.bayNumber + 1);
					title_string += " Engine";
					break;
				case TeamDepartmentType.TDT_AERODYNAMICS:
					stat_color = MachStyleSupplier.chassisAeroColor;
					title_string += ColorUtility.ToHtmlStringRGB(stat_color) + ">Bay " + (display_info.bayNumber + 1);
					title_string += " Aerodynamics";
					break;
				case TeamDepartmentType.TDT_SUSPENSION:
					stat_color = MachStyleSupplier.chassisSuspensionColor;
					title_string += ColorUtility.ToHtmlStringRGB(stat_color) + ">Bay " + (display_info.bayNumber + 1);
					title_string += " Suspension";
					break;
			}

			m_work_stat.color = stat_color;
			// The max indicator's Image, the work stat and the max label share the department
			// colour.
			m_max_display.GetComponent<Image>().color = stat_color;

			// stings to set
			m_title.text = title_string;
			m_department_max.text = "max " + display_info.maxLevel.ToString();
			m_department_max.color = stat_color;
			m_base_stat.text = display_info.baseStat.ToString();
		}

		void update_math_display(MathDisplayInfo math_info)
		{
			// The work stat is shown as a bonus with a leading "+", e.g. 15 becomes "+15".
			m_work_stat.text = "+" + math_info.workStat.ToString();
			m_final_stat.text = math_info.finalStat.ToString();

			if (math_info.atMax && !max_display_on)
			{
				var anim = new DORNEMEXAnimator(m_max_display_anim, ANIM_MAXDISPLAY_TRANSITION_ON);
				m_anim_system.PlayDecoration(anim);
				max_display_on = true;
			}
			if (!math_info.atMax && max_display_on)
			{
				var anim = new DORNEMEXAnimator(m_max_display_anim, ANIM_MAXDISPLAY_TRANSITION_OFF);
				m_anim_system.PlayDecoration(anim);
				max_display_on = false;
			}
		}

		/// <summary>
		/// Adds one card per employee, then keeps counting from that index to add empty cards until
		/// i reaches maxPossibleEmployees or the visible size, whichever is smaller. Example: 2
		/// employees, max 4, visible 5 gives 2 employee cards and 2 empty ones. With 7 employees
		/// and visible 5, no empty cards are added. If the result is empty, datas[0] throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		void init_buttons(EmployeeButtonInfo button_info)
		{
			int visible_size = m_list_controller.GetVisibleListSize();
			var datas = new List<EmployeeCardAssignableDataElement>();
			int i = 0;
			for (; i < button_info.employeeList.Count; i++)
			{
				datas.Add(create_employee_card_data(button_info.employeeList[i], button_info.departmentType));
			}

			for (; i < button_info.maxPossibleEmployees && i < visible_size; i++)
			{
				datas.Add(create_empty_employee_card_data());
			}

			// Only as many card visuals as can be shown are instantiated, at most visible_size;
			// the returned instances are not kept here.
			int j = 0;
			for (; j < datas.Count && j < visible_size; j++)
			{
				instantiate_visual_element();
			}

			// When fewer cards exist than the list can show (4 of 5 in the example above), the
			// visible size shrinks to the card count.
			if (j < visible_size)
			{
				m_list_controller.SetVisibleListSize(j);
			}

			m_list_controller.Initialize(datas, datas[0].GetId(), m_anim_system);
		}

		EmployeeCardAssignableDataElement create_employee_card_data(AssignableEmployee emp_info, TeamDepartmentType highlight_department)
		{
			// The department argument is -1 for an employee who is not assigned; otherwise it is
			// the cast TeamDepartmentType they work in.
			var data = new EmployeeCardAssignableDataElement(
				emp_info.employee.name, 
				emp_info.employee.photo, 
				get_employee_department_stat(emp_info.employee, highlight_department),
				(int)highlight_department,
				(int)find_employee_speciality(emp_info.employee),
				emp_info.isAssigned? (int)emp_info.department :-1
				);
			// The employee id payload is what GetSelectedEmployee returns and what the handler
			// matches against m_employee_list.
			data.SetPayload(emp_info.employee.id);

			return data;
		}

		EmployeeCardAssignableDataElement create_empty_employee_card_data()
		{
			EmployeeCardAssignableDataElement b = new EmployeeCardAssignableDataElement(false, false, true);
			return b;
		}

		EmployeeCard_Assignable instantiate_visual_element()
		{
			EmployeeCard_Assignable ret = Instantiate(m_visual_prefab);
			ret.transform.SetParent(m_button_attach_point);

			ret.transform.localPosition = Vector3.zero;
			ret.transform.localScale = Vector3.one;
			return ret;
		}

		/// <summary>
		/// Picks the department with the strictly highest skill cap, and ties fall through to later
		/// checks. Example: aero 5, engine 5, suspension 3 gives ENGINE; aero 6, engine 4,
		/// suspension 6 gives SUSPENSION; all equal gives SUSPENSION.
		/// </summary>
		TeamDepartmentType find_employee_speciality(EmployeeDisplay employee)
		{
			if (employee.aerodynamicsSkillCap > employee.engineSkillCap)
			{
				if (employee.aerodynamicsSkillCap > employee.suspensionSkillCap)
				{
					return TeamDepartmentType.TDT_AERODYNAMICS;
				}

				return TeamDepartmentType.TDT_SUSPENSION;
			}

			if (employee.engineSkillCap > employee.suspensionSkillCap)
			{
				return TeamDepartmentType.TDT_ENGINE;
			}

			return TeamDepartmentType.TDT_SUSPENSION;
		}

		/// <summary>
		/// Any department type other than the three handled returns -1.
		/// </summary>
		int get_employee_department_stat(EmployeeDisplay employee, TeamDepartmentType desired_department)
		{
			switch (desired_department)
			{
				case TeamDepartmentType.TDT_ENGINE:
					return employee.engineSkill;

				case TeamDepartmentType.TDT_AERODYNAMICS:
					return employee.aerodynamicsSkill;

				case TeamDepartmentType.TDT_SUSPENSION:
					return employee.suspensionSkill;

				default:
					return -1;
			}
		}
	}

	public class MathTitleDisplayInfo
	{
		public int bayNumber;
		public TeamDepartmentType departmentType;
		public int departmentLevel;
		public int baseStat;
		public int maxLevel;

		public MathTitleDisplayInfo(int bay_number, TeamDepartmentType department_type, int department_level, int base_stat, int max_level)
		{
			bayNumber = bay_number;
			departmentType = department_type;
			departmentLevel = department_level;
			baseStat = base_stat;
			maxLevel = max_level;
		}
	}

	public class MathDisplayInfo
	{
		public int workStat;
		public int finalStat;
		public bool atMax;

		public MathDisplayInfo(int work_stat, int final_stat, bool at_max)
		{
			workStat = work_stat;
			finalStat = final_stat;
			atMax = at_max;
		}
	}

	public class EmployeeButtonInfo
	{
		public int maxPossibleEmployees;
		public List<AssignableEmployee> employeeList;
		public TeamDepartmentType departmentType;

		public EmployeeButtonInfo(List<AssignableEmployee> employee_list, int max_possible_employees, TeamDepartmentType department_type)
		{
			employeeList = employee_list;
			departmentType = department_type;
			maxPossibleEmployees = max_possible_employees;
		}
	}

	public class Career_EmployeeAssignmentSelection_PopupReturn : HandlerReturn
	{
		public AssignableEmployee selectedEmployee;
		public bool accept;

		public Career_EmployeeAssignmentSelection_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
	}
	public class Career_EmployeeAssignmentSelection_PopupHandler : AMachScreenHandler<Career_EmployeeAssignmentSelection_PopupReturn>
	{
		TeamDepartmentType m_selected_department;
		int m_bay_index;
		int m_base_stat;
		int m_max_stat;
		List<AssignableEmployee> m_employee_list;
		/// <summary>
		/// Copied from is_last_popup and applied as m_should_block_on_transtion_off when the popup
		/// transitions off.
		/// </summary>
		bool m_close_darkener = true;

		public Career_EmployeeAssignmentSelection_PopupHandler(TeamDepartmentType selected_department, int bay_index, int base_stat, HandlerAction action_to_enter, bool is_last_popup = true) : 
			base(typeof(Career_EmployeeAssignmentSelection_Popup).ToString(), action_to_enter)
		{
			m_selected_department = selected_department;
			m_bay_index = bay_index;
			m_base_stat = base_stat;
			m_close_darkener = is_last_popup;
		}

		protected override void mach_init()
		{
			base.mach_init();

			ICareerProgress career_progress = get_career_progress();
			
			// Department and employee data are all read for the current league's type and the
			// given bay.
			LeagueType type = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
			var department = career_progress.GetDepartment(type, m_bay_index, m_selected_department);
			int current_department_level = department.level;
			int max_level = department.chassisQualityMax;

			m_screen.DoImmediateAction("InitializeMathDisplay", new MathTitleDisplayInfo(m_bay_index, m_selected_department, current_department_level, m_base_stat, max_level));
			// m_max_stat is the same chassisQualityMax shown as max_level and caps the final stat
			// in update_display.
			m_max_stat = department.chassisQualityMax;

			// A separate copy of the assignable list, kept so accept and update_display can map a
			// selected id back to its AssignableEmployee.
			m_employee_list = new List<AssignableEmployee>(career_progress.GetAssignableEmployees(type, m_bay_index, m_selected_department));

			// Open slots are the bay's maximum minus every employee with workComplete set.
			// Example: max 4 with one finished employee leaves 3.
			int max_employees = career_progress.GetEmployeeCountMax(type, m_bay_index);
			var all_employees = new List<EmployeeDisplay>(career_progress.GetAllEmployees(type, m_bay_index));
			for (int i = 0; i < all_employees.Count; i++)
			{
				max_employees -= all_employees[i].workComplete ? 1 : 0;
			}

			m_screen.DoImmediateAction("InitializeEmployees", new EmployeeButtonInfo(m_employee_list, max_employees, m_selected_department));
		}

		/// <summary>
		/// The stats for the initially selected card are sent before the screen transitions on.
		/// </summary>
		protected override IEnumerator mach_transition_on()
		{
			update_display();
			yield return base.mach_transition_on();
		}

		/// <summary>
		/// One input is handled per frame, in the order accept, cancel, left, right; each left or
		/// right move recomputes the stat display.
		/// </summary>
		protected override IEnumerator mach_update()
		{
			bool exit = false;

			while (!exit)
			{
				if (m_input_state.ACCEPT_BTN)
				{
					EmployeeId selected_employee_id = m_screen.GetValue<EmployeeId>("GetSelectedEmployee");
					var ret = new Career_EmployeeAssignmentSelection_PopupReturn(MachUI.HandlerAction.HA_ACCEPT);
					// If no entry matches the selected id, selectedEmployee is null while accept
					// is still true.
					ret.selectedEmployee = m_employee_list.Find(x => x.employee.id == selected_employee_id);
					ret.accept = true;
					SetReturnValue(ret);
					exit = true;
				}
				else if (m_input_state.CANCEL_BTN)
				{
					// Cancel leaves selectedEmployee null and accept false.
					var ret = new Career_EmployeeAssignmentSelection_PopupReturn(MachUI.HandlerAction.HA_BACK);
					SetReturnValue(ret);
					exit = true;
				}
				else if (m_input_state.LEFT)
				{
					m_screen.DoImmediateAction("SelectLeft");
					update_display();
				}
				else if (m_input_state.RIGHT)
				{
					m_screen.DoImmediateAction("SelectRight");
					update_display();
				}
				yield return null;
			}
		}

		protected override IEnumerator mach_transition_off()
		{
			m_should_block_on_transtion_off = m_close_darkener;
			yield return base.mach_transition_off();
		}

		public override Career_EmployeeAssignmentSelection_PopupReturn GetExitValue()
		{
			return new Career_EmployeeAssignmentSelection_PopupReturn(DORNEMEX.UI.MachUI.HandlerAction.HA_EXIT);
		}

		void update_display()
		{
			EmployeeId employee_name = m_screen.GetValue<EmployeeId>("GetSelectedEmployee");
			// The selected id is looked up in m_employee_list; a missing match, such as an empty
			// card, leaves the department stat at 0.
			var employee = m_employee_list.Find(x => x.employee.id == employee_name);
			int department_stat = 0;
			if (employee != null)
			switch (m_selected_department)
			{
				case TeamDepartmentType.TDT_ENGINE:
					department_stat = employee.employee.engineSkill;
					break;
				case TeamDepartmentType.TDT_AERODYNAMICS:
					department_stat = employee.employee.aerodynamicsSkill;
					break;
				case TeamDepartmentType.TDT_SUSPENSION:
					department_stat = employee.employee.suspensionSkill;
					break;
			}

			// Example: base 30, engine skill 15, max 40 gives 45, capped to 40 with atMax true and
			// "+15" shown; base 10, skill 5 gives 15 with atMax false.
			int final_stat = m_base_stat + department_stat;
			final_stat = final_stat >= m_max_stat ? m_max_stat : final_stat;
			m_screen.DoImmediateAction("UpdateMathDisplay", new MathDisplayInfo(department_stat, final_stat, final_stat >= m_max_stat));
		}

		private GameState.ICareerProgress get_career_progress()
		{
			GameState.ICareerProgress ret = GameState.GSProxy.gameState.GetCareerProgress();
			return ret;
		}
	}
}
