/*
 * Holds the inputs for creating an incentive offer: league, league rank, standings position and
 * offer id.
 */
using DORNEMEX;

public struct IncentiveOfferCreationParams
{
    public int leagueRank;
    public int standingsPosition;
    public LeagueType league;
    public IncentiveOfferId incentiveOfferId;
}
