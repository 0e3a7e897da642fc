/*
 * Defines a ScriptableObject asset that holds a tweet's requirement fields (priority,
 * prerequisite, season, finish, incident, rival, friend, team and persona data) together with its
 * career message texts and video name, all exposed read-only through properties. The runtime id is
 * not serialized, so it stays 0 after load until SetId assigns it. prerequisiteId reads the linked
 * asset's id, so that asset also needs SetId before the value means anything. Message text is
 * chosen by taking an index from GetRandomMessageIndex and passing it to GetMessage. TweetList
 * closes the generic DataList over these types and adds nothing of its own.
 */
using System;
using UnityEngine;
using DORNEMEX;

[Serializable]
public class TweetInfo : ScriptableObject, ITweetInfo
{
    /// <summary>
    /// Private and without SerializeField, so Unity does not save it with the asset; it reads 0
    /// after loading until SetId is called.
    /// </summary>
    private int _id;

    #region GENERIC AND OPTIONAL REWARD TWEET DATA

    [SerializeField] private int _priority;
    [SerializeField] private TweetInfo _prerequisite;
    [SerializeField] private bool _repeatable;
    [SerializeField] private ConditionalMessageType _messageType;
    /// <summary>
    /// Starts true, so a newly created asset counts as post-race only unless it is unchecked in the
    /// inspector.
    /// </summary>
    [SerializeField] private bool _postRaceOnly = true;
    [SerializeField] private LeagueType _league;
    [SerializeField] private bool _racingInLeague;
    [SerializeField] private HotSeatMessageRequirement _isHotSeat;
    [SerializeField] private int _seasonCount;
    [SerializeField] private bool _isSeasonFinished;
    [SerializeField] private bool _isPostSeason;
    [SerializeField] private int _seasonStandings;
    /// <summary>
    /// Starts at -1, unlike most int fields here, which start at 0; the accessor returns the value
    /// unchanged.
    /// </summary>
    [SerializeField] private int _maxSeasonStanding = -1;
    [SerializeField] private int _fansRequired;
    [SerializeField] private int _careerEarnings;
    [SerializeField] private WinMessageRequirement _didWin;
    [SerializeField] private bool _gotTop5;
    [SerializeField] private bool _gotTop10;
    [SerializeField] private bool _gotTop20;
    [SerializeField] private int _numberOfWins;
    [SerializeField] private int _numberOfRaces;
    [SerializeField] private int _winsInARow;
    [SerializeField] private int _lifetimeWins = -1;
    [SerializeField] private int _incidentCount;
    [SerializeField] private PhysType.AIIncidentType _incidentSeverity;
    [SerializeField] private bool _recentRival;
    [SerializeField] private bool _recentFriend;
    [SerializeField] private int _rivalLevel;
    [SerializeField] private int _rivalCount;
    [SerializeField] private int _friendLevel = -1;
    [SerializeField] private int _friendCount = -1;
    [SerializeField] private int _badFinishFactor = -1;
    [SerializeField] private int _goodFinishFactor = -1;
    [SerializeField] private int _slumpFactor = -1;
    [SerializeField] private int _streakFactor = -1;
    [SerializeField] private float _closeWinFactor = -1;
    [SerializeField] private float _closeLossFactor = -1;
    [SerializeField] private bool _gainedMomentum;
    [SerializeField] private bool _isInChase;
    [SerializeField] private bool _joinedNewTeam;
    [SerializeField] private int _teamRanking = -1;
    [SerializeField] private PersonaIdAsset _personaIdAsset;
    [SerializeField] private TeamIdAsset _teamIdAsset;

    #endregion

    #region CAREER ONLY

    [SerializeField] private string[] _messages;
    [SerializeField] private string _videoName;
    [SerializeField] private PersonaIdAsset _overrideDisplayPersonaDoNotUse;
    #endregion

#region GENERIC AND OPTIONAL REWARD TWEET DATA ACCESSORS

    public int id => _id;
    public int priority => _priority;
    /// <summary>
    /// Returns -1 when no prerequisite asset is assigned; otherwise it returns that asset's own
    /// runtime id, which is still 0 if SetId was never called on it.
    /// </summary>
    public int prerequisiteId { get { return _prerequisite == null ? -1 : _prerequisite.id; } }
    public bool isRepeatable => _repeatable;
    public ConditionalMessageType messageType => _messageType;
    public bool postRace => _postRaceOnly;
    public LeagueType league => _league;
    public bool racingInLeague => _racingInLeague;
    public HotSeatMessageRequirement isHotSeat => _isHotSeat;
    public int seasonCount => _seasonCount;
    public bool isSeasonFinished => _isSeasonFinished;
    public bool isPostSeason => _isPostSeason;
    public int seasonStanding => _seasonStandings;
    public int maxSeasonStanding => _maxSeasonStanding;
    public int fansRequired => _fansRequired;
    public int careerEarnings => _careerEarnings;
    public WinMessageRequirement didWin => _didWin;
    public bool gotTop5 => _gotTop5;
    public bool gotTop10 => _gotTop10;
    public bool gotTop20 => _gotTop20;
    public int numberOfWins => _numberOfWins;
    public int numberOfRaces => _numberOfRaces;
    public int winsInARow => _winsInARow;
    public int lifetimeWins => _lifetimeWins;
    public int incidentCount => _incidentCount;
    public PhysType.AIIncidentType incidentSeverity => _incidentSeverity;
    public bool recentRival => _recentRival;
    public bool recentFriend => _recentFriend;
    public int rivalLevel => _rivalLevel;
    public int rivalCount => _rivalCount;
    public int friendLevel => _friendLevel;
    public int friendCount => _friendCount;
    public int badFinishFactor => _badFinishFactor;
    public int goodFinishFactor => _goodFinishFactor;
    public int slumpFactor => _slumpFactor;
    public int streakFactor => _streakFactor;
    public float closeWinFactor => _closeWinFactor;
    public float closeLossFactor => _closeLossFactor;
    public bool gainedMomentum => _gainedMomentum;
    public bool isInChase => _isInChase;
    public bool joinedNewTeam => _joinedNewTeam;
    /// <summary>
    /// Checks the asset reference before reading it, so an unassigned TeamIdAsset yields a null
    /// TeamId instead of throwing; personaId below works the same way.
    /// </summary>
    public TeamId teamId => _teamIdAsset == null ? null : _teamIdAsset.id;
    public int teamRanking => _teamRanking;
    public PersonaId personaId => _personaIdAsset == null ? null : _personaIdAsset.id;
    #endregion

    #region CAREER ONLY ACCESSORS

    public int messageArraySize => _messages.Length;
    public string videoName => _videoName;
    public PersonaId override_display_persona_do_not_use =>
        _overrideDisplayPersonaDoNotUse == null ? null : _overrideDisplayPersonaDoNotUse.id;

    /// <summary>
    /// Hands back the serialized array itself, not a copy, so writing into it changes this asset's
    /// messages.
    /// </summary>
    public string[] rawMessages => _messages;

    /// <summary>
    /// Unity's int overload of Random.Range excludes its max, so with three messages this returns
    /// 0, 1 or 2, each a valid index for GetMessage; callers need at least one message.
    /// </summary>
    public int GetRandomMessageIndex()
    {
        return UnityEngine.Random.Range(0, _messages.Length);
    }

    /// <summary>
    /// No bounds check: index must lie between 0 and messageArraySize - 1, which is the range
    /// GetRandomMessageIndex produces.
    /// </summary>
    public string GetMessage(int index)
    {
        return _messages[index];
    }

    #endregion

    /// <summary>
    /// Sets the runtime id read by id and by every tweet whose prerequisite is this asset; call it
    /// after loading and before those reads.
    /// </summary>
    public void SetId(int tweetId)
    {
        _id = tweetId;
    }
}

namespace DORNEMEX
{
    /// <summary>
    /// Closes the generic DataList over TweetResourceList, TweetInfo and ITweetInfo; the
    /// constructor only forwards curl to the base.
    /// </summary>
    public class TweetList : DataList<TweetResourceList, TweetInfo, ITweetInfo>
    {
        public TweetList(TweetResourceList curl) : base(curl)
        {
        }
    }
}
