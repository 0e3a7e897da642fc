/*
 * Employees to display together with the maximum employee count.
 */
using System.Collections.Generic;

namespace DORNEMEX.UI.Screens.Career_TeamManagementOwner {
    using DORNEMEX.GameState;

    public struct EmployeeListDisplay {
        public List<EmployeeDisplay> employeeList;
        public int maxEmployees;
    }
}
