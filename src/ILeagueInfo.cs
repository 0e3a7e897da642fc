/*
 * Describes a league: its names, acronym, logo, color, data store scene name, official flag and
 * league type.
 */
using DORNEMEX;
using UnityEngine;

public interface ILeagueInfo
{
    string fullName { get; }
    string shortName { get; }
    string acronym { get; }
    Sprite logo { get; }
    Color32 leagueColor { get; }
    string dataStoreScene { get; }
    bool isOfficialLeague { get; }
    LeagueType leagueType { get; }
}
