/*
 * Gives a persona's relationship status (neutral, friend or rival) and its numeric level.
 */
using UnityEngine;
using DORNEMEX.UI;

namespace DORNEMEX.GameState
{
	public class ResponseDisplay
	{
		public PersonaId personaId;
		public enum Status { NEUTRAL, FRIEND, RIVAL }
		public Status relationshipStatus;
		// Typically -140 to +140;
		public int level;
		
	}
}
