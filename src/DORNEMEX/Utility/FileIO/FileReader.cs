/*
 * Read-only file access opened with FileMode.Open. Failures are logged instead of thrown, and the
 * finalizer closes the stream if it was never closed.
 */
using System;
using System.IO;

using DORNEMEX.Utility;
using DORNEMEX.Debug;

namespace DORNEMEX.Utility.FileIO
{

	public class FileReader : FileBase, IFileReader
	{
		public FileReader()
		{
		}
		public FileReader(string filename)
		{
			Open(filename);
		}

		~FileReader()
		{
			if (m_file != null)
			{
				Close();
			}
		}

		#region IFileReader implementations

		public void Open(string filename)
		{
			base.file_open(filename, FileMode.Open, FileAccess.Read);
		}

		public TObject Deserialize<TObject>(IStreamSerializer ser)
		{
			try
			{
				TObject obj = ser.Deserialize<TObject>(this.m_file);
				return obj;
			}
			catch (System.Exception e)
			{
				Log.LogErrorFormat("FileReader.Deserialize() exception: {0}", e);
			}

			// Returned when deserialization throws; the exception has already been logged.
			return default(TObject);
		}

		public byte[] GetBytes()
		{
			byte[] bytes = new byte[m_file.Length];
			// Allocates the full file length and asks for it in a single Read from the current
			// position; the length is cast to int.
			int read = m_file.Read(bytes, 0, (int) m_file.Length);
			return bytes;
		}

		#endregion //IFileReader implementations

		public override void Close()
		{
			base.file_close();
		}
	}
}
