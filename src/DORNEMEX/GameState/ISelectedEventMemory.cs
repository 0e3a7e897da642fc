/*
 * Remembers one selected event index per track, keyed by track id.
 */
namespace DORNEMEX.GameState
{
    public interface ISelectedEventMemory
    {
        int GetSelectedEventIdx( TrackId track_id );
        void SetSelectedEventIdx( TrackId track_id, int event_idx );
    }
}
