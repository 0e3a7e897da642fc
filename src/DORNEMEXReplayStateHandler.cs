/*
 * Records state snapshots keyed by replay tick and reapplies them during playback.
 * PushStateChangeEvent holds only the latest state, so several pushes before one UpdateRecording
 * keep just the last, which recording stores with that tick in a bounded circular buffer. Every
 * playback tick calls the update function with the snapshot in force at that tick.
 */
using UnityEngine;

using DORNEMEX;
using DORNEMEX.UI;
using static DORNEMEX.Util;
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;

internal class DORNEMEXReplayStateHandler<UserState> : IReplayableElement where UserState : class {
    class StateChangeEvent {
        public int tick;
        public UserState p;

        public StateChangeEvent(int tick, UserState p) {
            this.tick = tick;
            this.p = p;
        }
    }

    public delegate void UpdateUserStateFunc(UserState u);

    CircularBuffer<StateChangeEvent> m_buffer;
    UpdateUserStateFunc              m_update_us_f;

    UserState m_pending_state;

    public DORNEMEXReplayStateHandler(int max_state_change_events, UpdateUserStateFunc f) {
        m_buffer = new CircularBuffer<StateChangeEvent>(max_state_change_events);
        m_update_us_f = f;
        install_handlers();
        reset();
    }

    void install_handlers() {
        var rc = DORNEMEXReplayController.GetGlobal();
        rc.StatusListener += notify_replay_status;
        rc.Register(this);
    }

    void reset() {
        m_buffer.Reset();
        m_pending_state = null;
    }

    void notify_replay_status(DORNEMEXReplayController.Mode mode) {
        if (mode == DORNEMEXReplayController.Mode.StartNewRecording) {
            reset();
        }
    }

    /// <summary>
    /// Returns -1 for an empty buffer; otherwise the latest entry at or before the tick, or entry 0
    /// for ticks before the first. With changes at ticks 10 and 40, tick 25 gives entry 0 and tick
    /// 50 gives entry 1.
    /// </summary>
    int get_packet_idx_for_tick(int absolute_tick) {
        if (!m_buffer.ContainsAnyElements()) {
            return -1;
        }

        var idx = m_buffer.GetIndexByTick(absolute_tick, (o) => o.tick);
        return idx;
    }

    void IReplayableElement.UpdateRecording(int tick) {
        if (m_pending_state != null) {
            m_buffer.Add(new StateChangeEvent(tick, m_pending_state));
            m_pending_state = null;
        }
    }

    void IReplayableElement.UpdatePlayback(int tick) {
        var idx = get_packet_idx_for_tick(tick);
        if (idx < 0) {
            return;
        }

        var state = m_buffer.GetByIndex(idx);
        m_update_us_f(state.p);
    }

    public void PushStateChangeEvent(UserState u) {
        m_pending_state = u;
    }
}  // public class DORNEMEXReplayStateHandler
