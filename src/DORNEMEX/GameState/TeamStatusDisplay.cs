/*
 * A team display with one flag per joining requirement met, plus flags for the current team and a
 * special-invite team.
 */
using UnityEngine;
using DORNEMEX.UI;
using DORNEMEX.Types;

namespace DORNEMEX.GameState
{
	public class TeamStatusDisplay
	{
		public TeamStatusDisplay() {}

		public TeamDisplay team;
		public bool metPosReq;
		public bool metRepReq;
		public bool metNoRivalsReq;
		public bool metInviteReq;

		public bool isCurrentTeam;
		public bool isSpecialInviteTeam;
	}
}
