/*
 * Resolves which car appearance each persona should use, both for a given event and by default,
 * and keeps loaded appearances cached by id. SetupManager must run first: it prepares a
 * CarAppearanceLoader and fills a persona-to-container map from an asset bundle, and every persona
 * lookup reads that map. Selection walks a persona's info list and skips entries that are neither
 * flagged unlocked nor unlocked through the DLC unlock manager. It fills a regular slot and an
 * age-restricted slot, and picks the restricted one only when the player is age verified.
 * LoadCarAppearance, GetCarAppearance and the unload methods share the cache of loaded
 * appearances, where one appearance may sit under more than one key.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX
{
    public class CarAppearanceManager : Types.Singleton<CarAppearanceManager>
    {
        private const string MAP_BUNDLE_NAME = "MasterCarAppearanceMap.rab";
        private const string MAP_ASSET_NAME = "MasterCarAppearanceMap.asset";
        private const string BUNDLE_FOLDER_NAME = "CarAppearances/";
        /// <summary>
        /// Category name passed, together with the appearance id's string form, to
        /// DLCUnlockManager.IsUnlocked.
        /// </summary>
        private const string UNLOCK_CATEGORY = "CarAppearance";

        private CarAppearanceLoader m_loader;
        /// <summary>
        /// Filled once by SetupManager, one entry per persona id; indexing an absent persona throws
        /// KeyNotFoundException, so most queries assume the persona is present.
        /// </summary>
        private Dictionary<PersonaId, CarAppearanceMappingContainer> m_container_map = new Dictionary<PersonaId, CarAppearanceMappingContainer>();
        /// <summary>
        /// Cache of loaded appearances; after LoadCarAppearance the same appearance can be stored
        /// under both the requested id and its own id.
        /// </summary>
        private Dictionary<CarAppearanceId, ICarAppearance> m_loaded_appearances = new Dictionary<CarAppearanceId, ICarAppearance>();

        static bool age_is_verified()
        {
            return GameState.GSProxy.playerState.IsAgeVerified();
        }

        /// <summary>
        /// An entry counts as unlocked when its own flag is set, or when DLCUnlockManager reports
        /// it unlocked under the CarAppearance category, keyed by the id's string form.
        /// </summary>
        static bool appearance_is_unlocked(CarAppearanceManagerInfo info)
        {
            if (info.unlocked)
                return true;

            return Types.BaseSingleton<DLCUnlockManager>.Instance.IsUnlocked(UNLOCK_CATEGORY, info.id.ToString());
        }

        /// <summary>
        /// Result of a persona lookup: one regular id and one age-restricted id, either of which
        /// stays null when no unlocked entry fills it.
        /// </summary>
        private struct CarAppearanceCollection
        {
            public CarAppearanceId age_restricted_appearance_id;
            public CarAppearanceId appearance_id;
        }

        /// <summary>
        /// Returns the age-restricted id only if the player is age verified and such an id was
        /// found; otherwise it returns the regular id, which may itself be null.
        /// </summary>
        static CarAppearanceId get_appropriate_appearance(CarAppearanceCollection coll)
        {
            if (age_is_verified() && coll.age_restricted_appearance_id != null)
                return coll.age_restricted_appearance_id;

            return coll.appearance_id;
        }

        /// <summary>
        /// Marks the entry unlocked when the DLC check passes, so later calls see the flag, and
        /// returns the flag as it stands after that call.
        /// </summary>
        static bool check_and_maybe_unlock_appearance(CarAppearanceManagerInfo info)
        {
            if (!info.unlocked && appearance_is_unlocked(info))
            {
                info.Unlock();
            }

            return info.unlocked;
        }

        private CarAppearanceMappingContainer get_container_for_persona(PersonaId persona_id)
        {
            // Throws KeyNotFoundException for a persona that SetupManager did not load.
            var container = Instance.m_container_map[persona_id];

            return container;
        }

        private CarAppearanceCollection get_collection_for_event_for_persona(EventId event_id, PersonaId persona_id)
        {
            CarAppearanceCollection coll = new CarAppearanceCollection();

            // Set up collection for the custom car on the fly
            if (persona_id == PersonaId.CUSTOM_PLAYER_ID)
            {
                coll.appearance_id = CarAppearanceId.GetLocalCustomAppearanceId(InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType);
                // Don't bother setting up age-restricted variant, player has no say over long-wheelbase DLC
                return coll;
            }

            // Persona ID has to be valid in this scope
            CarAppearanceMappingContainer container = get_container_for_persona(persona_id);
            // Locked entries are skipped, defaults included. An event match sets its slot
            // unconditionally, so a later match overwrites an earlier one, while a default fills
            // its slot only if it is still empty. Example: with [A default, B listing event E] and
            // event E, A fills appearance_id and then B replaces it; with [B listing E, A
            // default], B is set first and A leaves it.
            for (int i = 0; i < container.appearanceInfoList.Count; i++)
            {
                CarAppearanceManagerInfo info = container.appearanceInfoList[i];

                // If DLC is installed but not suitably unlocked, this will unlock it
                if (check_and_maybe_unlock_appearance(info))
                {
                    for (int e = 0; e < info.events.Length; e++)
                    {
                        if (info.events[e] == event_id)
                        {
                            if (info.ageRestricted)
                                coll.age_restricted_appearance_id = info.id;
                            else
                                coll.appearance_id = info.id;
                        }
                    }

                    if (info.isDefault)
                    {
                        if (info.ageRestricted)
                        {
                            if (coll.age_restricted_appearance_id == null)
                                coll.age_restricted_appearance_id = info.id;
                        }
                        else
                        {
                            if (coll.appearance_id == null)
                                coll.appearance_id = info.id;
                        }
                    }
                }
            }

            return coll;
        }

        /// <summary>
        /// Resolves the two-slot collection first, then picks between the slots by age
        /// verification.
        /// </summary>
        private CarAppearanceId get_appearance_for_event_for_persona(EventId event_id, PersonaId persona_id)
        {
            CarAppearanceCollection coll = get_collection_for_event_for_persona(event_id, persona_id);
            CarAppearanceId id = get_appropriate_appearance(coll);

            return id;
        }

        /// <summary>
        /// Runs the same walk with a null event id, so the result is driven by the persona's
        /// default entries.
        /// </summary>
        private CarAppearanceCollection get_default_appearance_collection_for_persona(PersonaId persona_id)
        {
            return get_collection_for_event_for_persona(null, persona_id);
        }

        /// <summary>
        /// The Conditional attribute drops every call to this method unless ENABLE_SANITY_CHECKS is
        /// defined; it only logs errors and changes nothing. Each pair of map entries is compared
        /// once for a repeated persona id, and then each entry's info list is checked.
        /// </summary>
        [System.Diagnostics.Conditional("ENABLE_SANITY_CHECKS")]
        void sanity_check_master_map(MasterCarAppearanceMap map)
        {
            for (int e = 0; e < map.map.Count; e++)
            {
                for (int e2 = e + 1; e2 < map.map.Count; e2++)
                {
                    if (map.map[e].personaId == map.map[e2].personaId)
                    {
                        EDebug.LogErrorFormat("Duplicate persona id {0} found in CarAppearanceManager MasterMap.", map.map[e].personaId);
                    }
                }

                sanity_check_appearance_info_list(map.map[e].personaId, map.map[e].appearanceInfoList);
            }
        }

        /// <summary>
        /// Entries with different age flags may share an event, since they fill different slots;
        /// only same-flag pairs are compared, and any shared non-null event is logged.
        /// </summary>
        void check_for_unique_appearances(CarAppearanceManagerInfo a, CarAppearanceManagerInfo b)
        {
            if (a.ageRestricted != b.ageRestricted)
                return;

            for (int e = 0; e < a.events.Length; e++)
            {
                EventId aevent = a.events[e];
                for (int e2 = 0; e2 < b.events.Length; e2++)
                {
                    EventId bevent = b.events[e2];
                    if (aevent != null && bevent != null && aevent == bevent)
                    {
                        EDebug.LogErrorFormat("Duplicate event id {0} support found in CarAppearanceManager all.", aevent);
                    }
                }
            }
        }

        /// <summary>
        /// Logs when a persona has more than one default for the same age flag, because the
        /// selection walk keeps only the first default for each slot.
        /// </summary>
        void sanity_check_appearance_info_list(PersonaId persona_id, List<CarAppearanceManagerInfo> appearance_list)
        {
            CarAppearanceId age_restricted_default = null;
            CarAppearanceId non_age_restricted_default = null;

            for (int e = 0; e < appearance_list.Count; e++)
            {
                CarAppearanceManagerInfo inf = appearance_list[e];
                // An entry without events can't clash, so pairwise checks start only from entries
                // that list events.
                if (inf.events.Length > 0)
                {
                    for (int e2 = e + 1; e2 < appearance_list.Count; e2++)
                    {
                        CarAppearanceManagerInfo inf2 = appearance_list[e2];
                        check_for_unique_appearances(inf, inf2);
                    }
                }

                if (appearance_list[e].isDefault)
                {
                    if (appearance_list[e].ageRestricted)
                    {
                        if (age_restricted_default != null)
                        {
                            EDebug.LogErrorFormat("Found multiple age-restricted defaults for persona_id {0}", persona_id);
                        }

                        age_restricted_default = appearance_list[e].id;
                    }
                    else
                    {
                        if (non_age_restricted_default != null)
                        {
                            EDebug.LogErrorFormat("Found multiple non-age-restricted defaults for persona_id {0}", persona_id);
                        }

                        non_age_restricted_default = appearance_list[e].id;
                    }
                }
            }
        }

        /// <summary>
        /// Searches every persona's list in turn and returns the first persona found in dictionary
        /// order. Returns null when no container holds the id, as happens for custom appearances.
        /// </summary>
        static PersonaId get_persona_for_car_appearance(CarAppearanceId car_appearance_id)
        {
            foreach (var kv in Instance.m_container_map)
            {
                if (kv.Value.appearanceInfoList.Find(cami => cami.id == car_appearance_id) != null)
                    return kv.Key;
            }

            return null;
        }

        /// <summary>
        /// Coroutine that must finish before any lookup. The loader is set up, the map bundle is
        /// loaded, the map asset is read and each container is added by persona id. Then the bundle
        /// is unloaded and unused assets are released. Dictionary.Add throws on a repeated persona
        /// id, which would stop the coroutine partway.
        /// </summary>
        public IEnumerator SetupManager()
        {
            m_loader = new CarAppearanceLoader();
            yield return m_loader.SetupLoader();

            string bundle_name = "CarAppearances/" + MAP_BUNDLE_NAME;
            yield return Utility.AssetBundles.AssetBundleManager.LoadBundleAsync(bundle_name);
            var abr = Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<MasterCarAppearanceMap>(bundle_name, MAP_ASSET_NAME);
            yield return abr;
            MasterCarAppearanceMap m_map = abr.asset as MasterCarAppearanceMap;

            for (int e = 0; e < m_map.map.Count; e++)
            {
                m_container_map.Add(m_map.map[e].personaId, m_map.map[e]);
            }
            Utility.AssetBundles.AssetBundleManager.UnloadBundle(bundle_name);
            yield return Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Builds the selectable list. It starts with the age-restricted default when the player is
        /// verified and one exists, then adds the regular default (even if null), then every other
        /// unlocked non-default entry in list order, leaving out restricted ones for unverified
        /// players. Example: entries [D default, R restricted, X locked, Y] give [D, R, Y] when
        /// verified and [D, Y] when not.
        /// </summary>
        public static List<CarAppearanceId> GetCarAppearancesForPersona(PersonaId id)
        {
            // The custom persona has no container and gets the single league-specific custom
            // appearance.
            if (id == PersonaId.CUSTOM_PLAYER_ID)
                return new List<CarAppearanceId>(new [] { CarAppearanceId.GetLocalCustomAppearanceId(InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType) });

            var list = Instance.m_container_map[id].appearanceInfoList;
            var priority_coll = Instance.get_default_appearance_collection_for_persona(id);

            List<CarAppearanceId> final_list = new List<CarAppearanceId>();

            if (age_is_verified() && priority_coll.age_restricted_appearance_id != null)
                final_list.Add(priority_coll.age_restricted_appearance_id);
            final_list.Add(priority_coll.appearance_id);

            for (int e = 0; e < list.Count; e++)
            {
                CarAppearanceManagerInfo info = list[e];
                if (info.isDefault)
                    continue;
                if (!check_and_maybe_unlock_appearance(info))
                    continue;
                if (info.ageRestricted && !age_is_verified())
                    continue;
                final_list.Add(info.id);
            }

            return final_list;
        }

        public static CarAppearanceId GetEventCarAppearanceForPersona(PersonaId persona_id, EventId event_id)
        {
            return Instance.get_appearance_for_event_for_persona(event_id, persona_id);
        }

        /// <summary>
        /// Maps an appearance to the persona that owns it, then resolves that persona's appearance
        /// for the event, which may be a different id from the one passed in.
        /// </summary>
        public static CarAppearanceId GetEventCarAppearanceForCarAppearance(CarAppearanceId car_appearance_id, EventId event_id)
        {
            var persona_id = get_persona_for_car_appearance(car_appearance_id);

            if (persona_id != null)
                return Instance.get_appearance_for_event_for_persona(event_id, persona_id);

            // Custom car appearance will return null persona_id, so return car appearance as is
            return car_appearance_id;
        }

        public static PersonaId GetPersonaForCarAppearance(CarAppearanceId car_appearance_id)
        {
            return get_persona_for_car_appearance(car_appearance_id);
        }

        public static CarAppearanceId GetDefaultCarAppearanceForPersona(PersonaId persona_id)
        {
            // Returns INVALID_ID before the singleton is instantiated.
            if (!isInstantiated)
                return CarAppearanceId.INVALID_ID;

            return Instance.get_appearance_for_event_for_persona(null, persona_id);
        }

        /// <summary>
        /// Checks membership only, not unlock state, and throws KeyNotFoundException for an unknown
        /// persona.
        /// </summary>
        public static bool IsValidCarAppearanceForPersona(CarAppearanceId app_id, PersonaId persona_id)
        {
            CarAppearanceMappingContainer container = Instance.m_container_map[persona_id];
            return container.GetById(app_id) != null;
        }

        public static bool IsValidCarAppearanceForAnyPersona(CarAppearanceId app_id)
        {
            return get_persona_for_car_appearance(app_id) != null;
        }

        /// <summary>
        /// If the car appearance requires age verification to be true, and that's not the case, substitutes the provided persona_id's
        /// default car appearance. This is to prevent applying an invalid car appearance.
        /// </summary>
        public static CarAppearanceId FixupAgeRestrictedCarAppearance(CarAppearanceId app_id, PersonaId user_persona_id)
        {
            // Verified players may use any appearance, so the id passes through unchanged.
            if (age_is_verified())
                return app_id;

            var data_persona = get_persona_for_car_appearance(app_id);
            if (data_persona == null)
            {
                EDebug.LogErrorFormat("FixupAgeRestrictedCarAppearance() called with bogus carAppearance {0}", app_id);
                // The fallback is resolved while the player is unverified, so it comes from the
                // regular default slot of the user's persona.
                return GetDefaultCarAppearanceForPersona(user_persona_id);
            }

            var container = Instance.m_container_map[data_persona];
            var info = container.GetById(app_id);
            if ((info == null) || (info.ageRestricted))
            {
                EDebug.LogErrorFormat("FixupAgeRestrictedCarAppearance() called with bogus carAppearance {0}", app_id);
                return GetDefaultCarAppearanceForPersona(user_persona_id);
            }

            return app_id;
        }

        /// <summary>
        /// Custom appearances, and personas with no container, pass through unchanged. Otherwise
        /// only the stored unlocked flag is read, not the DLC manager. An unknown or still-locked
        /// id falls back to the persona's default.
        /// </summary>
        public static CarAppearanceId FixupUnavailableCarAppearance(string whom, CarAppearanceId app_id, PersonaId persona_id)
        {
            if (persona_id == PersonaId.CUSTOM_PLAYER_ID)
                return app_id;

            if (!Instance.m_container_map.ContainsKey(persona_id))
            {
                // The bundle hasn't been installed or something?
                EDebug.LogErrorFormat("FixupUnavailableCarAppearance() could not find container with persona_id {0}", persona_id);
                return app_id;
            }

            var container = Instance.m_container_map[persona_id];
            var info = container.GetById(app_id);
            if (info != null && info.unlocked)
                return app_id;

            return GetDefaultCarAppearanceForPersona(persona_id);
        }

        public static IEnumerator LoadCarAppearance(CarAppearanceId id, bool load_pit_crew_assets)
        {
            // Have we already loaded this?
            if (Instance.m_loaded_appearances.ContainsKey(id))
                yield break;

            var cort = Instance.m_loader.LoadCarAppearance(id, load_pit_crew_assets);
            yield return cort.theCoroutine;

            // Add throws if this key was cached while the loader ran.
            Instance.m_loaded_appearances.Add(id, cort.returnValue);

            // This is used when re-loading a car appearance and for using that freshly loaded appearance
            Instance.m_loaded_appearances[cort.returnValue.id] = cort.returnValue;
        }

        /// <summary>
        /// An uncached id does nothing; otherwise the appearance is destroyed once before its keys
        /// are dropped.
        /// </summary>
        public static void UnloadCarAppearance(CarAppearanceId id)
        {
            ICarAppearance ed;
            if (Instance.m_loaded_appearances.TryGetValue(id, out ed))
            {
                CarAppearanceLoader.DestroyCarAppearance(ed);
                // The given key and any other key that maps to the same appearance are removed.
                Instance.m_loaded_appearances.Remove(id);
                // Keys are gathered first because removing from a Dictionary during its foreach
                // throws.
                List<CarAppearanceId> keys = new List<CarAppearanceId>();
                foreach (var kvp in Instance.m_loaded_appearances)
                {
                    if (kvp.Value == ed)
                        keys.Add(kvp.Key);
                }
                for (int e = 0; e < keys.Count; e++)
                    Instance.m_loaded_appearances.Remove(keys[e]);
            }
        }

        /// <summary>
        /// Passes no exceptions, so every cached appearance is destroyed; all the work runs on the
        /// coroutine's first step.
        /// </summary>
        public static IEnumerator UnloadAllCarAppearances()
        {
            UnloadCarAppearancesWithExceptions();
            yield break;
        }

        /// <summary>
        /// Destroys and drops every cached entry whose key isn't in ids. Removals wait until after
        /// the loop because the dictionary can't change while it is being enumerated. Example: a
        /// cache holding {A, B, C} with ids [B] leaves only B.
        /// </summary>
        public static void UnloadCarAppearancesWithExceptions(params CarAppearanceId[] ids)
        {
            List<CarAppearanceId> keys = new List<CarAppearanceId>();
            foreach (var kvp in Instance.m_loaded_appearances)
            {
                bool destroy = true;
                for (int e = 0; e < ids.Length; e++)
                {
                    if (ids[e] == kvp.Key)
                    {
                        destroy = false;
                        break;
                    }
                }

                if (destroy)
                {
                    CarAppearanceLoader.DestroyCarAppearance(kvp.Value);
                    keys.Add(kvp.Key);
                }
            }

            for (int e = 0; e < keys.Count; e++)
            {
                Instance.m_loaded_appearances.Remove(keys[e]);
            }
        }

        /// <summary>
        /// The pace car is built fresh on each call and needs no load, and INVALID_ID logs an error
        /// and falls back to the pace car. Any other id must have been loaded first, or the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public static ICarAppearance GetCarAppearance(CarAppearanceId id)
        {
            if (id == CarAppearanceId.PACE_CAR_ID)
            {
                return CarAppearance.CreatePaceCarAppearance();
            }

            if (id == CarAppearanceId.INVALID_ID)
            {
                EDebug.LogError("INVALID_ID car appearance request for GetCarAppearance()");
                return CarAppearance.CreatePaceCarAppearance();
            }

            return Instance.m_loaded_appearances[id];
        }

        public static bool IsCarAppearanceLoaded(CarAppearanceId id)
        {
            // Lets callers check first, since GetCarAppearance throws for ids that are not loaded.
            return Instance.m_loaded_appearances.ContainsKey(id);
        }
    }
}
