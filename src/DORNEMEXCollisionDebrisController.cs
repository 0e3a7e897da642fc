/*
 * Owns the debris particle system as a global instance. It emits chunks on request, records each
 * emission with a replay event handler, and advances the simulation by hand in FixedUpdate unless
 * the game is paused. Awake sets the instance so clients can fetch it in their Start through
 * GetGlobal. Start registers for pause notices and pauses the system, so it moves only through
 * Simulate calls.
 */
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;

public class DORNEMEXCollisionDebrisController : MonoBehaviour, IPauseListener {
    static DORNEMEXCollisionDebrisController g_global;

    public ParticleSystem m_debris_ps;

    /// <summary>
    /// One emitted chunk's position and velocity, as recorded for replay.
    /// </summary>
    private class ParticleReplayEvent {
        public Vector3 p;
        public Vector3 v;

        public ParticleReplayEvent(Vector3 point, Vector3 velocity) {
            p = point;
            v = velocity;
        }
    };

    // IPauseListener stuff

    bool m_system_paused;
    /// <summary>
    /// Set by the pause controller, and read in FixedUpdate to stop the simulation.
    /// </summary>
    void IPauseListener.NotifyPauseStatus(bool b) {
        m_system_paused = b;
    }

    DORNEMEXReplayEventHandler<ParticleReplayEvent> m_eh;

    /// <summary>
    /// Callback given to the replay handler; live emission uses the same path.
    /// </summary>
    void replay_event_handler(ParticleReplayEvent e) {
        emit_single_particle(e.p, e.v);
    }

    static Vector3 get_random_vector(float r) {
        return new Vector3(Random.Range(-r, r),
                            Random.Range(-r, r),
                            Random.Range(-r, r));
    }

    static Vector3 get_random_up_seperate_vector(float r, float up) {
        return new Vector3(Random.Range(-r, r),
                            Random.Range(0, up),
                            Random.Range(-r, r));
    }

    static Vector3 get_random_no_y_vector(float r) {
        return new Vector3(Random.Range(-r, r),
                            0,
                            Random.Range(-r, r));
    }

    // Use this for initialization
    void Awake() {
        g_global = this;

        m_eh = new DORNEMEXReplayEventHandler<ParticleReplayEvent>(100000, replay_event_handler);
    }

    void Start() {
        new DORNEMEXParticleSystemManager( m_debris_ps, 1024 );

        DORNEMEXPauseController.GetGlobal().Register(this);

        m_debris_ps.Pause();
    }

    void OnDestroy() {
        g_global = null;
    }

    void emit_single_particle(Vector3 p, Vector3 v) {
        ParticleSystem.EmitParams emit_params = new ParticleSystem.EmitParams();

        emit_params.position = p;
        emit_params.velocity = v;

        m_debris_ps.Emit(emit_params, 1);
        // Pausing again after Emit keeps the system stopped between the manual Simulate steps.
        m_debris_ps.Pause();
    }

    void FixedUpdate() {
        if (!m_system_paused)
            m_debris_ps.Simulate(Time.fixedDeltaTime, true, false);
    }

    /// <summary>
    /// Offsets add up across the loop, so each chunk starts further from the contact and moves
    /// faster upward than the one before.
    /// </summary>
    public void NotifyCollision( Vector3 p, Vector3 v, Vector3 up, int chunks_to_throw) {

        for (int i = 0; i < chunks_to_throw; i++) {
            p += get_random_vector(0.25f);
            v += up.normalized * Random.Range(0.55f, 0.75f);
            v += get_random_no_y_vector(0.7f);

            ParticleReplayEvent e = new ParticleReplayEvent(p, v);

            // Each chunk is recorded before being emitted live.
            m_eh.AddEvent(e);

            replay_event_handler(e);
        }
    }

    public static DORNEMEXCollisionDebrisController GetGlobal() {
        // Clients call this in Start, which relies on Awake having set the instance.
        DORNEMEXDebug.Assert(g_global != null);
        return g_global;
    }
}
