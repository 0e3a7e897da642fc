using System.Collections;
using UnityEngine;

namespace DORNEMEX
{
    /// <summary>
    /// Game data shared by every league: tweets, career car numbers, race stories and challenge
    /// unlocks, read from the "GameDataWarehouse" resource. League data itself comes from the
    /// current league through LeagueManager.
    /// </summary>
    public class GameDataManager : Types.Singleton<GameDataManager>
    {
        private IGameDataWarehouse m_warehouse;

        public TweetList tweetList { get; private set; }
        public ICareerCarNumberList careerCarNumberList { get; private set; }
        public IRaceStoryAssetManager raceStoryAssetManager { get; private set; }
        public ChallengeUnlockList challengeUnlocks { get; private set; }

        /// <summary>
        /// Creates the manager and loads the warehouse. Where no warehouse ships, the lists stay
        /// null.
        /// </summary>
        public static IEnumerator CreateAsync()
        {
            GameDataManager gdm = new GameDataManager();

            ResourceRequest req = DORNEMEXResources.LoadAsyncGameYearAgnostic("GameDataWarehouse");
            yield return req;

            gdm.m_warehouse = req.asset as IGameDataWarehouse;
            if (gdm.m_warehouse == null)
            {
                DORNEMEX.Debug.Log.LogReport("GameDataManager: no GameDataWarehouse resource");
                yield break;
            }

            gdm.m_warehouse.InitializeGameData();
            gdm.tweetList = new TweetList(gdm.m_warehouse.GetTweetResourceList());
            gdm.careerCarNumberList = new CareerCarNumberList(gdm.m_warehouse.GetCareerCarNumberResourceList());
            gdm.raceStoryAssetManager = gdm.m_warehouse.GetRaceStoryAssetManager();
            gdm.challengeUnlocks = gdm.m_warehouse.GetChallengeUnlocks();
        }

        public static ILeagueDataProvider GetLeagueData()
        {
            return LeagueManager.Instance.GetCurrentLeagueDataProvider();
        }
    }
}
