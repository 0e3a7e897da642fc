namespace DebugTools
{
    /// <summary>
    /// Error lines from the engine-side tools (the audio mixers); they go to the engine log as errors.
    /// </summary>
    public static class DORNEMEXDebug
    {
        public static void PrintError(string message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
