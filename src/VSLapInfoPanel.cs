/*
 * Fills five lap rows for the car focused in a viewport: current lap, gap to leader, last lap,
 * best lap and the player's track record. OnEnable reads what stays fixed for a session: whether
 * the leader row is shown, the track record and the lap label. Update refreshes the values every
 * frame.
 */
using DORNEMEX.Types;
using Overlay;
using TMPro;
using UnityEngine;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using DORNEMEX.Utility;

public class VSLapInfoPanel : MonoBehaviour, IVisualRequiringViewport
{
    private class Row
    {
        public TextMeshProUGUI val;
    }

    private enum RowID
    {
        CurrentLap,
        Leader,
        Last,
        Best,
        Record
    }

    /// <summary>
    /// Indexed by RowID; make_rows binds row i to child ValText(i+1), so the RowID order must match
    /// the child numbering.
    /// </summary>
    private Row[] m_row;
    private DORNEMEXGameMaster m_gm;
    private string m_empty_string;
    private GameObject m_leader_ahead_behind_row;
    private TrackRecord m_record;
    private TextMeshProUGUI m_lap_label;
    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx = viewport_idx;
    }

    private void set_text(RowID r, string s)
    {
        m_row[(int)r].val.text = s;
    }

    private Row[] make_rows()
    {
        Row[] l = new Row[5];
        for (int i = 0; i < l.Length; i++)
        {
            l[i] = new Row();
            l[i].val = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "ValText" + (i+1));
        }

        return l;
    }

    private void Awake()
    {
        m_row = make_rows();
        m_gm = DORNEMEXGameMaster.GetGlobal();
        m_empty_string = "---";
        m_leader_ahead_behind_row = VSUtil.FindChildComponent<Transform>(gameObject, "LeaderAheadBehindRow").gameObject;
        m_lap_label = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "LabelText1");
    }

    private void OnEnable()
    {
        int default_player = OverlayHelper.GetDefaultPlayerForViewport(m_viewport_idx);
        // The gap-to-leader row only appears in race mode.
        m_leader_ahead_behind_row.SetActive(PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE);

        var track_id = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.id;


        // Fetched once per enable for the viewport's default player, so a record changed during
        // the session shows only after the panel is re-enabled.
        m_record = GSProxy.playerState.GetTrackRecord(DORNEMEXOptionsHub.GetGlobal().GetLeague(), track_id, default_player);

        var stage_status = m_gm.GetStageStatus();
        // The stage label appears only for stages before the last: with 3 stages, stages 0 and 1
        // read "Stage 1 Lap" and "Stage 2 Lap" and the final stage reads "Lap".
        if (stage_status.cfg.IsEnabled() && stage_status.cur_stage < stage_status.cfg.stage_cnt - 1)
        {
            m_lap_label.text = string.Format("Stage {0} Lap", stage_status.cur_stage + 1);
        }
        else
        {
            m_lap_label.text = "Lap";
        }
    }

    private void Update()
    {
        PhysType.LCarStats cs = m_gm.GetFocusCarStats(m_viewport_idx);

        string lap_string;
        VSCurrentLapPanel.CurrentLapInfo info = VSCurrentLapPanel.CalculateCurrentLapInfo(m_gm, cs.cur_lap);
        // A current lap of 0 or less shows "---". Time-limited contests show the car's raw lap
        // count with no total; others show, for example, "3 / 10" from the stage-aware lap info.
        if (info.cur_lap > 0)
        {
            if (m_gm.IsContestTimeLimited())
            {
                lap_string = cs.cur_lap.ToString();
            }
            else
            {
                lap_string = string.Format("{0} / {1}",  info.cur_lap, info.num_laps);
            }
        }
        else
        {
            lap_string = m_empty_string;
        }

        set_text(RowID.CurrentLap, lap_string);

        // The car in first place has no gap to the leader, so it shows "---".
        set_text(RowID.Leader, (cs.place == 1) ? m_empty_string : VSUtil.FormatAheadBehindTime(true, cs.time_from_leader));
        m_row[(int)RowID.Leader].val.font = BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.tmpro_regularFont;

        set_text(RowID.Last, VSUtil.FormatLapTime(cs.last_laptime));
        set_text(RowID.Best, VSUtil.FormatLapTime(cs.fastest_lap));

        float player_rec = m_record.fastest_lap;

        set_text(RowID.Record, VSUtil.FormatLapTime(player_rec));
    }

    private void SlideOutComplete()
    {
    }
}
