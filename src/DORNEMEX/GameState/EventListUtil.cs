namespace DORNEMEX.GameState
{
	/// <summary>
	/// Finds an event by id in whichever league holds it.
	/// </summary>
	public static class EventListUtil
	{
		/// <summary>
		/// Null for a null or unknown id.
		/// </summary>
		public static IEventInfo GetEventInfo(EventId event_id)
		{
			if (event_id == null)
			{
				return null;
			}
			return Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetEventInfoFromAnyLeagueByEventId(event_id);
		}
	}
}
