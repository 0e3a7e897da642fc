using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Stage configuration and status of the native simulation's types (see PhysType.cs).
/// </summary>
namespace PhysType
{
	[StructLayout(LayoutKind.Sequential)]
	public struct StageConfiguration
	{
		public int stage_cnt;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = Limits.MAX_STAGES)]
		public int[] end_lap;

		public bool IsEnabled()
		{
			return stage_cnt > 0;
		}

		public bool IsValid()
		{
			if (end_lap == null || end_lap.Length != Limits.MAX_STAGES || stage_cnt < 0 || stage_cnt > Limits.MAX_STAGES)
				return false;
			for (int i = 1; i < stage_cnt; ++i)
			{
				if (end_lap[i] <= end_lap[i - 1])
					return false;
			}
			return true;
		}

		public static StageConfiguration CreateEmpty()
		{
			StageConfiguration c = new StageConfiguration();
			c.stage_cnt = 0;
			c.end_lap = new int[Limits.MAX_STAGES];
			return c;
		}

		/// <summary>Three stages splitting race_laps in even thirds (for testing).</summary>
		public static StageConfiguration CreateBogus(int race_laps)
		{
			StageConfiguration c = CreateEmpty();
			if (race_laps < Limits.MAX_STAGES)
				return c;
			c.stage_cnt = Limits.MAX_STAGES;
			c.end_lap[0] = race_laps / 3;
			c.end_lap[1] = (2 * race_laps) / 3;
			c.end_lap[2] = race_laps;
			return c;
		}

		/// <summary>The event's stage ends, scaled from its own lap count to lap_cnt.</summary>
		public static StageConfiguration CreateFromEventInfo(IEventInfo ei, int lap_cnt)
		{
			StageConfiguration c = CreateEmpty();
			if (ei == null || ei.laps <= 0 || ei.stage1EndLap <= 0 || ei.stage2EndLap <= ei.stage1EndLap)
				return c;
			int s1 = Mathf.Max(1, Mathf.RoundToInt((float)ei.stage1EndLap * lap_cnt / ei.laps));
			int s2 = Mathf.Max(s1 + 1, Mathf.RoundToInt((float)ei.stage2EndLap * lap_cnt / ei.laps));
			if (s2 >= lap_cnt)
				return c;
			c.stage_cnt = Limits.MAX_STAGES;
			c.end_lap[0] = s1;
			c.end_lap[1] = s2;
			c.end_lap[2] = lap_cnt;
			return c;
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	public class StageStatus
	{
		public StageConfiguration cfg = StageConfiguration.CreateEmpty();
		public int cur_stage;
		public StageState state;

		/// <summary>Lap the current stage starts from: the previous stage's end lap, 0 for the first.</summary>
		public int cur_stage_start_lap { get { return cur_stage > 0 ? cfg.end_lap[cur_stage - 1] : 0; } }
		public int cur_stage_end_lap { get { return cfg.end_lap[cur_stage]; } }
	}
}
