/*
 * Plain data types that describe online game sessions and their players: ids, session creation and
 * track settings parameters, browse results, and per-user configuration and info. None of the
 * classes has logic beyond field storage, except NetGameId, which wraps a string and treats a null
 * string as the invalid id. Callers fill these objects and read them back; the shown code does not
 * check that fields agree with each other.
 */
using System.Collections.Generic;
using System.Collections;

namespace DORNEMEX.NG
{
  /// <summary>
  /// Value-type wrapper around a session id string, so session ids are not mixed up with other
  /// strings.
  /// </summary>
  public struct NetGameId
  {
    public NetGameId( string s ) { _id = s; }
    /// <summary>
    /// Shared invalid id; its wrapped string is null, so IsValid on it returns false.
    /// </summary>
    public static NetGameId nullId = new NetGameId( null );
    /// <summary>
    /// Returns the raw id, which is null for nullId, so callers concatenating or formatting it must
    /// allow for null.
    /// </summary>
    public override string ToString()
    {
        return _id; 
    }
    /// <summary>
    /// An id is valid exactly when it wraps a non-null string; an empty string still counts as
    /// valid.
    /// </summary>
    public bool IsValid() { return _id != null; }
    public readonly string _id;
  }

  /// <summary>
  /// Carries no data; it is for operations whose only outcome is success or failure.
  /// </summary>
  public class NetGameEmptyResult
  {
  }

  /// <summary>
  /// Settings for creating a session, covering lobby type, capacity, league, year, privacy and
  /// feature flags.
  /// </summary>
  public class NetGameCreateGameSessionParams
  {
    public NetGameSessionType lobbyType;
    public int maxPlayers;
    public EventSetId eventSetId;
    public bool isPrivate;
    public bool forceSimPhysics;
    public bool allowCustomSetups;
    public LeagueType league;
    public GameYearManager.GameYear gameYear;
    public bool enableChat;
    public bool enableAI;
    public bool isKioskMode;
    public bool randomizeUserList;
    public WebAPI.TournamentIdentification trnId;
  }

  /// <summary>
  /// Track and race-rule settings applied to an existing session.
  /// </summary>
  public class NetGameSetGameInfoParams
  {
    public EventId eventId;
    public TrackSettingsConfig.RaceLengthType raceLength;
    public TrackSettingsConfig.WearFactorType wearFactor;
    public PhysType.DraftInfluenceFactor draftInfluence;
    public TrackSettingsConfig.FlagSettingsType flagSetting;
    public TrackSettingsConfig.DamageSettings damageMode;
    public int numLaps;
    public string friendlyTrackName;
    public string trackResourceId;
    public PhysType.StageConfiguration stageCfg;
  }

  public class NetGameCreateGameSessionResult
  {
    public NetGameId id;
  }

  public class NetGameSessionInfo
  {
    public NetGameId id;
    /// <summary>
    /// Separate validity flag; a NetGameSessionInfo may exist without describing a real session, so
    /// check this before using other fields.
    /// </summary>
    public bool valid;

    public LeagueType league;
    public PhysType.StageConfiguration stageCfg;

    public string platformSessionId;
    public string platformCorrelationId;

    public TrackSettingsConfig.RaceLengthType raceLength;
    public TrackSettingsConfig.WearFactorType wearFactor;
    public PhysType.DraftInfluenceFactor draftInfluence;
    public TrackSettingsConfig.FlagSettingsType flagSetting;
    public int numLaps;

    public int curPlayers;
    public int maxPlayers;
    public string friendlyState;
    public NetGameSessionState state;

    public NetGameTimeoutState timeoutState;
    public int timeoutValue;

    public string roundId;

    public NetGameSessionType sessionType;
    public EventId eventId;
    public EventSetId eventSetId;
    public string friendlyTrackName;

    public GameYearManager.GameYear gameYear;

    public string masterUserId;
    public string masterName;
    public bool masterIsVerified;
    public bool sessionIsPrivate;

    public bool forceSimPhysics;
    public bool allowCustomSetups;
    public TrackSettingsConfig.DamageSettings damageMode;
    public bool enableChat;
    public bool enableAI;

    public string drivingBackwardsRule;
    public int liveDataInterval;
    public string purpose;

    public bool isProMode;
    public int minUsersForScoring;

    public GameState.TournamentClass tournamentClass;
  }

  /// <summary>
  /// Result of a session browse; each entry is a full NetGameSessionInfo.
  /// </summary>
  public class NetGameBrowseResult
  {
    public IList<NetGameSessionInfo> games;
  }

  /// <summary>
  /// Per-user settings sent when joining, including a base persona, car appearance and an optional
  /// custom paint job encoded as base64 text.
  /// </summary>
  public class NetGameUserConfigParams
  {
    public PersonaId base_persona_id;
    public CarAppearanceId appearance_id;
    public string base64_encoded_custom_paintjob;

    // kind of a hack:
    public string jingle;
    public int rollingPoints;
  }

  public class TournamentBadge
  {
    GameState.TournamentClass RSClass;
    int Position;
  }

  /// <summary>
  /// What is known about one player in a session, including whether the entry refers to the local
  /// user.
  /// </summary>
  public class NetGameUserInfo
  {
    public bool valid;
    public bool isLocalUser;
    public string userId;
    public string platformUserId;
    public string name;
    public float sortVal;
    public bool isVerified;
    public PersonaId base_persona_id;
    public CarAppearanceId appearance_id;
    public string jingle;
    public int rollingPoints;
    public int mpIdx;
    public TournamentBadge badge;
  }

  /// <summary>
  /// Wrapper holding the player list for a session.
  /// </summary>
  public class NetGameUserInfoList
  {
    public IList<NetGameUserInfo> users;
  }
}
