/*
 * Starts platform user creation, exposes the online and round hooks, and reports chat support and
 * the chat ID.
 */
using System.Collections.Generic;
using WebAPI;

public interface IPlatformAuth
{
    IEnumerator<IWWWResult> MakeUserCreateRequest();
    void Dispose();
    IPlatformOnlineHook OnlineHook();
    IPlatformRoundHook RoundHook();

    int GetChatUserID();
    bool IsChatSupported();
}
