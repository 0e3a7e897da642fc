/*
 * Owns a career season's progress bundle, built from the league, season info and an optional
 * next-season car, and forwards view-model and progress queries to it. When a specific car is
 * given, the persona that owns the car is checked against the league's career persona list. If
 * that persona is not in the list, the player's car is reset to CAREER_ID. View models connect
 * after setup, and on load they are disconnected, refreshed by the same check and reconnected.
 */
using DORNEMEX.GameState;
using DORNEMEX.Types;
using UnityEngine;


namespace DORNEMEX.Game
{
    public class CareerSeriesManager
    {
        class Data
        {
        }

        class ModData
        {
            public SeasonProgressBundle seasonProgressBundle;
        }

        /// <summary>
        /// Save shape: the empty Data object plus whatever the season progress returns as its save
        /// data.
        /// </summary>
        class CareerSeriesManagerSaveable
        {
            public Data        data;
            public object seasonProgress;
        }

        Data    m_data     = new Data();
        ModData m_mod_data = new ModData();

        public CareerSeriesManager(LeagueType league_type, IGameDataProvider game_data_provider, ISeasonInfo season_info, CarAppearanceId next_season_car)
        {
            // A car counts as chosen when it is non-null and not CAREER_ID, and then the persona
            // list is built around it. The bundle must exist before the driver check, and view
            // models connect last so they see the corrected car.
            bool is_next_season_car_valid = (next_season_car != null) && (next_season_car != CarAppearanceId.CAREER_ID);
            CareerPersonaList careerPersonaList = is_next_season_car_valid ? new CareerPersonaList(league_type, next_season_car) : new CareerPersonaList(league_type);
            var seasonProgress = new SeasonProgress(season_info, careerPersonaList, PersonaId.CAREER_PERSONA_ID, next_season_car);
            m_mod_data.seasonProgressBundle = new SeasonProgressBundle(seasonProgress);

            if (is_next_season_car_valid)
            {
                fixup_replacement_driver(seasonProgress, league_type);
            }

            m_mod_data.seasonProgressBundle.ConnectViewModels();
        }
        
        LeagueType get_league()
        {
            // Reads the league from the season info instead of keeping a copy.
            return m_mod_data.seasonProgressBundle.GetSeasonProgress().GetSeasonInfo().leagueType;
        }

        void fixup_replacement_driver(SeasonProgress season_progress, LeagueType league)
        {
            IPersonaList carrer_persona_list = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(league).careerPersonaList;
            // A car with no owning persona, such as a custom appearance, gets a null id and is
            // left unchanged.
            PersonaId persona_id = CarAppearanceManager.GetPersonaForCarAppearance(season_progress.GetPlayerCarAppearanceId());
            if ((persona_id != null) && !((IDataList<IPersona, PersonaId>)carrer_persona_list).ContainsId(persona_id))
            {
                // This driver is not enabled for career mode, so change the persona car appearance id to the current
                // branded sponsor's team's driver's car appearance id
                season_progress.SetPlayerCarAppearanceId(CarAppearanceId.CAREER_ID);
            }
        }
        
        // Public methods
        public SeasonProgress GetSeasonProgress()
        {
            return m_mod_data.seasonProgressBundle.GetSeasonProgress();
        }

        public ISeasonProgressViewModel GetSeasonProgressViewModel()
        {
            return m_mod_data.seasonProgressBundle.GetSeasonProgressViewModel();
        }

		public ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModel()
		{
			return m_mod_data.seasonProgressBundle.GetSeasonProgressPlayerViewModel();
		}

        public void DisconnectViewModels()
        {
            m_mod_data.seasonProgressBundle.DisconnectViewModels();
        }

        public bool AreViewModelsConnected()
        {
            return m_mod_data.seasonProgressBundle.AreViewModelsConnected();
        }

        public LeagueType GetLeague()
        {
            return get_league();
        }

        // Save/Load Support
        public bool NotifyLoad(object data)
        {
            // Returns false for anything other than the type GetSaveData produces, or when season
            // progress rejects its part; in that second case m_data has already been replaced.
            CareerSeriesManagerSaveable csm_data = data as CareerSeriesManagerSaveable;

            if (csm_data == null)
                return false;

            m_data = csm_data.data;
            if (!m_mod_data.seasonProgressBundle.GetSeasonProgress().NotifyLoad(csm_data.seasonProgress))
                return false;

            // View models updated after notify_load changes the underlying data
            m_mod_data.seasonProgressBundle.DisconnectViewModels();

            // The car check runs against the loaded data before the view models reconnect.
            var seasonProgress = m_mod_data.seasonProgressBundle.GetSeasonProgress();

            CarAppearanceId next_season_car = seasonProgress.GetPlayerCarAppearanceId();
            bool is_next_season_car_valid = (next_season_car != null) && (next_season_car != CarAppearanceId.CAREER_ID);
            LeagueType league = get_league();
            if (is_next_season_car_valid)
            {
                fixup_replacement_driver(seasonProgress, league);
            }

            m_mod_data.seasonProgressBundle.ConnectViewModels();

            return true;
        }

        public object GetSaveData()
        {
            // NotifyLoad casts back to this type, so save and load must agree on it.
            return new CareerSeriesManagerSaveable { data = m_data, seasonProgress = m_mod_data.seasonProgressBundle.GetSeasonProgress().GetSaveData() };
        }
    }
}
