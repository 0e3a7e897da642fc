/*
 * Holds and changes a racing team's facility. Each bay has chassis, departments, employees, a
 * hiring pool, per-employee work plans and a pit crew, all priced and capped by per-league static
 * tables. The constructor only loads the league's tables, and a fresh Data has no bays, so
 * ConfigureFacility or NotifyLoad must run before any bay-indexed call. Hiring appends an employee
 * plus a matching work plan, and AssignEmployee points a plan at one chassis-department slot.
 * DoWork adds each assigned employee's skill to that chassis stat once, until ResetWorkDone
 * reopens the plans. Static helpers also rescale chassis stats against a track's preferred chassis
 * type.
 */
namespace DORNEMEX.Game
{

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DORNEMEX;
	using DORNEMEX.GameState;
	using DORNEMEX.Types;
	using UnityEngine;

	public class TeamFacility
	{
		/// <summary>
		/// GetBayCountMax reports this value, and config_facility builds exactly one bay, which
		/// PLAYER_BAY (index 0) addresses.
		/// </summary>
		private const int BAY_MAX = 1;
		private const int PLAYER_BAY = 0;

		/// <summary>
		/// calc_hire_cost multiplies the summed training cost by this factor before rounding, so a
		/// hire costs 80% of training the same skills from zero.
		/// </summary>
		private const float EMPLOYEE_HIRE_REDUCTION = 0.8f;

		/// <summary>
		/// Everything per-team and mutable lives here, because GetSaveData hands out this object
		/// and NotifyLoad swaps in a loaded one. The static tables are not part of it. configured
		/// becomes true only at the end of config_facility.
		/// </summary>
		[Serializable]
		public class Data // for save/load
		{
			public bool configured;
			public int facilityLevel;
			public int bayCap;
			public int chassisCountMax;
			public TeamBay[] teamBays;
		}

		/// <summary>
		/// Static and shared by every instance. Keyed by the track's preferred chassis type, each
		/// node takes three groups of chassis types; the first group always starts with the key
		/// itself. Only seven types are keys, so whatever get_preferred_chassis_type returns must
		/// be one of them or the dictionary lookup throws KeyNotFoundException.
		/// </summary>
		private static Dictionary<TeamChassisType, ChassisMatchNode> m_chassis_match_data = new Dictionary<TeamChassisType, ChassisMatchNode>()
		{
			{
				TeamChassisType.TCT_DIRT_BANKED,
				new ChassisMatchNode(
					new TeamChassisType[] {
						TeamChassisType.TCT_DIRT_BANKED,
						TeamChassisType.TCT_DIRT_BANKED_2,
						TeamChassisType.TCT_DIRT_BANKED_3
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_DIRT_FLAT,
						TeamChassisType.TCT_DIRT_FLAT_2
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_DIRT_ROAD
					}
				)
			},
			{
				TeamChassisType.TCT_DIRT_FLAT,
				new ChassisMatchNode(
					new TeamChassisType[] {
						TeamChassisType.TCT_DIRT_FLAT,
						TeamChassisType.TCT_DIRT_FLAT_2
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_DIRT_BANKED,
						TeamChassisType.TCT_DIRT_BANKED_2,
						TeamChassisType.TCT_DIRT_BANKED_3
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_DIRT_ROAD
					}
				)
			},
			{
				TeamChassisType.TCT_DIRT_ROAD,
				new ChassisMatchNode(
					new TeamChassisType[] {
						TeamChassisType.TCT_DIRT_ROAD
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_DIRT_FLAT,
						TeamChassisType.TCT_DIRT_FLAT_2
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_DIRT_BANKED,
						TeamChassisType.TCT_DIRT_BANKED_2,
						TeamChassisType.TCT_DIRT_BANKED_3
					}
				)
			},
			{
				TeamChassisType.TCT_SHORT_TRACK,
				new ChassisMatchNode(
					new TeamChassisType[] {
						TeamChassisType.TCT_SHORT_TRACK,
						TeamChassisType.TCT_SHORT_TRACK_2
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_SPEEDWAY,
						TeamChassisType.TCT_SPEEDWAY_2,
						TeamChassisType.TCT_ROAD_COURSE
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_SUPER_SPEEDWAY
					}
				)
			},
			{
				TeamChassisType.TCT_SPEEDWAY,
				new ChassisMatchNode(
					new TeamChassisType[] {
						TeamChassisType.TCT_SPEEDWAY,
						TeamChassisType.TCT_SPEEDWAY_2
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_SUPER_SPEEDWAY,
						TeamChassisType.TCT_SHORT_TRACK,
						TeamChassisType.TCT_SHORT_TRACK_2
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_ROAD_COURSE
					}
				)
			},
			{
				TeamChassisType.TCT_SUPER_SPEEDWAY,
				new ChassisMatchNode(
					new TeamChassisType[] {
						TeamChassisType.TCT_SUPER_SPEEDWAY
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_SPEEDWAY,
						TeamChassisType.TCT_SPEEDWAY_2
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_SHORT_TRACK,
						TeamChassisType.TCT_SHORT_TRACK_2,
						TeamChassisType.TCT_ROAD_COURSE
					}
				)
			},
			{
				TeamChassisType.TCT_ROAD_COURSE,
				new ChassisMatchNode(
					new TeamChassisType[] {
						TeamChassisType.TCT_ROAD_COURSE
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_SPEEDWAY,
						TeamChassisType.TCT_SPEEDWAY_2
					},
					new TeamChassisType[] {
						TeamChassisType.TCT_SUPER_SPEEDWAY,
						TeamChassisType.TCT_SHORT_TRACK,
						TeamChassisType.TCT_SHORT_TRACK_2
					}
				)
			}
		};

		/// <summary>
		/// Replaced wholesale by NotifyLoad, so no other object should keep references into an
		/// older instance expecting them to stay current.
		/// </summary>
		TeamFacility.Data m_data;
		/// <summary>
		/// Chosen once from the league passed to the constructor; loading a save does not change
		/// it.
		/// </summary>
		StaticTeamFacilityData m_static_data;

		/// <summary>
		/// After construction teamBays is null, so bay-indexed methods throw until the facility is
		/// configured or loaded.
		/// </summary>
		public TeamFacility(LeagueType league)
		{
			m_data = new TeamFacility.Data();
			init_static_data(league);
		}

		private void init_static_data(LeagueType league)
		{
			m_static_data = TeamDataLibrary.GetStaticDataByLeague(league);
		}

		/// <summary>
		/// Builds a single sample bay from the first nine entries of the league's employee pool, so
		/// that pool needs at least nine entries. Entries 0–3 become staff, each with an unassigned
		/// engine plan on the banked chassis, and entries 4–8 become the hiring pool. Employee
		/// arguments run id, name, engine, aero and suspension skills, then the same three caps.
		/// The bay's last argument, 6, sits where config_facility passes the employee cap.
		/// configured and chassisCountMax are left unchanged.
		/// </summary>
		private void init_fake_data()
		{
			TeamDepartment[] departments = null;
			TeamChassis[] all_chassis = null;

			TeamEmployee[] initial_employees = new TeamEmployee[]
			{
				new TeamEmployee(m_static_data.employeePool[0].id, m_static_data.employeePool[0].name,
					4, 2, 3, 12, 3, 6),
				new TeamEmployee(m_static_data.employeePool[1].id, m_static_data.employeePool[1].name,
					1, 5, 2, 3, 12, 6),
				new TeamEmployee(m_static_data.employeePool[2].id, m_static_data.employeePool[2].name,
					1, 3, 4, 3, 6, 12),
				new TeamEmployee(m_static_data.employeePool[3].id, m_static_data.employeePool[3].name,
					2, 2, 3, 3, 6, 12)
			};

			TeamEmployee[] hiring_pool = new TeamEmployee[]
			{
				new TeamEmployee(m_static_data.employeePool[4].id, m_static_data.employeePool[4].name,
					4, 2, 3, 12, 3, 6),
				new TeamEmployee(m_static_data.employeePool[5].id, m_static_data.employeePool[5].name,
					1, 5, 2, 3, 12, 6),
				new TeamEmployee(m_static_data.employeePool[6].id, m_static_data.employeePool[6].name,
					1, 3, 4, 3, 6, 12),
				new TeamEmployee(m_static_data.employeePool[7].id, m_static_data.employeePool[7].name,
					2, 2, 3, 6, 3, 12),
				new TeamEmployee(m_static_data.employeePool[8].id, m_static_data.employeePool[8].name,
					4, 2, 3, 12, 3, 6)
			};

			// Chassis arguments run engine, aerodynamics, suspension, type, so each sample chassis
			// has one stat at 100.
			all_chassis = new TeamChassis[]
			{
				new TeamChassis(100, 70, 70, TeamChassisType.TCT_DIRT_FLAT),
				new TeamChassis(70, 100, 70, TeamChassisType.TCT_DIRT_BANKED),
				new TeamChassis(70, 70, 100, TeamChassisType.TCT_DIRT_ROAD)
			};

			departments = new TeamDepartment[]
			{
				new TeamDepartment(TeamDepartmentType.TDT_ENGINE, 100, 4),
				new TeamDepartment(TeamDepartmentType.TDT_AERODYNAMICS, 97, 3),
				new TeamDepartment(TeamDepartmentType.TDT_SUSPENSION, 94, 2)
			};

			WorkPlanNode[] work_plans = new WorkPlanNode[]
			{
				new WorkPlanNode(
				m_static_data.employeePool[0].id,
				false,
				false,
				TeamChassisType.TCT_DIRT_BANKED,
				TeamDepartmentType.TDT_ENGINE),

				new WorkPlanNode(
				m_static_data.employeePool[1].id,
				false,
				false,
				TeamChassisType.TCT_DIRT_BANKED,
				TeamDepartmentType.TDT_ENGINE),

				new WorkPlanNode(
				m_static_data.employeePool[2].id,
				false,
				false,
				TeamChassisType.TCT_DIRT_BANKED,
				TeamDepartmentType.TDT_ENGINE),

				new WorkPlanNode(
				m_static_data.employeePool[3].id,
				false,
				false,
				TeamChassisType.TCT_DIRT_BANKED,
				TeamDepartmentType.TDT_ENGINE)
			};

			m_data.teamBays = new TeamBay[]
			{
				new TeamBay(get_player_persona_id(), // notice hard-coded PlayerId
					all_chassis,
					departments,
					initial_employees,
					hiring_pool,
					work_plans,
					6)
			};

			m_data.facilityLevel = 2;
		}

		/// <summary>
		/// Every bay built here gets this constant as its driver id, and GetMembers resolves
		/// personas from it.
		/// </summary>
		private PersonaId get_player_persona_id()
		{
			return PersonaId.CAREER_PERSONA_ID;
		}

		/// <summary>
		/// Highest valid index into facilityUpgrades: a four-entry table gives 3, and an empty one
		/// gives -1.
		/// </summary>
		private static int get_facility_level_max(StaticTeamFacilityData static_data)
		{
			return static_data.facilityUpgrades.Length - 1;
		}

		private int get_department_level_max()
		{
			return m_static_data.departmentUpgrades.Length - 1;
		}

		/// <summary>
		/// Returns the employee's current, not capped, skill for the department. Any other
		/// department type yields 0, which makes DoWork add nothing.
		/// </summary>
		private int get_skill(TeamDepartmentType department_type, TeamEmployee employee)
		{
			switch (department_type)
			{
				case TeamDepartmentType.TDT_AERODYNAMICS:
					return employee.aerodynamicsSkill;
				case TeamDepartmentType.TDT_ENGINE:
					return employee.engineSkill;
				case TeamDepartmentType.TDT_SUSPENSION:
					return employee.suspensionSkill;
			}
			return 0;
		}

		/// <summary>
		/// Array.Find returns the first match, or the element type's default when none matches. The
		/// callers here that use the result straight away assume the bay owns that chassis or
		/// department.
		/// </summary>
		private static TeamChassis find_chassis(TeamChassis[] all_chassis, TeamChassisType chassis_type)
		{
			return Array.Find<TeamChassis>(all_chassis, delegate (TeamChassis c) {
				return c.type == chassis_type;
			});
		}

		private static TeamDepartment find_department(TeamDepartment[] departments, TeamDepartmentType department_type)
		{
			return Array.Find<TeamDepartment>(departments, delegate (TeamDepartment d) {
				return d.type == department_type;
			});
		}

		private static WorkPlanNode find_work_plan(WorkPlanNode[] work_plans, EmployeeId employee_id)
		{
			WorkPlanNode work_plan = Array.Find<WorkPlanNode>(work_plans, delegate (WorkPlanNode wp) {
				return wp.employeeId == employee_id;
			});
			return work_plan;
		}

		private static TeamEmployee find_employee(TeamEmployee[] employees, EmployeeId employee_id)
		{
			return Array.Find<TeamEmployee>(employees, delegate (TeamEmployee e) {
				return e.id == employee_id;
			});
		}

		/// <summary>
		/// The bay must own a chassis of chassis_type and a department of department_type, because
		/// both lookups are used without a null check.
		/// </summary>
		private void apply_work(int bay_idx, TeamChassisType chassis_type, TeamDepartmentType department_type, int adjust_amt)
		{
			TeamBay team_bay = m_data.teamBays[bay_idx];

			TeamChassis chassis = find_chassis(team_bay.allChassis, chassis_type);
			TeamDepartment department = find_department(team_bay.departments, department_type);
			// The stat is set to min(stat + amount, department cap). Example: engine 95, skill 4,
			// cap 97 gives 97. A stat already above the cap, such as 100 with cap 97, also ends at
			// 97.
			switch (department.type)
			{
				case TeamDepartmentType.TDT_AERODYNAMICS:
					// Note: in higher levels, you can no longer increase the chassis stat past the max
					//  you can allow employees to work passed the max, and still stay in the stadium
					//  set them at the max if they attempt to pass the max, with a max level
					chassis.aerodynamics = DORNEMEXMath.iMin(chassis.aerodynamics + adjust_amt, department.chassisQualityMax);
					break;
				case TeamDepartmentType.TDT_ENGINE:
					chassis.engine = DORNEMEXMath.iMin(chassis.engine + adjust_amt, department.chassisQualityMax);
					break;
				case TeamDepartmentType.TDT_SUSPENSION:
					chassis.suspension = DORNEMEXMath.iMin(chassis.suspension + adjust_amt, department.chassisQualityMax);
					break;
			}
			// Any work on a chassis, in any department, clears its repair flag.
			chassis.needsRepairs = false; // /!\ HACK /!\
		}

		/// <summary>
		/// Reads the track's preferred type and, outside the DIRT league, replaces it in one case.
		/// </summary>
		private static TeamChassisType get_preferred_chassis_type(LeagueType league, IEventInfo event_info)
		{
			TeamChassisType chassis_type = event_info.track.preferredChassisType;
			// Every TeamChassisType numbered at or above TCT_DIRT_FLAT falls in the replaced
			// range, so the declaration order of that enum matters here.
			if (league != LeagueType.DIRT && (int)chassis_type >= (int)TeamChassisType.TCT_DIRT_FLAT)
			{
				// This is a nascar track and prefers the combo, bank, or flat chassis
				// so set the track_type as speedway, if it's a nascar chassis
				chassis_type = TeamChassisType.TCT_SHORT_TRACK;
			}
			return chassis_type;
		}

		/// <summary>
		/// Scales only the distance above a 70 baseline. Example: stat 100 with factor 0.5 gives
		/// floor(30 × 0.5 + 70) = 85, and stat 90 with factor 0.75 gives 85. A factor of 1 leaves
		/// the stat unchanged. FloorToInt rounds down.
		/// </summary>
		private static int calc_adjusted_stat(int stat, float match_factor)
		{
			// Calculate the adjusted chassis stats from the original stats and the match factor
			return Mathf.FloorToInt((stat - 70) * match_factor + 70.0f);
		}

		/// <summary>
		/// Returns a new TeamChassis carrying only the three rescaled stats; its type and other
		/// fields keep the parameterless constructor's values, and the input chassis is not
		/// modified. Each stat is floored at 70, so a factor of 0 yields 70, 70, 70.
		/// </summary>
		private static TeamChassis create_track_adjusted_chassis(TeamChassis chassis, IEventInfo event_info, LeagueType league)
		{
			TeamChassisType chassis_type = get_preferred_chassis_type(league, event_info);

			// Get the match factor of the chassis to the track
			float match_factor = m_chassis_match_data[chassis_type].GetMatchFactor(chassis.type);

			// Create temporary chassis stats
			TeamChassis temp_chassis = new TeamChassis();

			// Calculate the adjusted chassis stats from the original stats and the match factor
			int compare_stat = calc_adjusted_stat(chassis.aerodynamics, match_factor);
			temp_chassis.aerodynamics = DORNEMEXMath.iMax(compare_stat, 70);

			compare_stat = calc_adjusted_stat(chassis.engine, match_factor);
			temp_chassis.engine = DORNEMEXMath.iMax(compare_stat, 70);

			compare_stat = calc_adjusted_stat(chassis.suspension, match_factor);
			temp_chassis.suspension = DORNEMEXMath.iMax(compare_stat, 70);
			return temp_chassis;
		}

		/// <summary>
		/// Classifies each non-null employee by which cap equals 12, checking engine first, then
		/// aerodynamics, and counting everything else as the third group. An employee with both
		/// engine and aero caps at 12 counts only as engine. The returned flags follow that order.
		/// </summary>
		private static bool[] get_max_types_allowed(TeamEmployee[] current_employees)
		{
			int engine = 0, aero = 0, other = 0;
			for (int i = 0; i < current_employees.Length; ++i)
			{
				if (current_employees[i] == null)
				{
					continue;
				}

				if (current_employees[i].engineSkillCap == 12)
				{
					++engine;
				}
				else if (current_employees[i].aerodynamicsSkillCap == 12)
				{
					++aero;
				}
				else
				{
					++other;
				}
			}

			// Each flag stays true while its group has fewer than four employees. Example: four
			// engine-capped staff give {false, true, true}.
			return new bool[] { is_max_allowed(engine), is_max_allowed(aero), is_max_allowed(other) };
		}

		/// <summary>
		/// employee_id must be in the hiring pool. Otherwise a null is appended and reading its
		/// caps throws.
		/// </summary>
		private void add_new_employee(TeamBay bay, EmployeeId employee_id)
		{
			// Add the new employee
			TeamEmployee hired_employee = find_employee(bay.hiringPool, employee_id);

			// Arrays are grown by copying into a new array one slot longer, so the hired employee
			// is always last.
			TeamEmployee[] temp_employees = new TeamEmployee[bay.employees.Length + 1];
			for (int i = 0; i < bay.employees.Length; ++i)
			{
				temp_employees[i] = bay.employees[i];
			}
			temp_employees[temp_employees.Length - 1] = hired_employee;
			bay.employees = temp_employees;

			// Remove the new employee from the hiring pool
			maybe_remove_employee_from_hiring_pool(bay, employee_id);

			bool[] max_types_allowed = get_max_types_allowed(temp_employees);
			// Index 0, 1 and 2 match the flag order of get_max_types_allowed. For example, an
			// engine cap of 12 maps to index 0.
			int max_type = (hired_employee.engineSkillCap == 12) ? 0 : (hired_employee.aerodynamicsSkillCap == 12) ? 1 : 2;
			// The flags are counted after the hire, so this branch runs when the hire brings that
			// group to four.
			if (!max_types_allowed[max_type])
			{
				// no good, gotta remove em
				for (int i = bay.hiringPool.Length - 1; i >= 0; --i)
				{
					// Runs backwards because each removal replaces hiringPool with a shorter copy.
					// Entries below the removed index keep their positions, so none is skipped.
					bool remove = false;
					switch (max_type)
					{
						case 0:
							remove = bay.hiringPool[i].engineSkillCap == 12;
							break;
						case 1:
							remove = bay.hiringPool[i].aerodynamicsSkillCap == 12;
							break;
						case 2:
							remove = bay.hiringPool[i].suspensionSkillCap == 12;
							break;
					}

					if (remove)
					{
						maybe_remove_employee_from_hiring_pool(bay, bay.hiringPool[i].id);
					}
				}
			}

			// Regeneration looks at the updated staff, so the new pool respects the current
			// per-group limits.
			if (bay.hiringPool.Length == 0)
			{
				// Refill the pool of employees once it runs empty
				bay.hiringPool = generate_employee_pool(bay.employees);
			}
		}

		/// <summary>
		/// Does nothing when the id is absent. The new array is sized one shorter, so pool ids must
		/// be unique for every slot to be filled.
		/// </summary>
		private void maybe_remove_employee_from_hiring_pool(TeamBay bay, EmployeeId employee_id)
		{
			TeamEmployee hired_employee = find_employee(bay.hiringPool, employee_id);
			if (hired_employee != null)
			{
				TeamEmployee[] temp_hiring_pool = new TeamEmployee[bay.hiringPool.Length - 1];
				for (int i = 0, t = 0; i < bay.hiringPool.Length; ++i)
				{
					if (bay.hiringPool[i].id != employee_id)
					{
						temp_hiring_pool[t] = bay.hiringPool[i];
						++t;
					}
				}
				bay.hiringPool = temp_hiring_pool;
			}
		}

		/// <summary>
		/// HireEmployee calls this right after add_new_employee, giving every employee exactly one
		/// plan for DoWork, AssignEmployee and the display code to find.
		/// </summary>
		private void add_new_work_plan(TeamBay bay, EmployeeId employee_id)
		{
			// default to first chassis type, which we're guaranteed
			// to have since we are required to have 1 to purchase new chassis
			WorkPlanNode work_plan = new WorkPlanNode(
				employee_id,
				false,
				false,
				TeamChassisType.TCT_DIRT_BANKED,
				TeamDepartmentType.TDT_AERODYNAMICS);

			WorkPlanNode[] temp_work_plans = new WorkPlanNode[bay.workPlans.Length + 1];
			for (int i = 0; i < bay.workPlans.Length; ++i)
			{
				temp_work_plans[i] = bay.workPlans[i];
			}
			temp_work_plans[temp_work_plans.Length - 1] = work_plan;
			bay.workPlans = temp_work_plans;
		}

		/// <summary>
		/// Sums training costs for levels skill_start+1 through skill_end, where level s is priced
		/// at table index s. Example: 2 to 4 costs table[3] + table[4]. The result is 0 when
		/// skill_end ≤ skill_start. The table needs skill_end+1 entries.
		/// </summary>
		private static int calc_cost_for_skill(int skill_start, int skill_end, StaticTeamFacilityData static_data)
		{
			int total_cost = 0;
			for (int s = skill_start + 1; s <= skill_end; ++s)
			{
				total_cost += static_data.employeeTrainingTable[s].cost;
			}
			return total_cost;
		}

		/// <summary>
		/// Same level-by-level sum as calc_cost_for_skill, taken over the pit crew training table.
		/// </summary>
		private static int calc_cost_for_pit_crew_skill(int skill_start, int skill_end, StaticTeamFacilityData static_data)
		{
			int total_cost = 0;
			for (int s = skill_start + 1; s <= skill_end; ++s)
			{
				total_cost += static_data.pitCrewTrainingTable[s].cost;
			}
			return total_cost;
		}

		/// <summary>
		/// Prices each current skill as if trained up from zero. Example: skills 4, 2 and 3 cost
		/// table[1..4] + table[1..2] + table[1..3]; if that totals 1000, the hire costs 800. A null
		/// employee throws.
		/// </summary>
		private static int calc_hire_cost(TeamEmployee employee, StaticTeamFacilityData static_data)
		{
			// Get the cost to upgrade the employee's skills
			int hire_cost_engine = calc_cost_for_skill(0, employee.engineSkill, static_data);
			int hire_cost_aero = calc_cost_for_skill(0, employee.aerodynamicsSkill, static_data);
			int hire_cost_susp = calc_cost_for_skill(0, employee.suspensionSkill, static_data);
			int hire_cost = hire_cost_engine + hire_cost_aero + hire_cost_susp;
			
			// reduce by 20%
			return Mathf.RoundToInt(hire_cost * EMPLOYEE_HIRE_REDUCTION);
		}

		/// <summary>
		/// Deals the caps 3, 6 and 12 to engine, aerodynamics and suspension by an in-place
		/// Fisher–Yates shuffle, so each arrangement is equally likely.
		/// </summary>
		private static int[] generate_skill_maxes(bool[] maxes_allowed)
		{
			int[] skillMaxes = { 3, 6, 12 };
			int idxOfMax = 0;
			for (int i = 0; i < skillMaxes.Length; ++i)
			{
				int swapIdx = UnityEngine.Random.Range(i, skillMaxes.Length);
				int temp = skillMaxes[i];
				skillMaxes[i] = skillMaxes[swapIdx];
				skillMaxes[swapIdx] = temp;
				// A slot is final after step i, so the last position where 12 is seen here is
				// where it ends.
				if (skillMaxes[i] == 12)
				{
					idxOfMax = i;
				}
			}

			// Example: allowed {false, true, true} and a shuffle of {12, 3, 6}; swapping with slot
			// 2 gives {6, 3, 12}.
			if (!maxes_allowed[idxOfMax])
			{
				var toSwap = new List<int>();
				for (int i = 0; i < maxes_allowed.Length; ++i)
				{
					if (maxes_allowed[i])
					{
						toSwap.Add(i);
					}
				}

				// When no group is allowed, 12 stays wherever the shuffle left it.
				if (toSwap.Count > 0)
				{
					int swapIdx = toSwap[UnityEngine.Random.Range(0, toSwap.Count)];
					int temp = skillMaxes[idxOfMax];
					skillMaxes[idxOfMax] = skillMaxes[swapIdx];
					skillMaxes[swapIdx] = temp;
				}
			}

			return skillMaxes;
		}

		/// <summary>
		/// Hands out point_total across the skills, largest cap first, keeping every skill within
		/// its cap. The callers' totals of 1, 8 and 16 all fit the cap sum of 21. Example: caps {3,
		/// 6, 12} with 16 points. The 12-cap skill draws from 8–12 (say 10), the 6-cap from 3–6
		/// (say 4), and the 3-cap gets the remaining 2, giving {2, 4, 10}.
		/// </summary>
		private static int[] generate_skill_points(int point_total, int[] skill_maxes)
		{
			// Evenly distribute the points amongst the skills
			int[] skillPoints = new int[skill_maxes.Length];

			// Sum up the skill maxes
			int skillMaxMax = 0;
			for (int i = 0; i < skill_maxes.Length; ++i)
			{
				skillMaxMax += skill_maxes[i];
			}

			// Sort the skills by maxes
			int[] skillIndex = new int[skill_maxes.Length];		// The list of indeces corresponding to larger skill maxes
			for (int i = 0; i < skillIndex.Length; i++)
			{
				skillIndex[i] = i;
			}
			// Exchange sort of indices by descending cap; the caps array itself is not reordered.
			for (int i = 0; i < skillIndex.Length; ++i)
			{
				for (int j = i + 1; j < skillIndex.Length; ++j)
				{
					if (skill_maxes[skillIndex[i]] < skill_maxes[skillIndex[j]])
					{
						int temp = skillIndex[i];
						skillIndex[i] = skillIndex[j];
						skillIndex[j] = temp;
					}
				}
			}

			int currPointPool = point_total;
			for (int i = 0; i < skillPoints.Length; ++i)
			{
				int skillMaxCurr = skillIndex[i];
				// The first term forces enough points here that the rest fit within the remaining
				// caps. The second term gives this skill at least half of what is left. With a
				// total of 1 this is always 1, so the single point goes to the skill with the
				// largest cap.
				int min = DORNEMEXMath.iMax(skill_maxes[skillMaxCurr] + currPointPool - skillMaxMax, Mathf.CeilToInt(currPointPool / 2.0f));
				min = DORNEMEXMath.iMax(min, 0);
				// Random.Range with ints excludes max, so the draw never exceeds the points left
				// or this skill's cap.
				int max = DORNEMEXMath.iMin(currPointPool + 1, skill_maxes[skillMaxCurr] + 1);
				skillPoints[skillMaxCurr] = UnityEngine.Random.Range(min, max);
				currPointPool -= skillPoints[skillMaxCurr];
				skillMaxMax -= skill_maxes[skillMaxCurr];
			}

			return skillPoints;
		}

		/// <summary>
		/// A group may take another member only while it has fewer than four.
		/// </summary>
		private static bool is_max_allowed(int max_count)
		{
			return max_count < 4;
		}

		// Generate a list of random employees
		private static TeamEmployee[] generate_employee_pool(TeamEmployee[] current_employees)
		{
			// Retrieve pool of available employees to hire
			TeamEmployeeInfo[] allEmployees = TeamDataLibrary.GetFilteredEmployeeInfos(current_employees);

			// Randomize the order of thei pool
			int employee_pool_count = DORNEMEXMath.iMin(6, allEmployees.Length);
			// The pool holds at most six candidates, fewer if the library returns fewer infos.
			TeamEmployee[] employee_pool = new TeamEmployee[employee_pool_count];

			// num_slots counts the allowed groups. aero_idx and other_idx shift slot numbers so
			// the first num_slots candidates each get exactly one allowed group. With all groups
			// allowed, slots 0, 1 and 2 get engine, aero and other. With engine blocked, slot 0
			// gets aero and slot 1 gets other.
			bool[] max_types_allowed = get_max_types_allowed(current_employees);
			int num_slots = 0;
			num_slots += max_types_allowed[0] ? 1 : 0;
			num_slots += max_types_allowed[1] ? 1 : 0;
			num_slots += max_types_allowed[2] ? 1 : 0;
			int aero_idx = max_types_allowed[0] ? 0 : 1;
			int other_idx = aero_idx + (max_types_allowed[1] ? 0 : 1);

			// Flips every iteration, so consecutive draws alternate.
			int start_with_men = UnityEngine.Random.Range(0, 2);
			for (int i = 0; i < employee_pool_count; ++i)
			{
				GenderPresentation gender = (start_with_men == 1) ? GenderPresentation.MAN : GenderPresentation.WOMAN;
				int swap_idx = 0;
				do
				{
					// Draws from the not-yet-chosen tail until the entry's presentation differs
					// from gender, so that tail must hold such an entry. The swap then moves it to
					// position i, which keeps picks distinct.
					swap_idx = UnityEngine.Random.Range(i, allEmployees.Length);
				} while (allEmployees[swap_idx].genderPresentation == gender);
				TeamEmployeeInfo temp = allEmployees[swap_idx];
				allEmployees[swap_idx] = allEmployees[i];
				allEmployees[i] = temp;

				// Generate skill points randomly
				int point_total = 16;
				// The per-group slots get 1 point, the next two candidates 8, and the rest 16.
				if (i < num_slots)
				{
					point_total = 1;
				}
				else if (i < num_slots + 2)
				{
					point_total = 8;
				}

				// Generate skill maxes randomly
				bool[] max_allowed = i < num_slots ? new bool[] {
					max_types_allowed[0] && (i == 0),
					max_types_allowed[1] && (i == 1 - aero_idx),
					max_types_allowed[2] && (i == 2 - other_idx)
				} : max_types_allowed;
				int[] skillMaxes = generate_skill_maxes(max_allowed);
				int[] skillPoints = generate_skill_points(point_total, skillMaxes);
				// There are no employees hired, spread the skill maxes evenly across the first hires
				if (current_employees.Length < 1 && i < 6)
				{
					skillMaxes = generate_skill_maxes(new bool[] {
						(i % 3 == 0),
						(i % 3 == 1),
						(i % 3 == 2)
					});
					skillPoints = generate_skill_points(1, skillMaxes);
				}

				// Create random employee
				employee_pool[i] = new TeamEmployee(allEmployees[i].id, allEmployees[i].name,
					skillPoints[0], skillPoints[1], skillPoints[2],
					skillMaxes[0], skillMaxes[1], skillMaxes[2]);
				start_with_men = (start_with_men + 1)%2;
			}
			return employee_pool;
		}

		/// <summary>
		/// An employee without a work plan counts as not done.
		/// </summary>
		private bool has_employee_completed_work(int bay_idx, EmployeeId employee_id)
		{
			WorkPlanNode workPlan = find_work_plan(m_data.teamBays[bay_idx].workPlans, employee_id);
			return workPlan != null ? workPlan.workDone : false;
		}

		/// <summary>
		/// Keeps the pool's order, pairing each display with its discounted hire cost.
		/// </summary>
		private static HireableEmployee[] convert_to_hireable_employees(TeamEmployee[] hiring_pool, StaticTeamFacilityData static_data)
		{
			var ret = new HireableEmployee[hiring_pool.Length];
			for (int i = 0; i < hiring_pool.Length; ++i)
			{
				HireableEmployee hempl = new HireableEmployee();
				hempl.employee = new EmployeeDisplay(hiring_pool[i]);
				hempl.hireCost = calc_hire_cost(hiring_pool[i], static_data);

				ret[i] = hempl;
			}
			return ret;
		}

		/// <summary>
		/// A blank starting point: no chassis, no staff, base stats of 70, and department and pit
		/// crew levels at 0. facilityLevel is not set here.
		/// </summary>
		private static TeamFacilityConfig create_player_owned_config(LeagueType league)
		{
			return new TeamFacilityConfig()
			{
				allChassisTypes = new TeamChassisType[] { },
				engineChassisStart = 70,
				aerodynamicsChassisStart = 70,
				suspensionChassisStart = 70,
				aerodynamicsDepartmentLevel = 0,
				engineDepartmentLevel = 0,
				suspensionDepartmentLevel = 0,
				employees = new TeamEmployee[] { },
				league = league,
				pitCrewAccuracyLevel = 0,
				pitCrewSpeedLevel = 0
			};
		}

		/// <summary>
		/// Every level in the config is used as a table index, so each must be within its table.
		/// The facility level also picks the employee and chassis caps.
		/// </summary>
		private void config_facility(TeamFacilityConfig team_facility_config)
		{
			// Configure facility level and it's benefits
			m_data.facilityLevel = team_facility_config.facilityLevel;
			FacilityUpgradeNode upgrade_node = m_static_data.facilityUpgrades[m_data.facilityLevel];

			// Configure departments from config
			int aero_dept_level = team_facility_config.aerodynamicsDepartmentLevel;
			int engn_dept_level = team_facility_config.engineDepartmentLevel;
			int susp_dept_level = team_facility_config.suspensionDepartmentLevel;
			DepartmentUpgradeNode aero_node = m_static_data.departmentUpgrades[aero_dept_level];
			DepartmentUpgradeNode engn_node = m_static_data.departmentUpgrades[engn_dept_level];
			DepartmentUpgradeNode susp_node = m_static_data.departmentUpgrades[susp_dept_level];
			TeamDepartment[] departments = new TeamDepartment[] {
				new TeamDepartment(TeamDepartmentType.TDT_AERODYNAMICS, aero_node.qualityCap, aero_dept_level),
				new TeamDepartment(TeamDepartmentType.TDT_ENGINE, engn_node.qualityCap, engn_dept_level),
				new TeamDepartment(TeamDepartmentType.TDT_SUSPENSION, susp_node.qualityCap, susp_dept_level)
			};

			// Add in the chassis
			TeamChassis[] all_chassis = new TeamChassis[team_facility_config.allChassisTypes.Length];
			// Every chassis starts from the same three config stats, whatever its type.
			for (int i = 0; i < team_facility_config.allChassisTypes.Length; ++i)
			{
				all_chassis[i] = new TeamChassis(
					team_facility_config.engineChassisStart,
					team_facility_config.aerodynamicsChassisStart,
					team_facility_config.suspensionChassisStart,
					team_facility_config.allChassisTypes[i]);
			}

			// Add the passed in employees
			TeamEmployee[] employees = new TeamEmployee[team_facility_config.employees.Length];
			for (int i = 0; i < team_facility_config.employees.Length; ++i)
			{
				TeamEmployee employee = team_facility_config.employees[i];
				// New TeamEmployee objects are built, so later training changes these copies
				// rather than the config's objects.
				employees[i] = new TeamEmployee(
					employee.id,
					employee.name,
					employee.engineSkill,
					employee.aerodynamicsSkill,
					employee.suspensionSkill,
					employee.engineSkillCap,
					employee.aerodynamicsSkillCap,
					employee.suspensionSkillCap
				);
			}

			// Create empty work plans based off of number of employees
			WorkPlanNode[] work_plans = new WorkPlanNode[employees.Length];
			// Plans default to the first chassis, or to TCT_SPEEDWAY when there is none. All start
			// unassigned and not done.
			TeamChassisType chassis_type = all_chassis.Length > 0 ? all_chassis[0].type : TeamChassisType.TCT_SPEEDWAY;
			for (int i = 0; i < employees.Length; ++i)
			{
				work_plans[i] = new WorkPlanNode(
					employees[i].id,
					false,
					false,
					chassis_type,
					TeamDepartmentType.TDT_ENGINE // default to this, player can change later
				);
			}
			
			// The hiring pool comes from the config's league, not the league given to the
			// constructor.
			TeamEmployee[] hiring_pool = TeamDataLibrary.GetStaticDataByLeague(team_facility_config.league).initialHires;

			m_data.teamBays = new TeamBay[] {new TeamBay(
					get_player_persona_id(),
					all_chassis,
					departments,
					employees,
					hiring_pool,
					work_plans,
					upgrade_node.employeeCap
			) };
			m_data.chassisCountMax = upgrade_node.chassisCount;


			m_data.teamBays[PLAYER_BAY].employeeCap = upgrade_node.employeeCap;
			// Configure pit crew
			var speed_level = m_static_data.pitCrewTrainingTable[team_facility_config.pitCrewSpeedLevel].skillLevel;
			var accuracy_level = m_static_data.pitCrewTrainingTable[team_facility_config.pitCrewAccuracyLevel].skillLevel;
			// Each pit crew skill stores both the table's skillLevel and the level index;
			// CalcCostToTrainPitCrew prices from the index.
			m_data.teamBays[PLAYER_BAY].pitCrew = new TeamPitCrew(speed_level, team_facility_config.pitCrewSpeedLevel, accuracy_level, team_facility_config.pitCrewAccuracyLevel);

			// Set last, so IsConfigured turns true only after the whole bay is built.
			m_data.configured = true;
		}

		#region interface for player teams

		public int GetFacilityLevelMax()
		{
			return get_facility_level_max(m_static_data);
		}

		public int GetFacilityLevel()
		{
			return m_data.facilityLevel;
		}

		// BAYS /////////////////////////////////////////
		public int GetBayCountMax()
		{
			return BAY_MAX;
		}

		/// <summary>
		/// Throws until the facility is configured or loaded.
		/// </summary>
		public int GetBayCount()
		{
			return m_data.teamBays.Length;
		}

		public int GetPlayerBayIdx()
		{
			return PLAYER_BAY;
		}

		/// <summary>
		/// Returns the live array, so changes through it alter the facility.
		/// </summary>
		public TeamBay[] GetBays()
		{
			return m_data.teamBays;
		}

		// EMPLOYEE /////////////////////////////////////////
		public TeamEmployee[] GetAllEmployees(int bay_idx)
		{
			return m_data.teamBays[bay_idx].employees;
		}

		public bool IsConfigured()
		{
			return m_data.configured;
		}

		public int GetChassisCount(int bay_idx)
		{
			return m_data.teamBays[bay_idx].allChassis.Length;
		}

		/// <summary>
		/// Returns null when the bay has no chassis of that type.
		/// </summary>
		public TeamChassis GetChassis(int bay_idx, TeamChassisType chassis_type)
		{
			return find_chassis(m_data.teamBays[bay_idx].allChassis, chassis_type);
		}

		public static TeamChassisType GetPreferredChassisType(LeagueType league, IEventInfo event_info)
		{
			return get_preferred_chassis_type(league, event_info);
		}

		/// <summary>
		/// Delegates to the node's IsGoodMatch for the track's preferred type, after the non-dirt
		/// remapping.
		/// </summary>
		public static bool IsChassisPreferredByTrack(LeagueType league, IEventInfo event_info, TeamChassisType chassis)
		{
			TeamChassisType preferred_chassis_type = get_preferred_chassis_type(league, event_info);
			return m_chassis_match_data[preferred_chassis_type].IsGoodMatch(chassis);
		}

		public static TeamChassis AdjustChassisByTrack(TeamChassis chassis, IEventInfo event_info, LeagueType league)
		{
			return create_track_adjusted_chassis(chassis, event_info, league);
		}

		public TeamChassis CreateTrackAdjustedChassis(int bay_idx, TeamChassisType chassis_type, IEventInfo event_info, LeagueType league)
		{
			// Get the actual chassis
			TeamChassis chassis = find_chassis(m_data.teamBays[bay_idx].allChassis, chassis_type);
			return create_track_adjusted_chassis(chassis, event_info, league);
		}

		public TeamChassis[] GetAllChassis(int bay_idx)
		{
			return m_data.teamBays[bay_idx].allChassis;
		}

		/// <summary>
		/// Lists one new chassis at 70, 70, 70 for each league chassis type the bay lacks; nothing
		/// is added to the bay.
		/// </summary>
		public TeamChassis[] GetAllPurchasableChassis(int bay_idx)
		{
			List<TeamChassis> purchasable_chassis = new List<TeamChassis>();
			for (int i = 0; i < m_static_data.leagueChassisTypes.Length; ++i)
			{
				TeamChassisType chassis_type_to_check = m_static_data.leagueChassisTypes[i];
				TeamChassis player_chassis = find_chassis(m_data.teamBays[bay_idx].allChassis, chassis_type_to_check);
				if (player_chassis == null)
				{
					player_chassis = new TeamChassis(70, 70, 70, chassis_type_to_check);
					purchasable_chassis.Add(player_chassis);
				}
			}
			return purchasable_chassis.ToArray();
		}

		// FACILITY /////////////////////////////////////////
		public int GetFacilityUpgradeCost()
		{
			// Price of the next facility level, or 0 at the top. Example: level 1 with a max of 3
			// returns facilityUpgrades[2].cost.
			return m_data.facilityLevel < get_facility_level_max(m_static_data) ? m_static_data.facilityUpgrades[m_data.facilityLevel + 1].cost : 0;
		}

		public static int GetInitialFacilityUpgradeCost(LeagueType league)
		{
			StaticTeamFacilityData static_data = TeamDataLibrary.GetStaticDataByLeague(league);
			// Price of level 1, or 0 when the table has fewer than two levels.
			return 0 < get_facility_level_max(static_data) ? static_data.facilityUpgrades[1].cost : 0;
		}

		/// <summary>
		/// Does not check the current level, so callers must stop at GetFacilityLevelMax.
		/// </summary>
		public void UpgradeFacility(int bay_idx, TeamChassisType chassis_to_add)
		{
			m_data.facilityLevel += 1;
			// The award fires whenever the new level reaches the table's last index.
			if (m_data.facilityLevel >= get_facility_level_max(m_static_data))
			{
				AwardManager.NotifyAwardCompleted(AwardType.CAREER_MAX_CHASSIS);
			}

			FacilityUpgradeNode upgrade = m_static_data.facilityUpgrades[m_data.facilityLevel];

			// Add in new chassis
			TeamChassis[] all_chassis = m_data.teamBays[bay_idx].allChassis;
			// The array is sized from the new level's chassisCount, which must exceed the old
			// count. Example: two old chassis and a count of 3 put the new chassis at index 2, and
			// any further slots stay null.
			m_data.teamBays[bay_idx].allChassis = new TeamChassis[upgrade.chassisCount];

			// Add the old chassis
			for (int i = 0; i < all_chassis.Length; ++i)
			{
				m_data.teamBays[bay_idx].allChassis[i] = all_chassis[i];
			}
			m_data.teamBays[bay_idx].allChassis[all_chassis.Length] = new TeamChassis(70, 70, 70, chassis_to_add);

			// Add employee cap
			m_data.teamBays[bay_idx].employeeCap = upgrade.employeeCap;
		}

		// DEPARTMENTS /////////////////////////////////////////
		public TeamDepartment GetDepartment(int bay_idx, TeamDepartmentType type)
		{
			TeamDepartment department = find_department(m_data.teamBays[bay_idx].departments, type);
			return department;
		}

		public TeamDepartment[] GetDepartments(int bay_idx)
		{
			return m_data.teamBays[bay_idx].departments;
		}

		/// <summary>
		/// Sums departmentUpgrades[from+1..to]. Example: level 1 to 3 costs entries 2 and 3. The
		/// same or a lower target costs 0.
		/// </summary>
		public int GetCostToUpgradeDepartment(int bay_idx, TeamDepartmentType department_type, int upgrade_to_level)
		{
			TeamDepartment department = find_department(m_data.teamBays[bay_idx].departments, department_type);
			int upgrade_from_level = department.level;
			int upgrade_cost = 0;
			for (int i = upgrade_from_level + 1; i <= upgrade_to_level; ++i)
			{
				upgrade_cost += m_static_data.departmentUpgrades[i].cost;
			}
			return upgrade_cost;
		}

		public int[] GetUpgradeDepartmentCostTable()
		{
			DepartmentUpgradeNode[] nodes = m_static_data.departmentUpgrades;
			int[] upgrade_costs = new int[nodes.Length];
			for (int i = 0; i < upgrade_costs.Length; ++i)
			{
				upgrade_costs[i] = nodes[i].cost;
			}
			return upgrade_costs;
		}

		/// <summary>
		/// Sets the level and the quality cap directly. Existing chassis stats change only on the
		/// next apply_work.
		/// </summary>
		public void UpgradeDepartment(int bay_idx, TeamDepartmentType department_type, int upgrade_to_level)
		{
			TeamDepartment department = find_department(m_data.teamBays[bay_idx].departments, department_type);
			department.level = upgrade_to_level;
			department.chassisQualityMax = m_static_data.departmentUpgrades[upgrade_to_level].qualityCap;
		}

		public int[] GetDepartmentLevelChassisMaxTable()
		{
			DepartmentUpgradeNode[] nodes = m_static_data.departmentUpgrades;
			int[] chassis_caps = new int[nodes.Length];
			for (int i = 0; i < chassis_caps.Length; ++i)
			{
				chassis_caps[i] = nodes[i].qualityCap;
			}
			return chassis_caps;
		}

		public int GetEmployeeCountCap(int bay_idx)
		{
			return m_data.teamBays[bay_idx].employeeCap;
		}

		public static TeamEmployee FindEmployee(TeamEmployee[] employees, EmployeeId employee_id)
		{
			return find_employee(employees, employee_id);
		}

		public bool HasEmployeeCompletedWork(int bay_idx, EmployeeId employee_id)
		{
			return has_employee_completed_work(bay_idx, employee_id);
		}

		/// <summary>
		/// Hire costs are recomputed from the current static tables on each call.
		/// </summary>
		public HireableEmployee[] GetEmployeesToHire(int bay_idx)
		{
			TeamEmployee[] hiring_pool = m_data.teamBays[bay_idx].hiringPool;
			return convert_to_hireable_employees(hiring_pool, m_static_data);
		}

		/// <summary>
		/// Uses the league's initialHires, the pool config_facility puts into a new bay.
		/// </summary>
		public static HireableEmployee[] GetInitialEmployeesToHire(LeagueType league)
		{
			StaticTeamFacilityData static_data = TeamDataLibrary.GetStaticDataByLeague(league);
			TeamEmployee[] hiring_pool = static_data.initialHires;
			return convert_to_hireable_employees(hiring_pool, static_data);
		}

		/// <summary>
		/// The employee must be added before the plan; the award notification runs on every hire.
		/// </summary>
		public void HireEmployee(int bay_idx, EmployeeId employee_id)
		{
			TeamBay bay = m_data.teamBays[bay_idx];
			add_new_employee(bay, employee_id);
			add_new_work_plan(bay, employee_id);
			AwardManager.NotifyAwardCompleted(AwardType.FIRST_EMPLOYEE_HIRE);
		}

		public int CalcEmployeeHireCost(int bay_idx, EmployeeId employee_id)
		{
			TeamEmployee employee = find_employee(m_data.teamBays[bay_idx].hiringPool, employee_id);
			return calc_hire_cost(employee, m_static_data);
		}

		/// <summary>
		/// Sets the skill to train_to_level rather than adding to it. Charging is separate, through
		/// CalcCostToTrainSkill.
		/// </summary>
		public void TrainEmployee(int bay_idx, EmployeeId employee_id, TeamDepartmentType department_type, int train_to_level)
		{
			TeamEmployee employee = find_employee(m_data.teamBays[bay_idx].employees, employee_id);
			switch (department_type)
			{
				case TeamDepartmentType.TDT_AERODYNAMICS:
					employee.aerodynamicsSkill = train_to_level;
					break;
				case TeamDepartmentType.TDT_ENGINE:
					employee.engineSkill = train_to_level;
					break;
				case TeamDepartmentType.TDT_SUSPENSION:
					employee.suspensionSkill = train_to_level;
					break;
			}
		}

		/// <summary>
		/// Prices from the current skill to the target. Example: skill 2 to 5 costs table[3] +
		/// table[4] + table[5].
		/// </summary>
		public int CalcCostToTrainSkill(int bay_idx, EmployeeId employee_id, TeamDepartmentType department_type, int train_to_level)
		{
			TeamEmployee employee = find_employee(m_data.teamBays[bay_idx].employees, employee_id);
			return calc_cost_for_skill(get_skill(department_type, employee), train_to_level, m_static_data);
		}

		public int[] GetEmployeeSkillTrainingTable()
		{
			EmployeeTrainingNode[] nodes = m_static_data.employeeTrainingTable;
			int[] train_costs = new int[nodes.Length];
			for (int i = 0; i < nodes.Length; ++i)
			{
				train_costs[i] = nodes[i].cost;
			}

			return train_costs;
		}

		public static TeamEmployee[] GenerateEmployeePool(TeamEmployee[] current_employees)
		{
			return generate_employee_pool(current_employees);
		}

		/// <summary>
		/// The employee must be among the league's initialHires, or calc_hire_cost receives null.
		/// </summary>
		public static int CalcInitialHireCost(LeagueType league, EmployeeId employee_id)
		{
			StaticTeamFacilityData static_data = TeamDataLibrary.GetStaticDataByLeague(league);
			TeamEmployee employee = find_employee(static_data.initialHires, employee_id);
			return calc_hire_cost(employee, static_data);
		}

		public void AssignEmployee(int bay_idx, TeamChassisType chassis_type, TeamDepartmentType department_type, EmployeeId employee_id)
		{
			TeamBay bay = m_data.teamBays[bay_idx];

			// Unassign any work plan that was previously assigned to this department-chassis
			// This relies on the fact that there can only be one
			// work-plan-node per chassis-department combo.
			WorkPlanNode old_work_plan_node = Array.Find<WorkPlanNode>(bay.workPlans, delegate (WorkPlanNode wp) {
				// The null guard covers null slots in the plans array.
				return wp != null && wp.isAssigned && wp.chassisType == chassis_type && wp.departmentType == department_type;
			});
			if (old_work_plan_node != null)
			{
				old_work_plan_node.isAssigned = false;
			}

			// Assign this work plan
			WorkPlanNode work_plan = find_work_plan(bay.workPlans, employee_id);
			// The employee must have a plan. If they already held this slot, the earlier unassign
			// is immediately undone here.
			work_plan.isAssigned = true;
			work_plan.chassisType = chassis_type;
			work_plan.departmentType = department_type;
		}

		/// <summary>
		/// The employee must have a plan, or this throws.
		/// </summary>
		public void UnassignEmployee(int bay_idx, EmployeeId employee_id)
		{
			TeamBay bay = m_data.teamBays[bay_idx];
			WorkPlanNode work_plan = find_work_plan(bay.workPlans, employee_id);
			work_plan.isAssigned = false;
		}

		/// <summary>
		/// Skill types other than Speed and Accuracy are ignored; train_to_level must index the pit
		/// crew table.
		/// </summary>
		public void TrainPitCrew(int bay_idx, PitCrewSkillType skill_type, int train_to_level)
		{
			switch(skill_type)
			{
				case PitCrewSkillType.Speed: 
					m_data.teamBays[bay_idx].pitCrew.speedSkill = m_static_data.pitCrewTrainingTable[train_to_level].skillLevel;
					m_data.teamBays[bay_idx].pitCrew.speedLevel = train_to_level;
					break;
				case PitCrewSkillType.Accuracy:
					m_data.teamBays[bay_idx].pitCrew.accuracySkill = m_static_data.pitCrewTrainingTable[train_to_level].skillLevel;	
					m_data.teamBays[bay_idx].pitCrew.accuracyLevel = train_to_level;
					break;
			}
		}

		/// <summary>
		/// Prices from the stored level, not the skill value; other skill types cost 0.
		/// </summary>
		public int CalcCostToTrainPitCrew(int bay_idx, PitCrewSkillType skill_type, int train_to_level)
		{
			switch (skill_type)
			{
				case PitCrewSkillType.Accuracy: return calc_cost_for_pit_crew_skill(m_data.teamBays[bay_idx].pitCrew.accuracyLevel, train_to_level, m_static_data);
				case PitCrewSkillType.Speed: return calc_cost_for_pit_crew_skill(m_data.teamBays[bay_idx].pitCrew.speedLevel, train_to_level, m_static_data);
			}
			return 0;
		}

		public TeamPitCrew GetPitCrew(int bay_idx)
		{
			return m_data.teamBays[bay_idx].pitCrew;
		}

		/// <summary>
		/// Each assigned, unfinished plan adds the employee's current department skill to its
		/// chassis once. Example: engine skill 4 on a chassis with engine 80 and cap 97 gives 84. A
		/// second call before ResetWorkDone changes nothing.
		/// </summary>
		public void DoWork(int bay_idx)
		{
			TeamBay bay = m_data.teamBays[bay_idx];
			// Traverse through each one of the employees' work plans
			for (int i = 0; i < bay.workPlans.Length; ++i)
			{
				var work_plan = bay.workPlans[i];
				if (work_plan.workDone || !work_plan.isAssigned)
				{
					continue;
				}

				TeamEmployee employee = find_employee(bay.employees, work_plan.employeeId);
				int department_skill = get_skill(work_plan.departmentType, employee);
				// The plan's chassis and department must exist in this bay, as apply_work
				// requires.
				apply_work(bay_idx, work_plan.chassisType, work_plan.departmentType, department_skill);
				
				// Mark that his work for this "race" has finished
				bay.workPlans[i].workDone = true;
			}
		}

		/// <summary>
		/// Checks every employee, assigned or not. DoWork never marks unassigned plans done, so any
		/// unassigned employee whose flag is still false makes this return true.
		/// </summary>
		public bool HasUndoneWork(int bay_idx)
		{
			TeamBay bay = m_data.teamBays[bay_idx];
			// Traverse through each one of the employees' work plans
			TeamEmployee[] employees = bay.employees;
			for (int i = 0; i < employees.Length; ++i)
			{
				if (!has_employee_completed_work(bay_idx, employees[i].id))
				{
					return true;
				}
			}
			return false;
		}

		public BayWorkPlanDisplay CreateBayWorkPlanDisplay(int bay_idx)
		{
			TeamBay bay = m_data.teamBays[bay_idx];
			BayWorkPlanDisplay bay_work_plan = new BayWorkPlanDisplay();
			List<EmployeeDisplay> unassignedEmployees = new List<EmployeeDisplay>();

			// Create our list of chassis work plans
			bay_work_plan.chassisWorkPlans = new ChassisWorkPlanDisplay[bay.allChassis.Length];
			// One display entry per chassis, in the bay's chassis order.
			for (int i = 0; i < bay.allChassis.Length; ++i)
			{
				ChassisWorkPlanDisplay chassis_work_plan = new ChassisWorkPlanDisplay();
				chassis_work_plan.chassis = new ChassisDisplay(bay.allChassis[i]);
				bay_work_plan.chassisWorkPlans[i] = chassis_work_plan;
			}

			// Go through each one of our work plans and get the corresponding employees
			for (int i = 0; i < bay.workPlans.Length; ++i)
			{
				WorkPlanNode work_plan_node = bay.workPlans[i];
				TeamEmployee temp_employee = find_employee(bay.employees, work_plan_node.employeeId);

				EmployeeDisplay temp_display_employee = new EmployeeDisplay();
				temp_display_employee.aerodynamicsSkill = temp_employee.aerodynamicsSkill;
				temp_display_employee.aerodynamicsSkillCap = temp_employee.aerodynamicsSkillCap;
				temp_display_employee.engineSkill = temp_employee.engineSkill;
				temp_display_employee.engineSkillCap = temp_employee.engineSkillCap;
				temp_display_employee.suspensionSkill = temp_employee.suspensionSkill;
				temp_display_employee.suspensionSkillCap = temp_employee.suspensionSkillCap;
				temp_display_employee.name = temp_employee.name;
				temp_display_employee.workComplete = work_plan_node.workDone;
				temp_display_employee.id = temp_employee.id;

				// Unassigned employees go to a separate list instead of a chassis slot.
				if (!work_plan_node.isAssigned)
				{
					// This employee hasn't been assigned yet
					unassignedEmployees.Add(temp_display_employee);
				}
				else
				{
					// This employee has been assigned, so find the correct department
					ChassisWorkPlanDisplay chassis_work_plan = Array.Find(
						bay_work_plan.chassisWorkPlans,
						delegate (ChassisWorkPlanDisplay wp)
						{
							// The plan's chassis type must exist in the bay, because the found
							// entry is used without a null check.
							return wp.chassis.type == work_plan_node.chassisType;
						}
					);
					// If two plans shared a slot the later would overwrite it; AssignEmployee
					// keeps at most one assigned plan per slot.
					switch (work_plan_node.departmentType)
					{
						case TeamDepartmentType.TDT_AERODYNAMICS:
							chassis_work_plan.aerodynamicsWorker = temp_display_employee;
							break;
						case TeamDepartmentType.TDT_ENGINE:
							chassis_work_plan.engineWorker = temp_display_employee;
							break;
						case TeamDepartmentType.TDT_SUSPENSION:
							chassis_work_plan.suspensionWorker = temp_display_employee;
							break;
					}
				}
			}
			bay_work_plan.unassignedEmployees = unassignedEmployees.ToArray();
			return bay_work_plan;
		}

		public WorkPlanNode[] GetWorkPlans(int bay_idx)
		{
			return m_data.teamBays[bay_idx].workPlans;
		}

		// reset all work done back to false for this race
		public void ResetWorkDone()
		{
			// Clears the done flag on every plan in every bay, so the next DoWork applies all
			// assigned work again.
			for (int i = 0; i < m_data.teamBays.Length; ++i)
			{
				TeamBay bay = m_data.teamBays[i];
				for (int w = 0; w < bay.workPlans.Length; ++w)
				{
					bay.workPlans[w].workDone = false;
				}
			}
		}

		/// <summary>
		/// Keeps each plan's chassis and department, so reassigning can show the old slot.
		/// </summary>
		public void UnassignAllEmployees()
		{
			for (int i = 0; i < m_data.teamBays.Length; ++i)
			{
				TeamBay bay = m_data.teamBays[i];
				// Traverse through each one of the employees' work plans
				for (int j = 0; j < bay.workPlans.Length; ++j)
				{
					WorkPlanNode work_plan = bay.workPlans[j];
					work_plan.isAssigned = false;
				}
			}
		}

		/// <summary>
		/// Adds one entry per bay, whatever the persona lookup returns for that bay's driver id.
		/// </summary>
		public List<IPersona> GetMembers()
		{
			List<IPersona> member_list = new List<IPersona>();

			for (int i = 0; i < m_data.teamBays.Length; ++i)
			{
				member_list.Add(LeagueManager.Instance.GetPersonaFromAnyLeagueByPersonaId(m_data.teamBays[i].driverId));
			}

			return member_list;
		}

		/// <summary>
		/// Replaces each bay's whole hiring pool, dropping any current candidates.
		/// </summary>
		public void RefreshEmployeePool()
		{
			for (int i = 0; i < m_data.teamBays.Length; ++i)
			{
				TeamBay bay = m_data.teamBays[i];
				bay.hiringPool = generate_employee_pool(bay.employees);
			}
		}

		#endregion

		/// <summary>
		/// Every league other than DIRT gets TCT_DIRT_BANKED.
		/// </summary>
		public static TeamChassisType GetDefaultChassisTypeForLeague(LeagueType league)
		{
			return league == LeagueType.DIRT ? TeamChassisType.TCT_DIRT_ROAD : TeamChassisType.TCT_DIRT_BANKED;
		}

		public static TeamFacilityConfig CreatePlayerOwnedConfig(LeagueType league)
		{
			return create_player_owned_config(league);
		}

		public void ConfigureFacility(TeamFacilityConfig team_facility_config)
		{
			config_facility(team_facility_config);
		}

		/// <summary>
		/// The 'as' cast yields null for anything that is not Data, which returns false and leaves
		/// the facility without state. The static tables stay those of the constructor's league.
		/// </summary>
		public bool NotifyLoad(System.Object data)
		{
			m_data = data as Data;

		    return m_data != null;
		}

		/// <summary>
		/// Returns the live object rather than a copy, so later changes appear in it.
		/// </summary>
		public object GetSaveData()
		{
			return m_data;
		}
	}
}
