using DORNEMEX;
using PhysType;

/// <summary>
/// A conditional social message, with requirements that decide when it can be posted.
/// </summary>
public interface ITweetInfo
{
    int id { get; }
    int priority { get; }
    int prerequisiteId { get; }
    bool isRepeatable { get; }
    ConditionalMessageType messageType { get; }
    bool postRace { get; }
    LeagueType league { get; }
    bool racingInLeague { get; }          //true if we are currently playing a race in this league
    HotSeatMessageRequirement isHotSeat { get; }
    int seasonCount { get; }                            // > than this number of seasons
    bool isSeasonFinished { get; }
    bool isPostSeason { get; }
    int seasonStanding { get; }                         // greater than this number
    int maxSeasonStanding { get; }                      // less than or equal to this number
    int fansRequired { get; }
    int careerEarnings { get; }                         // greater or equal to this number
    WinMessageRequirement didWin { get; }
    bool gotTop5 { get; }
    bool gotTop10 { get; }
    bool gotTop20 { get; }
    int numberOfWins { get; }
    int numberOfRaces { get; }
    int winsInARow { get; }
    int lifetimeWins { get; }
    int incidentCount { get; }                          // number of incidents in your race
    AIIncidentType incidentSeverity { get; }
    bool recentRival { get; }
    bool recentFriend { get; }
    int rivalLevel { get; }
    int rivalCount { get; }
    int friendLevel { get; }
    int friendCount { get; }
    int badFinishFactor { get; }
    int goodFinishFactor { get; }
    int slumpFactor { get; }
    int streakFactor { get; }
    float closeWinFactor { get; }
    float closeLossFactor { get; }
    bool gainedMomentum { get; }
    bool isInChase { get; }
    bool joinedNewTeam { get; }
    TeamId teamId { get; }
    int teamRanking { get; }
    PersonaId personaId { get; }
    string videoName { get; }
    int messageArraySize { get; }
    /// <summary>
    /// The name says not to use this field.
    /// </summary>
    PersonaId override_display_persona_do_not_use { get; }
    /// <summary>
    /// Picks a random message index less than messageArraySize.
    /// </summary>
    int GetRandomMessageIndex();
    string GetMessage(int index);
    void SetId(int tweetId);
}
