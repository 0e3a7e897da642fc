/*
 * Serialized list of car appearance loader infos, looked up by appearance id.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MasterCarAppearanceList : ScriptableObject
{
	#region Member Variables
	[SerializeField]
	private List<CarAppearanceLoaderInfo> m_appearances;
	#endregion

	#region Public Methods
	public ICarAppearanceLoaderInfo GetById(CarAppearanceId id)
	{
		int index=0;
		// FindIndex gives -1 for an unknown id, and the indexer then throws
		// ArgumentOutOfRangeException.
		index = m_appearances.FindIndex(x=> x.id == id);

		return m_appearances[index];
	}
	#endregion
}
