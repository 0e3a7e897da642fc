/*
 * Describes one chassis slot in a work plan: the chassis, one worker each for engine, aerodynamics
 * and suspension, and the selected department type.
 */
using DORNEMEX.Types;

namespace DORNEMEX.GameState
{
	public class ChassisWorkPlanDisplay
	{
		public int slotIdx;
		public ChassisDisplay chassis;
		public EmployeeDisplay engineWorker;
		public EmployeeDisplay aerodynamicsWorker;
		public EmployeeDisplay suspensionWorker;
		public TeamDepartmentType selectedType;
	}
}
