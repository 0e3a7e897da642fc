/*
 * Bundles the easy, medium and hard incentive offers with the team logo and the standings
 * positions used for a payout upgrade.
 */
using UnityEngine;
using DORNEMEX.UI;

namespace DORNEMEX.GameState
{
	public class IncentiveOfferDisplay
	{
		public IncentiveDisplay easyIncentive;
		public IncentiveDisplay mediumIncentive;
		public IncentiveDisplay hardIncentive;
		public UnityEngine.Sprite teamLogo;
		
		public bool canUpgradePayout;
		public int currentStandingsPos;
		public int nextUpgradeStandingsPos;
	}
}
