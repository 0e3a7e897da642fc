/*
 * Pairs one SeasonProgress with the two view models it hands out while caching is active.
 * ConnectViewModels calls BeginCaching to fill both view-model fields and sets the connected flag;
 * DisconnectViewModels calls EndCaching and clears the flag.
 */
using DORNEMEX.GameState;


namespace DORNEMEX.Game {

    public class SeasonProgressBundle {

        private SeasonProgress m_season_progress;
        private SeasonProgressViewModel m_season_progress_view_model;
        private SeasonProgressPlayerViewModel m_season_progress_player_view_model;
        private bool m_caching_is_connected;

        public SeasonProgressBundle( SeasonProgress season_progress ) {
            m_season_progress = season_progress;
        }

        public SeasonProgress GetSeasonProgress() {
            return m_season_progress;
        }

        /// <summary>
        /// Returns null before the first ConnectViewModels; after DisconnectViewModels it still
        /// returns the last view model received.
        /// </summary>
        public ISeasonProgressViewModel GetSeasonProgressViewModel() {
            return m_season_progress_view_model;
        }

        public ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModel() {
            return m_season_progress_player_view_model;
        }

        public void ConnectViewModels() {
            ISeasonProgress season_progress = m_season_progress;
            season_progress.BeginCaching( out m_season_progress_view_model, out m_season_progress_player_view_model );
            m_caching_is_connected = true;
        }

        public void DisconnectViewModels() {
            ISeasonProgress season_progress = m_season_progress;
            season_progress.EndCaching();
            m_caching_is_connected = false;
        }

        public bool AreViewModelsConnected() {
            return m_caching_is_connected;
        }
    }
}
