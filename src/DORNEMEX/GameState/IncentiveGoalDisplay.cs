/*
 * Display copy of one incentive goal: its race count, the successes so far, and the goal's name
 * used as the description.
 */
using DORNEMEX.UI;

namespace DORNEMEX.GameState
{
	public class IncentiveGoalDisplay
	{
		public IncentiveGoalDisplay(){}
		
		public IncentiveGoalDisplay(IncentiveGoal g)
		{
			numberOfRaces = g.races;
			successes = g.successes;
			goalDescription = g.goal.goalName;
		}

		public int numberOfRaces;
		public int successes;
		public string goalDescription;
	}
}
