/*
 * Keeps a list of every FileStream opened through FileBase. Entries are added on open and removed
 * on close, and on the true application quit any still left are counted in the log and closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DORNEMEX.Debug;
using DORNEMEX.Globals;
using DORNEMEX.Types;

namespace DORNEMEX.Utility.FileIO
{
	public class FileManager : Singleton<FileManager>
	{
		private const int INITIAL_CAPACITY = 4;

		//our local abstract "file node"
		private class FileNode
		{
			public string name;
			public FileStream fstream;

			public FileNode(string _name, FileStream _fstream)
			{
				name = _name;
				fstream = _fstream;
			}
		}

		private List<FileNode> m_files = new List<FileNode>(FileManager.INITIAL_CAPACITY);

		#region construction

		public FileManager()
		{
			// Creating this singleton subscribes it to MessageRelay, so MessageRelay.Instance must
			// be reachable at that point.
			MessageRelay.Instance.e_OnTrueApplicationQuit += on_application_quit;
		}

		#endregion construction

		#region events and handlers

		private void on_application_quit()
		{	
			if (m_files.Count != 0)
			{
				DumpFileList();
				close_all_filestreams();
			}
		}

		#endregion //events and handlers


		#region internal functions

		//
		//private section
		//
		private void close_all_filestreams()
		{
			// Walks backwards so that RemoveAt never shifts an entry that has not been visited
			// yet.
			for (int i = m_files.Count -1; i >= 0; i--)
			{
				m_files[i].fstream.Close();
				m_files.RemoveAt(i);
			}
		}

		#endregion //internals

		// ---------------------------------- public ----------------------------------

		#region statics

		public static void AddFile(string filename, FileStream strm)
		{
			Instance.m_files.Add(new FileNode(filename, strm));
		}

		public static void RemoveFile(string filename, FileStream strm)
		{
			bool result = false;
			// Matches both name and stream reference, so two opens of the same file are tracked
			// separately; when nothing matches, the list is unchanged.
			FileNode node = Instance.m_files.Find(x => x.name == filename && x.fstream == strm);
			if (node != null)
			{
				result = Instance.m_files.Remove(node);
			}
		}

		#endregion //statics

		public void DumpFileList()
		{
			// Logs only the count of open files, not their names.
			Log.LogReportFormat("FileManager: Files currently open ({0}):", m_files.Count);
		}

	} // FileManager class
} //namespace 
