/*
 * Drives the team-management screen and its hire, training and department popups. Ownership is
 * decided from the current league on init and again whenever a child screen returns. Only an owner
 * gets a real employee list, hiring, training and department management. Employees are loaded from
 * career progress, sorted by the current SortState and sent to the screen with the slot maximum.
 * The update loop polls input each frame: ALT1 cycles the sort, and cancel restores the league
 * that was current on init. m_money_needs_updating records popup use for changes_were_made.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.Types;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.TutorialScreens;

using UnityEngine;

namespace DORNEMEX.UI.Screens.Career_TeamManagementOwner
{
	public class Career_TeamManagementOwnerReturn : HandlerReturn
	{
		public Career_TeamManagementOwnerReturn(HandlerAction action_to_exit) : base(action_to_exit)
		{ }
	}

	/// <summary>
	/// Captions for the sort labels: the sort now in use and the one the sort button switches to.
	/// </summary>
	public struct SortDisplay
	{
		public string currentSort;
		public string nextSort;

		public SortDisplay(string current_sort, string next_sort)
		{
			currentSort = current_sort;
			nextSort = next_sort;
		}
	}

	// Currently covers both owner and team manager
	public class Career_TeamManagementOwnerHandler : AMachScreenHandler<Career_TeamManagementOwnerReturn>
	{
		/// <summary>
		/// Declaration order is the sort cycle, because get_next_sort_state adds one and wraps
		/// after SUSPENSION.
		/// </summary>
		private enum SortState
		{
			NAME,
			ENGINE,
			AERO,
			SUSPENSION,
		}

		private SortState m_current_state;

		private bool m_should_exit = false;

		/// <summary>
		/// League current at init; cancel switches back to it if a child screen left another league
		/// active.
		/// </summary>
		private LeagueType m_init_series;
		private bool m_have_multiple_series;
		private List<EmployeeDisplay> m_full_employee_list;

		private LeagueType m_desired_series;
		/// <summary>
		/// The player's bay in m_desired_series; it stays 0 until an ownership check passes and
		/// init_employee_list reads it.
		/// </summary>
		private int m_desired_bay_idx;
		private bool m_space_for_more_employees;
		private bool m_player_is_owner;

		/// <summary>
		/// Slot count used for non-owners, and the employee count that triggers the max-employees
		/// award.
		/// </summary>
		private const int MAX_EMPLOYEES = 12;

		/// <summary>
		/// Set after any hire, training or accepted department popup, and cleared by
		/// cancel_changes.
		/// </summary>
		private bool m_money_needs_updating = false;
		/// <summary>
		/// Set by NotifyShouldShowEmployeeHirePopUp and consumed by the next pass of the update
		/// loop.
		/// </summary>
		private bool m_should_show_employee_hire_pop_up = false;

		public Career_TeamManagementOwnerHandler(HandlerAction action_to_enter) : base(typeof(Career_TeamManagementOwner).ToString(), action_to_enter)
		{

		}

		protected override void mach_init()
		{
			m_desired_bay_idx = 0;
			m_current_state = SortState.NAME;

			m_init_series = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
			m_desired_series = m_init_series;

			// Ownership is decided in three steps, each running only if the previous one left it
			// true. First, not in the default intro season. Second, the series validates to
			// itself. Third, the player is in that league and its joined team is player-owned. The
			// && means GetJoinedTeamByLeague is only called once league membership is confirmed.
			m_player_is_owner = CareerProgressUtil.IsInDefaultIntroSeason(m_desired_series);
			m_player_is_owner = m_player_is_owner ? false : CareerProgressUtil.ValidateSeries(m_desired_series) == m_desired_series;
			m_player_is_owner = m_player_is_owner ? get_career_progress().GetCareerPlayerState().PlayerIsInLeague(m_desired_series) && get_career_progress().GetCareerPlayerState().GetJoinedTeamByLeague(m_desired_series).isPlayerOwned : false;
			
			// The list is built before the departments are refreshed; non-owners still get a
			// display, with no employees and 12 open slots.
			refresh_list_and_display(m_current_state);
			adjust_switch_button_prompt(m_current_state);

			if (m_player_is_owner)
			{
				update_departments();
			}
		}

		protected override IEnumerator mach_update()
		{
			GameState.ICareerProgress cp = get_career_progress();
			// The tutorial runs once, before input handling starts, and is only marked shown after
			// its screen closes.
			if (cp.ShouldShowTutorial(TutorialType.EMPLOYEE_MANAGEMENT))
			{
				BaseTutorialScreenHandler employeeManagementTutorial = new BaseTutorialScreenHandler("EmployeeManagement", HandlerAction.HA_PRESENT);
				yield return MachUIWindowManager.DoScreen(employeeManagementTutorial);
				cp.NotifyTutorialShown(TutorialType.EMPLOYEE_MANAGEMENT);
			}

			while (!m_should_exit)
			{
				// The hire path is taken when an owner presses accept on an open slot, or when a
				// hire popup is pending. The pending flag is cleared even when there is no space,
				// so that request is dropped.
				if (m_player_is_owner && ((m_input_state.ACCEPT_BTN && m_screen.GetValue<EmployeeDisplay>("GetSelectedPayload").id == null) || m_should_show_employee_hire_pop_up))
				{
					m_should_show_employee_hire_pop_up = false;
					if (m_space_for_more_employees)
					{
						Career_EmployeeHire.Career_EmployeeHireHandler hireHandler = new Career_EmployeeHire.Career_EmployeeHireHandler(true, m_desired_bay_idx);

						yield return MachUIWindowManager.DoScreen(hireHandler);
						// After hiring, the list is reloaded from career progress, so the new
						// employee appears in the current sort order.
						m_money_needs_updating = true;
						refresh_list_and_display(m_current_state);
					}
				}
				else if (m_input_state.CANCEL_BTN)
				{
					SetReturnValue(new Career_TeamManagementOwnerReturn(HandlerAction.HA_BACK));

					// A child screen can change the current league, as child_screen_activated
					// shows, so the initial league is restored before exiting.
					if(!InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches(m_init_series))
					{
						yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(m_init_series);
					}

					m_should_exit = true;
				}
				else if (m_input_state.LEFT)
				{
					m_screen.DoImmediateAction("SelectLeft");
				}
				else if (m_input_state.RIGHT)
				{
					m_screen.DoImmediateAction("SelectRight");
				}
				else if (m_input_state.ALT1_BTN)
				{
					// This re-sorts the list already loaded, without reloading it from career
					// progress.
					m_current_state = get_next_sort_state();
					resort_full_list(m_current_state);
					refresh_display(m_current_state);
					adjust_switch_button_prompt(m_current_state);
				}
				else if (m_player_is_owner && m_input_state.ALT2_BTN)
				{
					Career_DepartmentManagement.Career_DepartmentManagementHandler department_management = new Career_DepartmentManagement.Career_DepartmentManagementHandler(true, HandlerAction.HA_PRESENT_ALT);
					yield return MachUIWindowManager.DoScreen(department_management);

					// Departments and money are refreshed only when the department popup reports
					// accept.
					if(department_management.GetReturnValue().accept)
					{
						update_departments();
						m_money_needs_updating = true;
					}
				}
				else if (m_player_is_owner && m_full_employee_list.Count > 0 && !employee_is_maxed() && m_input_state.ACCEPT_BTN)
				{
					Popups.Career_EmployeeTraining_Popup.Career_EmployeeTraining_PopupHandler trainHandler = new Popups.Career_EmployeeTraining_Popup.Career_EmployeeTraining_PopupHandler(true, m_screen.GetValue<EmployeeDisplay>("GetSelectedPayload"), m_desired_bay_idx, HandlerAction.HA_PRESENT);
					yield return MachUIWindowManager.DoScreen(trainHandler);
					m_money_needs_updating = true;
					refresh_list_and_display(m_current_state);
				}

				yield return null;
			}
		}

		#region Exit Action
		public override Career_TeamManagementOwnerReturn GetExitValue()
		{
			return new Career_TeamManagementOwnerReturn(HandlerAction.HA_EXIT);
		}
		#endregion

		#region Accept/Cancel methods
		protected override bool changes_were_made()
		{
			// True once any popup that can spend money has been used since the last
			// cancel_changes.
			return m_money_needs_updating;
		}
		protected override IEnumerator cancel_changes(bool save)
		{
			m_money_needs_updating = false;
			yield break;
		}
		#endregion

		protected override void child_screen_activated()
		{
			// Ownership is recomputed for whatever league is current now, with the same three
			// steps as mach_init. The list and departments are refreshed only for an owner.
			m_desired_series = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;

			m_player_is_owner = CareerProgressUtil.IsInDefaultIntroSeason(m_desired_series);
			m_player_is_owner = m_player_is_owner ? false : CareerProgressUtil.ValidateSeries(m_desired_series) == m_desired_series;
			m_player_is_owner = m_player_is_owner ? get_career_progress().GetCareerPlayerState().PlayerIsInLeague(m_desired_series) && get_career_progress().GetCareerPlayerState().GetJoinedTeamByLeague(m_desired_series).isPlayerOwned : false;

			if (m_player_is_owner)
			{
				refresh_list_and_display(m_current_state);
				update_departments();
			}
		}

		#region TAB
		protected override String get_tab_name()
		{
			return "My Team";
		}
		#endregion

		private void init_employee_list()
		{
			GameState.ICareerProgress cp = get_career_progress();

			if (m_player_is_owner)
			{
				// Non-owners keep the previous bay index.
				m_desired_bay_idx = cp.GetPlayerBayIndex(m_desired_series);
			}

			m_full_employee_list = m_player_is_owner ? new List<EmployeeDisplay>(cp.GetAllEmployees(m_desired_series, m_desired_bay_idx)) : new List<EmployeeDisplay>();
			// Non-owners get an empty list and are always counted as having space; owners have
			// space while below the bay's employee maximum.
			m_space_for_more_employees = m_player_is_owner ? m_full_employee_list.Count < cp.GetEmployeeCountMax(m_desired_series, m_desired_bay_idx) : true;
			
			// The award fires on each reload once 12 or more employees are hired.
			if(m_player_is_owner && m_full_employee_list.Count >= MAX_EMPLOYEES)
			{
				AwardManager.NotifyAwardCompleted(AwardType.CAREER_MAX_EMPLOYEES);
			}
		}

		private void adjust_switch_button_prompt(SortState current_sort)
		{
			string nextState = string.Empty;
			switch (current_sort)
			{
				case SortState.NAME:
					nextState += "Engine";
					break;
				case SortState.ENGINE:
					nextState += "Aerodynamics";
					break;
				case SortState.AERO:
					nextState += "Suspension";
					break;
				case SortState.SUSPENSION:
					nextState += "Name";
					break;
				default:
					break;
			}

			// The current sort label is built from the enum name, so the declared names of
			// SortState show up in the UI.
			m_screen.DoImmediateAction("UpdateSortLabels", new SortDisplay(current_sort.ToString().ToLower(), nextState));
		}

		private void refresh_list_and_display(SortState desired_sort)
		{
			init_employee_list();
			resort_full_list(desired_sort);
			refresh_display(desired_sort);
		}

		private void resort_full_list(SortState desired_state)
		{
			switch (desired_state)
			{
				case SortState.NAME:
					m_full_employee_list.Sort(sort_by_name);
					break;
				case SortState.ENGINE:
					m_full_employee_list.Sort(sort_by_engine_score_then_alpha);
					break;
				case SortState.AERO:
					m_full_employee_list.Sort(sort_by_aero_score_then_alpha);
					break;
				case SortState.SUSPENSION:
					m_full_employee_list.Sort(sort_by_suspension_score_then_alpha);
					break;
				default:
					break;
			}
		}

		private bool employee_is_maxed()
		{
			EmployeeDisplay selected = m_screen.GetValue<EmployeeDisplay>("GetSelectedPayload");

			// No selection means nothing is maxed, so training stays reachable.
			if (selected == null)
			{
				return false;
			}

			// An employee is maxed only if it has an id and all three skills have reached their
			// caps. Reaching this point also reports the maxed-employee award.
			bool isMaxed = selected.id != null && selected.aerodynamicsSkill >= selected.aerodynamicsSkillCap && selected.engineSkill >= selected.engineSkillCap && selected.suspensionSkill >= selected.suspensionSkillCap;

			if (isMaxed)
			{
				AwardManager.NotifyAwardCompleted(AwardType.CAREER_MAXED_EMPLOYEE);
			}

			return isMaxed;
		}

		private void refresh_display(SortState current_sort)
		{
			var cp = get_career_progress();

			EmployeeListDisplay display = new EmployeeListDisplay();

			display.employeeList = m_full_employee_list;

			// For an owner, the slot maximum comes from career progress for the player's bay;
			// otherwise it is the fixed 12.
			display.maxEmployees = m_player_is_owner ? cp.GetEmployeeCountMax(m_desired_series, cp.GetPlayerBayIndex(m_desired_series)) : MAX_EMPLOYEES;

			m_screen.DoImmediateAction("CreateDisplay", display);
		}

		#region Get Career Vars
		private GameState.ICareerProgress get_career_progress()
		{
			GameState.ICareerProgress cp = GameState.GSProxy.gameState.GetCareerProgress();
			return cp;
		}
		#endregion

		#region Sorting
		private int sort_by_aero_score_then_alpha(EmployeeDisplay a, EmployeeDisplay b)
		{
			if (a.aerodynamicsSkill != b.aerodynamicsSkill)
			{
				// Higher skill sorts first, and ties fall back to the name. Example: aero 7
				// against aero 9 returns 2, so the 9 is placed first.
				return b.aerodynamicsSkill - a.aerodynamicsSkill;
			}
			return sort_by_name(a, b);
		}
		private int sort_by_engine_score_then_alpha(EmployeeDisplay a, EmployeeDisplay b)
		{
			if (a.engineSkill != b.engineSkill)
			{
				return b.engineSkill - a.engineSkill;
			}
			return sort_by_name(a, b);
		}
		private int sort_by_suspension_score_then_alpha(EmployeeDisplay a, EmployeeDisplay b)
		{
			if (a.suspensionSkill != b.suspensionSkill)
			{
				return b.suspensionSkill - a.suspensionSkill;
			}
			return sort_by_name(a, b);
		}
		private int sort_by_name(EmployeeDisplay a, EmployeeDisplay b)
		{
			// Names sort in ascending order; the three skill sorts use this for ties.
			return a.name.CompareTo(b.name);
		}
		#endregion

		private void update_departments()
		{
			TeamDepartmentInfo info = new TeamDepartmentInfo();

			var cp = get_career_progress();
			// Department values come from the league that is current now, but the quality table
			// below uses m_desired_series.
			LeagueType series = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;

			var player_bay = cp.GetPlayerBayIndex(series);

			//NOTE: this controller is only active if the player is the owner, so this is safe
			PitCrewDisplay pit_crew = cp.GetPitCrew(series, player_bay);

			int[] quality_max_array = cp.GetDepartmentQualityMaxTable(m_desired_series);

			// The last entry of the table is the scale for every department card, so the table
			// must not be empty.
			info.departmentMax = quality_max_array[quality_max_array.Length - 1];

			info.engine = cp.GetDepartmentQualityMax(series, player_bay, TeamDepartmentType.TDT_ENGINE);
			info.aerodynamics = cp.GetDepartmentQualityMax(series, player_bay, TeamDepartmentType.TDT_AERODYNAMICS);
			info.suspension = cp.GetDepartmentQualityMax(series, player_bay, TeamDepartmentType.TDT_SUSPENSION);

			info.pitSpeed = pit_crew.speedSkill;
			info.pitAccuracy = pit_crew.accuracySkill;

			m_screen.DoImmediateAction("UpdateDepartments", info);
		}

		private SortState get_next_sort_state()
		{
			if(m_current_state == SortState.SUSPENSION)
			{
				return SortState.NAME;
			}
			// This relies on SortState's declaration order; SUSPENSION wraps to NAME above.
			return m_current_state + 1;
		}

		public void NotifyShouldShowEmployeeHirePopUp()
		{
			// The hire screen opens on the next loop pass, and only if the player is an owner with
			// space for more employees.
			m_should_show_employee_hire_pop_up = true;
		}
		
	}

}
