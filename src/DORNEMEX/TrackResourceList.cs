/*
 * Editor-created asset listing TrackInfo entries by TrackId, adding nothing to IdResourceList;
 * TrackList wraps it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX {
    [System.Serializable]
    [CreateAssetMenu(fileName = "New Track List.asset", menuName = "DORNEMEX/Track List")]
    public class TrackResourceList : IdResourceList<TrackInfo, ITrackInfo, TrackId> {
        
    }
}
