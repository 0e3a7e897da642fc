/*
 * Implements PC-side platform services. A disconnect manager keeps one static handler, which a
 * test hook can call. Two command-line readers answer the same parameter queries: the Steam one
 * recognizes only the graphics-reset flag and returns fixed "not set" values for everything else.
 * The PC one scans Environment.GetCommandLineArgs on every call, with no caching, and builds
 * several answers from the kiosk client, lobby observer and headless-test flags. Options that
 * carry a value read the argument that follows their key.
 */
namespace DORNEMEX.Platform.PC {

public class PCNetworkConnectionManager : IPlatformNetworkConnectionManager {
    /// <summary>
    /// Static, so every instance shares one handler; installing a handler replaces any earlier one.
    /// </summary>
    static private PlatformNetworkConnectionDisconnectHandler s_h;

    /// <summary>
    /// Calls the installed handler as if the connection had dropped; if no handler is installed it
    /// does nothing.
    /// </summary>
    static public void FakeDisconnect() { if (s_h != null) { s_h(); } }

    // public platform interface methods
    void IPlatformNetworkConnectionManager.InstallDisconnectHandler(PlatformNetworkConnectionDisconnectHandler h) { s_h = h; }
    void IPlatformNetworkConnectionManager.UninstallDisconnectHandler() { s_h = null; }
}

public class SteamPlatformCommandLineParams : IPlatformCommandLineParams {
    // public interface methods
    bool IPlatformCommandLineParams.ShouldResetGraphics() {
        string[] param = System.Environment.GetCommandLineArgs();
        // Starts at 1 because index 0 holds the program path, not an argument; the match is exact
        // and case-sensitive.
        for (int i = 1; i < param.Length; ++i) {
            if (param[i] == "-DORNEMEX-reset-graphics-settings") {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Steam builds expose none of the kiosk, spectator or override options, so each of these
    /// returns its "not set" value.
    /// </summary>
    bool IPlatformCommandLineParams.IsLANKioskClient() { return false; }
    bool IPlatformCommandLineParams.IsLANKioskLobbyObserver() { return false; }
    bool IPlatformCommandLineParams.IsLANServiceDiscoveryEnabled() { return false; }
    bool IPlatformCommandLineParams.ShouldJumpDirectlyToMultiplayer() { return false; }
    bool IPlatformCommandLineParams.IsHeadlessMultiplayerTestBuild() { return false; }
    string IPlatformCommandLineParams.GetUsernameOverride() { return null; }
    int IPlatformCommandLineParams.GetMultiplayerRaceLapsOverride() { return -1; }
    bool IPlatformCommandLineParams.ShouldAutomaticallySpectate() { return false; }
    bool IPlatformCommandLineParams.ShouldEnableDeluxeSpectatorControls() { return false; }
    bool IPlatformCommandLineParams.CanBrowseAllMultiplayerGameSessions() { return false; }
    bool IPlatformCommandLineParams.ShouldHideSpectatorUI() { return false; }
    bool IPlatformCommandLineParams.ShouldPaveTheWorld() { return false; }
    /// <summary>
    /// The "no ID" value is an empty string, not null, as in the PC reader.
    /// </summary>
    string IPlatformCommandLineParams.EsportTestPlatformUserID() { return string.Empty; }
}

public class PCPlatformCommandLineParams : IPlatformCommandLineParams {
    // helper methods
    static private string get_argument(int idx) {
        string[] args = System.Environment.GetCommandLineArgs();
        // An out-of-range index returns null, which includes one past the last argument; callers
        // then treat a key with no following value like an absent key.
        if (idx >= 0 && idx < args.Length) {
            return args[idx];
        } else {
            return null;
        }
    }

    static private int find_argument(string key) {
        string[] args = System.Environment.GetCommandLineArgs();
        // Only the first match is returned, so later repeats of a key are ignored.
        for (int i = 1; i < args.Length; ++i) {
            if (args[i] == key) {
                return i;
            }
        }
        return -1;
    }

    static private bool is_argument_present(string key) {
        return find_argument(key) != -1;
    }

    static private bool is_plausible_username(string arg) {
        if (string.IsNullOrEmpty(arg)) { return false; }
        // Rejects a following token that looks like another option, so "--username
        // --auto-spectate" gives no override.
        if (arg.StartsWith("-")) { return false; }
        return true;
    }

    /// <summary>
    /// Each of these returns false, so the checks that OR with them depend only on the command-line
    /// flags.
    /// </summary>
    static private bool testing_lan_kiosk_client() { return false; /* #!#!# HACK: Force everything to behave like kiosk client. */ }
    static private bool testing_lan_kiosk_observer() { return false;  /* #!#!# HACK: Force everything to behave like kiosk lobby observer. */ }
    static private bool testing_pro_spectator_mode() { return false;  /* #!#!# HACK: Force everything to behave like pro spectator. */ }

    static private bool is_lan_kiosk_client() {
        return is_argument_present("--lan-kiosk-client") || testing_lan_kiosk_client();
    }

    static private bool is_lan_kiosk_lobby_observer() {
        return is_argument_present("--lan-kiosk-lobby-observer") || testing_lan_kiosk_observer();
    }

    static private bool is_headless_multiplayer_test_build() {
        return is_argument_present("--headless-multiplayer-test");
    }

    // public interface methods
    bool IPlatformCommandLineParams.ShouldResetGraphics() {
        return is_argument_present("-DORNEMEX-reset-graphics-settings");
    }

    bool IPlatformCommandLineParams.IsLANKioskClient() { return is_lan_kiosk_client(); }
    bool IPlatformCommandLineParams.IsLANKioskLobbyObserver() { return is_lan_kiosk_lobby_observer(); }

    bool IPlatformCommandLineParams.IsLANServiceDiscoveryEnabled() {
        // Kiosk client or lobby observer mode turns discovery on even without --lan-discovery.
        return is_argument_present("--lan-discovery") || is_lan_kiosk_client() || is_lan_kiosk_lobby_observer();
    }

    bool IPlatformCommandLineParams.ShouldJumpDirectlyToMultiplayer() {
        // When connecting to LAN, the Kiosk client always jumps directly into a multiplayer session.
        // LAN Kiosk Observer and Headless Multiplayer Tester behave the same, jumping immediately into the lobby.
        return (is_lan_kiosk_client() || is_lan_kiosk_lobby_observer() || is_headless_multiplayer_test_build());
    }

    bool IPlatformCommandLineParams.ShouldAutomaticallySpectate() {
        return is_argument_present("--auto-spectate");
    }

    bool IPlatformCommandLineParams.ShouldEnableDeluxeSpectatorControls() {
        // Marketing and debug builds get these controls regardless of arguments; other builds need
        // observer mode or --enable-spectator-controls.
        return (Policy.IsMarketingBuild() || 
            Policy.IsDebugBuild() || 
            is_lan_kiosk_lobby_observer() ||
            testing_pro_spectator_mode() ||
            is_argument_present("--enable-spectator-controls"));
    }

    bool IPlatformCommandLineParams.CanBrowseAllMultiplayerGameSessions() {
        return is_argument_present("--mp-browse-all-platforms") || testing_pro_spectator_mode();
    }

    bool IPlatformCommandLineParams.ShouldHideSpectatorUI() {
        return is_argument_present("--hide-spectator-ui") || testing_pro_spectator_mode();
    }

    string IPlatformCommandLineParams.GetUsernameOverride() {
        // HACK: Force everything to behave like kiosk client.
        if (testing_lan_kiosk_client()) {
            return "CHEEZE";
        }

        // Must be an argument after --username
        int idx = find_argument("--username");
        if (idx < 0) { return null; }
        // idx + 1 can be past the end; get_argument then returns null and is_plausible_username
        // rejects it.
        string arg = get_argument(idx + 1);
        if (!is_plausible_username(arg)) { return null; }
        return arg;            
    }

    string IPlatformCommandLineParams.EsportTestPlatformUserID() {
        int idx = find_argument("--esport-platform-user-id");
        if (idx < 0) { return string.Empty; }
        string arg = get_argument(idx + 1);
        // Unlike the username, any following token is accepted here, even one that starts with
        // "-".
        if (arg == null) { return string.Empty; }
        return arg;
    }

    int IPlatformCommandLineParams.GetMultiplayerRaceLapsOverride() {
        // HACK: Force everything to behave like kiosk lobby observer.
        if (testing_lan_kiosk_observer()) {
            return 2;
        }

        int idx = find_argument("--override-mp-laps");
        if (idx < 0) { return -1; }
        string arg = get_argument(idx + 1);
        if (arg == null) { return -1; }
        int laps = -1;
        // -1 means no override. A non-numeric value such as "two" also yields -1, while any
        // integer is returned as parsed, so "0" or "-5" come back unchanged.
        if (!int.TryParse(arg, out laps)) { return -1; }
        return laps;
    }

    bool IPlatformCommandLineParams.IsHeadlessMultiplayerTestBuild() {
        return is_headless_multiplayer_test_build();
    }

    bool IPlatformCommandLineParams.ShouldPaveTheWorld() {
        // Release builds ignore the flag entirely.
        return !Policy.IsReleaseBuild() && is_argument_present("--pave-the-world");
    }
}

} // DORNEMEX.Platform.PC
