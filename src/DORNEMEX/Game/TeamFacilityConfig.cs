/*
 * Bundles the values that describe a team's facility setup: the available chassis types, staff, a
 * starting value per department chassis, facility and department levels, pit crew levels and the
 * league. The full constructor only copies its arguments into the public fields, with no checks or
 * clamping. The empty constructor leaves the arrays null, the integers 0 and the league at its
 * default value.
 */
using UnityEngine;

namespace DORNEMEX.Game {
    public class TeamFacilityConfig {
        public GameState.TeamChassisType[] allChassisTypes;

        /// <summary>
        /// Both arrays are kept by reference, so changes made to the caller's arrays after
        /// construction are seen here.
        /// </summary>
        public TeamEmployee[] employees;

        public int engineChassisStart;

        public int aerodynamicsChassisStart;

        public int suspensionChassisStart;

        public int facilityLevel;

        public int engineDepartmentLevel;

        public int aerodynamicsDepartmentLevel;

        public int suspensionDepartmentLevel;

        /// <summary>
        /// Pit crew accuracy and speed levels are stored as plain integers with no range enforced
        /// here.
        /// </summary>
        public int pitCrewAccuracyLevel;

        public int pitCrewSpeedLevel;

        public LeagueType league;

        public TeamFacilityConfig() { }

        public TeamFacilityConfig( GameState.TeamChassisType[] all_chassis_types,
                                    TeamEmployee[] _employees,
                                    int engine_chassis_start,
                                    int aerodynamics_chassis_start,
                                    int suspension_chassis_start,

                                    int facility_level,
                                    int engine_department_level,
                                    int aerodynamics_department_level,
                                    int suspension_department_level,

                                    int pit_crew_accuracy_level,
                                    int pit_crew_speed_level,
                                    LeagueType league_type) {
            allChassisTypes = all_chassis_types;

            employees = _employees;

            engineChassisStart = engine_chassis_start;
            aerodynamicsChassisStart = aerodynamics_chassis_start;
            suspensionChassisStart = suspension_chassis_start;

            facilityLevel = facility_level;

            engineDepartmentLevel = engine_department_level;
            aerodynamicsDepartmentLevel = aerodynamics_department_level;
            suspensionDepartmentLevel = suspension_department_level;

            pitCrewAccuracyLevel = pit_crew_accuracy_level;
            pitCrewSpeedLevel = pit_crew_speed_level;

            league = league_type;
        }
    }


    
}
