using System.Collections;

namespace DORNEMEX
{
    /// <summary>
    /// Shows the platform's profile view for the given platform user id.
    /// </summary>
    public interface IPlatformPlayerTools
    {
        void ViewPlayerInfo(string platform_user_id);

        // The platform_session_id is needed to allow other players to join us if they accept the invitation.
        // It should come from IPlatformMultiplayerFeatures.
        // CreateHostedGameSession must happen before this call.
        // On PS4, the session id will be ignored.
        IEnumerator ProduceInviteDialog(string platform_session_id);
    }
}
