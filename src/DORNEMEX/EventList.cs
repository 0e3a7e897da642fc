using UnityEngine;

namespace DORNEMEX
{
	/// ---------------------------------------------------------------------------
	/// Name: EventResourceList
	/// Notes: persisted listing of the events of a league (or of one of its schedules)
	/// ---------------------------------------------------------------------------
	[System.Serializable]
	[CreateAssetMenu(fileName = "New Event List.asset", menuName = "DORNEMEX/Event List")]
	public class EventResourceList : IdResourceList<EventInfo, IEventInfo, EventId>
	{
	}

	/// ---------------------------------------------------------------------------
	/// Name: EventList
	/// Notes: id lookup over an EventResourceList
	/// ---------------------------------------------------------------------------
	public class EventList : IdDataList<EventResourceList, EventInfo, IEventInfo, EventId>, IEventList
	{
		public EventList(EventResourceList erl) : base(erl)
		{
		}
	}
}
