/*
 * Wraps a SeasonProgress and, once ConnectViewModels runs, keeps the two view models that
 * BeginCaching hands back through out parameters. Until that first connect, both view model
 * getters return the fields' default values. DisconnectViewModels ends caching and clears the flag
 * but keeps the last view model references.
 */
namespace DORNEMEX.GameState
{
    /// <summary>
    /// Holds a Season Progress and wrappers that expose the Season Progress's methods and events for the convenience of the UI.
    /// </summary>
    public class SeasonProgressBundle
    {
        private SeasonProgress m_season_progress;
        private SeasonProgressViewModel m_season_progress_view_model;
        private SeasonProgressPlayerViewModel m_season_progress_player_view_model;
        private bool m_caching_is_connected = false;

        public SeasonProgressBundle(SeasonProgress season_progress)
        {
            m_season_progress = season_progress;
        }

        public SeasonProgress GetSeasonProgress()
        {
            return m_season_progress;
        }

        public ISeasonProgressViewModel GetSeasonProgressViewModel()
        {
            return m_season_progress_view_model;
        }

        public ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModel()
        {
            return m_season_progress_player_view_model;
        }

        public void ConnectViewModels()
        {
            SeasonProgressViewModel season_progress_view_model;
            SeasonProgressPlayerViewModel season_progress_player_view_model;
            // BeginCaching is called through the ISeasonProgress interface rather than on the
            // concrete field.
            ISeasonProgress season_progress = m_season_progress;
            season_progress.BeginCaching(out season_progress_view_model, out season_progress_player_view_model);
            m_season_progress_view_model = season_progress_view_model;
            m_season_progress_player_view_model = season_progress_player_view_model;
            // The flag only records state for AreViewModelsConnected; nothing checks it here, so a
            // second connect calls BeginCaching again and replaces both stored view models.
            m_caching_is_connected = true;
        }

        public void DisconnectViewModels()
        {
            ISeasonProgress season_progress = m_season_progress;
            // The stored view models are not cleared here, so the getters still return them after
            // disconnecting.
            season_progress.EndCaching();
            m_caching_is_connected = false;
        }

        public bool AreViewModelsConnected()
        {
            return m_caching_is_connected;
        }
    }
}
