/*
 * Lets the vsync policy react to entering and leaving a track.
 */
namespace DORNEMEX
{
    public interface IPlatformVsyncPolicy
    {
        void NotifyEnterTrack();
        void NotifyLeaveTrack();
    }
}
