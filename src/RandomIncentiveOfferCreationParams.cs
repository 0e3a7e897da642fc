using System;
using DORNEMEX;

// This struct contains the input parameters that are needed to 
// generate a random incentive offer.  They must be entered by the user.
public struct RandomIncentiveOfferCreationParams
{         

    // Input
    public Int32 leagueRank;
    public int standingsPosition;
    /// <summary>
    /// Copies of this struct are independent, except that seasonProgress is an interface reference
    /// shared by every copy.
    /// </summary>
    public DORNEMEX.GameState.ISeasonProgress seasonProgress;
    public LeagueType league;
}
