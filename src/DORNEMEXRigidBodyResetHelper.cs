using UnityEngine;

using DORNEMEX;
using DORNEMEX.UI;
using DORNEMEX.GameState;
using DORNEMEX.TrackSupport;
using DORNEMEX.Types;

/*
    This is a helper class to ensure that the rigid body of an object
    goes back to its original spot when restarting a race.
*/
public class DORNEMEXRigidBodyResetHelper : MonoBehaviour {
    /// <summary>
    /// Pose captured in Awake, before any physics step moves the object.
    /// </summary>
    Vector3    m_orig_pos;
    Quaternion m_orig_rot;

    void record_current_position() {
        m_orig_pos = transform.position;
        m_orig_rot = transform.rotation;
    }

    /// <summary>
    /// Only the transform is restored; velocities on the rigid body are not touched here.
    /// </summary>
    void notify_new_race_mode(PhysType.RaceMode rm) {
        transform.position = m_orig_pos;
        transform.rotation = m_orig_rot;
    }

    void do_late_start() {
        DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += notify_new_race_mode;
    }

    void Awake() {
        record_current_position();
        MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnLateStart += do_late_start;
    }
}
