/*
 * Records game events against the replay tick and fires them again during playback. AddEvent
 * queues events; UpdateRecording stamps every queued event with the current tick and appends it to
 * a bounded circular buffer that drops the oldest first. UpdatePlayback calls the handler for each
 * stored event whose tick equals the playback tick exactly, and does nothing while paused.
 * Starting a new recording empties both the buffer and the queue.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX;
using DORNEMEX.UI;
using static DORNEMEX.Util;
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;

internal class DORNEMEXReplayEventHandler<UserEvent> : IReplayableElement, IPauseListener where UserEvent : class {
    class Event {
        public int tick;
        public UserEvent e;

        public Event(int tick, UserEvent e) {
            this.tick = tick;
            this.e = e;
        }
    }

    public delegate void UserEventHandlerFunc(UserEvent u);

    CircularBuffer<Event>  m_buffer;
    /// <summary>
    /// Events added since the last recorded tick; all of them get that same tick when
    /// UpdateRecording moves them into the buffer.
    /// </summary>
    List<UserEvent>        m_pending;
    UserEventHandlerFunc   m_handleevent_f;

    bool m_is_paused;

    public DORNEMEXReplayEventHandler(int max_events, UserEventHandlerFunc f) {
        m_pending = new List<UserEvent>();
        m_buffer = new CircularBuffer<Event>(max_events);
        m_handleevent_f = f;
        install_handlers();
        reset();
    }

    void install_handlers() {
        var rc = DORNEMEXReplayController.GetGlobal();
        rc.StatusListener += notify_replay_status;
        rc.Register(this);
        
        DORNEMEXPauseController.GetGlobal().Register(this);
    }

    void reset() {
        m_buffer.Reset();
        m_pending.Clear();
    }

    void notify_replay_status(DORNEMEXReplayController.Mode mode) {
        if (mode == DORNEMEXReplayController.Mode.StartNewRecording) {
            reset();
        }
    }

    void IPauseListener.NotifyPauseStatus(bool is_paused) {
        m_is_paused = is_paused;
    }

    void IReplayableElement.UpdateRecording(int tick) {
        for (int i = 0; i < m_pending.Count; ++i) {
            m_buffer.Add(new Event(tick, m_pending[i]));
        }
        m_pending.Clear();
    }

    void IReplayableElement.UpdatePlayback(int tick) {
        if (m_is_paused) {
     	    return;
        }

        if (!m_buffer.ContainsAnyElements()) {
            return;
        }

        // GetIndexByTick lands on some entry with this tick if one exists, possibly one of several
        // duplicates, otherwise on the entry before it or a clamped end, whose tick differs, so
        // the forward loop fires nothing.
        int idx = m_buffer.GetIndexByTick(tick, o => o.tick);

        // Steps back to the first of several events recorded on the same tick so none of them is
        // skipped.
        for (; idx > 0; --idx) {
            if (m_buffer.GetByIndex(idx - 1).tick != tick) {
                break;
            }
        }  // for idx

        for (; idx < m_buffer.Count(); ++idx) {
            var se = m_buffer.GetByIndex(idx);
            if (se.tick != tick) {
                break;
            }

            m_handleevent_f(se.e);
        }  // for idx
    }

    public void AddEvent(UserEvent e) {
        m_pending.Add(e);
    }
}  // public class DORNEMEXReplayEventHandler
