/*
 * Sends every formatted log line to the native DebugLog function, after the injected ILogFormatter
 * turns the entry into text. The static Log helper skips both and writes straight to the engine
 * console. Close does nothing because this sink holds no resources of its own.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;

namespace DORNEMEX.Debug
{
    class DORNEMEXLog : ILogHandler
    {
        /// <summary>
        /// The native entry point is bound on its first call, so a missing library or symbol shows
        /// up then as an exception and not when the sink is built.
        /// </summary>
        [DllImport("crypto", SetLastError = false)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        public static extern void DebugLog(string s);

        ILogFormatter m_fmt;

        /// <summary>
        /// A line for the engine log, for callers that name this sink.
        /// </summary>
        public static void Log(string fmt, params object[] args)
        {
            UnityEngine.Debug.LogFormat(fmt, args);
        }

        public DORNEMEXLog(ILogFormatter fmt)
        {
            this.m_fmt = fmt;
        }

        void ILogHandler.LogStructured(LogLevel l, string message, LogFields fields)
        {
            DebugLog(m_fmt.FormatStructured(l, message, fields));
        }

        void ILogHandler.Log(LogLevel l, UnityEngine.Object context, string fmt, params object[] args)
        {
            DebugLog(m_fmt.Format(l, context, fmt, args));
        }

        void ILogHandler.Close()
        {   
        }
    }
}
