/*
 * Runtime track list built from a TrackResourceList asset; all its behaviour is inherited from
 * IdDataList.
 */
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX {
    public class TrackList : IdDataList<TrackResourceList, TrackInfo, ITrackInfo, TrackId>, ITrackList {
        public TrackList(TrackResourceList trl) : base(trl) {}
    }
}
