/*
 * Writes objects to streams with BinaryFormatter and reads them back, limiting which types a read
 * may create. Deserialize attaches a binder built for the requested type, and the binder rejects
 * disallowed type names by throwing. Errors either way are logged, not rethrown.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DORNEMEX.Debug;

namespace DORNEMEX.Utility.FileIO
{
	/// <summary>
	/// The async forms are coroutines for spreading the work over frames.
	/// </summary>
	public interface IStreamSerializer
	{
		IEnumerator SerializeAsync(Stream stream, object data);
		IEnumerator DeserializeAsync<T>(Stream stream);
		void Serialize(Stream stream, object data);
		T Deserialize<T>(Stream stream);
	}

	public class BinaryStreamSerializer : IStreamSerializer
	{
		#region IStreamSerializer implementation

		public IEnumerator SerializeAsync(Stream stream, object data)
		{
			yield break;
		}

		public IEnumerator DeserializeAsync<T>(Stream stream)
		{
			yield break;
		}

		public void Serialize(Stream stream, object data)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			try
			{
				formatter.Serialize(stream, data);
			}
			catch (Exception ex)
			{
				// Callers get no exception, so a failed write is visible only in the log.
				Log.LogErrorFormat("BinaryStreamSerializer.Serialize() error: {0}", ex);
			}
		}

		public T Deserialize<T>(Stream stream)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			// A new binder per call carries the expected root type into the allow check.
			formatter.Binder = new StreamTypeBinder(typeof(T));
			try
			{
				return (T) formatter.Deserialize(stream);
			}
			catch (Exception ex)
			{
				Log.LogWarningFormat("BinaryStreamSerializer.Deserialize() error: {0}", ex);
			}
			// Reached on any failure, including a rejected type or a failed cast; for reference
			// types this is null.
			return default(T);
		}

		#endregion
	}

	/// <summary>
	/// Lets only the type being read, the game's own types, and the primitives, strings, enums,
	/// arrays and generic collections that hold them through when a stream is read back.
	/// </summary>
	public class StreamTypeBinder : SerializationBinder
	{
		private readonly Type m_read_type;

		public StreamTypeBinder(Type read_type)
		{
			m_read_type = read_type;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			// With throwOnError false an unresolvable name yields null, which is rejected the same
			// way as a disallowed type.
			Type t = Type.GetType(typeName + ", " + assemblyName, false);
			if (t == null || IsAllowed(t) == false)
			{
				throw new SerializationException("Unexpected type in stream: " + typeName);
			}
			return t;
		}

		public bool IsAllowed(Type t)
		{
			if (t.IsArray)
			{
				// Nested arrays recurse to the innermost element, e.g. int[][] to int[] to int.
				return IsAllowed(t.GetElementType());
			}
			if (t == m_read_type || t == typeof(object) || t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime))
			{
				return true;
			}
			// For example Dictionary<string, List<int>> passes, because each generic argument is
			// checked recursively.
			if (t.IsGenericType && (t.Namespace == "System.Collections.Generic" || t.GetGenericTypeDefinition() == typeof(Nullable<>)))
			{
				foreach (Type arg in t.GetGenericArguments())
				{
					if (IsAllowed(arg) == false)
					{
						return false;
					}
				}
				return true;
			}
			// Any other type passes only if it is defined in this binder's own assembly.
			return t.Assembly == typeof(StreamTypeBinder).Assembly;
		}
	}
}
