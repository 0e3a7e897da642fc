/*
 * Holds a team facility's static tables: a purchase cost, the league's chassis types, cost ladders
 * for facility and department upgrades, an employee pool, employee and pit-crew training tables
 * and initial hires. ChassisMatchNode maps a chassis type to a performance factor taken from three
 * lists.
 */
using DORNEMEX.GameState;

namespace DORNEMEX.Game
{
    public class StaticTeamFacilityData
    {
        public int purchaseCost;
        public TeamChassisType[] leagueChassisTypes;
        public FacilityUpgradeNode[] facilityUpgrades;
        public DepartmentUpgradeNode[] departmentUpgrades;
        public TeamEmployeeInfo[] employeePool;
        public EmployeeTrainingNode[] employeeTrainingTable;
        public EmployeeTrainingNode[] pitCrewTrainingTable;
        public TeamEmployee[] initialHires;

        public StaticTeamFacilityData()
        {

        }

        /// <summary>
        /// Stores each array by reference without copying; the parameterless constructor leaves
        /// every array null and the cost zero.
        /// </summary>
        public StaticTeamFacilityData(int purchase_cost, TeamChassisType[] league_chassis_types, FacilityUpgradeNode[] facility_upgrades, DepartmentUpgradeNode[] department_upgrades, TeamEmployeeInfo[] employee_pool, EmployeeTrainingNode[] employee_training_table, EmployeeTrainingNode[] pit_crew_training_table, TeamEmployee[] initial_hires)
        {
            leagueChassisTypes = league_chassis_types;
            facilityUpgrades = facility_upgrades;
            departmentUpgrades = department_upgrades;
            employeePool = employee_pool;
            employeeTrainingTable = employee_training_table;
            purchaseCost = purchase_cost;
            pitCrewTrainingTable = pit_crew_training_table;
            initialHires = initial_hires;
        }
    }

    /// <summary>
    /// One facility upgrade step, pairing a cost with an employee cap and a chassis count.
    /// </summary>
    public class FacilityUpgradeNode
    {
        public int cost;
        public int employeeCap;
        public int chassisCount;

        public FacilityUpgradeNode(int c, int employee_cap, int chassis_count)
        {
            cost = c;
            employeeCap = employee_cap;
            chassisCount = chassis_count;
        }
    }

    public class DepartmentUpgradeNode
    {
        public int cost;
        public int qualityCap;

        public DepartmentUpgradeNode(int c, int quality_cap)
        {
            cost = c;
            qualityCap = quality_cap;
        }
    }

    /// <summary>
    /// Classifies chassis types as good, average or bad matches, returned as factors 1.0, 0.75 and
    /// 0.6.
    /// </summary>
    public class ChassisMatchNode
    {
        TeamChassisType[] m_good_matches;
        TeamChassisType[] m_average_matches;
        TeamChassisType[] m_bad_matches;
        public const float GOOD_MATCH = 1.0f;
        public const float AVERAGE_MATCH = 0.75f;
        public const float BAD_MATCH = 0.6f;

        public ChassisMatchNode(TeamChassisType[] good_matches, TeamChassisType[] average_matches, TeamChassisType[] bad_matches)
        {
            m_good_matches = good_matches;
            m_average_matches = average_matches;
            m_bad_matches = bad_matches;
        }

        /// <summary>
        /// Checks the good list, then average, then bad, so a type in two lists takes the first
        /// hit, and a type in none counts as good. All three lists must be non-null, since
        /// Array.IndexOf throws on a null array.
        /// </summary>
        private float get_match_factor(TeamChassisType chassis_type)
        {
            if (System.Array.IndexOf(m_good_matches, chassis_type) >= 0)
            {
                return GOOD_MATCH;
            }
            if (System.Array.IndexOf(m_average_matches, chassis_type) >= 0)
            {
                return AVERAGE_MATCH;
            }
            if (System.Array.IndexOf(m_bad_matches, chassis_type) >= 0)
            {
                return BAD_MATCH;
            }

            return GOOD_MATCH;
        }

        public float GetMatchFactor(TeamChassisType chassis_type)
        {
            return get_match_factor(chassis_type);
        }

        /// <summary>
        /// Exact float comparison holds because get_match_factor returns the constants unchanged;
        /// an average type gives 0.75 and false, an unlisted type true.
        /// </summary>
        public bool IsGoodMatch(TeamChassisType chassis_type)
        {
            return GOOD_MATCH == get_match_factor(chassis_type);
        }
    }

    /// <summary>
    /// One training step, pairing a cost with a skill level.
    /// </summary>
    public class EmployeeTrainingNode
    {
        public int cost;
        public int skillLevel;

        public EmployeeTrainingNode(int c, int skill_level)
        {
            cost = c;
            skillLevel = skill_level;
        }
    }
}
