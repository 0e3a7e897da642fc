// Stand-in for the Unity engine (CoreModule): quality settings, the screen, displays and what the
// machine reports. They keep what is set on them.
using System;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }
	public enum ShadowProjection { CloseFit = 0, StableFit = 1 }
	public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }

	public sealed class QualitySettings : Object
	{
		static int s_level = 5;
		public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		/// <summary>
		/// Only the clamped index is stored; unlike Unity, choosing a level leaves shadowDistance,
		/// vSyncCount and the other settings unchanged.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = Mathf.Clamp(index, 0, names.Length - 1); }
		public static float shadowDistance { get; set; } = 150f;
		public static int shadowCascades { get; set; } = 4;
		public static float shadowCascade2Split { get; set; } = 1f / 3f;
		public static Vector3 shadowCascade4Split { get; set; } = new Vector3(0.067f, 0.2f, 0.467f);
		public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.High;
		public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
		public static float shadowNearPlaneOffset { get; set; } = 3f;
		public static int vSyncCount { get; set; } = 1;
		public static int maximumLODLevel { get; set; }
		public static int antiAliasing { get; set; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	/// <summary>The window the game draws into. Its size is what the Player or the code sets (default 1920x1080).</summary>
	public sealed class Screen
	{
		static int s_width = 1920, s_height = 1080;
		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static bool fullScreen { get; set; } = true;
		public static Resolution[] resolutions
		{
			get
			{
				// Five fixed sizes at 60 Hz, unlike Unity, which lists the modes the monitor
				// reports.
				int[,] sizes = { { 1280, 720 }, { 1600, 900 }, { 1920, 1080 }, { 2560, 1440 }, { 3840, 2160 } };
				return Enumerable.Range(0, sizes.GetLength(0)).Select(i => new Resolution { width = sizes[i, 0], height = sizes[i, 1], refreshRate = 60 }).ToArray();
			}
		}
		public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
		/// <summary>
		/// preferredRefreshRate is ignored here, unlike Unity.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { s_width = width; s_height = height; fullScreen = fullscreen; }
	}

	public class Display
	{
		public static Display[] displays { get; } = { new Display() };
		public static Display main { get { return displays[0]; } }
		public bool active { get; private set; } = true;
		public void Activate() { active = true; }
	}

	/// <summary>What the machine reports about itself, read from the running process where .NET can tell.</summary>
	public sealed class SystemInfo
	{
		public static string processorType { get { return Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static string deviceUniqueIdentifier { get { return Convert.ToHexStringLower(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))); } }
		/// <summary>
		/// Always the Null device here, unlike Unity, which reports the graphics API in use.
		/// </summary>
		public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
	}
}
