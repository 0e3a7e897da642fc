using DORNEMEX;
using System.Diagnostics;
using System.IO;
using DORNEMEX.Debug;
/// Holds a histogram of profiling data -> how often the data fell within a certain period of time.
/// Data is written out to a file named at construction.
///
/// For example, here's a chart that:
///  Covers 30ms to 64ms
///  Has two buckets, one for 30-40ms and one for 40-64ms. All other timings are +1 to the over-max bucket.
///  14568 timings were 30-40ms long.
///  31 timings were over 64ms wide.

/// Nanoseconds Count
/// 30000000  14568
/// 40000000  31
/// >64000000 5
/// 7284004 1
public class DORNEMEXProfiler {

    string m_name;
    long m_min_ns, m_max_ns, m_ns_per_bucket;
    long m_max_observed_ns, m_event_count;

    bool m_log_long_events;

    int[] m_histogram;
    int m_events_over_max;
    long m_start_ticks;

    /// <summary>
    /// Bucket count is (max_ns - min_ns) / ns_per_bucket in integer division. The defaults give
    /// 40,000,000 / 10,000 = 4000 buckets of 10 µs. ns_per_bucket must not be zero, and max_ns must
    /// not be below min_ns.
    /// </summary>
    public DORNEMEXProfiler ( string name, long min_ns = 0, long max_ns = 40000000 /* 40 ms */, long ns_per_bucket = 10000, bool log_long_events = true ) {
        m_name = name;

        m_min_ns = min_ns;
        m_max_ns = max_ns;

        m_ns_per_bucket = ns_per_bucket;

        m_log_long_events = log_long_events;

        m_histogram = new int[( max_ns - min_ns ) / ns_per_bucket];
        m_event_count = 0;
    }

    /// Start and Stop have significant overhead (~100ns) combined.
    /// Avoid profiling tiny functions (a few micros) with these.
    public void Start () {
        m_start_ticks = Stopwatch.GetTimestamp ();
    }

    public long Stop () {
        long end_ticks = Stopwatch.GetTimestamp ();
        long dt_ticks = end_ticks - m_start_ticks;
        // Multiplying before dividing keeps precision finer than one tick: 25,000 ticks at 10 MHz
        // gives 2,500,000 ns. The product overflows a long once dt_ticks passes about 9.2e9.
        long ns = 1000000000 * dt_ticks / Stopwatch.Frequency;

        // With min 0 and 10,000 ns per bucket, 35,000 ns lands in bucket 3.
        long bucket = ( ns - m_min_ns ) / m_ns_per_bucket;

        // too small
        if ( bucket < 0 ) {
            // Timings below min_ns are counted in the first bucket.
            bucket = 0;

        }
        // over the max, append to the infinite bucket and set the max.
        // Separate these so we can have high-accuracy timing for high-frequency calls,
        // and a 'we saw some huge wall-clock times on this call' metric better.
        else if ( bucket >= m_histogram.Length ) {
            // Only over-max events update this, so it stays 0 when none occur.
            if ( ns > m_max_observed_ns ) {
                m_max_observed_ns = ns;
            }

            m_events_over_max++;
            m_event_count++;
            return ns;
        }

        m_histogram[bucket]++;
        m_event_count++;

        return ns;
    }

    /// <summary>
    /// Writes nothing without temporary storage or its subdir. Rows give each bucket's lower bound
    /// and count, then the over-max count, then the largest over-max time with a count of 1.
    /// </summary>
    public void Dump () {
        IPlatformTemporaryStorage tempstorage = PlatformProxy.platformFeatures.GetTemporaryStorage ();
        if ( tempstorage == null ) {
            return;
        }

        string dir = tempstorage.GetSubdir ( "ProfileData" );
        if ( dir == null ) {
            return;
        }

        ILogHandler log;
        string path = System.IO.Path.Combine ( dir, m_name );
        log = FileLoggerAndRotator.CreateLog ( path );

        log.Log ( LogLevel.Report, null, "Nanoseconds\tCount" );

        for ( int i = 0; i < m_histogram.Length; i ++ ) {
            log.Log ( LogLevel.Report, null, "{0}\t{1}", m_min_ns + ( i * m_ns_per_bucket ), m_histogram[i] );
        }

        if ( m_events_over_max > 0 ) {
            log.Log ( LogLevel.Report, null, ">{0}\t{1}", m_max_ns, m_events_over_max );
        }

        if ( m_max_observed_ns > 0 ) {
            log.Log ( LogLevel.Report, null, "{0}\t{1}", m_max_observed_ns, 1 );
        }

        log.Close ();
    }
}
