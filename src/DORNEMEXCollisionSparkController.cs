/*
 * Spawns collision sparks from four particle systems and records each spark so replays can show it
 * again. NotifyCollision and NotifyCarOnCarCollision turn a contact point and velocity into
 * randomized spark events. Each event is stored in the replay handler and then emitted at once
 * through replay_event_handler, which is also the callback the handler replays through. A replay
 * shuttle notice starts a short countdown in Update, and replay_event_handler drops every spark,
 * live or replayed, until that countdown ends. Awake must run before any Notify call, because it
 * creates the handler.
 */
using UnityEngine;

public class DORNEMEXCollisionSparkController : MonoBehaviour
{
    /// <summary>
    /// Holds the instance most recently woken by Awake and is cleared in OnDestroy; GetGlobal
    /// asserts that it is set.
    /// </summary>
    private static DORNEMEXCollisionSparkController g_global = null;

    public ParticleSystem m_line_spark_ps;
    public ParticleSystem m_boosh_spark_ps;
    public ParticleSystem m_grind_spark_ps;
    public ParticleSystem m_car_on_car_boosh_spark_ps;

    /// <summary>
    /// Serves twice: as the seconds of spark suppression after a shuttle, and as the time factor
    /// that lifts downward sparks in NotifyCollision.
    /// </summary>
    private const float SPARK_SKIP_T = 0.1f;
    /// <summary>
    /// Counts down in Update; any value above zero makes replay_event_handler emit nothing.
    /// </summary>
    private float replay_shuttling_skip_sparks_t = 0.0f;

    private enum ParticleType : byte
    {
        LINE,
        BOOSH,
        GRIND,
        CAR_ON_CAR_BOOSH,
    }

    private class ParticleReplayEvent
    {
        public ParticleType type;
        public Vector3 p;
        public Vector3 v;

        public ParticleReplayEvent(
            ParticleType part_type,
            Vector3 point,
            Vector3 velocity)
        {
            type = part_type;
            p = point;
            v = velocity;
        }
    }

    /// <summary>
    /// Created in Awake with a capacity of 500000 and replay_event_handler as its callback, so
    /// stored events come back through the same emit path as live ones.
    /// </summary>
    private DORNEMEXReplayEventHandler<ParticleReplayEvent> m_eh;

    public DORNEMEXCollisionSparkController()
    {
    }
    
    /// <summary>
    /// Sends an event to the particle system that matches its type. Live sparks and replayed sparks
    /// both pass through here, so the shuttle check silences both while the countdown is running.
    /// </summary>
    private void replay_event_handler(ParticleReplayEvent e)
    {
        if (replay_shuttling_skip_sparks_t > 0.0f)
        {
            return;
        }

        switch (e.type)
        {
            case ParticleType.LINE:
                emit_single_line_particle(e.p, e.v);
                break;
            case ParticleType.BOOSH:
                emit_single_boosh_particle(e.p, e.v);
                break;
            case ParticleType.GRIND:
                emit_single_grind_particle(e.p, e.v);
                break;
            case ParticleType.CAR_ON_CAR_BOOSH:
                emit_single_car_on_car_boosh_particle(e.p, e.v);
                break;
        }
    }

    private static Vector3 get_random_vector(float r)
    {
        return new Vector3(
            UnityEngine.Random.Range(-r, r),
            UnityEngine.Random.Range(-r, r),
            UnityEngine.Random.Range(-r, r));
    }

    /// <summary>
    /// Like get_random_vector, but each axis is pushed out to at least min in size and keeps its
    /// sign. With min 1.5 and r 5, an x of 0.4 becomes 1.5, an x of -0.7 becomes -1.5, and an x of
    /// 3.2 stays as it is. An exact 0 counts as positive and becomes min.
    /// </summary>
    private static Vector3 get_random_vector_with_minimum(float min, float r)
    {
        Vector3 ret = new Vector3(
            UnityEngine.Random.Range(-r, r),
            UnityEngine.Random.Range(-r, r),
            UnityEngine.Random.Range(-r, r));

        if (ret.x < 0.0f && ret.x > -min)
        {
            ret.x = -min;
        }
        else if (ret.x >= 0.0f && ret.x < min)
        {
            ret.x = min;
        }

        if (ret.y < 0.0f && ret.y > -min)
        {
            ret.y = -min;
        }
        else if (ret.y >= 0.0f && ret.y < min)
        {
            ret.y = min;
        }

        if (ret.z < 0.0f && ret.z > -min)
        {
            ret.z = -min;
        }
        else if (ret.z >= 0.0f && ret.z < min)
        {
            ret.z = min;
        }

        return ret;
    }

    /// <summary>
    /// Emits one particle with the given position and velocity; the other emit_single_* methods
    /// work the same way on their own systems.
    /// </summary>
    private void emit_single_line_particle(Vector3 p, Vector3 v)
    {
        ParticleSystem.EmitParams e = new ParticleSystem.EmitParams();
        e.position = p;
        e.velocity = v;
        m_line_spark_ps.Emit(e, 1);
    }

    private void emit_single_boosh_particle(Vector3 p, Vector3 v)
    {
        ParticleSystem.EmitParams e = new ParticleSystem.EmitParams();
        e.position = p;
        e.velocity = v;
        m_boosh_spark_ps.Emit(e, 1);
    }

    private void emit_single_grind_particle(Vector3 p, Vector3 v)
    {
        ParticleSystem.EmitParams e = new ParticleSystem.EmitParams();
        e.position = p;
        e.velocity = v;
        m_grind_spark_ps.Emit(e, 1);
    }

    private void emit_single_car_on_car_boosh_particle(Vector3 p, Vector3 v)
    {
        ParticleSystem.EmitParams e = new ParticleSystem.EmitParams();
        e.position = p;
        e.velocity = v;
        m_car_on_car_boosh_spark_ps.Emit(e, 1);
    }

    // Use this for initialization
    void Awake()
    {
        g_global = this;
        // The handler must exist before either Notify method runs, since both call m_eh.AddEvent.
        m_eh = new DORNEMEXReplayEventHandler<ParticleReplayEvent>(500000, replay_event_handler);
    }

    /// <summary>
    /// The dt argument is not used; each shuttle notice resets the suppression window to the full
    /// SPARK_SKIP_T.
    /// </summary>
    void notify_replay_shuttle(float dt)
    {
        replay_shuttling_skip_sparks_t = SPARK_SKIP_T;
    }

    // Use this for initialization
    void Start()
    {
        // Each spark system is handed to a particle system manager with a count of 128; the
        // manager objects are not kept here.
        new DORNEMEXParticleSystemManager(m_line_spark_ps, 128);
        new DORNEMEXParticleSystemManager(m_boosh_spark_ps, 128);
        new DORNEMEXParticleSystemManager(m_grind_spark_ps, 128);
        new DORNEMEXParticleSystemManager(m_car_on_car_boosh_spark_ps, 128);

        // Subscribes in Start, so the replay controller's global must already exist when this
        // object starts.
        DORNEMEXReplayController.GetGlobal().ShuttleListener += notify_replay_shuttle;
    }

    // Update is called once per frame
    void Update()
    {
        if (replay_shuttling_skip_sparks_t > 0.0f)
        {
            // Time.deltaTime shrinks the window each frame, and the value is clamped to exactly
            // zero so the greater-than-zero checks end cleanly.
            replay_shuttling_skip_sparks_t -= Time.deltaTime;
            if (replay_shuttling_skip_sparks_t <= 0.0f)
            {
                replay_shuttling_skip_sparks_t = 0.0f;
            }
        }
    }

    void OnDestroy()
    {
        g_global = null;
    }

    public void NotifyCarOnCarCollision(
        Vector3 p,
        Vector3 v,
        bool big_spark,
        Vector3 up,
        Vector3 forward)
    {
        // Both factors are derived from the impact speed with DORNEMEXMath.Map, using the same
        // ranges as NotifyCollision: 17 to 27 for the main sparks and 14 to 23 for the boosh.
        float scale = DORNEMEXMath.Map(17.0f, 27.0f, 0.0f, 1.0f, v.magnitude);
        float scale_boosh = DORNEMEXMath.Map(14.0f, 23.0f, 0.0f, 1.0f, v.magnitude);

        // Random.Range(0,1) is never below zero, so a scale of zero or less never passes this
        // gate.
        if (UnityEngine.Random.Range(0.0f, 1.0f) < scale)
        {
            // The integer Range excludes its maximum and is drawn again at every loop check. The
            // loop keeps going only while each new draw from -2 to 1 is greater than i.
            for (int i = 0; i < UnityEngine.Random.Range(-2, 2); ++i)
            {
                // Min and max are given in reverse order, so the offset is 0.25 to 0.75 units
                // against both up and forward.
                Vector3 part_p = p
                    + (get_random_vector(0.3f))
                    + (up * UnityEngine.Random.Range(-0.25f, -0.75f))
                    + (forward * UnityEngine.Random.Range(-0.25f, -0.75f));

                Vector3 part_v = (v * UnityEngine.Random.Range(0.75f, 1.15f))
                    + (get_random_vector(0.5f));

                ParticleReplayEvent eve = new ParticleReplayEvent(
                    ParticleType.GRIND,
                    part_p,
                    part_v);

                // Each event is stored before it is emitted, so a replay of this moment spawns the
                // same spark at the same position.
                m_eh.AddEvent(eve);
                replay_event_handler(eve);
            }

            for (int i = 0; i < UnityEngine.Random.Range(-2, 3); ++i)
            {
                Vector3 part_p = p;
                Vector3 part_v = v + (get_random_vector(0.3f));
                ParticleReplayEvent eve = new ParticleReplayEvent(
                    ParticleType.GRIND,
                    part_p,
                    part_v);

                m_eh.AddEvent(eve);
                replay_event_handler(eve);
            }

            if (big_spark && UnityEngine.Random.Range(0.0f, 1.0f) < scale_boosh)
            {
                Vector3 part_p = p
                    + (get_random_vector(0.5f))
                    + (up * UnityEngine.Random.Range(-0.125f, -0.4f));

                Vector3 part_v = v + (get_random_vector(1.5f));
                ParticleReplayEvent eve = new ParticleReplayEvent(
                    ParticleType.CAR_ON_CAR_BOOSH,
                    part_p,
                    part_v);

                m_eh.AddEvent(eve);
                replay_event_handler(eve);
            }
        }
    }

    public void NotifyCollision(
        Vector3 p,
        Vector3 v,
        bool ground_based,
        bool big_spark,
        Vector3 up,
        Vector3 forward)
    {
        float scale = DORNEMEXMath.Map(17.0f, 27.0f, 0.0f, 1.0f, v.magnitude);
        float scale_boosh = DORNEMEXMath.Map(14.0f, 23.0f, 0.0f, 1.0f, v.magnitude);

        if (UnityEngine.Random.Range(0.0f, 1.0f) < scale)
        {
            // The integer Range gives 2 to 6, which is then scaled and truncated. For example, 5
            // at a scale of 0.5 gives 2.5, which becomes 2 line sparks.
            int count = (int)(UnityEngine.Random.Range(2, 7) * scale);

            // The first skip_count of the line sparks (0 to 2) are aimed downward in the airborne
            // branch below.
            int skip_count = UnityEngine.Random.Range(0, 3);

            for (int i = 0; i < UnityEngine.Random.Range(-1, 3); ++i)
            {
                Vector3 part_p = p + (get_random_vector(0.4f));

                Vector3 part_v = (v * UnityEngine.Random.Range(0.75f, 1.15f))
                    + (get_random_vector(0.5f))
                    + (up * UnityEngine.Random.Range(0.0f, 4.0f));

                ParticleReplayEvent eve = new ParticleReplayEvent(
                    ParticleType.GRIND,
                    part_p,
                    part_v);

                m_eh.AddEvent(eve);
                replay_event_handler(eve);
            }

            for (int i = 0; i < count; ++i)
            {
                Vector3 part_p = p;
                Vector3 part_v = v;

                if (!ground_based)
                {
                    part_p += (up * UnityEngine.Random.Range(-0.3f, 0.25f));
                    part_p += (forward * UnityEngine.Random.Range(-0.2f, 0.2f));

                    part_v += (get_random_vector(1.5f));

                    // Create downward sparks
                    if (i < skip_count)
                    {
                        // A drop speed r (0 to 3) points the velocity down along up. The start
                        // point is raised by SPARK_SKIP_T * r, so with r = 2 the spark starts 0.2
                        // units higher and moves down at 2 units per second.
                        float r = UnityEngine.Random.Range(0.0f, 3.0f);
                        part_v += (up * (-r));
                        part_p += (up * (SPARK_SKIP_T * r));
                    }
                }
                else
                {
                    // Ground contacts get a tight position jitter of 0.05 and no up or forward
                    // offset.
                    part_v += (get_random_vector(1.25f));
                    part_p += (get_random_vector(0.05f));
                }

                ParticleReplayEvent eve = new ParticleReplayEvent(
                    ParticleType.LINE,
                    part_p,
                    part_v);

                m_eh.AddEvent(eve);
                replay_event_handler(eve);
            }
        }

        // The boosh burst is checked separately from the scale gate above, so a big spark can
        // boosh even when no line or grind sparks appear.
        if (big_spark && UnityEngine.Random.Range(0.0f, 1.0f) < scale_boosh)
        {
            // The integer Range gives 5 to 9, and that count is scaled by scale_boosh and
            // truncated.
            int count = (int)(UnityEngine.Random.Range(5, 10) * scale_boosh);
            for (int i = 0; i < count; ++i)
            {
                Vector3 part_p = p
                    + (get_random_vector(0.25f))
                    + (forward * UnityEngine.Random.Range(0.5f, 1.0f));

                // The minimum per axis makes every boosh particle move at least 1.5 units per
                // second away from the impact velocity on each axis.
                Vector3 part_v = v + (get_random_vector_with_minimum(1.5f, 5.0f));

                ParticleReplayEvent eve = new ParticleReplayEvent(
                    ParticleType.BOOSH,
                    part_p,
                    part_v);

                m_eh.AddEvent(eve);
                replay_event_handler(eve);
            }
        }
    }

    public static DORNEMEXCollisionSparkController GetGlobal()
    {
        DORNEMEXDebug.Assert(g_global != null);
        return g_global;
    }
}
