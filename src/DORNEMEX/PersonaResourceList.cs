using UnityEngine;

namespace DORNEMEX
{
	/// ---------------------------------------------------------------------------
	/// Name: PersonaResourceList
	/// Notes: persisted listing of all personas available to the game state
	/// ---------------------------------------------------------------------------
	[System.Serializable]
	[CreateAssetMenu(fileName = "New Persona List.asset", menuName = "DORNEMEX/Persona List")]
	public class PersonaResourceList : IdResourceList<Persona, IPersona, PersonaId>
	{
	}
}
