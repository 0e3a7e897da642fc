/*
 * Describes one team as an editor asset: display text, league, ranking, unlock requirements,
 * salary and logo, all read-only. Sponsor, members and hot-seat use come from an optional TeamRefs
 * asset, and the id comes from a TeamIdAsset. TeamInfoCSVImportData is the row shape that TeamInfo
 * accepts through ICSVImporter, with league and logo held as plain strings.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.TeamData;

public class TeamInfoCSVImportData {
    public string id;
    public string teamName;
    public string description;
    public string league;
    public int ranking;
    public int incentiveRating;
    public int unlockFinishPos;
    public int salarayPerRace;
    public string logo;
}

[System.Serializable]
public class TeamInfo: ScriptableObject, ITeamInfo, ICSVImporter<TeamInfoCSVImportData>, IIdResourceType<TeamId> {

    [SerializeField]
    TeamIdAsset _id_asset;

    [SerializeField]
    string _teamName;

    [TextArea(3, 7)]
    [SerializeField]
    string _description;

    [SerializeField]
    LeagueType _league;

    [SerializeField]
    int _ranking;

    [SerializeField]
    int _incentiveRating;

    [SerializeField]
    int _unlockFinishPos;

    [SerializeField]
    int _reputationReq;

    [SerializeField]
    bool _noRivalsOnTeamReq;

    [SerializeField]
    int _inviteFriendReq;

    [SerializeField]
    int _salaryPerRace;

    [SerializeField]
    Sprite _logo;

    [SerializeField]
    TeamRefs _refs;

    public TeamInfo() {

    }

    public bool ImportFromCSVData(TeamInfoCSVImportData csv) {
        return true;
    }

    
    public string teamName { get { return this._teamName; } }
        
    public string description { get { return this._description; } }

    public LeagueType league { get { return this._league; } }

    public int ranking { get { return this._ranking; } }

    public int incentiveRating { get { return this._incentiveRating; } }

    public int unlockFinishPos { get { return this._unlockFinishPos; } }

    public int reputationReq { get { return this._reputationReq; } }

    public bool noRivalsOnTeamReq { get { return this._noRivalsOnTeamReq; } }

    public int inviteFriendReq { get { return this._inviteFriendReq; } }

    public int salaryPerRace { get { return this._salaryPerRace; } }

    public Sprite logo { get { return this._logo; } }

    /// <summary>
    /// Null when there is no refs asset or when it has no sponsor id asset.
    /// </summary>
    public SponsorId sponsorId { get { return this._refs != null && this._refs.sponsorId != null ? this._refs.sponsorId.id : null; } }

    /// <summary>
    /// Returns the refs asset's own list, so changes made through it alter that asset's data; null
    /// when refs are missing.
    /// </summary>
    public List<Persona> members { get { return this._refs != null ? this._refs.members : null; } }

    /// <summary>
    /// Inverts the refs flag, so a team with no refs asset reports false.
    /// </summary>
    public bool useForHotSeat { get { return this._refs != null ? !this._refs.dontUseForHotSeat : false; } }

    public TeamId id { get { return _id_asset.id; } }
}
