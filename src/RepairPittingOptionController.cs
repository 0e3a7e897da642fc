/*
 * On enable, reads the focus car's estimated repair time and writes it as the option's title,
 * either in minutes and seconds or in seconds only. It then resets the option to its default
 * value.
 */
using System;
using DORNEMEX.Types;
using UnityEngine;

public class RepairPittingOptionController : MonoBehaviour, IVisualRequiringViewport {

    [SerializeField] private BasicPittingOptionController m_opt;

    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) {
        m_viewport_idx = viewport_idx;
    }

    private void Awake() {
    }

    private void OnEnable() {
        PhysType.YFCarStatus cs;
        PhysDLL.YFGetCarStatus(out cs, DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx));
        var time = cs.estimated_repair_time;
        string title;
        // The cast applies before the division. Example: 75.4 gives 1 minute and 15 seconds, shown
        // as +1:15, and 42.6 gives 0 minutes and 43 seconds, shown as +43 Sec.
        int time_minutes = (int)time / 60;
        int time_secs = Mathf.RoundToInt(time % 60);
        if(time_minutes > 0) {
            title = String.Format("{0}:  +{1}:{2:00}", "Repair", time_minutes, time_secs);
        }
        else {
            title = String.Format("{0}:  +{1} Sec", "Repair", time_secs);
        }
        m_opt.SetTitle(title);
        m_opt.SetDefaultValue();
    }
}
