/*
 * Display copy of a pit crew's accuracy and speed, each stored as a skill value and a level.
 */
using DORNEMEX.Game;

namespace DORNEMEX.GameState
{
	public class PitCrewDisplay
	{
		public PitCrewDisplay(){}

		public PitCrewDisplay(TeamPitCrew pit_crew)
		{
			accuracySkill = pit_crew.accuracySkill;
			accuracyLevel = pit_crew.accuracyLevel;
			speedSkill = pit_crew.speedSkill;
			speedLevel = pit_crew.speedLevel;
		}

		public int accuracySkill;
		public int accuracyLevel;
		public int speedSkill;
		public int speedLevel;
    }
}
