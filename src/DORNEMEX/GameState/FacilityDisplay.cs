/*
 * Builds a display tree from a team facility. FacilityDisplay holds one BayDisplay per facility
 * bay. Each BayDisplay converts its bay's chassis, employees and departments into display types
 * and wraps the pit crew. The facility's bay and level limits are copied alongside the bays. The
 * parameterless constructors leave every array null for callers to fill.
 */
using DORNEMEX.Types;
using DORNEMEX.Game;

namespace DORNEMEX.GameState
{
	public class FacilityDisplay
	{
		public FacilityDisplay(){}
		
		public FacilityDisplay(TeamFacility facility)
		{
			var data_bays = facility.GetBays();
			// The array is sized to match the source, so index i here is the facility's bay i.
			bays = new BayDisplay[data_bays.Length];
			for (int i = 0; i < data_bays.Length; ++i)
				bays[i] = new BayDisplay(data_bays[i]);

			bayCountMax = facility.GetBayCountMax();
			facilityLevel = facility.GetFacilityLevel();
			facilityLevelMax = facility.GetFacilityLevelMax();
		}
		
		public BayDisplay[] bays;
		public int bayCountMax;
		public int facilityLevel;
		public int facilityLevelMax;
	}

	public class BayDisplay
	{
		public BayDisplay(){}
		
		public BayDisplay(TeamBay bay)
		{
			allChassis = new ChassisDisplay[bay.allChassis.Length];
			for (int i = 0; i < bay.allChassis.Length; ++i)
				allChassis[i] = new ChassisDisplay(bay.allChassis[i]);
			
			employees = new EmployeeDisplay[bay.employees.Length];
			for (int i = 0; i < bay.employees.Length; ++i)
				employees[i] = new EmployeeDisplay(bay.employees[i]);
			
			departments = new DepartmentDisplay[bay.departments.Length];
			for (int i = 0; i < bay.departments.Length; ++i)
				departments[i] = new DepartmentDisplay(bay.departments[i]);

			pitCrew = new PitCrewDisplay(bay.pitCrew);
			
			// The chassis limit is fixed at 6 here instead of being read from the bay. This
			// constructor never sets employeeCountMax, so it stays 0.
			chassisCountMax = 6;
		}
		
		public DepartmentDisplay[] departments;
		public EmployeeDisplay[] employees;
		public ChassisDisplay[] allChassis;
		public PitCrewDisplay pitCrew;

		public int employeeCountMax;
		public int chassisCountMax;
	}

	public class DepartmentDisplay
	{
		public DepartmentDisplay(){}
		
		public DepartmentDisplay(TeamDepartment department)
		{
			departmentType = department.type;
			name = department.name;
			description = department.description;
			chassisQualityMax = department.chassisQualityMax;
			level = department.level;
		}

		public TeamDepartmentType departmentType;
		public string name;
		public string description;
		public int chassisQualityMax;
		public int level;
	}
}
