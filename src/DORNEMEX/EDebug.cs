namespace DORNEMEX
{
	/// <summary>
	/// Short form for error reports; goes to the game's log.
	/// </summary>
	public static class EDebug
	{
		public static void LogError(string message)
		{
			DORNEMEX.Debug.Log.LogError("{0}", message);
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			DORNEMEX.Debug.Log.LogErrorFormat(format, args);
		}
	}
}
