/*
 * Describes a hot seat resource: the finish position needed, payout, persona to replace, team,
 * chassis and display flag.
 */
using DORNEMEX;

public interface IHotSeat : IIdResourceType<HotSeatId>
{
    int finishPosRequired { get; }
    int payout { get; }
    int ranking { get; }
    IPersona personaToReplace { get; }
    ITeamInfo team { get; }
    TeamChassis[] allChassis { get; }
    bool wasOfferDisplayed { get; }
}
