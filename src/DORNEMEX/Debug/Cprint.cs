/// <summary>
/// Per-subsystem print channels; each line goes to the engine log under its channel name.
/// </summary>
public static class Cprint
{
    public static void bundleloader(string fmt, params object[] args)
    {
        UnityEngine.Debug.LogFormat("[bundleloader] " + fmt, args);
    }
}
