/*
 * Holds one scenario's settings, hands them to the physics side, and converts the scenario and its
 * child objects to and from a plain data record. FlushCompleteScenario pushes the config, then
 * each child car and its events in child order. NotifyPreExport copies the ids out of the asset
 * references into hidden serialized fields, and the export record reads those copies. Win
 * conditions and the finish threshold come from child condition components looked up at each call.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// Passed by reference to PhysDLL.ScenarioSetConfig; both Init and PrepareForFlush mark it valid.
/// </summary>
[Serializable]
public struct ScenarioConfig {
    bool  valid;
    /// <summary>
    /// Limits the inspector slider only; values assigned in code are not clamped.
    /// </summary>
    [Range(0.3f, 1.4f)]
    public float skill_f;           // used to calculate accel in brain
    public int default_start_lap;
    public void PrepareForFlush() {
        valid = true;
        DORNEMEX.Util.Ignore(valid);
    }
    public void Init() {
        valid = true;
        skill_f = 1.0f;
        default_start_lap = -5;
    }
}

public class DORNEMEXScenario : MonoBehaviour, ISerializableScenarioObject {
    public class SerializedData {
        // MonoBehaviour members
        public string name;

        // ScenarioController plugin declared members
        public int                           lap_count;
        public EventId                       event_id;
        public PersonaId                     challenging_driver_id;
        public DORNEMEX.LeagueType                league;
        public ScenarioConfig                cfg;
        public ScenarioDisplayInfo           display;
        public string                        track_name;
        public DORNEMEXScenarioCondition.SerializedData serialized_condition;
        public DORNEMEXScenarioCar.SerializedData[]     serialized_cars;
    }

    public int                      m_lap_count;

    public EventIdAsset             m_event_id;

    [SerializeField, HideInInspector]
    EventId                         m_actual_event_id;

	public PersonaIdAsset           m_challengingDriver_asset;

	[SerializeField, HideInInspector]
    public PersonaId                    m_challengingDriver;

    public DORNEMEX.LeagueType           m_league;

    public ScenarioConfig           m_cfg;

    public ScenarioDisplayInfo      m_display;

    [SerializeField, HideInInspector]
    string                          m_track_name;

    /// <summary>
    /// Defaults for a freshly added component; when an existing object loads, Unity's serialized
    /// field values replace them after construction.
    /// </summary>
    public DORNEMEXScenario() {
        m_lap_count = 300;

        m_cfg.Init();
    }

    void flush() {
        m_cfg.PrepareForFlush();
        // cant flush lap_count here because this flush() function is called
        // from... the editor plugin. and the editor plugin doesnt understand
        // our logic handling different possibilities for lap count, but we do.
        // so flush it in CarManager

        PhysDLL.ScenarioSetConfig(ref m_cfg);
    }

    public void FlushCompleteScenario() {
        flush();
        List<DORNEMEXScenarioCar> ssm = GetScenarioCars();
        for (int i = 0; i < ssm.Count; ++i) {
            // Each car is flushed with its position among the child cars, and its events are
            // flushed with that same index.
            ssm[i].Flush(i);
            List<DORNEMEXScenarioEvent> se = ssm[i].GetScenarioEvents();

            // Waits accumulate per car: waits 2, 3 and 1 are flushed as 2, 5 and 6.
            float total_wait = 0;
            for (int j = 0; j < se.Count; ++j) {
                total_wait += se[j].m_wait;
                se[j].Flush(i, total_wait);
            }  // for j
        }  // for i
    }

    /// <summary>
    /// Must run before Get builds the export record, which stores the copied event id and driver id
    /// rather than the asset references.
    /// </summary>
    public void NotifyPreExport() {
        if (m_event_id != null) {
            m_actual_event_id = m_event_id.id;
        }

		if (m_challengingDriver_asset != null) 
		{
            m_challengingDriver = m_challengingDriver_asset.id;
        }
    }

    public void SetTrackname(string name) {
        m_track_name = name;
    }
    public string GetTrackname() {
        return m_track_name;
    }

    /// <summary>
    /// Prefers the copied id, so after Set, which clears the asset reference, the deserialized id
    /// is returned; null when neither is present.
    /// </summary>
    public EventId GetEventId() {
        if (m_actual_event_id != null) {
            return m_actual_event_id;
        }
        if (m_event_id != null) {
            return m_event_id.id;
        }
        return null;
    }

    public int GetLapCount() {
        return m_lap_count;
    }

    public DORNEMEX.LeagueType GetLeague() {
        return m_league;
    }

    public List<DORNEMEXScenarioCar> GetScenarioCars() {
        return DORNEMEXUtil.GetChildComponents<DORNEMEXScenarioCar>(transform);
    }

    /// <summary>
    /// Value of the first FinishInPositionOrLower condition among the children; any later ones are
    /// not looked at.
    /// </summary>
    public int GetWinningFinishPositionThreshold() {
        List<DORNEMEXScenarioCondition> scs = DORNEMEXUtil.GetChildComponents<DORNEMEXScenarioCondition>(transform);
        for (int i = 0; i < scs.Count; ++i) {
            if (scs[i].m_condition == DORNEMEXScenarioCondition.Condition.FinishInPositionOrLower) {
                return scs[i].m_val;
            }
        }

        return -1; // invalid val to denote get widgets are not to be installed
    }

    /// <summary>
    /// Every child condition must hold; with no conditions at all the result is true.
    /// </summary>
    public bool CheckResult() {
        List<DORNEMEXScenarioCondition> scs = DORNEMEXUtil.GetChildComponents<DORNEMEXScenarioCondition>(transform);
        for (int i = 0; i < scs.Count; ++i) {
            if (!scs[i].IsSatisfied()) {
                return false;
            }
        }

        return true;
    }

    object ISerializableScenarioObject.Get() {
        var sd            = new SerializedData();
        sd.name           = name;
        sd.lap_count      = m_lap_count;
        sd.event_id       = m_actual_event_id;
        sd.challenging_driver_id = m_challengingDriver;
        sd.league         = m_league;
        sd.cfg            = m_cfg;
        sd.display        = m_display;
        sd.track_name     = m_track_name;
        sd.serialized_condition = ScenarioSerializer.SerializeChild<DORNEMEXScenarioCondition.SerializedData, DORNEMEXScenarioCondition>(transform);
        sd.serialized_cars      = ScenarioSerializer.SerializeChildren<DORNEMEXScenarioCar.SerializedData, DORNEMEXScenarioCar>(transform);
        return sd;
    }

    /// <summary>
    /// Returns false with nothing changed when the object is not a SerializedData. Otherwise the
    /// fields are overwritten first, so a failing child deserialization returns false with those
    /// fields already applied; children are added as new objects and none are removed.
    /// </summary>
    bool ISerializableScenarioObject.Set(object o) {
        var sd = o as SerializedData;
        if (sd == null) {
            return false;
        }

        name              = sd.name;
        m_lap_count       = sd.lap_count;
        m_actual_event_id = sd.event_id;
        m_challengingDriver = sd.challenging_driver_id;
        m_event_id        = null;
        m_league          = sd.league;
        m_cfg             = sd.cfg;
        m_display         = sd.display;
        m_track_name      = sd.track_name;
        if (!ScenarioSerializer.DeserializeChild<DORNEMEXScenarioCondition>(transform, sd.serialized_condition)) {
            return false;
        }

        if (!ScenarioSerializer.DeserializeChildren<DORNEMEXScenarioCar>(transform, sd.serialized_cars)) {
            return false;
        }

        return true;
    }
}  // public class DORNEMEXScenario
