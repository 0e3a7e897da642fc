/*
 * PlayerState keeps the player's persistent data in two memory card blocks. The year-agnostic
 * block holds settings, garage setups, stats and unlocks. The year-dependent block holds track
 * records, setup selections, trophy and completion values, driver state, per-player preferred
 * drivers and paint kits. PlayerState registers itself with MemCardSystem when it is built. Saving
 * pulls each block through GetSaveData*, which first copies the live dictionaries and sub-objects
 * into it; loading goes through NotifyLoad*, which rebuilds those live objects and adopts the
 * loaded block as the working one. SaveDataPlayerDrivers, QuickRacePersonaList and
 * DriverSelectionInitializedFromSaveData expose preferred-driver save data as ISelectedDrivers.
 * QuickRaceState is the quick race game state: it adapts policy and car lists to the player count
 * and saves its track settings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.UI;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.CarManager;
using NMGIEngineCore;

// Object that contains highest level persistent data.
// All save/load things that require SaveGame must access it from here.
// Settings, StatsManager, GameState, TracksState, RaceWrecker are examples.

namespace DORNEMEX.GameState
{
    /// <summary>
    /// Most getters hand out live references into m_save or m_save_gy_agnostic, so edits made
    /// through them are written on the next save with no further call. A year-dependent load or
    /// reset replaces m_save, however. A MyDriverState or TrackRecord fetched before that still
    /// points at the discarded data.
    /// </summary>
    public class PlayerState : IMemCardSavable, IPreferredDriverSaveData
    {
        //! State must be updated every time the data array is changed.
        //! This equals the saved data version.
        //! Beware of dependencies of saved default data when changing this number.
        //! - this version number is shared with the warehouse memcard because the data always go together
        private const int MEMCARD_VERSION = 54;

        /// <summary>
        /// Rebuilt under the name "Custom" whenever year-agnostic data is reset. Its save data is
        /// copied into the block only at save time and handed back through NotifyGarageLoad on
        /// load.
        /// </summary>
        private GarageSetupWarehouse m_garage_warehouse;

        //! Track name to data map
        private Dictionary<TrackKey, TrackRecord> m_track_records;
        /// <summary>
        /// Holds a setup index per track key. A missing key is filled from get_default_setup_idx
        /// when it is first read or written.
        /// </summary>
        private Dictionary<TrackKey, int> m_track_setup_selection;
        /// <summary>
        /// Wraps the very same List&lt;string&gt; object stored in m_save_gy_agnostic.unlocks, so
        /// AddUnlock writes straight into the block that gets saved. Init and load always replace
        /// both of them together.
        /// </summary>
        private UnlockList m_unlock_list;

        // Settings and addenda
        // This is the working version of the settings shared between UI and LDOptions
        private Settings m_settings; 
            
        // Settings that are not controlled by GoodSAM, but by other things in the core game
        private SettingsAddenda m_settings_addenda;

        // This is the version of the settings that is saved to the memory card
        // It should be copied from Settings to SaveData during all saves.
        [System.Serializable]
        private class PlayerStateGameYearAgnosticMemcardBlock
        {
            /// <summary>
            /// Both fields are typed object and filled just before each save from the live Settings
            /// and garage warehouse. On load they are passed back to those objects' own load
            /// methods, which parse them.
            /// </summary>
            public object settings_data;
            public object garage_warehouse;

            /// <summary>
            /// Has no separate live copy; GetGameYearAgnosticStats returns this exact instance, so
            /// updates land in the saved block.
            /// </summary>
            public GameYearAgnosticStats gy_agnostic_stats;

            /// <summary>
            /// Shared by reference with m_unlock_list. A loaded block whose list is null makes the
            /// agnostic load fail.
            /// </summary>
            public List<string> unlocks;
        }

        /// <summary>
        /// The working year-dependent block. Scalar fields, driver state, per-player data and paint
        /// kits are read and written in place. Only the two track lists are rebuilt from the
        /// dictionaries on each save.
        /// </summary>
        private PlayerStateMemcardBlock m_save;

        [System.Serializable]
        private class PerPlayerData
        {
            /// <summary>
            /// Holds the per-league driver choice, indexed by (int)LeagueType through by_league.
            /// Entries can be null until SaveDataPlayerDrivers fills in a default.
            /// </summary>
            public PreferredDriverInfoForPlayer preferred_di;

            public PerPlayerData()
            {
                preferred_di = new PreferredDriverInfoForPlayer();
            }
        }

        /// <summary>
        /// The constructor supplies the defaults used for a fresh or reset profile: empty track
        /// lists, zero completion, default driver state, two players and four paint kit slots per
        /// mode.
        /// </summary>
        [System.Serializable]
        private class PlayerStateMemcardBlock
        {
            /// <summary>
            /// These two lists matter only at save and load time; between those, the dictionaries
            /// hold the current values.
            /// </summary>
            public List<TrackRecordKeyValuePair> track_records;
            public List<TrackSetupSelectionKeyValuePair> track_setup_selections;

            /// <summary>
            /// Both counts are plain overwrites through their setters, so they can go down, unlike
            /// the completion values.
            /// </summary>
            public int trophy_count;
            public int sprint_cup_count;

            public bool has_shown_intro;

            /// <summary>
            /// The setters only ever raise these values, so after a load they hold the highest
            /// value recorded so far.
            /// </summary>
            public float challenge_completion;
            public float career_completion;

            public MyDriverState my_driver_state;

            /// <summary>
            /// Sized to two by the constructor, so every player_idx passed to the preferred-driver
            /// Get and Set must be 0 or 1.
            /// </summary>
            public PerPlayerData[] per_player_data;

            /// <summary>
            /// One slot per league, indexed by (int)LeagueType. Which of the two arrays is read or
            /// written depends on PaintKitCarTextureBuilder's career mode at the moment of the
            /// call.
            /// </summary>
            public PaintKitCarTextureBuilder.PaintKitDefinition[] custom_paint_kit_definition;
            public PaintKitCarTextureBuilder.PaintKitDefinition[] career_paint_kit_definition;

            public PlayerStateMemcardBlock()
            {
                track_records = new List<TrackRecordKeyValuePair>();
                track_setup_selections = new List<TrackSetupSelectionKeyValuePair>();
                challenge_completion = 0f;
                career_completion = 0f;

                my_driver_state = MyDriverState.CreateDefault();
                per_player_data = new PerPlayerData[2];
                for (int i = 0; i < per_player_data.Length; i++)
                {
                    per_player_data[i] = new PerPlayerData();
                }

                // Slot i starts as a FORD kit for league (LeagueType)i, so slot index and league
                // match. That is the layout the paint kit getter and setter rely on when indexing
                // by (int)league.
                custom_paint_kit_definition = new PaintKitCarTextureBuilder.PaintKitDefinition[4];
                for (int i = 0; i < custom_paint_kit_definition.Length; i++)
                {
                    custom_paint_kit_definition[i] = new PaintKitCarTextureBuilder.PaintKitDefinition(CarModel.FORD, (LeagueType) i);
                }

                career_paint_kit_definition = new PaintKitCarTextureBuilder.PaintKitDefinition[4];
                for (int i = 0; i < career_paint_kit_definition.Length; i++)
                {
                    career_paint_kit_definition[i] = new PaintKitCarTextureBuilder.PaintKitDefinition(CarModel.FORD, (LeagueType)i);
                }
            }
        }

        /// <summary>
        /// Holds the unlock names in a list. HasUnlock is a linear Contains check, and AddUnlock
        /// skips names that are already present.
        /// </summary>
        public class UnlockList
        {
            private List<string> m_unlocks;

            /// <summary>
            /// With a null list, set_list returns false without assigning, and m_unlocks stays
            /// null. Both callers in this class pass a non-null list: init creates one, and load
            /// checks for null first.
            /// </summary>
            public UnlockList(List<string> ul)
            {
                set_list(ul);
            }

            private bool set_list(List<string> ul)
            {
                if (ul == null) { return false; }
                m_unlocks = ul;
                return true;
            }

            public bool HasUnlock(string u)
            {
                return m_unlocks.Contains(u);
            }

            /// <summary>
            /// Adding "a" twice leaves a single "a", because the HasUnlock check runs before Add.
            /// </summary>
            public void AddUnlock(string u)
            {
                if (!HasUnlock(u))
                {
                    m_unlocks.Add(u);
                }
            }
        }

        // This is the save data version of the above stuff
        private PlayerStateGameYearAgnosticMemcardBlock m_save_gy_agnostic;
       
        //! Creates the default player values
        public PlayerState()
        {
            // The year-dependent data is built first; neither init reads the other's fields. The
            // default setup index is looked up later, through GSProxy.playerState, and only on
            // demand.
            init_game_year_dependent();
            init_game_year_agnostic();

            // The addenda belong to neither memory card block, so neither reset replaces them and
            // none of the save paths here write them.
            m_settings_addenda = new SettingsAddenda();

            // Registration comes after both blocks and the addenda exist, so any callback made
            // from this point on finds initialised fields.
            MemCardSystem.RegisterSavable("PlayerState", MEMCARD_VERSION, 0, this);
        }

        //! Reset the game year dependent save data.
        void IMemCardSavable.ResetSaveDataGameYearDependent()
        {
            // Creates new dictionaries and a new block. Track records, driver state and paint kits
            // obtained earlier stop being part of the saved data.
            init_game_year_dependent();
        }

        //! Reset the game year agnostic save data
        void IMemCardSavable.ResetSaveDataGameYearAgnostic()
        {
            // Replaces the Settings and warehouse objects too. A caller still holding an instance
            // from GetGarageSetupWarehouse keeps one that is no longer saved.
            init_game_year_agnostic();
        }

        //! Return the data to be saved for year agnostic
        object IMemCardSavable.GetSaveDataGameYearAgnostic()
        {
            // Stats and unlocks already live inside the block, so only the two object fields need
            // refreshing from their owners before the block is returned.
            m_save_gy_agnostic.garage_warehouse = m_garage_warehouse.GetGarageSaveData();
            m_save_gy_agnostic.settings_data = m_settings.GetSaveData();
            return m_save_gy_agnostic;
        }

        //! Return the data to be saved for year dependent
        object IMemCardSavable.GetSaveDataGameYearDependent()
        {
            // The lists are cleared before refilling so repeated saves do not pile up duplicate
            // pairs. The same m_save instance is returned, carrying its directly edited fields
            // with it.
            m_save.track_records.Clear();
            foreach (var kv in m_track_records)
            {
                m_save.track_records.Add(new TrackRecordKeyValuePair(kv.Key, kv.Value));
            }

            m_save.track_setup_selections.Clear();
            foreach (var kv in m_track_setup_selection)
            {
                m_save.track_setup_selections.Add(new TrackSetupSelectionKeyValuePair(kv.Key, kv.Value));
            }
            return m_save;
        }

        //! Load non-GY-specific data
        bool IMemCardSavable.NotifyLoadGameYearAgnostic(object data)
        {
            // A null block counts as a failed load, and none of the current state is touched.
            if (data == null) { return false; }

            PlayerStateGameYearAgnosticMemcardBlock gy_agnostic = data as PlayerStateGameYearAgnosticMemcardBlock;

            // garage handles its own downgrade from older saves
            bool ok = m_garage_warehouse.NotifyGarageLoad(gy_agnostic.garage_warehouse);
            if (!ok) { return false; }

            // The settings already know how to notify
            ok = m_settings.NotifyLoad(gy_agnostic.settings_data);
            if (!ok) { return false; }

            if (gy_agnostic.unlocks == null) { return false; }
            m_unlock_list = new UnlockList(gy_agnostic.unlocks);

            // The loaded block becomes the working block, so the stats and unlock list from the
            // card are what the getters return and what the next save writes.
            m_save_gy_agnostic = gy_agnostic;

            return true;
        }

        bool IMemCardSavable.NotifyLoadGameYearDependent(object data)
        {
            if (data == null) { return false; }

            PlayerStateMemcardBlock initial_save = data as PlayerStateMemcardBlock;

            // Both dictionaries are cleared before refilling. If, say, the second of three records
            // has a null track_id, the first is already inserted, false is returned, and m_save
            // keeps the old block.
            m_track_records.Clear();
            for (int i = 0; i < initial_save.track_records.Count; ++i)
            {
                TrackRecordKeyValuePair tr = initial_save.track_records[i];
                if (tr.key.track_id == null) { return false; }
                // Assigning through the indexer means a key that appears twice in the list keeps
                // its last value instead of throwing.
                this.m_track_records[tr.key] = tr.value;
            }

            m_track_setup_selection.Clear();
            for (int i = 0; i < initial_save.track_setup_selections.Count; ++i)
            {
                TrackSetupSelectionKeyValuePair tr = initial_save.track_setup_selections[i];
                if (tr.key.track_id == null) { return false; }
                this.m_track_setup_selection[tr.key] = tr.value;
            }

            // m_save is swapped only after every pair in both lists has passed the null track_id
            // check.
            m_save = initial_save;
            return true;
        }

        void init_game_year_dependent()
        {
            m_track_records = new Dictionary<TrackKey, TrackRecord>();
            m_track_setup_selection = new Dictionary<TrackKey, int>();
            m_save = new PlayerStateMemcardBlock();
        }

        void init_game_year_agnostic()
        {
            m_settings = new Settings();
            m_garage_warehouse = new GarageSetupWarehouse("Custom");

            m_save_gy_agnostic = new PlayerStateGameYearAgnosticMemcardBlock();

            m_save_gy_agnostic.gy_agnostic_stats = new GameYearAgnosticStats();

            m_save_gy_agnostic.unlocks = new List<string>();
            m_unlock_list = new UnlockList(m_save_gy_agnostic.unlocks);
        }

        /// <summary>
        /// Lets GetTrackRecord serve keys it has never seen. The new default record becomes part of
        /// the dictionary and is saved with everything else.
        /// </summary>
        private void ensure_track_records_for_track_exists(LeagueType league, TrackId track_id, int player_idx)
        {
            TrackKey key = new TrackKey(league, track_id, player_idx);
            if (!m_track_records.ContainsKey(key))
            {
                m_track_records.Add(key, new TrackRecord());
            }
        }

        /// <summary>
        /// Reads experience through GSProxy.playerState, not this instance's m_settings. Expert
        /// maps to setup index 4, and every other experience maps to 0.
        /// </summary>
        private int get_default_setup_idx()
        {
            Settings.Experience exp = GSProxy.playerState.GetSettingsData().experience;
            if (exp == Settings.Experience.Expert)
            {
                return 4;
            }
            else
            {
                return 0;
            }
        }

        private void ensure_setup_selection_for_track_exists(LeagueType league, TrackId track_id, int player_idx)
        {
            TrackKey key = new TrackKey(league, track_id, player_idx);
            if (!m_track_setup_selection.ContainsKey(key))
            {
                // The default is chosen only when the key is absent, so a later change of
                // experience does not alter selections already stored.
                int default_setup_idx = get_default_setup_idx();
                m_track_setup_selection.Add(key, default_setup_idx);
            }
        }

        /// <summary>
        /// player_idx indexes the two-entry per_player_data array and lt indexes by_league. A null
        /// entry is returned as is, and SaveDataPlayerDrivers treats it as "no choice yet".
        /// </summary>
        PreferredDriverInfo IPreferredDriverSaveData.Get(LeagueType lt, int player_idx)
        {
            PreferredDriverInfoForPlayer dip = m_save.per_player_data[player_idx].preferred_di;
            return dip.by_league[(int)lt];
        }

        //! Set/clear driver selection
        void IPreferredDriverSaveData.Set(LeagueType lt, int player_idx, PreferredDriverInfo di)
        {
            // Writes into m_save, so the choice is kept on the next save and lost on a
            // year-dependent reset or load.
            PreferredDriverInfoForPlayer dip = m_save.per_player_data[player_idx].preferred_di;
            dip.by_league[(int)lt] = di;
        }

        /// <summary>
        /// The camera lives in the per-player Settings data and is saved with the year-agnostic
        /// block, unlike the preferred driver, which sits in the year-dependent block.
        /// </summary>
        public PhysType.CameraTypeEnum GetCameraForPlayer(int player_idx)
        {
            return GetPerPlayerSettingsData(player_idx).cameraType;
        }

        public void SetCameraForPlayer(int player_idx, PhysType.CameraTypeEnum ct)
        {
            GetPerPlayerSettingsData(player_idx).cameraType = ct;
        }

        /// <summary>
        /// The slot comes from the kit's own league field and from the current career mode. Saving
        /// a kit in career mode leaves the custom kit for that league unchanged.
        /// </summary>
        public void SetPaintKitDefinition(PaintKitCarTextureBuilder.PaintKitDefinition paint_kit)
        {
            int idL = (int)paint_kit.league;

            if (PaintKitCarTextureBuilder.Instance.IsInCareerMode())
            {
                m_save.career_paint_kit_definition[idL] = paint_kit;
            }
            else
            {
                m_save.custom_paint_kit_definition[idL] = paint_kit;
            }
        }

        public PaintKitCarTextureBuilder.PaintKitDefinition GetPaintKitDefinition(LeagueType t)
        {
            int idL = (int)t;
            if (PaintKitCarTextureBuilder.Instance.IsInCareerMode())
            {
                return m_save.career_paint_kit_definition[idL];
            }
            else
            {
                return m_save.custom_paint_kit_definition[idL];
            }
        }

        //! Returns the default (ie, first paint kit saved) model for this league
        public CarManager.CarModel GetCarModelForLeague(LeagueType t)
        {
            // Reads from whichever paint kit array the current mode selects. That stays FORD until
            // a kit for the league has been set.
            return GetPaintKitDefinition(t).model;
        }

        //! Retrieves the number of races the player has completed in the game
        public int GetPlayerTotalRacesAcrossLeagues(int player_idx)
        {
            // Sums over every league and track entry whose key matches player_idx. An unknown
            // player index gives 0.
            int races = 0;
            foreach (var kv in m_track_records)
            {
                if (player_idx != kv.Key.player_idx)
                {
                    continue;
                }
                races += kv.Value.races;
            }

            return races;
        }

        public int GetPlayerTotalMultiplayerRaces(int player_idx)
        {
            // Same filtering as the total-races count, summing the multiplayer race field instead.
            int mp_races = 0;
            foreach (var kv in m_track_records)
            {
                if (player_idx != kv.Key.player_idx)
                {
                    continue;
                }
                mp_races += kv.Value.mp_races;
            }

            return mp_races;
        }

        //! Retrieves the number of races the player has won in the game
        public int GetPlayerTotalWinsAcrossLeagues(int player_idx)
        {
            // Same per-player filter; wins from every league and track are added together.
            int wins = 0;
            foreach (var kv in m_track_records)
            {
                if (player_idx != kv.Key.player_idx)
                {
                    continue;
                }
                wins += kv.Value.wins;
            }

            return wins;
        }

        public int GetPlayerTotalMultiplayerWins(int player_idx)
        {
            // Same per-player filter, adding up multiplayer wins only.
            int mp_wins = 0;
            foreach (var kv in m_track_records)
            {
                if (player_idx != kv.Key.player_idx)
                {
                    continue;
                }
                mp_wins += kv.Value.mp_wins;
            }

            return mp_wins;
        }

        public int GetPlayerTotalTopTensAcrossLeagues(int player_idx)
        {
            // Same per-player filter over all track entries, adding their top-ten counts.
            int top_tens = 0;
            foreach (var kv in m_track_records)
            {
                if (player_idx != kv.Key.player_idx)
                {
                    continue;
                }
                top_tens += kv.Value.top_tens;
            }

            return top_tens;
        }

        public int GetAverageRatingAtAllTracksAcrossLeagues(int player_idx)
        {
            int n = 0;
            int total_rating = 0;
            foreach (var kv in m_track_records)
            {
                if (player_idx != kv.Key.player_idx)
                {
                    continue;
                }
                // Only tracks with a positive rating count toward the average, so unrated tracks
                // do not pull it down.
                if (kv.Value.rating > 0)
                {
                    n += 1;
                    total_rating += kv.Value.rating;
                }
            }

            if (n > 0)
            {
                // Integer division truncates: ratings 3 and 4 give 7 / 2 = 3. With no rated track,
                // the method returns 0.
                return total_rating / n;
            }
            return 0;
        }

        //! Retrieves the track record for track_name
        public TrackRecord GetTrackRecord(LeagueType league, TrackId track_id, int player_idx)
        {
            // Even a plain read creates and keeps a default record, so the lookup on the next line
            // cannot miss.
            ensure_track_records_for_track_exists(league, track_id, player_idx);
            return m_track_records[new TrackKey(league, track_id, player_idx)];
        }

        public int GetTrackSetupSelection(LeagueType league, TrackId track_id, int player_idx)
        {
            ensure_setup_selection_for_track_exists(league, track_id, player_idx);
            return m_track_setup_selection[new TrackKey(league, track_id, player_idx)];
        }

        public void SetTrackSetupSelection(LeagueType league, TrackId track_id, int player_idx, int setup_idx)
        {
            // For a new key, the default index is stored first and then overwritten on the next
            // line.
            ensure_setup_selection_for_track_exists(league, track_id, player_idx);
            m_track_setup_selection[new TrackKey(league, track_id, player_idx)] = setup_idx;
        }

        // Setters and getters
        public Settings.Data GetSettingsData()
        {
            return m_settings.Get();
        }

        public Settings.PerPlayerSettings GetPerPlayerSettingsData(int player_idx)
        {
            Settings.Data save = GetSettingsData();
            // perPlayerSettings is indexed directly by player_idx from the current settings data.
            return save.perPlayerSettings[player_idx];
        }

        //! Retrieves the Game Settings
        public SettingsAddenda GetSettingsAddenda()
        {
            return m_settings_addenda;
        }

        public MyDriverState GetMyDriverState()
        {
            return m_save.my_driver_state;
        }

        public GameYearAgnosticStats GetGameYearAgnosticStats()
        {
            return m_save_gy_agnostic.gy_agnostic_stats;
        }

        public UnlockList GetUnlockList()
        {
            return m_unlock_list;
        }

        public bool GetHasShownIntro()
        {
            return m_save.has_shown_intro;
        }

        public void SetHasShownIntro(bool shown)
        {
            m_save.has_shown_intro = shown;
        }

        //! Retrieves the challenge completion percentage
        public float GetChallengeCompletion()
        {
            return m_save.challenge_completion;
        }

        //! Sets the challenge completion percentage
        //! \pre 0 <= percentage <= 100
        public void SetChallengeCompletion(float new_value)
        {
            // Max keeps the stored value from going down: storing 40 and then 30 leaves 40. The 0
            // to 100 range is not checked here.
            m_save.challenge_completion = DORNEMEXMath.Max(m_save.challenge_completion, new_value);
        }

        //! Retrieves the career completion percentage
        public float GetCareerCompletion()
        {
            return m_save.career_completion;
        }

        //! Sets the career completion percentage
        //! \pre 0 <= percentage <= 100
        public void SetCareerCompletion(float new_value)
        {
            // Same rule as challenge completion: the stored value only rises. Storing 55 after 70
            // keeps 70.
            m_save.career_completion = DORNEMEXMath.Max(m_save.career_completion, new_value);
        }

        //! Set the number of sprint cup trophies won
        public void SetTrophyCount(int trophy_cnt)
        {
            // A plain overwrite with no clamp or maximum, unlike the completion setters.
            m_save.trophy_count = trophy_cnt;
        }

        //! Get the number of sprint cup trophies won
        public int GetTrophyCount()
        {
            return m_save.trophy_count;
        }

        public void SetSprintCupCount(int trophy_cnt)
        {
            m_save.sprint_cup_count = trophy_cnt;
        }

        public int GetSprintCupCount()
        {
            return m_save.sprint_cup_count;
        }

        public GarageSetupWarehouse GetGarageSetupWarehouse()
        {
            return m_garage_warehouse;
        }

        public bool IsAgeVerified()
        {
            // A demo build always counts as verified. Otherwise, until the platform reports that a
            // user has begun, the result is false. After that, the platform age gate decides when
            // one exists, and the stored settings flag decides when it does not.
            if(Policy.IsDemoBuild())
            {
                return true;
            }
            else if(PlatformProxy.hasUserBegun)
            {
                var age_gate = PlatformProxy.platformUserFeatures.GetAgeGate();
                if(age_gate.PlatformHasAgeGate())
                {
                    return age_gate.PlayerAgeIsVerified();
                }                
                else
                {                    
                    return m_settings.Get().playerAgeIsVerified;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Reads and writes preferred-driver choices through the IPreferredDriverSaveData captured when
    /// it is built. The current league is looked up again on every call that does not take one.
    /// </summary>
    public class SaveDataPlayerDrivers : ISelectedDrivers
    {
        IPreferredDriverSaveData m_sd;

        public SaveDataPlayerDrivers()
        {
            m_sd = GSProxy.GetPreferredDriverSaveData();
        }

        static LeagueType get_current_league()
        {
            return Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
        }

        /// <summary>
        /// For the Challenge league the default persona comes from GSProxy; for other leagues it is
        /// the first persona in that league's list. The appearance is that persona's default. The
        /// result is written to save data, so a default becomes a stored choice.
        /// </summary>
        void set_default_driver(LeagueType lt, int player_idx)
        {
            PersonaId persona_id;
            if (lt == LeagueType.Challenge)
            {
                persona_id = GSProxy.GetDefaultPersona().id;
            }
            else
            {
                persona_id = Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(lt).personaList[0].id;
            }

            CarAppearanceId appearance_id = CarAppearanceManager.GetDefaultCarAppearanceForPersona(persona_id);
            m_sd.Set(lt, player_idx, new PreferredDriverInfo(persona_id, appearance_id));
        }

        public ISelectedDriverInfo this[int player_idx]
        {
            get
            {
                return GetForLeague(get_current_league(), player_idx);
            }
        }

        /// <summary>
        /// A missing choice is filled with the league default and read back, so callers never
        /// receive null from here.
        /// </summary>
        public ISelectedDriverInfo GetForLeague(LeagueType lt, int player_idx)
        {
            PreferredDriverInfo info = m_sd.Get(lt, player_idx);
            if (info == null)
            {
                set_default_driver(lt, player_idx);
                info = m_sd.Get(lt, player_idx);
            }
            return info;
        }

        public void Set(int player_idx, PersonaId persona, CarAppearanceId appearance)
        {
            m_sd.Set(get_current_league(), player_idx, new PreferredDriverInfo(persona, appearance));
        }

        /// <summary>
        /// Has the same effect as InvalidatePlayerChoice: the current league's choice is
        /// overwritten with the default.
        /// </summary>
        public void SetDefaultDriver(int player_idx)
        {
            set_default_driver(get_current_league(), player_idx);
        }

        //! Resets the current persona choice to the default for the current league
        public void InvalidatePlayerChoice(int player_idx)
        {
            set_default_driver(get_current_league(), player_idx);
        }        
    }

    //! ChampionshipPersonaList subclass specifically for quickrace         
    public class QuickRacePersonaList : ChampionshipPersonaList, ISelectedDrivers
    {
        /// <summary>
        /// Keeps the inherited selection (via UpdatePlayerSelection) in step with the saved driver
        /// choices. Every validation goes through the current league.
        /// </summary>
        SaveDataPlayerDrivers m_savedata_players;

        PersonaId[] m_base_persona_id;

        public QuickRacePersonaList(int player_count) 
        {
            m_savedata_players = new SaveDataPlayerDrivers();

            // The array length equals player_count, and that length decides how many players
            // update_player_personas refreshes.
            m_base_persona_id = new PersonaId[player_count];
            update_player_personas();
        }

        static bool is_valid_base_persona(PersonaId base_persona)
        {
            // The custom player persona is always accepted. Any other id must be found in the
            // current league data's persona list.
            if (base_persona == PersonaId.CUSTOM_PLAYER_ID)
            {
                return true;
            }
            else
            {
                // Don't look for the persona as a path locked persona wouldn't be in the list
                // if we wish to enforce unlocks, then we would need to get a specialized list
                // for the quick race screen
                IPersona sug = GameDataManager.GetLeagueData().personaList.GetById(base_persona);
                return sug != null;
            }
        }

        // Refreshes our state (m_base_persona_id[player_idx] and UpdatePlayerSelection) using what is loaded from save data.
        // If the save data is not valid ( probably because it was created for another league type) then the save data is reset.
        void update_player_persona(int player_idx)
        {
            ISelectedDriverInfo info = m_savedata_players[player_idx];
            if (!is_valid_base_persona(info.base_persona_id))
            {
                // An invalid saved persona is replaced in save data by the league default and read
                // again, so m_base_persona_id never takes an id that failed validation.
                m_savedata_players.InvalidatePlayerChoice(player_idx);
                info = m_savedata_players[player_idx];
            }

            m_base_persona_id[player_idx] = info.base_persona_id;
        }

        // Iterates over m_base_persona_id updating based upon what is loaded from save data
        // Note that this is NOT changing save data - see update_player_persona
        void update_player_personas()
        {
            for (int i = 0; i < m_base_persona_id.Length; i++)
            {
                update_player_persona(i);
            }

            // Resets UpdatePlayerSelection with the values loaded from save data.
            UpdatePlayerSelection(m_base_persona_id);
        }

        /// <summary>
        /// Reads go to save data rather than m_base_persona_id, so callers also get the saved
        /// appearance.
        /// </summary>
        ISelectedDriverInfo ISelectedDrivers.this[int player_idx]
        {
            get { return m_savedata_players[player_idx]; }
        }

        ISelectedDriverInfo ISelectedDrivers.GetForLeague(LeagueType t, int player_idx)
        {
            return m_savedata_players.GetForLeague(t, player_idx);
        }

        // Sets a new selection.
        // If base_persona_id is not valid for the current league, then it is set to the default 
        void ISelectedDrivers.Set(int player_idx, PersonaId base_persona_id, CarAppearanceId appearance)
        {
            // Writes first and validates afterwards. An invalid persona is already stored at this
            // point, and update_player_persona then replaces it with the default before the
            // selection is pushed.
            m_savedata_players.Set(player_idx, base_persona_id, appearance);
            update_player_persona(player_idx);

            UpdatePlayerSelection(m_base_persona_id);
        }

        public void OnLeagueChanged()
        {
            update_player_personas();
        }
    }

    // Adapts the old IPreferredDriver_SaveData interface for use as ISelectedDrivers
    // Stops the loading and saving of persona_idx ( a number of no confidence )
    // Instead it only saves out and loads persona and appearance id (symbolic names with some meaning )
    public class DriverSelectionInitializedFromSaveData : ISelectedDrivers
    {
        /// <summary>
        /// A copy of the saved choices for two players. Set changes only this copy and never the
        /// save data.
        /// </summary>
        PreferredDriverInfoForPlayer[] m_player_driver;

        public DriverSelectionInitializedFromSaveData()
        {
            m_player_driver = new PreferredDriverInfoForPlayer[2];
            init_from_savedata();
        }

        static LeagueType get_current_league()
        {
            return Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
        }

        // Copies data from SaveDataPlayerDrivers to m_player_driver
        void init_from_savedata()
        {
            // Reading each league through GetForLeague writes defaults into save data for any
            // league with no choice yet. Building this object can therefore change the save data.
            SaveDataPlayerDrivers ismm = new SaveDataPlayerDrivers();
            for (int i = 0; i < m_player_driver.Length; i++)
            {
                PreferredDriverInfoForPlayer pdifp = new PreferredDriverInfoForPlayer();
                for (int j = 0; j < pdifp.by_league.Length; j++)
                {
                    ISelectedDriverInfo pdi = ismm.GetForLeague((LeagueType)j, i);
                    // Each entry is a new PreferredDriverInfo, so the copy shares no objects with
                    // the save data.
                    pdifp.by_league[j] = new PreferredDriverInfo(pdi.base_persona_id, pdi.appearance_id);
                }
                m_player_driver[i] = pdifp;
            }
        }
        
        public void OnLeagueChanged()
        {
            // Rebuilds the copy from save data, dropping any Set calls made since the last
            // rebuild.
            init_from_savedata();
        }

        ISelectedDriverInfo ISelectedDrivers.this[int i]
        {
            get
            {
                return ((ISelectedDrivers)this).GetForLeague(get_current_league(), i);
            }
        }

        ISelectedDriverInfo ISelectedDrivers.GetForLeague(LeagueType lt, int player_idx)
        {
            return m_player_driver[player_idx].by_league[(int)lt];
        }

        void ISelectedDrivers.Set(int player_idx, PersonaId p, CarAppearanceId c)
        {
            // Only the current league's slot for this player changes; other leagues keep their
            // copied values.
            m_player_driver[player_idx].by_league[(int)get_current_league()] = new PreferredDriverInfo(p, c);
        }
    }

    //! This its for quick race only. All game data is obtained via method overrides.
    public class QuickRaceState : BaseGameState, IMemCardSavable, IQuickRace
    {
        /// <summary>
        /// Quick race state saves only its track settings, in the year-agnostic block; it has no
        /// year-dependent data.
        /// </summary>
        [Serializable]
        private class QuickRaceStateSaveable
        {
            public object trackSettings;
        }

        private const int MEMCARD_VERSION = 0;
        private QuickRacePersonaList m_persona_list;
        private IGameDataProvider m_game_data_provider;
        private IStageResultHandler m_stage_result_handler;
        private int m_player_cnt;
        private GameStatePolicy m_policy;
        /// <summary>
        /// These members are created by field initialisers, so they exist before the constructor
        /// body runs and survive player-count changes.
        /// </summary>
        SelectedEventMemory m_event_mem = new SelectedEventMemory();
        BasicSpeedRatingRetriever m_speed_rating_retriever = new BasicSpeedRatingRetriever();
        IRollingSeasonTracker m_rst = new RollingSeasonTracker();
        TrackSettings m_track_settings = new TrackSettings();

        public QuickRaceState(int player_cnt)
        {
            m_policy = make_default_policy();
            m_stage_result_handler = new SimpleStageResultHandler();

            // Builds the persona list and data provider before registration, so save callbacks can
            // reach them.
            set_player_cnt(player_cnt); 

            MemCardSystem.RegisterSavable("QuickRaceState", MEMCARD_VERSION, 0, this);
        }

        public IGameState gameState
        {
            get { return this; }
        }

        public override GameStatePolicy GetGameStatePolicy()
        {
            // The practice/qualify setting is read from player settings on every call, so changes
            // apply without rebuilding the policy.
            m_policy.pqrSetting = GSProxy.playerState.GetSettingsData().racePracticeQualify;
            
            // With more than one player, the full qualifying variants switch to their quick forms;
            // for example, QUALIFY becomes QUICK_QUALIFY, and other settings stay as they are.
            // Stage qualifying is allowed only for a single player.
            if (m_player_cnt > 1)
            {
                switch (m_policy.pqrSetting)
                {
                    case Settings.PQRSetting.PRACTICE_QUALIFY:
                        m_policy.pqrSetting = Settings.PQRSetting.PRACTICE_QUICK_QUALIFY;
                        break;
                    case Settings.PQRSetting.QUALIFY:
                        m_policy.pqrSetting = Settings.PQRSetting.QUICK_QUALIFY;
                        break;
                }
                m_policy.shouldAllowStageQualifying = false;
            }
            else
            {
                m_policy.shouldAllowStageQualifying = true;
            }

            return m_policy;
        }

        public override ISelectedEventMemory GetSelectedEventMemory()
        {
            return m_event_mem;
        }

        public override ISpeedRatingRetriever GetSpeedRatingRetriever()
        {
            return m_speed_rating_retriever;
        }

        public override TrackSettings.Data GetTrackSettingsData()
        {
            return m_track_settings.Get();
        }

        public override IGameDataProvider GetGameDataProvider()
        {
            return m_game_data_provider;
        }

        public override ISelectedDrivers GetSelectedDrivers()
        {
            return m_persona_list;
        }

        public override IQuickRace GetQuickRace()
        {
            return this;
        }

        public override IStageResultHandler GetStageResultHandler()
        {
            return m_stage_result_handler;
        }

        public override IRollingSeasonTracker GetRollingSeasonTracker()
        {
            return m_rst;
        }

        public override void OnLeagueChanged()
        {
            m_persona_list.OnLeagueChanged();
        }

        public override List<CarEntry> MakeCarList()
        {
            // The field size is the league's maximum racing car count, unless the debug key A is
            // down, in which case it shrinks to the player count.
            int cars = DORNEMEXOptionsHub.GetMaxRacingCars(Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType);
            if (InputSys.Global().Debug_GetKeyDown(Input.DORNEMEXKeyCode.A))
            {
                // Developer shortcut for testing purposes (If player count is 2 then a 2 player race will be run.)
                cars = m_player_cnt;
            }

            // Make a carlist with just the player cars.
            // This is used by CarListUtility.AddNPCs to fill out the rest of the field using CarManager.RetrieveRange            
            ISelectedDrivers sel = GetSelectedDrivers();
            // One passport per player: the persona from ChampionshipPersonaList for slot i, the
            // quick race participant id for slot i, and the appearance chosen for the current
            // league.
            CarPassport[] passports = new CarPassport[m_player_cnt];
            for (int i = 0; i < m_player_cnt; i++)
            {
                passports[i] = new CarPassport(ChampionshipPersonaList.GetPlayerPersonaId(i), ParticipantId.QUICKRACE_PLAYER_ID[i], sel[i].appearance_id);
            }

            // The policy picks which builder fills out the rest of the field; both receive the
            // same car count, passports and persona list.
            if (Policy.ForceConsistentStart())
            {
                return CarListUtility.MakeProfileCarList(cars, passports, m_persona_list);
            }
            else
            {
                return CarListUtility.MakeSimpleCarList(cars, passports, m_persona_list);
            }
        }

        public override string GetAnalyticsName() { return m_player_cnt > 1 ? "splitscreen" : "quickrace"; }

        public override PhysType.DraftBuddyConfiguration GetDraftBuddyConfiguration(PersonaId persona_id)
        {            
            // setting vs_player rates to be higher than the npc rates is what causes the NPCs to seek out
            // the player and race them
            PhysType.DraftBuddyConfiguration ret = new PhysType.DraftBuddyConfiguration();
            ret.vs_player_active_t = 1000000;
            ret.vs_player_inactive_t = 1;
            return ret;
        }

        /// <summary>
        /// Replaces the persona list and the data provider that wraps it. The new list reads and
        /// validates save data at once, and objects from the previous count are no longer returned
        /// by the getters.
        /// </summary>
        void set_player_cnt(int player_cnt)
        {
            m_player_cnt = player_cnt;
            m_persona_list = new QuickRacePersonaList(player_cnt);
            m_game_data_provider = new BaseGameDataProviderWithCustomPersonaList(m_persona_list);
        }

        //! Retrieves the number of players participating in the session. This very much only applies to quick race.
        int IQuickRace.GetPlayerCount()
        {
            return m_player_cnt;
        }

        //! Sets the number of players participating in the session. This is invoked from the quick race screen.
        //! \param player_cnt The number of players to acknowledge in the quick race session.
        void IQuickRace.SetPlayerCount(int player_cnt)
        {
            set_player_cnt(player_cnt);
        }

        void IMemCardSavable.ResetSaveDataGameYearAgnostic()
        {
            // The reset overwrites the existing track settings data with defaults for the player's
            // experience, rather than creating new TrackSettings.
            TrackSettingsDefaults.SetDefaultsForExperience(m_track_settings.Get(), GSProxy.playerState.GetSettingsData().experience);
        }

        void IMemCardSavable.ResetSaveDataGameYearDependent() { }

        object IMemCardSavable.GetSaveDataGameYearAgnostic()
        {
            return new QuickRaceStateSaveable
            {
                trackSettings = m_track_settings.GetTrackSettingsSaveData()
            };
        }

        object IMemCardSavable.GetSaveDataGameYearDependent()
        {
            // Nothing year-dependent is stored, and the matching load accepts any data by
            // returning true.
            return null;
        }

        bool IMemCardSavable.NotifyLoadGameYearAgnostic(object data)
        {
            if (data == null)
            {
                return false;
            }

            // A block of some other type is rejected as a failed load, as a null block is.
            QuickRaceStateSaveable savedData = data as QuickRaceStateSaveable;
            if (savedData == null)
            {
                return false;
            }

            // Parsing the saved track settings is left to TrackSettings; its failure fails the
            // whole load.
            if (!m_track_settings.NotifyTrackSettingsLoad(savedData.trackSettings)) { return false; }

            return true;
        }

        bool IMemCardSavable.NotifyLoadGameYearDependent(object data) { return true; }
    }
}
