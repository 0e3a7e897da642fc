/*
 * Quits the application on the first Update after any error or exception is logged. OnLog,
 * subscribed to Unity's threaded log event while the component is enabled, only sets a static
 * flag, and Update polls that flag and calls Application.Quit.
 */
using System;
using System.Diagnostics;//check the type of debug build


using UnityEngine;

using DORNEMEX.Debug;
using DORNEMEX.Types;

using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;


namespace DORNEMEX.Globals
{
	public class ErrorHandler : MonoPersistentSingleton<ErrorHandler>
	{
		static bool m_has_error = false;

		static Application.LogCallback s_log_callback_primary;
		static Application.LogCallback s_log_callback_secondary;


		public ErrorHandler()
		{
		}

		void Abend()
		{
			Application.Quit();
		}

		/// <summary>
		/// This can run off the main thread, so it only writes the flag and leaves quitting to
		/// Update.
		/// </summary>
		static private void OnLog(string message, string stack_trace, LogType log_type)
		{
			if(log_type == LogType.Exception || log_type == LogType.Error)
			{
				m_has_error = true;
			}
		}

		[Conditional("ENABLE_ERROR_HANDLER")]
		void OnEnable()
		{
			Application.logMessageReceivedThreaded += OnLog;
		}

		[Conditional("ENABLE_ERROR_HANDLER")]
		void OnDisable()
		{
			Application.logMessageReceivedThreaded -= OnLog;
		}

		[Conditional("ENABLE_ERROR_HANDLER")]
		void Update()
		{
			if(m_has_error)
			{
				Abend();
			}
		}
	}
}
