/*
 * Pairs a team display with the persona tied to the invite.
 */
using UnityEngine;
using DORNEMEX.UI;

namespace DORNEMEX.GameState
{
	public class TeamInviteDisplay
	{
		public TeamDisplay team;
		public IPersona invitePersona;
	}
}
