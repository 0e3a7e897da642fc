/*
 * Serializable team chassis with a name, a type, engine, aerodynamics and suspension stats
 * nominally from STAT_MIN to STAT_MAX, and a repair flag.
 */
using DORNEMEX.Utility;

namespace DORNEMEX
{
    [System.Serializable]
    public class TeamChassis
    {
        public string name;
        public int engine;
        public int aerodynamics;
        public int suspension;
        public bool needsRepairs;
        public GameState.TeamChassisType type;
        public const int STAT_MIN = 70;
        public const int STAT_MAX = 100;

        /// <summary>
        /// Starts every stat at STAT_MIN, 70; name stays null and type keeps its default value.
        /// </summary>
        public TeamChassis()
        {
            engine = STAT_MIN;
            aerodynamics = STAT_MIN;
            suspension = STAT_MIN;
        }

        /// <summary>
        /// Stats are stored as given, without clamping to STAT_MIN..STAT_MAX.
        /// </summary>
        public TeamChassis(int eng, int aero, int susp, GameState.TeamChassisType chassis_type)
        {
            engine = eng;
            aerodynamics = aero;
            suspension = susp;
            type = chassis_type;
            name = CareerProgressUtil.GetChassisName(chassis_type);
        }

        /// <summary>
        /// Copies the stats and type; the name is looked up again from the type rather than copied.
        /// </summary>
        public TeamChassis(TeamChassis chassis)
        {
            engine = chassis.engine;
            aerodynamics = chassis.aerodynamics;
            suspension = chassis.suspension;
            type = chassis.type;
            name = CareerProgressUtil.GetChassisName(chassis.type);
        }
    }
}
