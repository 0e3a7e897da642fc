/*
 * Events that player controls are told about on entering or leaving the track.
 */
namespace DORNEMEX.Input
{
    public enum PlayerControlsEvent
    {
        ENTER_TRACK,
        LEAVE_TRACK,
    }

}
