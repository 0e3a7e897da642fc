/*
 * Appends each formatted entry as one line to a named file, reopening the file for every entry so
 * nothing stays open between calls. Any file already at that path is deleted when the sink is
 * built, so each run starts with an empty log.
 */
using System;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace DORNEMEX.Debug
{
    public class FileLog : ILogHandler
    {
        private ILogFormatter m_fmt;
        private string m_filename;

        public FileLog(string filename, ILogFormatter fmt)
        {
            // Deleting here, rather than truncating on first write, means a run that logs nothing
            // leaves no file behind.
            if(File.Exists(filename))
            {
                File.Delete(filename);
            }

            this.m_filename = filename;
            this.m_fmt = fmt;
        }

        void ILogHandler.LogStructured(LogLevel l, string message, LogFields fields)
        {
			var s = m_fmt.FormatStructured(l, message, fields);
            // Append mode creates the file on the first write; disposing the writer flushes and
            // closes it after every line.
            using (StreamWriter sw = new StreamWriter(this.m_filename, true)) {
				sw.WriteLine(s);
            }
        }

        void ILogHandler.Log(LogLevel l, UnityEngine.Object context, string fmt, params object[] args)
        {
			var s = m_fmt.Format(l, context, fmt, args);
            using (StreamWriter sw = new StreamWriter(this.m_filename, true)) {
				sw.WriteLine(s);
            }
        }

        void ILogHandler.Close()
        {
        }
    }
}
