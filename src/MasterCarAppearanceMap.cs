/*
 * Serialized list of car appearance mappings, exposed whole through map or found by persona id.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MasterCarAppearanceMap : ScriptableObject
{
	#region Member Variables
	[SerializeField]
	private List<CarAppearanceMappingContainer> m_map;
	#endregion

	#region Public Methods
	public List<CarAppearanceMappingContainer> map
	{
		get { return m_map; }
	}

	public CarAppearanceMappingContainer GetById(PersonaId id)
	{
		int index=0;
		// An unmatched persona id gives -1 here, and the indexer below then throws
		// ArgumentOutOfRangeException.
		index = m_map.FindIndex(x=> x.personaId == id);

		return m_map[index];
	}
	#endregion
}
