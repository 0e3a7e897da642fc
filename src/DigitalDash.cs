/*
 * Shows the digital dash camera and canvas only while the focus car's cockpit is visible,
 * switching on camera-change events from the game master.
 */
using UnityEngine;

public class DigitalDash : MonoBehaviour
{
    private GameObject m_digital_dash_cam;

    private GameObject m_digital_dash_canvas;

    private int m_viewport_idx;

    private void cb_notify_camera_change(int viewport, CamTypeProperties props)
    {
        // Events for other viewports are ignored.
        if (viewport == m_viewport_idx)
        {
            bool cockpit_visible = props.IsFocusCarCockpitVisible();
            m_digital_dash_cam.SetActive(cockpit_visible);
            m_digital_dash_canvas.SetActive(cockpit_visible);
        }
    }

    private void Start()
    {
        m_digital_dash_cam = VSUtil.FindChildComponent<Transform>(base.gameObject, "DigitalDash_CAM").gameObject;
        m_digital_dash_canvas = VSUtil.FindChildComponent<Transform>(base.gameObject, "DigitalDashCanvas").gameObject;
        DORNEMEXGameMaster.GetGlobal().CameraChangedEvent += cb_notify_camera_change;
        // Only viewport 0 is ever matched.
        m_viewport_idx = 0;
    }

    private void OnDestroy()
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        // The game master may already be gone during teardown, so unsubscribing is skipped then.
        if (gm != null)
        {
            gm.CameraChangedEvent -= cb_notify_camera_change;
        }
    }
}
