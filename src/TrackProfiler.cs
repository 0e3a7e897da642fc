using UnityEngine;
using DORNEMEX.Types;

/// <summary>
/// Frame times of each race while Policy.ProfileEachEvent runs every event: one histogram per race,
/// written out by DORNEMEXProfiler when the race ends.
/// </summary>
public class TrackProfiler : MonoPersistentSingleton<TrackProfiler>
{
	DORNEMEXProfiler m_profiler;
	int m_race_count;

	public static void InitProfileLog()
	{
		if (!isInstantiated)
		{
			new GameObject("TrackProfiler", typeof(TrackProfiler));
		}
	}

	public void StartRace()
	{
		m_race_count++;
		m_profiler = new DORNEMEXProfiler(string.Format("TrackProfile{0:D3}.txt", m_race_count));
		m_profiler.Start();
	}

	public void EndRace()
	{
		if (m_profiler != null)
		{
			m_profiler.Dump();
			m_profiler = null;
		}
	}

	void Update()
	{
		// Each frame's time is measured from the previous frame's Update.
		if (m_profiler != null)
		{
			m_profiler.Stop();
			m_profiler.Start();
		}
	}
}
