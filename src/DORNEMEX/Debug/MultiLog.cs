/*
 * Fans each log call out to every registered handler in the order they were added, so one call can
 * reach file, network and console sinks alike. An exception from one handler stops delivery to the
 * handlers after it. Remove drops only the first matching entry.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace DORNEMEX.Debug {
	public class MultiLog : ILogHandler {
		private List<ILogHandler> m_list;

		public MultiLog() {
			m_list = new List<ILogHandler>();
		}

		public void Add(ILogHandler h) {
			m_list.Add(h);
		}

		public void Remove(ILogHandler h) {
			m_list.Remove(h);
		}

		public void LogStructured(LogLevel l, string message, LogFields fields) {
			for(int i = 0; i < m_list.Count; i++) {
				m_list[i].LogStructured(l, message, fields);
			}
		}

		public void Log(LogLevel l, UnityEngine.Object context, string fmt, params object[] args) {
			for(int i = 0; i < m_list.Count; i++) {
				m_list[i].Log(l, context, fmt, args);
			}
		}

		/// <summary>
		/// Handlers stay in the list after Close, so later log calls still reach them.
		/// </summary>
		public void Close() {
			for(int i = 0; i < m_list.Count; i++) {
				m_list[i].Close();
			}
		}

	}
}
