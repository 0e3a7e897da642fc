/*
 * Holds the inputs for creating an incentive: league, league rank, standings position, race count,
 * and the offer and incentive ids.
 */
using DORNEMEX;

public struct IncentiveCreationParams
{
    public int leagueRank;
    public int standingsPosition;
    public int numberOfRaces;
    public IncentiveOfferId incentive_offer_id;
    public IncentiveId incentive_id;
    public LeagueType league;
}
