using System.Collections;

namespace DORNEMEX
{
    // NB platform features are intended to be consumed in simple <100 line extern "Wrapper" classes.  The extern wrappers
    // are intended to be as simple as possible, and leave as much front-end logic as possible to the lowest level of C# that
    // the feature is able to share.  For instance, one could imagine the level of Sony-specific code that is necessary
    // to bind to their content browsing API's might literally be 50 lines, and it will be a challenge to architect so that 
    // it doesn't call at least one shared method.  If the Extern wrapper is binding to sceFiber calls then the amount of Sony
    // specific code outside of that wrapper goes to zero.

    // Don't add anything here that's truly shared between platforms like filesystem detection.
    // There isn't really any such thing as a Platform-independent entitlement system.
    // Required methods are for things which must be implemented on all platforms.

    // This interface is the aggregator of all platform features, and as such has some special initialization
    // requirements.  It's an extremely top-level per-application object and owns most subsystems
    // contained in PlatformFeatures.cs.
    public interface IPlatformFeatures
    {
        PlatformType GetPlatformType();
        IEnumerator PlatformInit();

        /// <summary>
        /// Each getter returns one of the platform subsystems owned by this object.
        /// </summary>
        IPlatMoviePlayer GetMoviePlayer();
        IPlatformState GetPlatformState();
        IPlatformNetworkConnectionManager GetNetworkConnectionManager();
        IPlatformDLCLoader GetDLCLoader();
        IPlatformCommandLineParams GetCommandLineParams();
        IPlatformTemporaryStorage GetTemporaryStorage();
        IPlatformStreamingInstall GetStreamingInstall();
        IPlatformMessageDialog GetMessageDialog();
        IPlatformVsyncPolicy GetVsyncPolicy();
        IPlatformRenderer GetRenderer();
    };

    // This interface is a child of PlatformFeatures, and it wraps all user specific calls defined in IPCGSCSUser.
    // It's owned by the UserState object, and is releasable.  It's also templated to allow for speedy switching between
    // user types.  In general this interface wraps features that are Player-Relative, including online
    // features and persistence data.
    public interface IPlatformUserFeatures
    {
        IEnumerator UserBegin();
        IEnumerator UserEnd();
        void UpdateUserInfo();
        PlatformUserInfo GetUserInfo();
        IMemCardTransport GetMemCardTransport();
        IPlatAchievements GetAchievements();
        IPlatformStats GetStats();
        IPlatformPresenceFeatures GetPresenceFeatures();
        IPlatformInviteManager GetInviteManager();
        IPlatformPlayerTools GetPlayerTools();
        IPlatformPrivilegeChecker GetPrivilegeChecker();
        IDisconnectedControllerMonitor GetDisconnectedControllerMonitor();
        IPlatformAgeGate GetAgeGate();
        IPlatformMarketplace GetMarketplace();
        IPlatformControllerAudio GetControllerAudio();
        IPlatformKeyboard GetKeyboard();
        IPlatformEntitlements GetEntitlements();
    }
}
