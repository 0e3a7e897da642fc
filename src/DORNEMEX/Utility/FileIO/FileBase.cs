/*
 * Shared base for FileReader and FileWriter. file_open opens the stream and registers it with
 * FileManager, and file_close unregisters it and closes it. Dispose calls the subclass Close only
 * while a stream is open.
 */
using System.IO;

using DORNEMEX.Debug;

namespace DORNEMEX.Utility.FileIO
{

	public abstract class FileBase : System.IDisposable
	{
		protected System.IO.FileStream m_file;
		protected string m_filename;


		protected FileBase()
		{
		}

		protected void file_open(string filename, FileMode mode, FileAccess access)
		{
			m_filename = filename;
			try
			{
				m_file = System.IO.File.Open(filename, mode, access);
			}
			catch (System.Exception e)
			{
				Log.LogErrorFormat("FileBase.file_open() exception: {0}", e);
				m_file = null;
			}

			// When opening fails, the error is logged, m_file stays null and nothing is
			// registered.
			if (m_file != null)
			{
				FileManager.AddFile (m_filename, m_file);
			}
		}

		protected void file_close()
		{
			FileManager.RemoveFile (m_filename, m_file);
			try
			{
				m_file.Close();
			}
			catch (System.Exception e)
			{
				Log.LogErrorFormat("FileBase.file_close() exception: {0}", e);
			}
			m_file = null;
		}

		public void Dispose()
		{
			if (m_file != null)
			{
				Close();
			}
		}

		#region abstracts

		public abstract void Close();

		#endregion //abstracts

	}
}//namespace
