/*
 * Converts objects to and from indented UTF-8 JSON with every type name embedded, either in the
 * calling thread or on a background thread watched through an enumerator. The async methods set a
 * shared busy flag, start a thread running a worker, and yield null until the worker clears the
 * flag. DeserializeAsync then yields the result once if it is a T. Reading checks embedded type
 * names against the requested type and records failures in flag and exception fields instead of
 * throwing.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Text;
using System.Collections;
using System.Threading;

namespace DORNEMEX.Utility.FileIO {
	public class JsonStreamSerializer : IStreamSerializer {
		/// <summary>
		/// Bundles the stream and data into the single object Thread.Start hands to a worker.
		/// </summary>
		private class SerializeParams {
			public Stream stream;
			public object data;

			public SerializeParams(Stream s, object o) {
				this.stream = s;
				this.data = o;
			}

			public SerializeParams(Stream s) : this(s, null) {
			}
		}

		// Binds a file's type names as Json.NET does, then lets only those the stream type binder
		// allows through.
		private class SaveTypeBinder : DefaultSerializationBinder {
			private readonly StreamTypeBinder m_allowed;

			public SaveTypeBinder(Type read_type) {
				m_allowed = new StreamTypeBinder(read_type);
			}

			public override Type BindToType(string assemblyName, string typeName) {
				// Json.NET resolves the type first so the allow check sees the real Type; a
				// rejection throws, and deserialize catches it.
				Type t = base.BindToType(assemblyName, typeName);
				if (m_allowed.IsAllowed(t) == false) {
					throw new JsonSerializationException("Unexpected type in stream: " + typeName);
				}
				return t;
			}
		}

		/// <summary>
		/// Set by both async methods and cleared by either worker when it finishes.
		/// </summary>
		private bool m_is_serializing;
		private bool m_error;
		private object m_deserialize_out;

		private Exception m_deserialize_exception;

		object deserialize<T>(Stream stream) {
            m_deserialize_exception = null;
			var sr = new StreamReader(stream, Encoding.UTF8);
			var data = sr.ReadToEnd();

			try {
                var o = JsonConvert.DeserializeObject<T>(data, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All, SerializationBinder = new SaveTypeBinder(typeof(T)) });
				return o;
			} catch (Exception e) {
                m_deserialize_exception = e;
				m_error = true;
			}

			// compiler complains if we remove this.
			return default(T);
		}

        static void serialize(Stream stream, object data) {
            // No byte order mark is written, and the writer is only flushed, not disposed, so the
            // caller's stream stays open.
            var sr = new StreamWriter(stream, new UTF8Encoding(false));
            var s = JsonConvert.SerializeObject(data, Formatting.Indented, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All });
            sr.Write(s);
            sr.Flush();
        }

		void serialize_async(object ser_params) {
			var _params = ser_params as SerializeParams;

			if (_params != null) {
				var stream = _params.stream;
				var data = _params.data;

                serialize(stream, data);
			} else {
				m_error = true;
			}

			m_is_serializing = false;
		}

		void deserialize_async<T>(object ser_params) {
			var _params = ser_params as SerializeParams;
			// Cleared first so a failed or invalid run leaves null, which fails the later is T
			// test.
			m_deserialize_out = null;

			if (_params != null) {
				var stream = _params.stream;
				m_deserialize_out = this.deserialize<T>(stream);
			} else {
				m_error = true;
			}

			m_is_serializing = false;
		}


		public IEnumerator SerializeAsync(Stream stream, object data) {
			m_is_serializing = true;
			m_error = false;

			var t = new Thread(serialize_async);
			t.Start(new SerializeParams(stream, data));

			// Each step of the enumerator yields null until the worker clears the flag.
			while (m_is_serializing) {
				yield return null;
			}
		}

        public void Serialize(Stream stream, object data) {
            serialize(stream, data);
        }

        public T Deserialize<T>(Stream stream)
        {
            this.m_error = false;

            T t = default(T);
            var x = this.deserialize<T>(stream);
            
            if(x is T) {
                t = (T)x;
            }

            return t;
        }

		public IEnumerator DeserializeAsync<T>(Stream stream) {
			m_is_serializing = true;
			m_error = false;

			var t = new Thread(deserialize_async<T>);
			t.Start(new SerializeParams(stream));

			while (m_is_serializing) {
				yield return null;
			}

			// When the result is not a T, the enumerator ends without yielding a value.
			if (m_deserialize_out is T) {
				yield return (T)m_deserialize_out;
			}
		}
	}
}
