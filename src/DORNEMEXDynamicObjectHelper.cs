/*
 * Records an object's starting local position and rotation in Start and puts them back, with its
 * rigidbody's motion cleared, whenever the game master restarts into a new race mode.
 */
using UnityEngine;

public class DORNEMEXDynamicObjectHelper : MonoBehaviour
{
    private Vector3 m_orig_pos;
    private Quaternion m_orig_rot;
    private Rigidbody m_rb;

    public DORNEMEXDynamicObjectHelper()
    {
    }

    private void NotifyNewRaceMode(PhysType.RaceMode rm)
    {
        transform.localPosition = m_orig_pos;
        transform.localRotation = m_orig_rot;

        // Velocities are cleared only when a Rigidbody exists; otherwise the object is just moved
        // back.
        if (m_rb)
        {
            m_rb.velocity = Vector3.zero;
            m_rb.angularVelocity = Vector3.zero;
        }
    }

    void Start()
    {
        m_orig_pos = transform.localPosition;
        m_orig_rot = transform.localRotation;
        m_rb = GetComponent<Rigidbody>();

        DORNEMEXProviderManager.GetGlobal().GetGameMaster().RestartNewRaceModeEvent += NotifyNewRaceMode;
    }

    void OnDestroy()
    {
        if (DORNEMEXProviderManager.GetGlobal() != null)
        {
            // Unsubscribes only while the provider manager is still there.
            DORNEMEXProviderManager.GetGlobal().GetGameMaster().RestartNewRaceModeEvent -= NotifyNewRaceMode;
        }
    }
}
