/*
 * Shows or hides the speedometer root for one viewport whenever its camera changes, based on
 * whether the focus car's cockpit is visible.
 */
using UnityEngine;

public class VSSpeedometer : MonoBehaviour, IVisualRequiringViewport
{
    public enum Visibility
    {
        OnlyInCar,
        NeverInCar
    }

    private GameObject m_root;
    public Visibility m_vis;

    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx = viewport_idx;
    }

    private void cb_camera_changed(int viewport_idx, CamTypeProperties props)
    {
        if (m_viewport_idx != viewport_idx)
        {
            return;
        }

        // Events for other viewports are ignored. The root is active when the setting and the
        // cockpit view agree: OnlyInCar shows it only with the cockpit visible, and NeverInCar
        // only without it.
        m_root.SetActive((m_vis == Visibility.OnlyInCar) == props.IsFocusCarCockpitVisible());
    }

    private void Awake()
    {
        m_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;

        DORNEMEXGameMaster.GetGlobal().CameraChangedEvent += new System.Action<int, CamTypeProperties>(cb_camera_changed);
        // Applies the current camera state at once instead of waiting for the next change event.
        cb_camera_changed(m_viewport_idx, DORNEMEXGameMaster.GetGlobal().GetCameraProperties(m_viewport_idx));
    }

    private void OnDestroy()
    {
        // Uses TryGlobal and checks for null so removal is skipped when no game master exists. A
        // newly built delegate can be removed because delegates compare equal by target and
        // method.
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.TryGlobal();
        if (gm != null)
        {
            gm.CameraChangedEvent -= new System.Action<int, CamTypeProperties>(cb_camera_changed);
        }
    }
}
