namespace DORNEMEX.NG
{
    /// <summary>
    /// Schedules and tracks the timed sync points that peers wait on together.
    /// </summary>
    public interface ISyncPointHandler
    {
        /// <summary>
        /// Clears any requested points before a new sequence starts.
        /// </summary>
        void                ResetSyncPoints();
        void                RequestSyncPoint( SyncPointType t );
        /// <summary>
        /// The wait is in whole milliseconds; spectators are timed on their own path.
        /// </summary>
        uint                GetMillisecondsUntilPoint( SyncPointType t, ISynchronizer s, bool is_spectator);

        // Call when done waiting for a sync point at the target time
        void                NotifySyncPointComplete(SyncPointType t, bool is_spectator);
    }
}
