using System.Collections.Generic;

namespace DORNEMEX
{
    public interface IRollingSeasonTracker
    {
        // Call these if you need to block Things From Happening while results are being added, like if you want to reload the scene
        // because some critical thing happened during stage results.

        // N.B. that the destructor for your RollingSeasonTracker calls FinishAddResults() - so don't anybody get the bright idea to call that
        // every time a tracker goes out of scope.
        void StartAddingResults();
        /// <summary>
        /// Call only between StartAddingResults and FinishAddingResults.
        /// </summary>
        void AddResult(ParticipantId id, TrackId track_id, int place, IStageResultHandler srh);
        void FinishAddingResults();

        /// <summary>
        /// Totals the points from the events recorded for that participant.
        /// </summary>
        int GetTotalPoints(ParticipantId id);
        IList<RollingSeasonEvent> GetList(ParticipantId id);
        void Remove(ParticipantId id);
        void Clear();
    }
}
