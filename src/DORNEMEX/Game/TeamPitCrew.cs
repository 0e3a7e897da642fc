/*
 * Stores a pit crew's speed and accuracy, each as a skill value plus a level, with no clamping;
 * the empty constructor leaves all four at 0.
 */
using UnityEngine;

namespace DORNEMEX.Game {
    [System.Serializable]
    public class TeamPitCrew {
        public int speedSkill;
        public int speedLevel;

        public int accuracySkill;
        public int accuracyLevel;

        public TeamPitCrew() { }

        public TeamPitCrew(int _speed, int speed_level, int _accuracy, int accuracy_level) {
            speedSkill = _speed;
            speedLevel = speed_level;

            accuracySkill = _accuracy;
            accuracyLevel = accuracy_level;
        }
    }
    
}
