/*
 * Fills the pit panel's two text columns. The title column pairs a laps or stage heading with an
 * estimated fuel label, and the lap column pairs a stage lap count with the laps of fuel from the
 * fuel option controller. OnEnable works out the race-dependent heading and lap strings once.
 * Update then rebuilds both texts every frame, so the fuel figure follows the current selection.
 */
using System;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
public class PittingInfoDisplay : MonoBehaviour, IVisualRequiringViewport {
    [SerializeField] private FuelPittingOptionsController m_fuel;
    StringBuilder m_sb_title;
    StringBuilder m_sb_lap;
    private string m_lap_title_info;
    private string m_lap_lap_info;
    [SerializeField] private TextMeshProUGUI m_title_text;
    [SerializeField] private TextMeshProUGUI m_lap_text;
    private int m_viewport_idx;

    /// <summary>
    /// Sets which viewport's focus car is read; the value stays 0 until this is called, and
    /// OnEnable uses whatever it holds at that moment.
    /// </summary>
    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) {
        m_viewport_idx = viewport_idx;
    }

    private static string get_laps_to_go_title_string(
        DORNEMEXGameMaster gm,
        PhysType.LCarStats cs
    ) {
        var race_flag = gm.GetRaceFlag();
        var stage = gm.GetStageStatus();
        int laps_left = 0;
        // During a yellow flag for a stage break with stages enabled, the heading names the stage;
        // otherwise it comes from the laps-to-go helper.
        if( stage.cfg.IsEnabled() && race_flag == PhysType.RaceFlag.RF_YELLOW_STAGE ) {
            var cur_stage = stage.cur_stage + 1;
            laps_left = VSLapPanelHelper.GetLapsInStage(cur_stage);
            return String.Format("Stage {0} Fuel Estimate:", cur_stage + 1);
        } else {
            laps_left = VSLapPanelHelper.GetLapsToGo(gm, cs);
            var str = VSLapPanelHelper.GetLapsToGoText(laps_left);
            return str;
        }
    }

    private static string get_laps_to_go_lap_string(
        DORNEMEXGameMaster gm,
        PhysType.LCarStats cs
    ) {
        var race_flag = gm.GetRaceFlag();
        var stage = gm.GetStageStatus();
        int laps_left = 0;
        if( stage.cfg.IsEnabled() && race_flag == PhysType.RaceFlag.RF_YELLOW_STAGE ) {
            var cur_stage = stage.cur_stage + 1;
            laps_left = VSLapPanelHelper.GetLapsInStage(cur_stage);
            var lap_num = laps_left + 1; // we're showing the estimate so add one
            // The color tags keep the count bright and the word Lap grey, and PluralSuffix picks
            // the ending from the count.
            return String.Format("<color=#EBEBEBFF>{0} <color=#A0A0A0FF>Lap{1}", lap_num, StringUtil.PluralSuffix(lap_num));
        }
        // Outside a stage yellow, the lap column gets no extra line of its own.
        return String.Empty;
    }

    private void get_fuel_display(StringBuilder sb) {
        PhysType.LCarComponentStatus cs;
        PhysDLL.LMPhysicsGetCarComponentStatus(out cs, DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx));

        // This is read every frame from the fuel controller, so the shown laps follow its current
        // selection.
        var laps = m_fuel.GetTotalLapsForCurrentSelection();
        sb.AppendFormat("<color=#EBEBEBFF>{0} <color=#A0A0A0FF>Lap{1}", laps, StringUtil.PluralSuffix(laps) );
    }

    private void Awake() {
        m_sb_title = new StringBuilder(256);
        m_sb_lap = new StringBuilder(256);
    }

    private void Update() {
        if( m_title_text != null ) {
            // Setting Length to 0 reuses the builder's buffer instead of allocating a new one each
            // frame.
            m_sb_title.Length = 0;
            // AppendLine on an empty string still adds the newline, which keeps the two columns
            // aligned row for row.
            m_sb_title.AppendLine(m_lap_title_info);
            m_sb_title.Append("Est. Fuel After Pit:   ");
            m_title_text.text = m_sb_title.ToString();
        }
        if( m_lap_text != null ) {
            m_sb_lap.Length = 0;
            m_sb_lap.AppendLine(m_lap_lap_info);
            get_fuel_display(m_sb_lap);
            m_lap_text.text = m_sb_lap.ToString();
        }
    }

    private void OnEnable() {
        m_lap_title_info = String.Empty;
        m_lap_lap_info = String.Empty;

        var gm = DORNEMEXGameMaster.GetGlobal();
        var cs = gm.GetFocusCarStats(m_viewport_idx);
        // Race mode fills both strings, practice and qualify fill only the title, and any other
        // mode leaves both empty.
        switch(PhysDLL.GetRaceMode()) {
        case PhysType.RaceMode.RM_RACE:
                m_lap_title_info = get_laps_to_go_title_string(gm, cs);
                m_lap_lap_info = get_laps_to_go_lap_string(gm, cs);
                break;
            case PhysType.RaceMode.RM_PRACTICE:
                m_lap_title_info = String.Format("Practice");
                break;
            case PhysType.RaceMode.RM_QUALIFY:
                m_lap_title_info = String.Format("Qualify");
                break;
        }
    }
}
