/*
 * Each frame, writes the place of the car focused in its viewport and the total racing-car count,
 * as in "3" and "/ 12". The viewport index is set through IVisualRequiringViewport and is 0 until
 * then.
 */
using Overlay;
using TMPro;
using UnityEngine;
using DORNEMEX.Types;

public class VSInGamePosition : MonoBehaviour, IVisualRequiringViewport
{
    private TextMeshProUGUI m_pos;
    private TextMeshProUGUI m_total;
    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx = viewport_idx;
    }

    private void Awake()
    {
        m_pos = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "Position");
        m_total = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "PositionTotal");
    }

    private void Update()
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        PhysType.LCarStats cs = gm.GetFocusCarStats(m_viewport_idx);

        m_pos.text = cs.place.ToString();
        m_total.text = string.Format("/ {0}", CarList.GetGlobal().GetRacingCarCount());
    }
}
