/*
 * Pairs a team display interface with whether the contract came from a special invite.
 */
using UnityEngine;

namespace DORNEMEX
{
	namespace GameState
	{
		public class TeamContractDisplay
		{
            public ITeamDisplay team;
			public bool is_special_invite;
        }
	}
}
