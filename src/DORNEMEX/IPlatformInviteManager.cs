/*
 * Holds one pending game invitation and a party of invitee IDs, each of which can be read and
 * cleared; AddInvitation takes a session id.
 */
namespace DORNEMEX
{
    public interface IPlatformInviteManager
    {
        bool IsEnabled();

        bool HasInvitation();
        string GetInvitedSessionId();
        string GetInvitationId();
        void ClearInvitation();

        bool HasParty();
        string[] GetPartyInviteeIds();
        void ClearParty();

        void AddInvitation(string session_id);
    }
}
