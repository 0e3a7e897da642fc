/*
 * Mounts DLC in a coroutine, lists the DLC paths, and reports whether new DLC is available.
 */
using System.Collections;

namespace DORNEMEX
{
    public interface IPlatformDLCLoader
    {
        IEnumerator MountAllDLC();
        string[] GetAllDLCPaths();
        bool IsNewDLCAvailable();
    }
}
