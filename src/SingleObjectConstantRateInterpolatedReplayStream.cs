/*
 * CircularBuffer keeps the newest n items in a fixed array, addressed by logical index with 0 the
 * oldest, and finds items by tick with a binary search that needs items added in ascending tick
 * order. The constant-rate stream builds on it: it stores one packet every 6 ticks, tracks the
 * tick of the oldest packet held, and on playback turns a tick into two neighbouring packets plus
 * a blend fraction.
 */
using System;

internal class CircularBuffer<T> where T : class {
    public enum AddResult {
        OverwrittenOldElement, Ordinary
    }

    public delegate int BinarySearchComparable<KeyT>(KeyT key, T o);

    T[] m_list;
    /// <summary>
    /// m_wr is the next slot to write; once m_has_wrapped is set the buffer is full and m_wr also
    /// holds the oldest item.
    /// </summary>
    int m_wr;
    bool m_has_wrapped;

    public CircularBuffer(int n) {
        m_list = new T[n];
        Reset();
    }

    static int wrap_add(int idx, int adv, int n) {
        DORNEMEXDebug.Assert(adv >= 0);
        DORNEMEXDebug.Assert(idx >= 0);
        DORNEMEXDebug.Assert(n > 0);

        return (idx + adv) % n;
    }
    
    int next_packet(int idx) {
        return wrap_add(idx, 1, m_list.Length);
    }

    /// <summary>
    /// Logical to array index: with n = 4 and six adds the array is [5, 6, 3, 4] and m_wr = 2, so
    /// logical 0 maps to slot 2 (item 3) and logical 3 to slot 1 (item 6).
    /// </summary>
    int get_packet_idx(int raw_idx) {
        return m_has_wrapped ? wrap_add(m_wr, raw_idx, m_list.Length) : raw_idx;
    }
    int get_packet_count() {
        return m_has_wrapped ? m_list.Length : m_wr;
    }

    /// <summary>
    /// Only the indices are rewound; old references stay in the array until overwritten.
    /// </summary>
    public void Reset() {
        m_wr = 0;
        m_has_wrapped = false;
    }

    /// <summary>
    /// The add that fills the last slot still reports Ordinary; only later adds report an
    /// overwrite.
    /// </summary>
    public AddResult Add(T t) {
        m_list[m_wr] = t;
        m_wr = next_packet(m_wr);
        if (m_has_wrapped) {
            return AddResult.OverwrittenOldElement;
        }

        if (m_wr == 0) {
            m_has_wrapped = true;
        }

        return AddResult.Ordinary;
    }

    public bool ContainsAnyElements() {
        return m_wr != 0 || m_has_wrapped;
    }

    public int Count() {
        return get_packet_count();
    }

    public T GetByIndex(int idx) {
        DORNEMEXDebug.Assert(idx >= 0);
        DORNEMEXDebug.Assert(idx < get_packet_count());

        DORNEMEXDebug.Assert(m_list[idx] != null);
        return m_list[get_packet_idx(idx)];
    }

    public delegate int GetTickFunc(T o);

    /// <summary>
    /// f(key, o) below zero means key sorts before o. A hit returns its logical index; a miss
    /// returns the insertion point negated.
    /// </summary>
    public int BinarySearch<KeyT>(KeyT key, BinarySearchComparable<KeyT> f) {
        int size = Count();
        int lo   = 0;
        int hi   = size;
        while (lo < hi) {
            int idx = (hi + lo) / 2;
            int comp_res = f(key, m_list[get_packet_idx(idx)]);
            if (comp_res == 0) {
                return idx;
            }
            if (comp_res < 0) {
                hi = idx;
            } else {
                lo = idx + 1;
            }
        }

        return -hi; // element not found: return the negated insertion point
    }

    public int GetIndexByTick(int absolute_tick, GetTickFunc get_tick) {
        DORNEMEXDebug.Assert(ContainsAnyElements());
        DORNEMEXDebug.Assert(absolute_tick >= 0);

        // The end checks clamp out-of-range ticks and make the insertion point at least 1, so a
        // miss never returns 0, which would read as a hit.
        T first = GetByIndex(0);
        if (absolute_tick <= get_tick(first)) {
            return 0;
        }

        T last = GetByIndex(Count() - 1);
        if (absolute_tick >= get_tick(last)) {
            return Count() - 1;
        }

        int idx = BinarySearch(absolute_tick, (k, o) => k - get_tick(o));

        if (idx >= 0) {
            return idx;
        }

        // With ticks 10 and 40 and a search for 25, the insertion point is 1, so entry 0, the
        // latest tick not after 25, is returned.
        idx = -idx;
        --idx; // BinarySearch will return the index to insert the new tick, so we subtract one to fetch the element containing the tick

        DORNEMEXDebug.Assert(idx >= 0 && idx < Count());
        DORNEMEXDebug.Assert(idx < Count() - 1);

        return idx;
    }
}  // public class CircularBuffer

internal class SingleObjectConstantRateInterpolatedReplayStream<ReplayPacket> where ReplayPacket : class, IMGIInterpolatable<ReplayPacket> {
    const int TICKS_PER_SEC = 60;                // in game ticks
    const int TICKS_PER_REPLAY_PACKET = 6;       // in game ticks
    const int MAX_DURATION_MINUTES = 30;         // in minutes
    const int MAX_DURATION_SEC     = 30 * 60;     // in sec
    /// <summary>
    /// 30 minutes at 60 ticks per second with one packet per 6 ticks gives 18000 packets.
    /// </summary>
    const int MAX_PACKETS = MAX_DURATION_SEC * TICKS_PER_SEC / TICKS_PER_REPLAY_PACKET;

    int m_start_tick;
    int m_prev_tick;

    CircularBuffer<ReplayPacket> m_buffer;

    public SingleObjectConstantRateInterpolatedReplayStream() {
        m_buffer = new CircularBuffer<ReplayPacket>(MAX_PACKETS);

        Reset();
    }

    public void Reset() {
        m_buffer.Reset();

        m_start_tick = -1;
        m_prev_tick  = -1;
    }

    // const rate: use this for objects which must be recorded and playbacked at a constant rate (ex, cube, tv screeen)
    public bool ShouldAdd(int tick) {
        return m_start_tick < 0 || (tick - m_start_tick) % TICKS_PER_REPLAY_PACKET == 0;
    }

    public void Add(int tick, ReplayPacket rp) {
        DORNEMEXDebug.Assert(ShouldAdd(tick));

        if (m_start_tick < 0) {
            m_start_tick = tick;
        } else {
    	    // Consecutive adds must be exactly 6 ticks apart.
    	    DORNEMEXDebug.Assert(tick - m_prev_tick == TICKS_PER_REPLAY_PACKET);
            DORNEMEXDebug.Assert((tick - m_start_tick) % TICKS_PER_REPLAY_PACKET == 0);
        }

        var res = m_buffer.Add(rp);
        // Dropping the oldest packet moves the start one packet interval later, keeping index =
        // (tick - start) / 6 valid.
        if (res == CircularBuffer<ReplayPacket>.AddResult.OverwrittenOldElement) {
            m_start_tick += TICKS_PER_REPLAY_PACKET;
        }

        m_prev_tick = tick;
    }

    public bool CanGet() {
        return m_buffer.ContainsAnyElements();
    }

    // this function interpolates the necessary replay packets
    public ReplayPacket Get(int absolute_tick) {
        DORNEMEXDebug.Assert(CanGet());
        DORNEMEXDebug.Assert(absolute_tick >= 0);
        
        int delta_tick = absolute_tick - m_start_tick;
        if (delta_tick <= 0) {
            return m_buffer.GetByIndex(0);
        } else {
            int idx = delta_tick / TICKS_PER_REPLAY_PACKET;
            if (idx >= m_buffer.Count() - 1) {
                return m_buffer.GetByIndex(m_buffer.Count() - 1);
            }

            // With start 100 and tick 115, delta is 15, so packet 2 (tick 112) and packet 3 (tick
            // 118) are blended with t = 3 / 6 = 0.5.
            float t = (delta_tick % TICKS_PER_REPLAY_PACKET) / (float)TICKS_PER_REPLAY_PACKET;
            var lp_curr_rp = m_buffer.GetByIndex(idx);
            var lp_next_rp = m_buffer.GetByIndex(idx + 1);
            return lp_curr_rp.Interpolate(lp_next_rp, t);
        }
    }
}  // public class SingleObjectConstantRateInterpolatedReplayStream
