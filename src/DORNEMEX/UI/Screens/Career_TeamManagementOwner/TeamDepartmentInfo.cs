/*
 * Integer level per team department, with departmentMax as the shared upper value.
 */
namespace DORNEMEX.UI.Screens.Career_TeamManagementOwner {
    public struct TeamDepartmentInfo {
        public int engine;
        public int aerodynamics;
        public int suspension;
        public int pitSpeed;
        public int pitAccuracy;
        public int departmentMax;
    }
}
