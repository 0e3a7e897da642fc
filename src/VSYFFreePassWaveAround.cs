/*
 * Shows the wave-around or the free-pass object for a yellow-flag car action summary, calling
 * SetActive only when the summary changes.
 */
using UnityEngine;
using DORNEMEX;

public class VSYFFreePassWaveAround : MonoBehaviour
{
    // inspector

    [SerializeField] GameObject m_wavearound;
    [SerializeField] GameObject m_freepass;

    // internal

    PhysType.YellowFlagCarActionSummary m_focus_state;

    // functions

    void update_state()
    {
        // The summary compared is the constant Pitted, so after the first update both objects stay
        // hidden.
        var p = PhysType.YellowFlagCarActionSummary.Pitted;
        if (m_focus_state == p)
        {
            return;
        }

        m_focus_state = p;
        m_wavearound.SetActive(m_focus_state == PhysType.YellowFlagCarActionSummary.WaveAround);
        m_freepass.SetActive(m_focus_state == PhysType.YellowFlagCarActionSummary.FreePass);
    }

    // unity

    void OnEnable()
    {
        // Invalid forces the first update_state after enabling to apply visibility.
        m_focus_state = PhysType.YellowFlagCarActionSummary.Invalid;
        update_state();
    }

    void Update()
    {
        update_state();
    }
}
