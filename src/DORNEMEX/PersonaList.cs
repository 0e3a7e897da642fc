namespace DORNEMEX
{
	/// ---------------------------------------------------------------------------
	/// Name: PersonaList
	/// Notes: base instance container for all personas managed by the game state
	/// ---------------------------------------------------------------------------
	public class PersonaList : IdDataList<PersonaResourceList, Persona, IPersona, PersonaId>,
		IPersonaList
	{
		/// <summary>
		/// All lookup behaviour comes from IdDataList over the given resource list.
		/// </summary>
		public PersonaList(PersonaResourceList prl) : base(prl)
		{
		}
	}
}
