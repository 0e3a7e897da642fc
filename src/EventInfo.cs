/*
 * Holds one event's editor-set data as a Unity asset and exposes it read-only through IEventInfo.
 * Every value lives in a serialized private field, and each property returns that field as stored,
 * with no validation or computation. The track, trophy and victory lane assets are handed out
 * through their interfaces. The id is read from a separate EventIdAsset, and membership in
 * multiplayer event sets is answered by a list lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.EventData;

/// <summary>
/// One race event on a track, as set in the editor: laps, stage ends, lighting per session,
/// rewards and the multiplayer event sets it belongs to.
/// </summary>
[System.Serializable]
public class EventInfo : ScriptableObject, IEventInfo, IIdResourceType<EventId>
{
    [SerializeField] string _resourceId;
    /// <summary>
    /// Optional; when it is unassigned, the id property yields null instead of throwing.
    /// </summary>
    [SerializeField] EventIdAsset _id_asset;
    [SerializeField] TrackInfo _track;
    [SerializeField] string _eventName;
    /// <summary>
    /// Total laps and the three stage end laps are set independently, and nothing here checks that
    /// they are ordered or within the lap count.
    /// </summary>
    [SerializeField] int _laps;
    [SerializeField] int _stage1EndLap;
    [SerializeField] int _stage2EndLap;
    [SerializeField] int _stage3EndLap;
    [SerializeField] int _sortValue;
    [SerializeField] int _winningsValue;
    /// <summary>
    /// Each session (practice, qualify, stages 1 to 3) has the same trio of hour, sky index and sun
    /// override. The 12 is only the starting value for a new asset, and a stored value replaces it
    /// on load.
    /// </summary>
    [SerializeField] float _practiceHour = 12f;
    [SerializeField] int _practiceSkyIdx;
    [SerializeField] Vector3 _practiceSunOverride;
    [SerializeField] float _qualifyHour = 12f;
    [SerializeField] int _qualifySkyIdx;
    [SerializeField] Vector3 _qualifySunOverride;
    [SerializeField] float _stage1Hour = 12f;
    [SerializeField] int _stage1SkyIdx;
    [SerializeField] Vector3 _stage1SunOverride;
    [SerializeField] float _stage2Hour = 12f;
    [SerializeField] int _stage2SkyIdx;
    [SerializeField] Vector3 _stage2SunOverride;
    [SerializeField] float _stage3Hour = 12f;
    [SerializeField] int _stage3SkyIdx;
    [SerializeField] Vector3 _stage3SunOverride;
    [SerializeField] int _eventSignageIdx;
    [SerializeField] TimeOfDay _timeOfDay;
    [SerializeField] Sprite _eventLogo;
    [SerializeField] TrophyInfo _trophy;
    [SerializeField] VictoryLaneInfo _victoryLaneInfo;
    [SerializeField] string _unlockKey;
    /// <summary>
    /// Starts empty, so a new asset belongs to no multiplayer set.
    /// </summary>
    [SerializeField] List<EventSetType> _multiplayerEventSets = new List<EventSetType>();

    /// <summary>
    /// Unity's overloaded null check also treats a destroyed id asset as missing here, so that case
    /// also returns null.
    /// </summary>
    public EventId id { get { return _id_asset != null ? _id_asset.id : null; } }
    public string resourceId { get { return _resourceId; } }
    public ITrackInfo track { get { return _track; } }
    public string eventName { get { return _eventName; } }
    public int laps { get { return _laps; } }
    public int stage1EndLap { get { return _stage1EndLap; } }
    public int stage2EndLap { get { return _stage2EndLap; } }
    public int stage3EndLap { get { return _stage3EndLap; } }
    public int sortValue { get { return _sortValue; } }
    public int winningsValue { get { return _winningsValue; } }
    public float practiceHour { get { return _practiceHour; } }
    public int practiceSkyIdx { get { return _practiceSkyIdx; } }
    public Vector3 practiceSunOverride { get { return _practiceSunOverride; } }
    public float qualifyHour { get { return _qualifyHour; } }
    public int qualifySkyIdx { get { return _qualifySkyIdx; } }
    public Vector3 qualifySunOverride { get { return _qualifySunOverride; } }
    public float stage1Hour { get { return _stage1Hour; } }
    public int stage1SkyIdx { get { return _stage1SkyIdx; } }
    public Vector3 stage1SunOverride { get { return _stage1SunOverride; } }
    public float stage2Hour { get { return _stage2Hour; } }
    public int stage2SkyIdx { get { return _stage2SkyIdx; } }
    public Vector3 stage2SunOverride { get { return _stage2SunOverride; } }
    public float stage3Hour { get { return _stage3Hour; } }
    public int stage3SkyIdx { get { return _stage3SkyIdx; } }
    public Vector3 stage3SunOverride { get { return _stage3SunOverride; } }
    public int eventSignageIdx { get { return _eventSignageIdx; } }
    public TimeOfDay timeOfDay { get { return _timeOfDay; } }
    public Sprite eventLogo { get { return _eventLogo; } }
    public ITrophyInfo trophy { get { return _trophy; } }
    public IVictoryLaneInfo victoryLaneInfo { get { return _victoryLaneInfo; } }
    public string unlockKey { get { return _unlockKey; } }

    /// <summary>
    /// Returns false when the list is null or lacks t. Contains uses the type's default equality,
    /// so duplicate entries change nothing.
    /// </summary>
    public bool IsPresentInMultiplayerEventSet(EventSetType t)
    {
        return _multiplayerEventSets != null && _multiplayerEventSets.Contains(t);
    }
}
