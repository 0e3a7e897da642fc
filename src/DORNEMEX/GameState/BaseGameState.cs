/*
 * Provides a base IGameState whose subclasses must supply an analytics name and a car list. Every
 * other accessor has a default. The constructor builds a default policy and one game data
 * provider, upgrade collection and speed rating retriever. The matching getters return those same
 * instances for the object's lifetime. Subclasses replace the policy through SetGameStatePolicy
 * and override the getters for the subsystems they have. Most other getters return null. The
 * exceptions are draft buddy settings, which are built fresh on each call, and the garage
 * warehouse, which comes from the global player state.
 */
using PhysType;
using System.Collections.Generic;
using UnityEngine;
using NMGIEngineCore;


namespace DORNEMEX.GameState
{
    /// <summary>
    /// This is a stop forward design step to moving away from the singleton
    /// gamestate and towards having specialized child.
    /// </summary>
    public abstract class BaseGameState : IGameState
    {
        private BaseGameDataProvider m_game_data_provider;
        private BasicSpeedRatingRetriever m_basic_speed_rating_retriever;
        private IUpgradeCollection m_upgrade_collection;

        public BaseGameState()
        {
            // The policy is assigned first, so GetGameStatePolicy has a value even before a
            // subclass constructor calls SetGameStatePolicy.
            m_policy = make_default_policy();
            m_game_data_provider = new BaseGameDataProvider();
            m_upgrade_collection = new UpgradeCollection();
            m_basic_speed_rating_retriever = new BasicSpeedRatingRetriever();
        }

        private GameStatePolicy m_policy;
        /// <summary>
        /// Static and protected so a subclass can take this default, change a few flags, and pass
        /// the result to SetGameStatePolicy. Each call builds a new GameStatePolicy.
        /// </summary>
        protected static GameStatePolicy make_default_policy()
        {
            return new GameStatePolicy
            {
                shouldAdjustSpeedRatingBasedOnUpgrades = false,
                canRecordFirstTrackRating = true,
                shouldPlayRaceIntroMovie = false,
                shouldSaveRaceResults = true,
                shouldUseDefaultLoadingScreen = false,
                shouldAllowStageQualifying = true,
                shouldPlayRaceIntro = true,
                allowRaceStories = true,
                shouldPlayRaceNarrationIntro = false,
                useCustomNamePlate = false,
                pqrSetting = Settings.PQRSetting.RACE_ONLY,
            };
        }
        /// <summary>
        /// Replaces what GetGameStatePolicy returns from then on. No check is made on the value
        /// passed in.
        /// </summary>
        protected void SetGameStatePolicy(GameStatePolicy p)
        {
            m_policy = p;
        }

        public abstract string GetAnalyticsName();
        public abstract List<CarEntry> MakeCarList();
        public virtual GameStatePolicy GetGameStatePolicy()
        {
            return m_policy;
        }

        
        /// <summary>
        /// A null return means this state has no such subsystem, so callers must check for null
        /// before use. The same holds for every getter below that returns null.
        /// </summary>
        public virtual ISelectedEventMemory GetSelectedEventMemory()
        {
            return null;
        }
        public virtual IScenarioManager GetScenarioManager()
        {
            return null;
        }
        public virtual ISeasonProgress GetSeasonProgress()
        {
            return null;
        }
        public virtual ISeasonProgressViewModel GetSeasonProgressViewModel()
        {
            return null;
        }
        public virtual ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModel()
        {
            return null;
        }
        public virtual IStandingsResultsHandler GetStandingsResultsHandler()
        {
            return null;
        }
        public virtual ICareerProgress GetCareerProgress()
        {
            return null;
        }
        public virtual IHistoricSeasons GetHistoricSeasons()
        {
            return null;
        }
        public virtual IParticipantAngerCoordinator GetParticipantAngerCoordinator()
        {
            return null;
        }
        /// <summary>
        /// persona_id is not used here. Each call returns a new configuration with both values at
        /// -1f, and an override can vary them per persona.
        /// </summary>
        public virtual DraftBuddyConfiguration GetDraftBuddyConfiguration(PersonaId persona_id)
        {
            return new DraftBuddyConfiguration
            {
                vs_player_active_t = -1f,
                vs_player_inactive_t = -1f
            };
        }
        public virtual IFansTracker GetFans()
        {
            return null;
        }
        public virtual IUpgradeCollection GetUpgrades()
        {
            return m_upgrade_collection;
        }
        public virtual IGameDataProvider GetGameDataProvider()
        {
            return m_game_data_provider;
        }
        public virtual ISpeedRatingRetriever GetSpeedRatingRetriever()
        {
            return m_basic_speed_rating_retriever;
        }
        public virtual GarageSetupWarehouse GetGarageSetupWarehouse()
        {
            // This is not owned by the game state. It is read from GSProxy.playerState on every
            // call.
            return GSProxy.playerState.GetGarageSetupWarehouse();
        }
        public virtual IStageResultHandler GetStageResultHandler()
        {
            return null;
        }
        public virtual TrackSettings.Data GetTrackSettingsData()
        {
            return null;
        }
        public virtual ISettingsOverrider GetSettingsOverrider()
        {
            return null;
        }
        public virtual ISelectedDrivers GetSelectedDrivers()
        {
            return null;
        }
        public virtual INetGameModel GetNetGameModel()
        {
            return null;
        }
        public virtual IChampionship GetChampionship()
        {
            return null;
        }
        public virtual IQuickRace GetQuickRace()
        {
            return null;
        }
        public virtual IRollingSeasonTracker GetRollingSeasonTracker()
        {
            return null;
        }

        /// <summary>
        /// Empty hook. A subclass overrides it to react when the league changes.
        /// </summary>
        public virtual void OnLeagueChanged()
        {
        }
    }
}
