/*
 * Describes a team for menus: its identity, league and manufacturer art, unlock requirements,
 * ranking and payout figures, roster and sponsor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.GameState
{
    public interface ITeamDisplay
    {
        TeamId id { get; set; }
        string teamName { get; set; }
        Sprite teamLogo { get; set; }
        LeagueType league { get; set; }
        Sprite leagueLogo { get; set; }
        int unlockFinishPosition { get; set; }
        int reputationReq { get; set; }
        bool noRivalsOnTeamReq { get; set; }
        int friendInviteReq { get; set; }
        int ranking { get; set; }
        int incentiveRating { get; set; }
        int payout { get; set; }
        List<IPersona> members { get; set; }
        Sprite manufacturerLogo { get; set; }
        string manufacturerName { get; set; }
        string description { get; set; }
        /// <summary>
        /// This is the only member here with a getter and no setter, so ownership can't be set
        /// through this interface.
        /// </summary>
        bool isPlayerOwned { get; }
        SponsorDisplay sponsor { get; set; }
    }
}
