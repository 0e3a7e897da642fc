using DORNEMEX;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A team with its entry requirements, pay, sponsor and drivers.
/// </summary>
public interface ITeamInfo : IIdResourceType<TeamId>
{
    string teamName { get; }
    string description { get; }
    LeagueType league { get; }
    int incentiveRating { get; }
    int reputationReq { get; }
    bool noRivalsOnTeamReq { get; }
    int inviteFriendReq { get; }
    int ranking { get; }
    int unlockFinishPos { get; }
    int salaryPerRace { get; }

    Sprite logo { get; }
    SponsorId sponsorId { get; }
    List<Persona> members { get; }

    /// <summary>
    /// Whether the team can make hot seat offers.
    /// </summary>
    bool useForHotSeat { get; }
}
