/*
 * Records a rigid body's position and rotation during a replay recording and writes them back to
 * its transform during playback. Awake creates the stream and defers registration with the replay
 * controller to the race relayer's late start. Recording reads the body's sleep state each tick
 * and stores a transform packet only when the stream asks for one; playback asks the stream for
 * the packet at that tick, blended between neighbours, and applies it.
 */
using UnityEngine;

using DORNEMEX;
using DORNEMEX.UI;
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;

/*
    This is a helper class that records the transform of a rigid body
    and restores it from the recording during replay playback.
*/
class DORNEMEXRigidBodyReplayHelper : MonoBehaviour, IReplayableElement {
    class SimpleTransformReplayPacket : IMGIInterpolatable<SimpleTransformReplayPacket> {
        public Vector3    position;
        public Quaternion rotation;

        public SimpleTransformReplayPacket(Vector3 pos, Quaternion rot) {
            position = pos;
            rotation = rot;
        }

        public SimpleTransformReplayPacket(Transform src) {
            position = src.position;
            rotation = src.rotation;
        }

        /// <summary>
        /// Vector3.Lerp and Quaternion.Lerp clamp t to 0..1 and the rotation result is normalised,
        /// so t = 0.5 gives the midpoint position and a halfway rotation.
        /// </summary>
        SimpleTransformReplayPacket IMGIInterpolatable<SimpleTransformReplayPacket>.Interpolate(SimpleTransformReplayPacket b, float t) {
            var lerped_position = Vector3   .Lerp(position, b.position, t);
            var lerped_rotation = Quaternion.Lerp(rotation, b.rotation, t);
	
            return new SimpleTransformReplayPacket(lerped_position, lerped_rotation);
        }

        public void UpdateTargetTransform(Transform dst) {
            dst.position = position;
            dst.rotation = rotation;
        }
    }

    SingleObjectVariableRateInterpolatedReplayStream<SimpleTransformReplayPacket> m_stream;
    Rigidbody m_rb;
    void Awake() {
        m_rb = GetComponent<Rigidbody>();
        m_stream = new SingleObjectVariableRateInterpolatedReplayStream<SimpleTransformReplayPacket>();

        MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnLateStart += do_late_start;
    }

    void do_late_start() {
        var rc = DORNEMEXReplayController.GetGlobal();

        rc.StatusListener += notify_replay_status;
        rc.Register(this);
    }

    /// <summary>
    /// The stream's Reset sets its status to unknown, so the first sample of the new recording is
    /// always stored whatever the body's sleep state.
    /// </summary>
    void notify_replay_status(DORNEMEXReplayController.Mode mode) {
        if (mode == DORNEMEXReplayController.Mode.StartNewRecording) {
            m_stream.Reset();
        }
    }

    void IReplayableElement.UpdateRecording(int tick) {
        var status = SingleObjectVariableRateInterpolatedReplayStream<SimpleTransformReplayPacket>.GetRigidbodyStatus(m_rb);
        if (m_stream.ShouldAdd(tick, status)) {
            m_stream.Add(tick, status, new SimpleTransformReplayPacket(transform));
        }
    }

    void IReplayableElement.UpdatePlayback(int tick) {
        if (!m_stream.CanGet()) {
            return;
        }

        var rp = m_stream.Get(tick);
        rp.UpdateTargetTransform(transform);
    }
}  // public class DORNEMEXRigidBodyReplayHelper : MonoBehaviour
