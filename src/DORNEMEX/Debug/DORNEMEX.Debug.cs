/*
 * Declares the logging contracts. ILogFormatter turns a level plus either a message with
 * structured fields or a format string with arguments into text, and ILogHandler takes the same
 * two call shapes plus Close.
 */
using System;
using UnityEngine;


namespace DORNEMEX.Debug
{
#region Interfaces

	public interface ILogFormatter
	{
		string FormatStructured(LogLevel l, string message, LogFields fields);
		string Format(LogLevel l, UnityEngine.Object context, string fmt, params object[] args);
	}


	public interface ILogHandler
	{
		void LogStructured(LogLevel l, string message, LogFields fields);
		void Log(LogLevel l, UnityEngine.Object context, string fmt, params object[] args);
		void Close();
	}


	public enum LogLevel
	{
		Report,

		Warning,

		Panic,


		/// <summary>
		/// The Unity levels sort after Panic, so ordinal comparisons rank all three above every
		/// non-Unity level.
		/// </summary>
		UnityReport,

		UnityWarning,

		UnityPanic
	}

#endregion
} // end namespace DORNEMEX.Debug
