/*
 * Sets the user's platform presence to menus, or to racing on a given track.
 */
namespace DORNEMEX
{
    public interface IPlatformPresenceFeatures
    {
        void SetUsersPresenceToInMenus(bool isPlayerActiveInGame);
        void SetUsersPresenceToRacing(ITrackInfo track);
    }
}
