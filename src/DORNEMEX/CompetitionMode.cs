/*
 * Holds a process-wide competition flag that callers set and clear, and separately checks track
 * settings: competition is offered only with a CUSTOM AI factor whose custom_ai is at least 105.
 */
using DORNEMEX.GameState;


namespace DORNEMEX
{
    public static class CompetitionMode
    {
        private static bool m_is_enabled = false;

        public static void EnableCompetitionMode()
        {
            m_is_enabled = true;
        }

        public static void ClearCompetitionMode()
        {
            m_is_enabled = false;
        }

        public static bool IsCompetitionModeEnabled()
        {
            return m_is_enabled;
        }

        public static bool IsCompetitionButtonAllowed()
        {
            TrackSettings.Data tsd = GSProxy.gameState.GetTrackSettingsData();

            return tsd.aiFactor == TrackSettingsConfig.AIFactorType.CUSTOM &&
                   tsd.custom_ai >= 105;
        }
    }
}
