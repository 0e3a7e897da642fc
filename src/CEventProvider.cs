/*
 * Forwards global and per-viewport notifications received through IEventProvider to C# event
 * subscribers.
 */
using System;
using NHostData;
using UnityEngine;

public class CEventProvider : IEventProvider
{
    public event Action<GlobalEvent> GlobalEvent;
    public event Action<int, ViewportEvent> ViewportEvent;

    void IEventProvider.NotifyGlobalEvent(GlobalEvent g)
    {
        // With no subscribers the event is null, so the call is skipped rather than throwing.
        if (GlobalEvent != null)
            GlobalEvent(g);
    }

    void IEventProvider.NotifyViewportEvent(int viewport, ViewportEvent e)
    {
        if (ViewportEvent != null)
            ViewportEvent(viewport, e);
    }
}
