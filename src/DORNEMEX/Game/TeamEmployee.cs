/*
 * Holds one employee's identity and three department skills (engine, aerodynamics and suspension),
 * each paired with a per-employee cap. Each skill setter passes the incoming value and its cap
 * through DORNEMEXMath.iMin, so a stored skill depends on the cap held at the moment it is
 * assigned.
 */
using UnityEngine;

namespace DORNEMEX.Game {
    [System.Serializable]
    public class TeamEmployee {
        public EmployeeId id;

        public string name;

        /// <summary>
        /// Backing fields are written only through the skill setters below; the caps are public and
        /// can change later without the setters running again.
        /// </summary>
        int m_engine_skill;

        int m_suspension_skill;

        int m_aerodynamics_skill;

        public int engineSkillCap;

        public int aerodynamicsSkillCap;

        public int suspensionSkillCap;

        public TeamEmployee() {

        }

        public TeamEmployee(EmployeeId e_id, string n, int engine_skill, int aerodynamics_skill, int suspension_skill, 
            int engine_skill_cap, int aerodynamics_skill_cap, int suspension_skill_cap) {
            id = e_id;
            name = n;

            // Caps are assigned before the skills because the setters read them; on a fresh object
            // each cap is 0 until set here.
            engineSkillCap = engine_skill_cap;
            aerodynamicsSkillCap = aerodynamics_skill_cap;
            suspensionSkillCap = suspension_skill_cap;

            engineSkill = engine_skill;
            aerodynamicsSkill = aerodynamics_skill;
            suspensionSkill = suspension_skill;
        }

        public int engineSkill {
            get {
                return m_engine_skill;
            }
            set {
                this.m_engine_skill = DORNEMEXMath.iMin(value, this.engineSkillCap);
            }
        }

        public int aerodynamicsSkill {
            get {
                return m_aerodynamics_skill;
            }
            set {
                this.m_aerodynamics_skill = DORNEMEXMath.iMin(value, this.aerodynamicsSkillCap);
            }
        }

        public int suspensionSkill {
            get {
                return m_suspension_skill;
            }
            set {
                this.m_suspension_skill = DORNEMEXMath.iMin(value, this.suspensionSkillCap);
            }
        }


    }
    
}
