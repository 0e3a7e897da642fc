/*
 * Defines serialization to and from a stream, both direct and as coroutines.
 * BinaryStreamSerializer uses BinaryFormatter for the direct calls, and its coroutine versions end
 * immediately without touching the stream.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
using DORNEMEX.Debug;

namespace DORNEMEX.Utility.FileIO
{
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
				// Errors are logged and swallowed, so the caller cannot tell a failed write from a
				// successful one.
				Log.LogErrorFormat("BinaryStreamSerializer.Serialize() error: {0}", ex);
			}
		}

		public T Deserialize<T>(Stream stream)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			try
			{
				// The cast to T sits inside the try, so a type mismatch is caught like any other
				// error and the method returns default(T).
				return (T) formatter.Deserialize(stream);
			}
			catch (Exception ex)
			{
				Log.LogWarningFormat("BinaryStreamSerializer.Deserialize() error: {0}", ex);
			}
			return default(T);
		}

		#endregion
	}
}
