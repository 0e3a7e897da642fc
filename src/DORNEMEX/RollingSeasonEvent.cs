/*
 * Holds a TrackId with a place and a points value; the properties can be set only by the
 * constructor.
 */
namespace DORNEMEX {
    public class RollingSeasonEvent {
        public RollingSeasonEvent(TrackId track_id, int place, int points) {
            TrackId = track_id;
            Place = place;
            Points = points;
        }

        public TrackId TrackId { get; private set; }
        public int Place { get; private set; }
        public int Points { get; private set; }
    }
}
