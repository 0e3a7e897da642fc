namespace DORNEMEX.NG
{
    /// <summary>
    /// Network trace lines for the client's own log; they appear in every build.
    /// </summary>
    static class DebugTraceLog
    {
        public static void LogToClient(string format, params object[] args)
        {
            DORNEMEX.Debug.Log.ReleaseLogReport(format, args);
        }
    }
}
