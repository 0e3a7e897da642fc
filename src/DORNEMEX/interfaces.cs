/*
 * Core data-access contracts: two data providers expose every list of game content, IDataList
 * gives each list a count, indexing, id lookup and enumeration, and a warehouse hands out shared
 * resource lists and starts data initialization. The game provider returns mostly interface types
 * while the league provider returns mostly concrete ones, so the two are not interchangeable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
    /// <summary>
    /// Lets callers poll whether an object has finished initializing.
    /// </summary>
    public interface IInitable
    {
        bool IsInited();
    }

    /// <summary>
    /// Most getters return IDataList-based interfaces, which limit callers to counting, indexing,
    /// id lookup and enumeration; payoutSchedule, tweetList and careerSeasonDefinition return
    /// concrete types instead.
    /// </summary>
    public interface IGameDataProvider
    {
        IPersonaList personaList { get; }
        ITrackList trackList { get; }
        IEventList eventList { get; }
        IUpgradeList upgradeList { get; }
        ISeasonList championshipSeasonList { get; }
        List<ISeasonInfo> championshipDefaultSeasonSlotList { get; }
        IEventSet[] multiplayerEventSets { get; }
        CareerSeasonDefinition careerSeasonDefinition { get; }
        ITeamList teamList { get; }
        IEventList hotSeatSchedule { get; }
        IHotSeatList hotSeatList { get; }
        IIncentiveOfferList incentiveOfferList { get; }
        IIncentivePayoutSchedule incentivePayoutSchedule { get; }
        IIncentiveList incentiveList { get; }
        PayoutSchedule payoutSchedule { get; }
        ICustomTeamLogoList customTeamLogoList { get; }
        ISponsorInfoList sponsorInfoList { get; }
        IEventList teamPickSchedule { get; }
        TweetList tweetList { get; }
        ICareerCarNumberList careerCarNumberList { get; }
        IRaceStoryAssetManager raceStoryAssetManager { get; }
    }

    public interface ILeagueDataProvider
    {
        PersonaList personaList { get; }
        PersonaList careerPersonaList { get; }
        List<PersonaList> fakeCareerPersonaLists { get; }
        TrackList trackList { get; }
        EventList eventList { get; }
        SeasonList seasonList { get; }
        List<ISeasonInfo> defaultSeasonSlotList { get; }
        UpgradeList upgradeList { get; }
        CareerSeasonDefinition careerSeasonDefinition { get; }
        TeamList teamList { get; }
        EventList hotSeatSchedule { get; }
        HotSeatList hotSeatList { get; }
        IncentiveOfferList incentiveOfferList { get; }
        IIncentivePayoutSchedule incentivePayoutSchedule { get; }
        IIncentiveList incentiveList { get; }
        PayoutSchedule payoutSchedule { get; }
        ICustomTeamLogoList customTeamLogoList { get; }
        ISponsorInfoList sponsorInfoList { get; }
        EventList teamPickSchedule { get; }
        EventSet[] multiplayerEventSets { get; }
    }

    /// <summary>
    /// TExposed is the element type handed out and TId is the key; the indexer works by position
    /// while GetById and ContainsId work by key, so position and id are separate ways in.
    /// </summary>
    public interface IDataList<TExposed, TId> : System.Collections.IEnumerable
    {
        int Count { get; }
        TExposed this[int i] { get; }
        TExposed GetById(TId id);
        bool ContainsId(TId id);
        /// <summary>
        /// This enumerator is non-generic, so foreach yields object and casts only when the loop
        /// names an element type.
        /// </summary>
        System.Collections.IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Adds a count of upgrades of one UpgradeType on top of the list members.
    /// </summary>
    public interface IUpgradeList : IDataList<IUpgradeInfo, UpgradeId>
    {
        int FindCountByUpgradeType(UpgradeData.UpgradeType upgrade_type);
    }

    /// <summary>
    /// Each list below fixes the element and id types and adds nothing more; for example
    /// IPersonaList yields IPersona and looks up by PersonaId.
    /// </summary>
    public interface IPersonaList : IDataList<IPersona, PersonaId> { }
    public interface ITeamList : IDataList<ITeamInfo, TeamId> { }
    public interface ITrackList : IDataList<ITrackInfo, TrackId> { }
    public interface ISeasonList : IDataList<ISeasonInfo, SeasonId> { }
    public interface IEventList : IDataList<IEventInfo, EventId> { }
    public interface IHotSeatList : IDataList<IHotSeat, HotSeatId> { }
    public interface IIncentiveList : IDataList<IIncentiveInfo, IncentiveId> { }
    public interface IIncentiveOfferList : IDataList<IIncentiveOfferInfo, IncentiveOfferId> { }
    public interface ISponsorInfoList : IDataList<ISponsorInfo, SponsorId> { }
    public interface ICustomTeamLogoList : IDataList<ICustomTeamLogo, CustomTeamLogoId> { }
    public interface ICareerCarNumberList : IDataList<ICareerCarNumberInfo, CareerCarNumberId> { }

    /// <summary>
    /// Loads downloadable content as a coroutine.
    /// </summary>
    public interface IDLCLoadable
    {
        System.Collections.IEnumerator LoadDLC();
    }

    // Useful because the destructors get called in a random order
    public interface IGameDataWarehouse
    {
        TweetResourceList GetTweetResourceList();
        CareerCarNumberResourceList GetCareerCarNumberResourceList();
        IRaceStoryAssetManager GetRaceStoryAssetManager();
        ChallengeUnlockList GetChallengeUnlocks();
        /// <summary>
        /// Returns nothing, so this call reports neither completion nor failure.
        /// </summary>
        void InitializeGameData();
    }
}
