namespace DORNEMEX.GameState
{
    /// <summary>
    /// Update Object is a View Model or a list of View Models that are bound to monobehaviors
    /// like the season prerace menu.
    /// These are updated on the job system
    /// </summary>
    public interface ISeasonProgressUpdateable
    {
        /// <summary>
        /// Used for updating the menu before and after a submit race request
        /// </summary>
        void NotifySubmitRaceResults(ISeasonProgress season_progress);

        /// <summary>
        /// Used for updating the menu before and after a remove race results request
        /// </summary>
        void NotifyRemoveLastSubmittedRaceResults(ISeasonProgress season_progress);

        /// <summary>
        /// Used for updating the menu before and after a commit race results request
        /// </summary>
        void NotifyCommitRaceResults(ISeasonProgress season_progress);

        /// <summary>
        /// Used for updating the menu before and after a start new season request
        /// </summary>
        void NotifyStartNewSeason(ISeasonProgress season_progress);
    }
}
