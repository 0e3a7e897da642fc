/*
 * Pairs a display name with whether that user is verified.
 */
namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer

{
    public struct VerifiedNameInfo
    {
        public string name;
        public bool isVerified;

        public VerifiedNameInfo(string _name, bool is_verified)
        {
            name = _name;
            isVerified = is_verified;
        }
    }
}
