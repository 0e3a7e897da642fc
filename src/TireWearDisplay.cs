/*
 * Shows one wheel's tire wear as a percentage for the car focused in this display's viewport. The
 * value is read once each time the component is enabled.
 */
using UnityEngine;
using TMPro;

public class TireWearDisplay : MonoBehaviour, IVisualRequiringViewport
{
    [SerializeField]
    private TextMeshProUGUI m_text;
    [SerializeField]
    private PhysType.WheelType m_wheel_type;

    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        // Set when SplitscreenCloner marks cloned visuals; stays 0 if it is never set.
        m_viewport_idx = viewport_idx;
    }

    private static string get_tirewear_text(float wear)
    {
        // "p0" turns a fraction such as 0.37 into a whole percentage such as 37%.
        return string.Format("{0:p0}", wear);
    }

    private void OnEnable()
    {
        PhysType.LCarComponentStatus status;
        PhysDLL.LMPhysicsGetCarComponentStatus(out status, DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx));
        int wheel = (int)m_wheel_type;
        m_text.text = get_tirewear_text(status.tire_status[wheel].wear);
    }
}
