using UnityEngine;

using DORNEMEX;
using DORNEMEX.UI;
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;

/*
    This is a helper class to ensure that the rigid body of an object
    goes to kinematic mode when the replay mode is playback.
*/
class DORNEMEXRigidBodyPauseHelper : MonoBehaviour {
    Rigidbody m_rb;
    /// <summary>
    /// Subscription waits for the late-start message so the global replay controller exists before
    /// it is looked up.
    /// </summary>
    void do_late_start() {
        DORNEMEXReplayController.GetGlobal().StatusListener += notify_replay_status;
    }
    /// <summary>
    /// Kinematic during playback so physics does not fight the transforms written from the
    /// recording; any other mode hands the body back to physics.
    /// </summary>
    void notify_replay_status(DORNEMEXReplayController.Mode mode) {
        bool is_playback = mode == DORNEMEXReplayController.Mode.Playback;
        m_rb.isKinematic = is_playback;
    }
    void Awake() {
        m_rb = GetComponent<Rigidbody>();
        MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnLateStart += do_late_start;
    }
}
