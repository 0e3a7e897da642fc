/*
 * Sorts events into multiplayer track categories: each EventSet asset, once handed the master
 * event list, keeps the events tagged with its category and serves count, index and id lookups
 * over them. InitFromMasterEventList must run before eventList holds anything; until then the list
 * is empty. The subset keeps master order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
	/// <summary>
	/// The multiplayer track categories an event can belong to.
	/// </summary>
	public enum EventSetType
	{
		ALL = 0,
		OVALS,
		SHORT_TRACKS,
		SPEEDWAYS,
		SUPERSPEEDWAYS,
		ROAD_COURSES,
		DIRT_TRACKS,
		/// <summary>
		/// COUNT follows the last category, so it is 7, the number of values from ALL through
		/// DIRT_TRACKS.
		/// </summary>
		COUNT
	}

	/// ---------------------------------------------------------------------------
	/// Name: EventSet
	/// Notes: a multiplayer track category. Its events are the master list's events
	/// that name this set (IEventInfo.IsPresentInMultiplayerEventSet).
	/// ---------------------------------------------------------------------------
	[System.Serializable]
	[CreateAssetMenu(fileName = "New Event Set.asset", menuName = "DORNEMEX/Event Set")]
	public class EventSet : ScriptableObject, IEventSet
	{
		[SerializeField] EventSetId m_id;
		[SerializeField] EventSetType m_event_set;
		[SerializeField] string m_set_name;
		[SerializeField] string m_description;
		[SerializeField] bool m_lock_to_single_event;

		/// <summary>
		/// Starts empty so eventList works (Count 0) before initialisation; each init replaces the
		/// list rather than appending to it.
		/// </summary>
		SubsetEventList m_event_list = new SubsetEventList();

		/// <summary>
		/// Picks, in master list order, every event that belongs to this set.
		/// </summary>
		public void InitFromMasterEventList(IEventList master)
		{
			List<IEventInfo> events = new List<IEventInfo>();
			for (int i = 0; i < master.Count; ++i)
			{
				IEventInfo ei = master[i];
				// Null master entries are skipped.
				if (ei != null && ei.IsPresentInMultiplayerEventSet(m_event_set))
				{
					events.Add(ei);
				}
			}
			m_event_list = new SubsetEventList(events);
		}

		public EventSetId id { get { return m_id; } }
		public EventSetType eventSet { get { return m_event_set; } }
		public string setName { get { return m_set_name; } }
		public string description { get { return m_description; } }
		public IEventList eventList { get { return m_event_list; } }

		public bool ShouldLockToSingleEvent()
		{
			return m_lock_to_single_event;
		}

		class SubsetEventList : IEventList
		{
			readonly List<IEventInfo> m_events;

			public SubsetEventList() : this(new List<IEventInfo>()) { }
			public SubsetEventList(List<IEventInfo> events) { m_events = events; }

			public int Count { get { return m_events.Count; } }
			public IEventInfo this[int i] { get { return m_events[i]; } }
			/// <summary>
			/// Find gives null when no event matches, which ContainsId relies on; with duplicate
			/// ids the first in master order wins.
			/// </summary>
			public IEventInfo GetById(EventId id) { return m_events.Find(x => x.id == id); }
			public bool ContainsId(EventId id) { return GetById(id) != null; }
			public IEnumerator GetEnumerator() { return m_events.GetEnumerator(); }
		}
	}
}
