/*
 * Checks a privilege in a coroutine; HasPrivilege takes no type, so it reports on a check made
 * earlier.
 */
using System.Collections;

namespace DORNEMEX
{
    public interface IPlatformPrivilegeChecker
    {
        IEnumerator CheckPrivilege(PlatformPrivilegeTypes type);
        bool HasPrivilege();
    }
}
