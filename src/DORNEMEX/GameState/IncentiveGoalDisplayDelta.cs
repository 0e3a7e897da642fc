/*
 * Pairs a goal's initial display state with its current one so the two can be compared.
 */
namespace DORNEMEX.GameState
{
	public class IncentiveGoalDisplayDelta
	{
		public IncentiveGoalDisplay initialGoal;
		public IncentiveGoalDisplay currentGoal;
	}
}
