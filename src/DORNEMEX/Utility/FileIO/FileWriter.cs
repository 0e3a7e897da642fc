/*
 * Write-only file access. CREATE opens with FileMode.Create and APPEND with FileMode.Append, which
 * writes at the end of any existing content. Each write method logs exceptions instead of
 * throwing, and the finalizer closes the stream if it was never closed.
 */
using System;
using System.IO;
using System.Text;
using DORNEMEX.Debug;

namespace DORNEMEX.Utility.FileIO
{

	public class FileWriter : FileBase, IFileWriter
	{
		public enum FileWriterOpenMode : int
		{
			CREATE = 0,
			APPEND,	
		};

		public FileWriter()
		{
		}
		public FileWriter(string filename, FileWriterOpenMode mode)
		{
			switch (mode)
			{
				case FileWriterOpenMode.CREATE:
					this.Create(filename);
					break;
				case FileWriterOpenMode.APPEND:
					this.Append(filename);
					break;
			}
		}

		~FileWriter()
		{
			if (m_file != null)
			{
				Close();
			}
		}

		#region IFileWriter implementations

		public void Append(string filename)
		{
			base.file_open(filename, FileMode.Append, FileAccess.Write);
		}

		public void Create(string filename)
		{
			base.file_open(filename, FileMode.Create, FileAccess.Write);
		}

		public void WriteString(string text)
		{
			try
			{
				// A UTF-8 byte order mark is emitted only at position 0, so text added to an
				// existing file gets no mark in the middle.
				bool forceUTF8Header = (this.m_file.Position == 0);
				Encoding encoding = new UTF8Encoding(forceUTF8Header, true);
				// The writer is flushed but never disposed, because disposing it would also close
				// m_file.
				StreamWriter writer = new StreamWriter(this.m_file, encoding);
				writer.Write(text);
				writer.Flush();
			}
			catch (System.Exception e)
			{
				Log.LogErrorFormat("FileWriter.WriteString() exception: {0}", e);
			}
		}

		public void WriteBytes(byte[] buf)
		{
			try
			{
				BinaryWriter writer = new BinaryWriter(m_file);
				// Writes the array's raw bytes with no length prefix.
				writer.Write(buf);
			}
			catch (System.Exception e)
			{
				Log.LogErrorFormat("FileWriter.WriteBytes() exception: {0}", e);
			}
		}

		public void Serialize(object data, IStreamSerializer ser)
		{
			try
			{
				ser.Serialize(m_file, data);
			}
			catch (System.Exception e)
			{
				Log.LogErrorFormat("FileWriter.Serialize() exception: {0}", e);
			}

			// If serialization left the stream unwritable, it is closed and reopened for append
			// under the same name, so later writes land after what was written.
			if (!m_file.CanWrite)
			{
				//no writablility __should__ be caught by the default case: developer should not 
				//input bad filenames or fix their permissions problems
				base.file_close();
				base.file_open(base.m_filename, FileMode.Append, FileAccess.Write);
			}
		}


		#endregion //IFileWriter implementations

		public override void Close()
		{
			base.file_close();
		}
	}
}
