/*
 * Keeps one event id in static state shared by all callers; ClearEvent resets it to null.
 */
using UnityEngine;
using DORNEMEX;

public class TweetHelper {

	private static EventId m_last_event = null;

	public static void ClearEvent() {
		m_last_event = null;
	}

	public static void SetLastEvent( EventId ev_id ) {
		m_last_event = ev_id;
	}

	public static EventId GetLastEvent() {
		return m_last_event;
	}

}
