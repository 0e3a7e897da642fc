/*
 * Routes game diagnostics through one Log instance, reached through Log.Instance, whose MultiLog
 * passes each entry on to a set of handlers. The constructor fills that MultiLog with a console or
 * Unity handler, plus an optional file handler. The static entry points fetch the set through
 * get_handler and forward a level, an optional Unity context object, and a format with arguments.
 * NotifyUnityLog feeds in Unity's own messages, keeping only errors, asserts and exceptions.
 * Entering multiplayer adds a socket handler to the shared set and leaving removes and closes it,
 * so those calls pair up. LogEnd closes the set and destroys the instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.Debug
{
    public class Log : LazySingleton<Log>
    {
        /// <summary>
        /// Combined handler that every static call writes to; because it is a MultiLog, handlers
        /// can join or leave while the game runs, as the multiplayer calls do.
        /// </summary>
        MultiLog m_handler;
        /// <summary>
        /// Kept so NotifyLeaveMultiplayer can remove and close the exact handler that
        /// NotifyEnterMultiplayer added; it is set back to null on leave.
        /// </summary>
        ILogHandler m_multiplayer_log_handler;

        /// <summary>
        /// The stdout handler takes the place of the Unity handler rather than joining it, so
        /// exactly one of the two is always present. With both checks below returning false, the
        /// set holds only a UnityLog.
        /// </summary>
        public Log () : base(BaseSingleton<Log>.BaseSingletonFlags.NONE)
        {
            MultiLog h = new MultiLog();

            if (should_log_to_stdout())
            {
                h.Add(new DORNEMEXLog(new HumanReadableFormatter()));
            }
            else
            {
                h.Add(new UnityLog());
            }

            if (should_log_to_file())
            {
                h.Add(make_default_file_log());
            }

            m_handler = h;
        }

        /// <summary>
        /// Joins the name onto the directory named by the temp environment variable; if that
        /// variable is unset, Path.Combine receives null and throws ArgumentNullException.
        /// </summary>
        static string get_filename_in_temp_dir (string filename)
        {
            return Path.Combine (Environment.GetEnvironmentVariable ("temp"), filename);
        }

        static bool should_log_to_file ()
        {
            return false;
        }

        static bool should_log_to_stdout ()
        {
            return false;
        }

        static ILogHandler get_handler ()
        {
            return Log.Instance.m_handler;
        }

        /// <summary>
        /// Writes the header entries straight into the new handler before returning it, so each
        /// handler built by the factories starts with that header ahead of any routed entry.
        /// </summary>
        static ILogHandler write_header (ILogHandler h)
        {
            HeaderWriter.WriteHeader (h);
            return h;
        }

        /// <summary>
        /// For example, a product named Game gives Game.log, placed in the temp directory by
        /// make_default_file_log.
        /// </summary>
        static string default_log_filename ()
        {
            return Application.productName + ".log";
        }

        static ILogHandler make_default_file_log ()
        {
            return write_header (FileLoggerAndRotator.CreateLog (get_filename_in_temp_dir (default_log_filename ())));
        }

        static ILogHandler make_logitio_log ()
        {
            TCPLog l = new TCPLog ("LOGIT_STACK_ID-ls.logit.io",
                                   11913,
                                   TCPLog.TLS.None,
                                   new JSONFormatter ());

            return write_header (l);
        }

        /// <summary>
        /// The RSyslogFormatter receives this machine's hostname and program name from HeaderWriter
        /// alongside the inner formatter, which still produces the message body.
        /// </summary>
        static ILogFormatter rsyslog_wrap (ILogFormatter fmt)
        {
            string hostname = HeaderWriter.get_hostname ();
            string programname = HeaderWriter.get_programname ();
            return new RSyslogFormatter (hostname, programname, fmt);
        }

        static ILogHandler make_ufans_log ()
        {
            TCPLog l = new TCPLog ("192.168.2.246",
                                   514,
                                   TCPLog.TLS.None,
                                   rsyslog_wrap (new HumanReadableFormatter ()));
            return write_header (l);
        }

        /// <summary>
        /// Socket handler to the local machine, created by NotifyEnterMultiplayer; its header is
        /// written before it joins the MultiLog.
        /// </summary>
        static ILogHandler make_localhost_log()
        {
            TCPLog l = new TCPLog("127.0.0.1",
                                  4000,
                                  TCPLog.TLS.None,
                                  rsyslog_wrap(new HumanReadableFormatter()));
            return write_header(l);
        }

        static ILogHandler make_papertrail_log()
        {
            TCPLog l = new TCPLog("logs4.papertrailapp.com",
                                  10329,
                                  TCPLog.TLS.None,
                                  rsyslog_wrap(new HumanReadableFormatter()));
            return write_header(l);
        }

        static ILogHandler make_rsyslog_test_log ()
        {
            return write_header (new FileLog (get_filename_in_temp_dir ("rsyslogtest.log"),
                                              rsyslog_wrap (new HumanReadableFormatter ())));
        }

        static ILogHandler make_json_test_log ()
        {
            return write_header (new FileLog (get_filename_in_temp_dir ("jsontest.log"),
                                              new JSONFormatter ()));
        }

        /// <summary>
        /// Only Exception, Error and Assert pass; plain Log and Warning messages from Unity are not
        /// recorded.
        /// </summary>
        static bool should_record_unity_log (LogType log_type)
        {
            switch (log_type)
            {
            case LogType.Exception:
            case LogType.Error:
            case LogType.Assert:
                return true;
            default:
                return false;
            }
        }

        /// <summary>
        /// Exception, Assert and Error all map to UnityPanic, and any value not listed falls
        /// through to UnityPanic as well.
        /// </summary>
        static LogLevel convert_unity_logtype (LogType log_type)
        {
            switch (log_type)
            {
            case LogType.Exception:
                return LogLevel.UnityPanic;
            case LogType.Assert:
                return LogLevel.UnityPanic;
            case LogType.Warning:
                return LogLevel.UnityWarning;
            case LogType.Log:
                return LogLevel.UnityReport;
            case LogType.Error:
                return LogLevel.UnityPanic;
            }
            return LogLevel.UnityPanic;
        }

        public void LogBegin()
        {
        }

        /// <summary>
        /// Closes the combined handler before Destroy runs, so the open handlers are released while
        /// the instance still exists.
        /// </summary>
        public void LogEnd()
        {
            m_handler.Close ();
            Destroy ();
        }

        static bool enable_multiplayer_log()
        {
            return true;
        }
        
        /// <summary>
        /// Because of the Conditional attribute, calls to this method are dropped at compile time
        /// unless DORNEMEX_ENABLE_LOGGING is defined where they are made, so no multiplayer handler
        /// is created in such builds.
        /// </summary>
        [Conditional ("DORNEMEX_ENABLE_LOGGING")]
        public void NotifyEnterMultiplayer()
        {
            if (enable_multiplayer_log())
            {
                m_multiplayer_log_handler = make_localhost_log();
                m_handler.Add(m_multiplayer_log_handler);
            }
        }

        [Conditional ("DORNEMEX_ENABLE_LOGGING")]
        public void NotifyLeaveMultiplayer()
        {
            if (enable_multiplayer_log())
            {
                // Removal comes before Close so the MultiLog stops routing entries to the handler
                // before it shuts.
                m_handler.Remove(m_multiplayer_log_handler);
                m_multiplayer_log_handler.Close();
                m_multiplayer_log_handler = null;
            }
        }

        [Conditional ("DORNEMEX_ENABLE_LOGGING")]
        public static void NotifyUnityLog(string message,
                                          string stack_trace,
                                          LogType log_type)
        {
            // Filtering happens before any LogFields is built, so dropped messages cost no
            // allocation.
            if (! should_record_unity_log(log_type))
            {
                return;
            }
            // A null stack trace yields null fields rather than an empty LogFields, so the handler
            // gets no stack_trace key at all.
            LogFields f = stack_trace == null ? null : (new LogFields().Add("stack_trace", stack_trace));

            get_handler().LogStructured(convert_unity_logtype(log_type),
                                        message,
                                        f);
        }

        [Conditional ("DORNEMEX_ENABLE_LOGGING")]
        public static void LogStructured(LogLevel l, string message, LogFields fields)
        {
            get_handler().LogStructured(l, message, fields);
        }

        // Logs that are considered useful for release and debug
        [Conditional ("DORNEMEX_ENABLE_LOGGING")]
        public static void LogReport(string format, params object[] args)
        {
            // A null context means the entry carries no Unity object.
            get_handler().Log(LogLevel.Report,
                              null,
                              format,
                              args);
        }

        [Conditional ("DORNEMEX_ENABLE_LOGGING")]
        public static void LogReport(UnityEngine.Object context,
                                     string format,
                                     params object[] args)
        {
            get_handler().Log(LogLevel.Report,
                              context,
                              format,
                              args);
        }
        
        public static void LogReportFormat(string format, params object[] args)
        {
        }

        public static void LogReportFormat(UnityEngine.Object context,
                                     string format,
                                     params object[] args)
        {
        }

        // Forces the log to also appear on release
        public static void ReleaseLogReport(string format, params object[] args)
        {
            // Unlike LogReport, this method has no Conditional attribute, so its calls survive
            // compilation without DORNEMEX_ENABLE_LOGGING and still reach the handler set.
            get_handler().Log(LogLevel.Report,
                              null,
                              format,
                              args);
        }

        [Conditional ("DORNEMEX_ENABLE_LOGGING")]
        public static void LogError(string format, params object[] args)
        {
            // Errors are written at Panic level; the overload below differs only in passing a
            // context object through.
            get_handler().Log(LogLevel.Panic,
                              null,
                              format, 
                              args);
            
        }

        [Conditional ("DORNEMEX_ENABLE_LOGGING")]
        public static void LogError(UnityEngine.Object context,
                                    string format,
                                    params object[] args)
        {
            get_handler().Log(LogLevel.Panic,
                              context, 
                              format, 
                              args);
            
        }
        
        public static void LogErrorFormat(string format, params object[] args)
        {
        }

        public static void LogErrorFormat(UnityEngine.Object context,
                                    string format,
                                    params object[] args)
        {
        }

        [Conditional ("DORNEMEX_ENABLE_LOGGING")]
        public static void LogWarning(string format, params object[] args)
        {
            // Warnings use the Warning level, kept apart from the UnityWarning level that
            // convert_unity_logtype produces.
            get_handler().Log(LogLevel.Warning,
                              null,
                              format, 
                              args);
        }

        [Conditional ("DORNEMEX_ENABLE_LOGGING")]
        public static void LogWarning(UnityEngine.Object context,
                                      string format,
                                      params object[] args)
        {
            get_handler().Log(LogLevel.Warning,
                              context,
                              format,
                              args);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
        }

        public static void LogWarningFormat(UnityEngine.Object context,
                                      string format,
                                      params object[] args)
        {
        }

        [Conditional ("VERBOSE_LOG")]
        public static void LogVerbose(string format, params object[] args)
        {
        }

        public static void LogVerboseFormat(string format, params object[] args)
        {
        }
    }
}
