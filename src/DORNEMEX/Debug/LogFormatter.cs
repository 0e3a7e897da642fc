/*
 * Three ILogFormatter implementations turn a level, a message and optional fields into one line of
 * text. JSONFormatter emits a JSON object with fields, level, message and a local timestamp.
 * HumanReadableFormatter emits a level prefix, the message and space-separated key=value pairs.
 * RSyslogFormatter puts a syslog-style header in front of whatever its inner formatter produces.
 * In every formatter the plain Format path expands the format string first and ignores the context
 * object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;
using UnityEngine;

namespace DORNEMEX.Debug
{
    class JSONFormatter : ILogFormatter
    {
        /// <summary>
        /// The field names here become the JSON keys, so renaming one changes the output; when no
        /// fields are given, the entry serializes as "fields":null.
        /// </summary>
        private struct json_data {
            public Dictionary<string, object> fields;
            public string level;
            public string message;
            public string time;
        }

        public JSONFormatter()
        {
            
        }

        /// <summary>
        /// Engine-originated levels map to the same strings as their plain counterparts; for
        /// example, UnityWarning gives "warning". Any other value gives an empty string.
        /// </summary>
        public static string LevelString(LogLevel l)
        {
            switch(l)
            {
                case LogLevel.Report:
                    return "info";
                case LogLevel.Warning:
                    return "warning";
                case LogLevel.Panic:
                    return "panic";
                case LogLevel.UnityReport:
                    return "info";
                case LogLevel.UnityWarning:
                    return "warning";
                case LogLevel.UnityPanic:
                    return "panic";
            }
            return string.Empty;
        }
        string ILogFormatter.FormatStructured(LogLevel l, string message, LogFields fields)
        {
            var js = new json_data {
                fields = fields == null ? null : fields.GetList(),
                level = JSONFormatter.LevelString(l),
                message = message,
                time = DateTime.Now.ToString("o")
            };

            return JsonConvert.SerializeObject(js);
        }

        string ILogFormatter.Format(LogLevel l, UnityEngine.Object context, string fmt, params object[] args)
        {
            // An explicit interface member is reachable only through the interface, hence the
            // cast. string.Format throws FormatException when a placeholder has no matching
            // argument.
            var o = (ILogFormatter)this;
            return o.FormatStructured(l, string.Format(fmt, args), null);
        }
    }

	class HumanReadableFormatter : ILogFormatter
    {

		public HumanReadableFormatter() {
		}

		/// <summary>
		/// Each Unity level shares the prefix of its plain counterpart; Report and unknown values
		/// get no prefix.
		/// </summary>
		static string prefix(LogLevel l) {
			switch(l) {
				case LogLevel.Report:
					return string.Empty;
				case LogLevel.Warning:
					return "[WARNING]: ";
				case LogLevel.Panic:
					return "[ERROR]: ";
                case LogLevel.UnityReport:
                    return string.Empty;
                case LogLevel.UnityWarning:
                    return "[WARNING]: ";
                case LogLevel.UnityPanic:
                    return "[ERROR]: ";
            }
			return string.Empty;
		}

		public static void AddFields(StringBuilder sb, LogFields fields)
		{
			if (fields != null) {
				foreach(var kv in fields.GetList()) {
					// AppendFormat prints a null value as an empty string, so a null field appears
					// as " key=".
					sb.AppendFormat(" {0}={1}", kv.Key, kv.Value);
				}
			}
		}

        string ILogFormatter.FormatStructured(LogLevel level, string message, LogFields fields)
		{
			var sb = new StringBuilder();
			sb.Append(prefix(level));
			sb.Append(message);
			HumanReadableFormatter.AddFields(sb, fields);
			return sb.ToString();
		}

        string ILogFormatter.Format(LogLevel l, UnityEngine.Object context, string fmt, params object[] args)
		{
			var sb = new StringBuilder();
			sb.Append(prefix(l));
			sb.AppendFormat(fmt, args);
			return sb.ToString();
		}
	}

	class RSyslogFormatter : ILogFormatter {
		string m_hostname;
		string m_program_name;
		ILogFormatter m_fmt;

		public RSyslogFormatter(string hostname, string program_name, ILogFormatter fmt) {
			// The header is space-delimited, so a space inside the host or program name would
			// shift every later header field. A null argument throws at Replace.
			m_hostname = remove_whitespace(hostname);
			m_program_name = remove_whitespace(program_name);
			m_fmt = fmt;
		}

		static string remove_whitespace(string s) {
			return s.Replace(' ', '_').Replace('\t', '_');
		}

		void init_sb(StringBuilder sb) {
			// The header has a fixed priority and version, the ISO 8601 local time, the host, the
			// program name, then three '-' placeholders. The inner formatter's text follows
			// directly after it.
			sb.AppendFormat("<22>1 {0} {1} {2} - - - ", DateTime.Now.ToString("o"), m_hostname, m_program_name);
		}

        string ILogFormatter.FormatStructured(LogLevel l, string message, LogFields fields) {
			var sb = new StringBuilder();
			init_sb(sb);
			sb.Append(m_fmt.FormatStructured(l, message, fields));
			return sb.ToString();
		}

        string ILogFormatter.Format(LogLevel l, UnityEngine.Object context, string fmt, params object[] args) {
			var sb = new StringBuilder();
			init_sb(sb);
			sb.Append(m_fmt.Format(l, context, fmt, args));
			return sb.ToString();
		}
	}
}
