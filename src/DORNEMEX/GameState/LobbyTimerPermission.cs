/*
 * Lists what a lobby timer may do: pause, unpause, or neither.
 */
namespace DORNEMEX.GameState
{
    public enum LobbyTimerPermission
    {
        CanPause,
        CanUnpause,
        None,
    }
}
