/*
 * Records a packet, tagged with its tick and a sleep status, only when the status changes or,
 * while awake, every 6 ticks, into a circular buffer of 512 that drops the oldest. Get finds the
 * packet at or before the tick and blends toward the next by tick distance, except when that
 * packet is asleep or is the last one.
 */
using System;

using UnityEngine;

internal class SingleObjectVariableRateInterpolatedReplayStream<Packet> where Packet : IMGIInterpolatable<Packet> {
    public enum Status : int {
        Asleep, Awake, Unknown
    }

    const int MAX_PACKETS = 512;
    const int TICKS_PER_REPLAY_PACKET = 6;

    class ReplayPacket {
        public int tick;
        public Status status;
        public Packet p;
        
        public ReplayPacket(int tick, Status status, Packet p) {
            this.tick   = tick;
            this.status = status;
            this.p      = p;
        }
    }
    CircularBuffer<ReplayPacket> m_buffer;
    Status m_status;
    int m_prev_tick;

    public SingleObjectVariableRateInterpolatedReplayStream() {
        m_buffer = new CircularBuffer<ReplayPacket>(MAX_PACKETS);
    }

    public static Status GetRigidbodyStatus(Rigidbody rb) {
        return rb.IsSleeping() ? Status.Asleep : Status.Awake;
    }

    /// <summary>
    /// Must run before recording: the constructor leaves the status at Asleep and the previous tick
    /// at 0, and only this sets Unknown so the first sample is always taken.
    /// </summary>
    public void Reset() {
        m_buffer.Reset();

        m_status = Status.Unknown;
        m_prev_tick  = -1;
    }

    public bool ShouldAdd(int tick, Status s) {
        DORNEMEXDebug.Assert(s != Status.Unknown);
        if (s != m_status) {
            return true;
        }
        // Needs a gap of exactly 6 ticks, so recording must be offered every tick for periodic
        // samples to continue.
        return (m_status == Status.Awake) && (tick - m_prev_tick == TICKS_PER_REPLAY_PACKET);
    }

    public void Add(int tick, Status s, Packet rp) {
        DORNEMEXDebug.Assert(ShouldAdd(tick, s));
        DORNEMEXDebug.Assert(s != Status.Unknown);

        m_buffer.Add(new ReplayPacket(tick, s, rp));

        m_prev_tick = tick;
        m_status    = s;
    }

    public bool CanGet() {
        return m_buffer.ContainsAnyElements();
    }

    // this function interpolates the necessary replay packets
    public Packet Get(int absolute_tick) {
        int idx = m_buffer.GetIndexByTick(absolute_tick, (o) => o.tick);

        var curr_packet = m_buffer.GetByIndex(idx);

        if (curr_packet.status == Status.Asleep || idx == m_buffer.Count() - 1) {
            return curr_packet.p;
        }

        var next_packet = m_buffer.GetByIndex(idx + 1);

        // Packets at ticks 30 and 36 with tick 33 give t = 0.5.
        float t = (float)(absolute_tick - curr_packet.tick)/(float)(next_packet.tick - curr_packet.tick);
        var lp_curr_rp = curr_packet.p;
        var lp_next_rp = next_packet.p;
        return lp_curr_rp.Interpolate(lp_next_rp, t);
    }
}  // public class SingleObjectVariableRateInterpolatedReplayStream
