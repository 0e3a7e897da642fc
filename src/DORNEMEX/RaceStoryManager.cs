/*
 * Chooses which race stories run in a race and tracks those that have found a target car.
 * BeginRaceStories draws categories by weighted chance from those whose requirements are met, then
 * takes an unused definition from each, building the story list. ApplyStories is then called per
 * apply time to activate stories, copying active ones to a second list and recording fast and slow
 * car targets. The lists are created by BeginRaceStories and nulled by EndRaceStories, so the
 * query methods and ApplyStories need BeginRaceStories to have run first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.Globals;
using DORNEMEX.Game;

using RaceStoryApplyTime = DORNEMEX.RaceStoryApplyTime;


namespace DORNEMEX
{
    public class RaceStoryManager : Singleton<RaceStoryManager>
    {
        private const int MIN_STORIES = 3;
        private const int MAX_STORIES = 3;
        private delegate int get_chance_fn<T>(T x);

        private List<RaceStory> m_stories;
        private List<RaceStory> m_active_stories;

        /// <summary>
        /// Car indices targeted by active FAST_CAR and SLOW_CAR stories, kept without duplicates
        /// and read by CarHasEffect.
        /// </summary>
        private List<int> m_fast_cars;
        private List<int> m_slow_cars;

        static private IRaceStoryAssetManager get_asset_manager()
        {
            IGameDataProvider gameDataProvider = GameState.GSProxy.gameState.GetGameDataProvider();
            IRaceStoryAssetManager ram = gameDataProvider.raceStoryAssetManager;
            return ram;
        }

        private int find_total_chance<T>(IList<T> lst, get_chance_fn<T> get_fn)
        {
            int total_chance = 0;
            for (int idx = 0; idx < lst.Count; ++idx)
            {
                T element = lst[idx];
                int chance = get_fn(element);
                total_chance += chance;
            }
            return total_chance;
        }

        /// <summary>
        /// Weighted random choice: it draws a number below the sum of all chances and returns the
        /// first element whose running sum exceeds it. With chances 2, 5 and 3 the total is 10, and
        /// a draw of 6 passes 2 and stops at 7, so the second element is returned. When the total
        /// is zero, Range(0, 0) yields 0, no running sum exceeds it, and the default value comes
        /// back, which is null for these interfaces.
        /// </summary>
        private T pick<T>(IList<T> lst, get_chance_fn<T> get_fn)
        {
            int total_chance = find_total_chance(lst, get_fn);

            int rnd_chance = UnityEngine.Random.Range(0, total_chance);
            int num_cats = lst.Count;
            int max_chance = 0;
            for (int cat_idx = 0; cat_idx < num_cats; ++cat_idx)
            {
                T candidate = lst[cat_idx];
                int chance = get_fn(candidate);
                max_chance += chance;
                if (rnd_chance < max_chance)
                {
                    return candidate;
                }
            }
            return default(T);
        }

        private IRaceStoryCategory pick_category(IList<IRaceStoryCategory> lst)
        {
            return pick(lst, x => x.GetChance());
        }

        private IRaceStoryDefinition pick_def(IList<IRaceStoryDefinition> lst)
        {
            return pick(lst, x => x.GetChance());
        }

        /// <summary>
        /// Keeps only the definitions that no story already built for this race uses, so each
        /// definition appears at most once per race.
        /// </summary>
        private IList<IRaceStoryDefinition> get_free_defs(IList<IRaceStoryDefinition> lst)
        {
            List<IRaceStoryDefinition> defs = new List<IRaceStoryDefinition>(lst.Count);
            for (int idx = 0; idx < lst.Count; ++idx)
            {
                IRaceStoryDefinition def = lst[idx];
                RaceStory race_story = m_stories.Find(x => (x.GetDef() == def));
                if (race_story == null)
                {
                    defs.Add(def);
                }
            }
            return defs;
        }

        /// <summary>
        /// Drops categories whose flags require an angry car, a friendly car or an official league
        /// when the current race has none of these.
        /// </summary>
        private List<IRaceStoryCategory> get_valid_categories(IList<IRaceStoryCategory> res_lst)
        {
            List<IRaceStoryCategory> lst = new List<IRaceStoryCategory>(res_lst.Count);

            ILeagueInfo league_info = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo();

            for (int idx = 0; idx < res_lst.Count; ++idx)
            {
                IRaceStoryCategory category = res_lst[idx];
                if (category.HasFlag(RaceStoryCategoryFlags.REQ_RIVAL) && !RaceStoryUtil.PlayerHasAngryCars())
                {
                    continue;
                }
                if (category.HasFlag(RaceStoryCategoryFlags.REQ_FRIEND) && !RaceStoryUtil.PlayerHasFriendCars())
                {
                    continue;
                }
                if (category.HasFlag(RaceStoryCategoryFlags.REQ_OFFICIAL_LEAGUE) && !league_info.isOfficialLeague)
                {
                    continue;
                }
                lst.Add(category);
            }
            return lst;
        }

        /// <summary>
        /// Reads the target through IRaceStory because RaceStory implements GetTargetCar
        /// explicitly. Only FAST_CAR and SLOW_CAR targets are recorded; other effects leave both
        /// lists unchanged.
        /// </summary>
        private void assign_to_effect_lists(RaceStory r)
        {
            IRaceStory rs = r;
            int car = rs.GetTargetCar();
            if (car >= 0)
            {
                switch (r.GetDef().GetEffect())
                {
                    case RaceStoryEffect.FAST_CAR:
                        if (!m_fast_cars.Contains(car))
                        {
                            m_fast_cars.Add(car);
                        }
                        break;

                    case RaceStoryEffect.SLOW_CAR:
                        if (!m_slow_cars.Contains(car))
                        {
                            m_slow_cars.Add(car);
                        }
                        break;
                }

            }
        }


        public void BeginRaceStories()
        {
            // between MIN_STORIES and MAX_STORIES, inclusive, of the existing stories will be shown
            int num_stories_to_show = UnityEngine.Random.Range(MIN_STORIES, MAX_STORIES + 1);

            // Both bounds are 3, so the count is already 3 here; only the run mode and state
            // policy check below can change it, by setting it to zero.
            if (CutSceneSupport.forceAllRaceStories)
            {
                num_stories_to_show = MAX_STORIES;
            }

            // A count of zero still lets the lists below be created empty, so later queries see
            // empty lists rather than null.
            if (!AppManager.AppRunModeIsGameProject() || !GameState.GSProxy.gameState.GetGameStatePolicy().allowRaceStories)
            {
                num_stories_to_show = 0;
            }

            IRaceStoryAssetManager ram = get_asset_manager();
            IList<IRaceStoryCategory> res_lst = ram.GetCategories();
            List<IRaceStoryCategory> lst = this.get_valid_categories(res_lst);

            this.m_stories = new List<RaceStory>(num_stories_to_show);
            this.m_active_stories = new List<RaceStory>(num_stories_to_show);
            this.m_fast_cars = new List<int>(MAX_STORIES);
            this.m_slow_cars = new List<int>(MAX_STORIES);

            if (lst.Count > 0)
            {
                for (int i = 0; i < num_stories_to_show; ++i)
                {
                    bool is_assigned = false;
                    // Caps the attempts for one story at 100, so a null pick cannot loop forever.
                    // A story slot that runs out of attempts or categories is left unfilled.
                    int search_count = 100;

                    while (!is_assigned && search_count-- > 0 && lst.Count > 0)
                    {
                        IRaceStoryCategory cat = pick_category(lst);
                        if (cat != null)
                        {
                            IList<IRaceStoryDefinition> defs = cat.GetStoryDefs();
                            IList<IRaceStoryDefinition> free_defs = get_free_defs(defs);
                            if (free_defs.Count > 0)
                            {
                                IRaceStoryDefinition def = pick_def(free_defs);
                                m_stories.Add(new RaceStory(def));
                                int max_inst = cat.GetMaximumInstances();
                                // A maximum of 999 or more means unlimited. Otherwise the category
                                // leaves the pool once it has that many stories; a maximum of 1,
                                // for example, removes it right after its first story.
                                if (max_inst < 999)
                                {
                                    int inst_count = m_stories.FindAll(x => (x.GetDef().GetCategory() == cat)).Count;
                                    if (inst_count >= max_inst)
                                    {
                                        lst.Remove(cat);
                                    }
                                }
                                is_assigned = true;
                            }
                            else
                            {
                                // A category whose definitions are all in use is dropped so it is
                                // not drawn again.
                                lst.Remove(cat);
                            }
                        }
                    }
                }
            }
        }

        public void EndRaceStories()
        {
            // After this, any query or ApplyStories call dereferences null until BeginRaceStories
            // runs again.
            m_stories = null;
            m_active_stories = null;
            m_fast_cars = null;
            m_slow_cars = null;
        }

        public void Reset()
        {
            EndRaceStories();
            BeginRaceStories();
        }
        
        public int GetNumActiveStories()
        {
            return m_active_stories.Count;
        }

        public IRaceStory GetActiveStory(int idx)
        {
            return m_active_stories[idx];
        }
        
        /// <summary>
        /// Stories that are already active are skipped, so each story is activated at most once. A
        /// newly active story joins the active list before the next story is applied, which lets
        /// RaceStoryUtil pass over its car when choosing targets for the stories that follow.
        /// </summary>
        public void ApplyStories(RaceStoryApplyTime t)
        {
            for (int i = 0; i < m_stories.Count; ++i)
            {
                bool is_active = m_stories[i].IsActive();
                if (!is_active)
                {
                    m_stories[i].Apply(t);
                    bool is_now_active = m_stories[i].IsActive();
                    if (is_now_active)
                    {
                        m_active_stories.Add(m_stories[i]);
                        assign_to_effect_lists(m_stories[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Only FAST_CAR and SLOW_CAR are tracked; any other effect returns false.
        /// </summary>
        public bool CarHasEffect(int car, RaceStoryEffect effect)
        {
            switch (effect)
            {
                case RaceStoryEffect.FAST_CAR:
                    return m_fast_cars.Contains(car);

                case RaceStoryEffect.SLOW_CAR:
                    return m_slow_cars.Contains(car);
            }
            return false;
        }
    }
}
