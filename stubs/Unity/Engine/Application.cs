// Stand-in for the Unity engine: Application, the player's settings and its log events.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, PS4 = 25, XboxOne = 27, Switch = 32 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum SystemLanguage { English = 10, French = 14, German = 15, Spanish = 34, Unknown = 42 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;
		public static event Func<bool> wantsToQuit;

		/// <summary>The player's name for the product; it names the user folder.</summary>
		public static string productName { get; internal set; } = "RacingGame";
		public static string companyName { get; internal set; } = "DORNEMEX";
		public static string version { get; internal set; } = "1.0";
		public static string unityVersion { get { return "2019.4.0f1"; } }
		public static string identifier { get { return companyName + "." + productName; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isFocused { get { return true; } }
		public static bool isBatchMode { get { return true; } }
		public static bool runInBackground { get; set; } = true;
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		static string s_data_path;
		/// <summary>The folder the player runs from: the game assembly's folder.</summary>
		public static string dataPath { get { return s_data_path ?? (s_data_path = AppContext.BaseDirectory.TrimEnd('/', '\\')); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		/// <summary>
		/// Unity's Windows player uses the LocalLow folder here, not Local; this stub also creates
		/// the folder on every read.
		/// </summary>
		public static string persistentDataPath { get { return Folder("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName, productName)); } }
		public static string temporaryCachePath { get { return Folder("UNITY_TEMPORARY_CACHE_PATH", Path.Combine(Path.GetTempPath(), companyName, productName)); } }

		static string Folder(string setting, string fallback)
		{
			string path = Environment.GetEnvironmentVariable(setting);
			if (string.IsNullOrEmpty(path)) path = fallback;
			Directory.CreateDirectory(path);
			return path;
		}

		public static void Quit() { Quit(0); }
		/// <summary>
		/// Unlike Unity, which ends the player, this only records the request and the exit code and
		/// raises quitting, so the loop must stop on Engine.QuitRequested; a second call does
		/// nothing.
		/// </summary>
		public static void Quit(int exitCode)
		{
			if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
			if (Engine.s_quit_requested) return;
			Engine.s_quit_requested = true;
			ExitCode = exitCode;
			quitting?.Invoke();
		}
		public static int ExitCode { get; private set; }

		/// <summary>
		/// Unity opens the URL; this only logs it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
			logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
		}
	}
}
