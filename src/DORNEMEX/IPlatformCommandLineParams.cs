/*
 * Read-only launch settings for graphics reset, LAN kiosk and service discovery, multiplayer test
 * and join behaviour, and spectator options. It also covers world paving, a lap-count override, a
 * username override and an esport platform user ID.
 */
namespace DORNEMEX
{
    public interface IPlatformCommandLineParams
    {
        bool ShouldResetGraphics();

        bool IsLANKioskClient();
        bool IsLANKioskLobbyObserver();
        bool IsLANServiceDiscoveryEnabled();
        bool IsHeadlessMultiplayerTestBuild();
        bool ShouldJumpDirectlyToMultiplayer();

        bool ShouldAutomaticallySpectate();
        bool ShouldEnableDeluxeSpectatorControls();
        bool CanBrowseAllMultiplayerGameSessions();
        bool ShouldHideSpectatorUI();

        bool ShouldPaveTheWorld();
        int GetMultiplayerRaceLapsOverride();

        string GetUsernameOverride();
        string EsportTestPlatformUserID();
    }
}
