/*
 * Chainable builder of key-value pairs for one structured log entry; GetList returns the
 * underlying dictionary itself.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace DORNEMEX.Debug {
	public class LogFields {
		private Dictionary<string, object> m_f;
		public LogFields() {
			m_f = new Dictionary<string, object>();
		}

		public LogFields Add(string k, object v) {
			// Dictionary.Add throws ArgumentException on a repeated key, so each key can be added
			// once per instance.
			m_f.Add(k, v);
			return this;
		}

		public Dictionary<string, object> GetList() {
			return m_f;
		}
	}
}
