/*
 * Result of an incentive: goal deltas, race counts before and after, completion and success flags,
 * payout, logo, and money and fan totals before and after.
 */
namespace DORNEMEX.GameState
{
	public class IncentiveResultDisplay
	{
		public IncentiveId id;
		public IncentiveGoalDisplayDelta[] goals;
		public int payout;
		public int initialNumberOfRacesCompleted;
		public int currentNumberOfRacesCompleted;
		public int numberOfRaces;
		public bool complete;
		public bool success;
		public UnityEngine.Sprite teamLogo;

		public long moneyStart;
		public long moneyFinish;
		public int fanStart;
		public int fanFinish;
	}
}
