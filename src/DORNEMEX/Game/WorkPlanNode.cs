/*
 * Serializable record of one work plan slot: the employee, whether they are assigned, whether the
 * work is done, and the chassis type and department type it concerns.
 */
using DORNEMEX.GameState;

namespace DORNEMEX.Game
{
    [System.Serializable]
    public class WorkPlanNode
    {
        public EmployeeId employeeId;
        public bool isAssigned;
        public bool workDone;
        public TeamChassisType chassisType;
        public TeamDepartmentType departmentType;

        public WorkPlanNode()
        {

        }

        public WorkPlanNode(EmployeeId employeee_id, bool is_assigned, bool work_done, TeamChassisType chassis_type, TeamDepartmentType department_type)
        {
            employeeId = employeee_id;
            isAssigned = is_assigned;
            workDone = work_done;
            chassisType = chassis_type;
            departmentType = department_type;
        }
    }
}
