/*
 * Measures the average frame time over half-second windows and writes the samples to a text file
 * when a lap ends. NotifyUpdate runs per frame, and NotifyFinishLap writes the file and then
 * resets the logger for the next lap.
 */
using UnityEngine;
using System;
using System.IO;

internal class MillisecondsPerFrameLogger
{
    const float MAX_LAPTIME         = 150f;
    const float SECONDS_PER_SAMPLE  = 0.5f;
    /// <summary>
    /// 150 / 0.5 leaves room for 300 samples.
    /// </summary>
    const int   MAX_SAMPLES         = (int)(MAX_LAPTIME/SECONDS_PER_SAMPLE);

    float[] m_time;
    int     m_time_cnt;
    int     m_frame_cnt;
    float   m_time_accum;
    string  m_trackname;

    public MillisecondsPerFrameLogger(string trackname)
    {
        m_time      = new float[MAX_SAMPLES];
        m_time_cnt  = 0;
        m_trackname = trackname;
    }


    public void NotifyUpdate()
    {
        m_frame_cnt++;
        m_time_accum += Time.deltaTime;
        if(m_time_accum > SECONDS_PER_SAMPLE)
        {
            if(m_time_cnt < m_time.Length)
            {
                // For example, 30 frames totalling 0.51 s give 1000*0.51/30 = 17 ms.
                float delta_time_per_frame = ( 1000*(m_time_accum / m_frame_cnt) );
                m_time[m_time_cnt++] = delta_time_per_frame;
            }

            // The window is reset even when the buffer is full, so any sample after the 300th is
            // dropped.
            m_time_accum    = 0;
            m_frame_cnt     = 0;
        }
    }

    public void Reset()
    {
        m_time_cnt  = 0;
        m_frame_cnt = 0;
        m_time_accum= 0;
    }

    public void NotifyFinishLap(int lap)
    {
        string path = string.Format("c:\\temp\\{0}-lap{1}.txt", m_trackname, lap);
        using(var fp = new StreamWriter(path))
        {
            fp.WriteLine(string.Format("--- Written at {0}", System.DateTime.Now));
            for(int i=0; i<m_time_cnt; i++)
            {
                fp.WriteLine(string.Format("{0}", m_time[i].ToString()));
            }
        }
        Reset();
    }
}
