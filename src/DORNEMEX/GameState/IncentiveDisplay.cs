/*
 * Converts an incentive into display form. It copies the race counts and payout and turns each
 * goal into an IncentiveGoalDisplay.
 */
using UnityEngine;

namespace DORNEMEX.GameState
{
	public class IncentiveDisplay
	{
		public IncentiveDisplay(){}
		
		public IncentiveDisplay(Incentive incentive)
		{
			id = incentive.id;
			numberOfRaces = incentive.races;
			numberOfRacesCompleted = incentive.racesCompleted;
			// The goal array keeps the source list's count and order, and an empty list gives an
			// empty array.
			goals = new IncentiveGoalDisplay[incentive.goals.Count];
			for (int i = 0; i < incentive.goals.Count; ++i)
				goals[i] = new IncentiveGoalDisplay(incentive.goals[i]);
			payout = incentive.payout;
		}

		public IncentiveId id;
		public int numberOfRaces;
		public int numberOfRacesCompleted;
		public IncentiveGoalDisplay[] goals;
		public long payout;
	}
}
