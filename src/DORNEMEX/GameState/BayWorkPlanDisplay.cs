/*
 * Groups the per-chassis work plans with an array of unassigned employee displays.
 */
using DORNEMEX.Types;

namespace DORNEMEX.GameState
{
	public class BayWorkPlanDisplay
	{
		public ChassisWorkPlanDisplay[] chassisWorkPlans;
		public EmployeeDisplay[] unassignedEmployees;
	}
}
