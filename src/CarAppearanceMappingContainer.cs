/*
 * Serialized list of appearance states for one persona, with a lookup by appearance id.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.TrackData;
using DORNEMEX.Types;

/// <summary>
/// This class holds the full data for a given persona's car appearances
/// </summary>
[System.Serializable]
public class CarAppearanceMappingContainer
{
	[SerializeField]
	private PersonaId m_persona_id;
	[SerializeField]
	private List<CarAppearanceManagerInfo> m_appearance_info_list;

	public PersonaId personaId { get { return m_persona_id; } }
	public List<CarAppearanceManagerInfo> appearanceInfoList { get { return m_appearance_info_list; } }

	public CarAppearanceManagerInfo GetById(CarAppearanceId id)
	{
		int idx = 0;
		// The id == operator compares the underlying strings, so a separate instance with an equal
		// value matches. The first match wins, and no match returns null.
		idx = m_appearance_info_list.FindIndex(x => x.id == id);
		if (idx < 0)
		{
			return null;
		}
		
		return m_appearance_info_list[idx];
	}
}
