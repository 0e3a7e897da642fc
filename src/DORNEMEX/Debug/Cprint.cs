/// <summary>
/// Per-subsystem print channels; each line goes to the game's report log under its channel name.
/// </summary>
public static class Cprint
{
    public static void bundleloader(string fmt, params object[] args)
    {
        DORNEMEX.Debug.Log.LogReport("[bundleloader] " + fmt, args);
    }
}
