/*
 * Serializable state of one driver's team bay: the driver's id, chassis, departments, employees,
 * hiring pool, work plans, pit crew and employee cap. The full constructor stores the given arrays
 * by reference, without copying.
 */
namespace DORNEMEX.Game
{
    [System.Serializable]
    public class TeamBay
    {
        public PersonaId driverId;
        public TeamChassis[] allChassis;
        public TeamDepartment[] departments;
        public TeamEmployee[] employees;
        public TeamEmployee[] hiringPool;
        public WorkPlanNode[] workPlans;
        public TeamPitCrew pitCrew;
        public int employeeCap;
        public const int CHASSIS_COUNT_MAX = 6;

        public TeamBay()
        {

        }

        public TeamBay(PersonaId driver_id, TeamChassis[] all_chassis, TeamDepartment[] departs, TeamEmployee[] es, TeamEmployee[] hiring_pool, WorkPlanNode[] work_plans, int employee_cap)
        {
            driverId = driver_id;
            allChassis = all_chassis;
            departments = departs;
            employees = es;
            hiringPool = hiring_pool;
            workPlans = work_plans;
            employeeCap = employee_cap;
        }
    }
}
