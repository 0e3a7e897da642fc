/*
 * Goes online through a sequence of web results, and sends or suppresses an online notification.
 */
using System.Collections.Generic;
using WebAPI;

public interface IPlatformOnlineHook
{
    IEnumerator<IWWWResult> BecomeOnline();
    void NotifyOnline();
    void InhibitOnlineNotification();
}
