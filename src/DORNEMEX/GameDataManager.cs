using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace DORNEMEX
{
    /// <summary>
    /// One product entry carries a separate identifier for each storefront.
    /// </summary>
    public struct MarketplaceProductPlatformId
    {
        public string xb1_id;
        public string ps4_id;
        public string steam_id;
    };

    /// <summary>
    /// Holds the ids for every platform; only the fields for the running platform are expected to
    /// be filled.
    /// </summary>
    public struct PlatformUserInfo
    {
        public string name;
        public int ps4_user_id;
        public int xb1_user_id;
        public string xb1_uid;
    }

    public enum PlatformKeyboardExitState
    {
        ACCEPTED,
        CANCELED
    };

    /// <summary>
    /// The text is meaningful when exit_state is ACCEPTED.
    /// </summary>
    public struct PlatformKeyboardResult
    {
        public string text;
        public PlatformKeyboardExitState exit_state;
    }

    public enum PlatformPrivilegeTypes
    {
        MULTIPLAYER,            // Can play MP mode
        VOICE_CHAT,             // Can use voice chat in MP
    }

    public enum RenderEvent
    {
        LOAD,
        GBUFFER,
    }

    public interface IMovieAudioSource : IDisposable
    {
        void Play();
        void Stop();
        void Pause();
        double GetTime();
        bool IsPlaying();
    }

    /// <summary>
    /// Play is a coroutine, so it has to be driven by StartCoroutine or yielded on. The overload
    /// with on_play_cb takes a callback.
    /// </summary>
    public interface IMovieInstance : IDisposable
    {
        void Create();
        System.Collections.IEnumerator Play();
        System.Collections.IEnumerator Play(System.Action on_play_cb);
        void Stop();
        void Pause();
        bool IsPlaying();
        Texture GetInternalTexture();
    }

    public interface ILeagueInfoWarehouse
    {
        List<LeagueInfo> GetLeagueInfos();
    }
}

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
