/*
 * Holds a week number and whether there is an offer for that week.
 */
using UnityEngine;

namespace DORNEMEX.GameState
{
	public class OfferDisplay
	{
		public int weekNumber;
		public bool hasOffer;
	}
}
