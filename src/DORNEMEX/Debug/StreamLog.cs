/*
 * Writes each formatted entry as one line to a caller-supplied StreamWriter and keeps it open
 * until Close. Flushing after every line puts each entry into the stream immediately instead of
 * leaving it in the writer's buffer.
 */
using System;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace DORNEMEX.Debug {
	public class StreamLog : ILogHandler {
		private StreamWriter m_streamwriter;
		private ILogFormatter m_fmt;

		public StreamLog(StreamWriter w, ILogFormatter fmt) {
			m_streamwriter = w;
			m_fmt = fmt;
		}

        void ILogHandler.LogStructured(LogLevel l, string message, LogFields fields)
        {
			m_streamwriter.WriteLine(m_fmt.FormatStructured(l, message, fields));
            m_streamwriter.Flush();
		}

        void ILogHandler.Log(LogLevel l, UnityEngine.Object context, string fmt, params object[] args)
        {
			m_streamwriter.WriteLine(m_fmt.Format(l, context, fmt, args));
            m_streamwriter.Flush();
		}

        void ILogHandler.Close()
        {
            // Closing disposes the writer and its stream; any log call after this throws
            // ObjectDisposedException.
            m_streamwriter.Close();
		}
	}
}
