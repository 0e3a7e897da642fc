/*
 * Defines the chassis, department and display kinds for teams. TeamSlot pairs a display state and
 * league art with a team's display data.
 */
using UnityEngine;

namespace DORNEMEX.GameState
{
    public enum TeamChassisType
    {
        TCT_SHORT_TRACK,
        TCT_SPEEDWAY,
        TCT_SUPER_SPEEDWAY,
        TCT_ROAD_COURSE,
        TCT_SHORT_TRACK_2,
        TCT_SPEEDWAY_2,
        TCT_DIRT_BANKED,
        TCT_DIRT_BANKED_2,
        TCT_DIRT_BANKED_3,
        TCT_DIRT_FLAT,
        TCT_DIRT_FLAT_2,
        TCT_DIRT_ROAD,
        /// <summary>
        /// TCT_INVALID is -1, which lies outside the 0-11 range of real chassis; None has the same
        /// value.
        /// </summary>
        TCT_INVALID = -1,
        None = TCT_INVALID
    };

    public enum TeamDepartmentType
    {
        TDT_ENGINE,
        TDT_AERODYNAMICS,
        TDT_SUSPENSION,
        /// <summary>
        /// TDT_MAX equals TDT_SUSPENSION (2), the last real department and not a count, so a loop
        /// up to it has to include it to reach suspension.
        /// </summary>
        TDT_MAX = TDT_SUSPENSION
    }

    public enum TeamDisplayType
    {
        TDT_JOINED_TEAM,
        TDT_HOT_SEATS_AVAILABLE,
        TDT_UNAVAILABLE,
        TDT_UNASSIGNED,
        TDT_CONTRACTS_AVAILABLE,
    }

    public struct TeamSlot
    {
        public TeamDisplayType teamState;
        public LeagueType league;
        public Sprite leagueLogo;
        public ITeamDisplay teamDisplayInfo;
    }
}
