/*
 * Passes the local user's name and verified flag to the rolling season screen through its
 * SetUserName action.
 */
namespace DORNEMEX.UI.Screens.Multiplayer_RollingSeasonUpdate
{
    public struct RollingSeason_User_Name
    {
        public string name;
        public bool is_verified;

        public RollingSeason_User_Name(string _name, bool isVerified)
        {
            name = _name;
            is_verified = isVerified;
        }

    }
}
