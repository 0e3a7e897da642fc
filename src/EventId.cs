/*
 * Typed string identifier for events, with NONE_EVENT_ID as the shared value meaning no event.
 */
using System;
using UnityEngine;


[Serializable]
public class EventId : BaseIdType< string, EventId >
{
    public EventId() { }
	private EventId( string val ) : base( val ) { }

	public static readonly EventId NONE_EVENT_ID = new EventId( "NONE" );
}
