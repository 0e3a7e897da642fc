// Stand-in for the Unity engine: Time. A frame advances the clock by a fixed step, so runs are repeatable.
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameStep = 1f / 60f;
		static bool s_in_fixed;
		static float s_time, s_unscaled, s_fixed_time, s_delta;

		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get; private set; }
		public static int captureFramerate { get; set; }
		public static float time { get { return s_in_fixed ? s_fixed_time : s_time; } }
		public static float timeSinceLevelLoad { get { return s_time - s_level_load; } }
		static float s_level_load;
		public static float fixedTime { get { return s_fixed_time; } }
		public static float unscaledTime { get { return s_unscaled; } }
		public static float fixedUnscaledTime { get { return s_fixed_time; } }
		public static float realtimeSinceStartup { get { return s_unscaled; } }
		public static float deltaTime { get { return s_in_fixed ? fixedDeltaTime : s_delta; } }
		public static float unscaledDeltaTime { get { return FrameStep; } }
		public static float smoothDeltaTime { get { return s_delta; } }
		public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }

		internal static void BeginFrame()
		{
			frameCount++;
			// Unlike Unity, deltaTime is never clamped to maximumDeltaTime, and captureFramerate
			// is never read.
			s_delta = FrameStep * timeScale;
			s_time += s_delta;
			s_unscaled += FrameStep;
		}
		internal static void BeginFixedStep() { s_in_fixed = true; s_fixed_time += fixedDeltaTime; }
		internal static void EndFixedSteps() { s_in_fixed = false; }
		internal static void LevelLoaded() { s_level_load = s_time; }
	}
}
