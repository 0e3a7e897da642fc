/*
 * Describes a race event resource: its track and name, its lap count with the lap that ends each
 * of three stages, and its sort and winnings values. Practice, qualifying and each stage get their
 * own hour, sky index and sun override. It also holds signage, logo, trophy, victory lane and
 * unlock key, and reports whether the event is in a multiplayer event set.
 */
using UnityEngine;

public interface IEventInfo : IIdResourceType<EventId>
{
    string resourceId { get; }
    ITrackInfo track { get; }
    string eventName { get; }
    int laps { get; }
    int stage1EndLap { get; }
    int stage2EndLap { get; }
    int stage3EndLap { get; }
    int sortValue { get; }
    int winningsValue { get; }
    float practiceHour { get; }
    int practiceSkyIdx { get; }
    Vector3 practiceSunOverride { get; }
    float qualifyHour { get; }
    int qualifySkyIdx { get; }
    Vector3 qualifySunOverride { get; }
    float stage1Hour { get; }
    int stage1SkyIdx { get; }
    Vector3 stage1SunOverride { get; }
    float stage2Hour { get; }
    int stage2SkyIdx { get; }
    Vector3 stage2SunOverride { get; }
    float stage3Hour { get; }
    int stage3SkyIdx { get; }
    Vector3 stage3SunOverride { get; }
    int eventSignageIdx { get; }
    DORNEMEX.EventData.TimeOfDay timeOfDay { get; }
    Sprite eventLogo { get; }
    ITrophyInfo trophy { get; }
    IVictoryLaneInfo victoryLaneInfo { get; }
    string unlockKey { get; }

    bool IsPresentInMultiplayerEventSet(DORNEMEX.EventSetType t);
}
