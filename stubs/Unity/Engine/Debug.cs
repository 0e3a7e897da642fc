// Stand-in for the Unity engine: Debug. Messages go to Application's log events.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Fixed false; Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static bool developerConsoleVisible { get; set; }

		static string Text(object message, Object context) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Application.Log(Text(message, null), Environment.StackTrace, LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Application.Log(Text(message, null), Environment.StackTrace, LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Application.Log(Text(message, null), Environment.StackTrace, LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void LogAssertion(object message) { Application.Log(Text(message, null), Environment.StackTrace, LogType.Assert); }

		/// <summary>
		/// Unity's Assert overloads carry [Conditional("UNITY_ASSERTIONS")] and vanish from release
		/// builds; these have no such attribute, so a failing assertion always logs.
		/// </summary>
		public static void Assert(bool condition) { if (!condition) LogAssertion("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogAssertion(message); }
		public static void Assert(bool condition, string message) { if (!condition) LogAssertion(message); }
		public static void Assert(bool condition, object message, Object context) { Assert(condition, message); }
		public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) LogAssertion(string.Format(format, args)); }

		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
	}
}
