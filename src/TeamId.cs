/*
 * String-based team identifier with a set of predefined values: a none value and several
 * custom-team ids. The string constructor is private, so only this class can call it.
 */
using UnityEngine;

[System.Serializable]
public class TeamId : BaseIdType<string, TeamId> {
    public TeamId() : base() { }

    private TeamId(string val) : base(val) { }

    public static readonly TeamId NONE_TEAM_ID = new TeamId("NONE");
    public static readonly TeamId CUP_CUSTOM_TEAM_ID = new TeamId("CUP_CUSTOM_TEAM_ID");
    public static readonly TeamId XFINITY_CUSTOM_TEAM_ID = new TeamId("XFINITY_CUSTOM_TEAM_ID");
    public static readonly TeamId TRUCK_CUSTOM_TEAM_ID = new TeamId("TRUCK_CUSTOM_TEAM_ID");
    public static readonly TeamId DIRT_CUSTOM_TEAM_ID = new TeamId("DIRT_CUSTOM_TEAM_ID");
}
