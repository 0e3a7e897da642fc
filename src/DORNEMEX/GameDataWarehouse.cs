using System;
using UnityEngine;

namespace DORNEMEX
{
    /// <summary>
    /// The "GameDataWarehouse" resource: holds the shared game data assets so they are owned
    /// together, whatever order the objects are destroyed in.
    /// </summary>
    [Serializable]
    public class GameDataWarehouse : ScriptableObject, IGameDataWarehouse
    {
        [SerializeField]
        private TweetResourceList m_tweet_list;
        [SerializeField]
        private CareerCarNumberResourceList m_career_car_number_list;
        [SerializeField]
        private RaceStoryAssetManager m_race_story_asset_manager;
        [SerializeField]
        private ChallengeUnlockList m_challenge_unlocks;

        TweetResourceList IGameDataWarehouse.GetTweetResourceList() { return m_tweet_list; }
        CareerCarNumberResourceList IGameDataWarehouse.GetCareerCarNumberResourceList() { return m_career_car_number_list; }
        IRaceStoryAssetManager IGameDataWarehouse.GetRaceStoryAssetManager() { return m_race_story_asset_manager; }
        ChallengeUnlockList IGameDataWarehouse.GetChallengeUnlocks() { return m_challenge_unlocks; }

        /// <summary>
        /// The assets are ready once loaded; only the tweets get their ids, which their asset does
        /// not store: each one's place in the list (the viewed tweets are saved by id).
        /// </summary>
        void IGameDataWarehouse.InitializeGameData()
        {
            for (int i = 0; i < m_tweet_list.Count; ++i)
            {
                m_tweet_list[i].SetId(i);
            }
        }
    }
}
