/*
 * Shows one of three caution pit-status indicators each frame: going green when the race flag is
 * GREEN, otherwise open or closed from the focus car stats for this object's viewport.
 */
using UnityEngine;

using DORNEMEX;

public class CautionPitStatusBoxController : ACautionController, IVisualRequiringViewport {
    [SerializeField] private GameObject     m_going_green;
    [SerializeField] private GameObject     m_open;
    [SerializeField] private GameObject     m_closed;

    private DORNEMEXGameMaster                   m_gm;
    private int                             m_viewport_idx;



    /// <summary>
    /// Set through the interface; until then it is 0, the first viewport.
    /// </summary>
    void IVisualRequiringViewport.      SetViewportIndex(int viewport_idx) {
        m_viewport_idx = viewport_idx;
    }

    private void    OnEnable() {
        // Fetched on enable, and Update reads it every frame, so Update depends on OnEnable having
        // run.
        m_gm = DORNEMEXGameMaster.GetGlobal();
    }

    private void Update() {
        PhysType.RaceFlag   flag = m_gm.GetRaceFlag();

        if (flag == PhysType.RaceFlag.GREEN) {
            m_going_green.SetActive(true);

            m_open.SetActive(false);
            m_closed.SetActive(false);
        }
        else {
            PhysType.LCarStats  stats = m_gm.GetFocusCarStats(m_viewport_idx);

            m_going_green.SetActive(false);

            m_open.SetActive(stats.is_pit_open);
            m_closed.SetActive(!stats.is_pit_open);
        }
    }
}
