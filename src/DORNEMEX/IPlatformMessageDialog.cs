/*
 * Shows a platform message box as a coroutine, with a call to cancel it.
 */
using System;
using System.Collections;

namespace DORNEMEX
{
    public interface IPlatformMessageDialog
    {
        IEnumerator DisplayMessage(String msg);
        void CancelMessage();
    }
}
