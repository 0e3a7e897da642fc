/*
 * Describes an incentive offer for one league and offer class, with a race count and easy, medium
 * and hard incentives.
 */
using DORNEMEX;

public interface IIncentiveOfferInfo : IIdResourceType<IncentiveOfferId>
{
    LeagueType league { get; }
    IncentiveOfferClass offerClass { get; }
    int raceCount { get; }
    IncentiveInfo easyIncentive { get; }
    IncentiveInfo mediumIncentive { get; }
    IncentiveInfo hardIncentive { get; }
}
