/*
 * Serialized unlock and event state for one appearance, kept inside a persona's mapping container.
 * Its properties are read-only, and Unlock is the only mutator.
 */
using UnityEngine;

/// <summary>
/// This class holds the container level data for car appearances
/// </summary>
[System.Serializable]
public class CarAppearanceManagerInfo
{
	[SerializeField]
	private CarAppearanceId m_id;
	[SerializeField]
	private EventId[] m_events;
	[SerializeField]
	private bool m_unlocked;
	[SerializeField]
	private bool m_age_restricted;
	[SerializeField]
	private bool m_default;

	public CarAppearanceId id { get { return m_id; } }
	public EventId[] events { get { return m_events; } }
	public bool unlocked { get { return m_unlocked; } }
	public bool ageRestricted { get { return m_age_restricted; } }
    public bool isDefault { get { return m_default; } }

	/// <summary>
	/// This only ever sets the flag to true; nothing here clears it again.
	/// </summary>
	public void Unlock()
	{
		m_unlocked = true;
	}
}
