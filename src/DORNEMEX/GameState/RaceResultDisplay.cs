using UnityEngine;
using DORNEMEX.UI;
using DORNEMEX.Types;
using DORNEMEX.Game;

namespace DORNEMEX.GameState
{
	// This is now the "Race Detail" display info, but very much wraps up
	// several important and different pieces of data
	public class RaceResultDisplay
	{
		public int moneyStart;
		public int moneyFinish;
		public int fanStart;
		public int fanFinish;
		public int finishPos;
		public IEventInfo eventInfo;
		public ChassisDisplay chassisBeforeRace;
		public ChassisDisplay chassisAfterRace;
		public ReturnDamageState returnDamageState;
		public int aeroMaxReturn;
		public int engineMaxReturn;
		public int suspensionMaxReturn;

		/// <summary>
		/// Finish minus start, negative on a loss. For example, start 500 and finish 300 gives
		/// -200.
		/// </summary>
		public int moneyGained()
		{
			return moneyFinish - moneyStart;
		}

		/// <summary>
		/// Fans gained follow the same rule, so the result can be negative.
		/// </summary>
		public int fansGained()
		{
			return fanFinish - fanStart;
		}
	}
}
