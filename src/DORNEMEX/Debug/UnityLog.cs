/*
 * Forwards log entries to the engine console, choosing LogFormat, LogWarningFormat or
 * LogErrorFormat by level. Entries at the Unity* levels are skipped, so only the program's own
 * levels reach the console through this sink. Structured entries are flattened to the message
 * followed by key=value pairs, using HumanReadableFormatter.AddFields.
 */
using System;
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace DORNEMEX.Debug
{
    public class UnityLog : ILogHandler
    {
        /// <summary>
        /// The two delegate shapes match the engine methods with and without a context object, so
        /// one lookup per level can return the method group.
        /// </summary>
        delegate void unity_context_log_f(UnityEngine.Object context, string fmt, params object[] args);
        delegate void unity_nocontext_log_f(string fmt, params object[] args);

        static bool is_apparently_unity_log(LogLevel l) {
            switch (l) {
                case LogLevel.Report:
                    return false;
                case LogLevel.Warning:
                    return false;
                case LogLevel.Panic:
                    return false;
                case LogLevel.UnityReport:
                    return true;
                case LogLevel.UnityWarning:
                    return true;
                case LogLevel.UnityPanic:
                    return true;
            }
            return false;
        }

		private static unity_nocontext_log_f get_nocontext_log_f(LogLevel l)
		{
			switch (l) {
				case LogLevel.Report:
					return UnityEngine.Debug.LogFormat;
				case LogLevel.Warning:
					return UnityEngine.Debug.LogWarningFormat;
				case LogLevel.Panic:
					return UnityEngine.Debug.LogErrorFormat;
			}
			// Callers return before Unity* levels get here, so this fallback handles only unknown
			// values and shows them as errors.
			return UnityEngine.Debug.LogErrorFormat;
		}

		private static unity_context_log_f get_context_log_f(LogLevel l)
		{
			switch (l) {
				case LogLevel.Report:
					return UnityEngine.Debug.LogFormat;
				case LogLevel.Warning:
					return UnityEngine.Debug.LogWarningFormat;
				case LogLevel.Panic:
					return UnityEngine.Debug.LogErrorFormat;
			}
			return UnityEngine.Debug.LogErrorFormat;
		}


        void ILogHandler.LogStructured(LogLevel l, string message, LogFields fields)
        {
            if (UnityLog.is_apparently_unity_log(l)) {
                return;
            }

			var sb = new StringBuilder();
			sb.Append(message);
			HumanReadableFormatter.AddFields(sb, fields);

			var f = get_nocontext_log_f(l);
			// Passing the text as the argument of "{0}" stops braces in the message or field
			// values from being read as format placeholders.
			f("{0}", sb.ToString());
		}


        void ILogHandler.Log(LogLevel l, UnityEngine.Object context, string fmt, params object[] args)
        {
            if (UnityLog.is_apparently_unity_log(l)) {
                return;
            }

			if (context == null) {
				var f = get_nocontext_log_f(l);
				f(fmt, args);
			} else {
				var f = get_context_log_f(l);
				// With a context object, the engine console can link the entry to that object.
				f(context, fmt, args);
			}
        }

        void ILogHandler.Close()
        {
        }
    }
}
