/*
 * Deforms a car through shader blend weights. Collisions reported by the car's
 * CarCollisionNotifier raise target weights per shape and damage level, FixedUpdate eases the
 * drawn weights toward those targets, and push_blend_states writes them into each renderer's
 * MaterialPropertyBlock. Weights live in two sets of three 13-float arrays, one array per damage
 * level: m_target_blends holds the goal and m_blends what is drawn. In races each push is also
 * recorded as a byte-quantized ReplayBlends snapshot, and during playback those snapshots drive
 * m_blends. The handlers that pushes use are built by get_renderers, which runs on the first
 * SetDamageBuffer call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace DORNEMEX
{
    namespace CarManager
    {
        public class CarBlender : MonoBehaviour, ICarCollisionListener
        {
            /// <summary>
            /// Pairs one renderer with its own property block and with the damage buffer bound for
            /// each damage level, so SetCarProperties can rebind them together.
            /// </summary>
            public class CarPropertyBlockHandler
            {
                public MeshRenderer renderer;
                public MaterialPropertyBlock pblock;
                public ComputeBuffer[] damage_buffers = new ComputeBuffer[(int)CarDamageLevel.MAX];
                
                /// <summary>
                /// Changes made to pblock reach the renderer only once this is called.
                /// </summary>
                public void Apply() 
                {
                    renderer.SetPropertyBlock(pblock);
                }
            }

            private const int BLEND_CNT = 13;
            /// <summary>
            /// Caps the contacts handled per collision, and the impulse is divided by this capped
            /// count.
            /// </summary>
            private const int CONTACT_MAX = 16;

            /// <summary>
            /// Per-contact local force below this is ignored, and it is the zero point of the
            /// damage ramp toward MAX_FORCE, where 14500 maps to 0.5.
            /// </summary>
            private const float MIN_FORCE = 1000.0f;
            private const float MAX_FORCE = 28000.0f;
            /// <summary>
            /// Passed as the first argument to the replay state handler.
            /// </summary>
            private const int REPLAY_STATE_MAX = 4096;
            /// <summary>
            /// Static, so one setting applies to every CarBlender; DM_OFF stops collisions from
            /// adding damage.
            /// </summary>
            private static PhysType.DamageMode m_damage_mode;

            /// <summary>
            /// Largest allowed gap between a shape's target and each adjacent shape's target;
            /// set_blend pulls neighbours up to within this.
            /// </summary>
            [SerializeField]
            private float m_max_adjacent_difference = 0.25f;
            private bool m_transparent = false;
            private DORNEMEXReplayStateHandler<ReplayBlends> m_replay_handler;
            private ReplayBlends m_last_replay_blend;

            /// <summary>
            /// Shader property IDs indexed by damage level, in the same order as m_blends.
            /// </summary>
            private static readonly int[] BLEND_BUFFER_IDS = new int[] 
            { 
                Shader.PropertyToID("_LightBlends"),
                Shader.PropertyToID("_MediumBlends"),
                Shader.PropertyToID("_HeavyBlends"),
            };

            private static readonly int[] DAMAGE_BUFFER_IDS = new int[]
            {
                Shader.PropertyToID("_LightByteBuffer"),
                Shader.PropertyToID("_MediumByteBuffer"),
                Shader.PropertyToID("_HeavyByteBuffer"),
            };

            private static readonly int TRANSPARENCY_ID = Shader.PropertyToID("_EnableClipTransparency");

            /// <summary>
            /// For each shape index, lists the shapes whose targets are raised along with it;
            /// shapes 3 and 4 have none.
            /// </summary>
            private static readonly int[][] ADJACENTS = new int[][]
            {
                new int[]{2},
                new int[]{2},
                new int[]{1, 0},
                new int[]{},
                new int[]{},
                new int[]{7},
                new int[]{7},
                new int[]{5, 6},
            };

            /// <summary>
            /// One handler per slot. get_renderers fills slots 0 to 2 from the LOD0 to LOD2
            /// renderers and slot 3 from the shadow renderer.
            /// </summary>
            private CarPropertyBlockHandler[] m_pbs = new CarPropertyBlockHandler[(int)CarLOD.MAX];

            private Rigidbody m_rbody;
            private Transform m_phys_xform;
            /// <summary>
            /// Flap weight, kept in 0..1 by the clamp apart from a small jitter, and written into
            /// light-level shapes 8 to 11.
            /// </summary>
            private float m_flaps;
            private bool m_is_replay;
            private bool m_is_race;
            private bool m_flaps_engaged;
            private bool m_got_renderers;
            /// <summary>
            /// Set whenever m_blends changes; FixedUpdate then pushes once and clears it, batching
            /// every change made in a step.
            /// </summary>
            private bool m_dirty_blends;

            /// <summary>
            /// Drawn weights indexed [damage level][shape]; this initializer fixes the number of
            /// levels at three.
            /// </summary>
            private float[][] m_blends = new float[(int)CarDamageLevel.MAX][] 
            {
                new float[BLEND_CNT],
                new float[BLEND_CNT],
                new float[BLEND_CNT],
            };

            /// <summary>
            /// Goal weights that collisions raise; animate_collision_blends moves m_blends toward
            /// these for shapes 0 to 7.
            /// </summary>
            private float[][] m_target_blends = new float[(int)CarDamageLevel.MAX][] 
            {
                new float[BLEND_CNT],
                new float[BLEND_CNT],
                new float[BLEND_CNT],
            };

            private CarBlendCollisionSphereManager m_spheremgr;
            /// <summary>
            /// Last damage level handed out by get_random_dmg_idx.
            /// </summary>
            private int m_rand_dmg_idx;
            /// <summary>
            /// Largest change animate_collision_blends makes to one weight in one FixedUpdate.
            /// </summary>
            private const float MAX_BLEND_CHANGE_PER_FRAME = 0.2f;

            private static bool is_verbose()
            {
                return false;
            }

            public static void SetDamageMode(PhysType.DamageMode dm)
            {
                m_damage_mode = dm;
            }

            /// <summary>
            /// Spectator mode forces transparency off. The flag is stored so SetCarProperties can
            /// reapply it, and each handler's block is applied at once.
            /// </summary>
            public void SetTransparent(bool b)
            {
                if(DORNEMEXGameMaster.GetGlobal().IsSpectatorMode()) 
                {
                    b = false;
                }

                m_transparent = b;

                for(int i = 0; i < m_pbs.Length; ++i) 
                {
                    m_pbs[i].pblock.SetFloat(TRANSPARENCY_ID, b ? 1.0f : 0.0f);
                    m_pbs[i].Apply();
                }
            }

            /// <summary>
            /// Zeroes both current and target weights, so nothing eases back afterwards, and leaves
            /// the push to the next FixedUpdate.
            /// </summary>
            public void ResetBlends()
            {
                for(int i = 0; i < m_blends.Length; ++i) 
                {
                    for(int b = 0; b < m_blends[i].Length; ++b) 
                    {
                        m_blends[i][b] = 0.0f;
                        m_target_blends[i][b] = 0.0f;
                    }
                }

                m_dirty_blends = true;
            }

            /// <summary>
            /// Copies src's drawn weights into both arrays here, so the copy shows at once with no
            /// easing; src's own targets are not read.
            /// </summary>
            public void CopyBlendsFrom(CarBlender src)
            {
                for(int k = 0; k < m_blends.Length; ++k) 
                {
                    for(int i = 0; i < m_blends[k].Length; ++i) 
                    {
                        float v = src.m_blends[k][i];
                        m_blends[k][i] = v;
                        m_target_blends[k][i] = v;
                    }
                }

                m_dirty_blends = true;
            }

            /// <summary>
            /// Replaces both the drawn and the target weights of one damage level, so the change is
            /// not animated; the push waits for the next FixedUpdate.
            /// </summary>
            public void OverrideBlends(CarDamageLevel damage, float[] blends)
            {
                for(int i = 0; i < 12; ++i) 
                {
                    m_blends[(int)damage][i] = blends[i];
                    m_target_blends[(int)damage][i] = blends[i];
                }

                m_dirty_blends = true;
            }

            /// <summary>
            /// Unlike ResetBlends, this pushes at once instead of waiting for FixedUpdate.
            /// </summary>
            public void DebugResetBlends()
            {
                for(int i = 0; i < m_blends.Length; ++i) 
                {
                    for(int b = 0; b < m_blends[i].Length; ++b) 
                    {
                        m_blends[i][b] = 0.0f;
                        m_target_blends[i][b] = 0.0f;
                    }
                }

                push_blend_states();
            }

            /// <summary>
            /// Returns the drawn weight, not the target, so during easing it lags the value a hit
            /// set.
            /// </summary>
            public float DebugGetBlendForSphere(CarBlendShape shape, CarDamageLevel dmg)
            {
                return m_blends[(int)dmg][(int)shape];
            }

            /// <summary>
            /// Sets both arrays for one shape across all three levels, then pushes at once.
            /// </summary>
            public void DebugSetBlendsForSphere(CarBlendShape shape, float light, float medium, float heavy)
            {
                m_blends[0][(int)shape] = light;
                m_blends[1][(int)shape] = medium;
                m_blends[2][(int)shape] = heavy;

                m_target_blends[0][(int)shape] = light;
                m_target_blends[1][(int)shape] = medium;
                m_target_blends[2][(int)shape] = heavy;

                push_blend_states();
            }

            /// <summary>
            /// Adds crush to the shape's target on the next level in the cycle, then snaps drawn
            /// weights to the targets so the hit shows without easing.
            /// </summary>
            public void DebugImpactSphere(CarBlendShape impact_shape, float crush)
            {
                increase_blend(get_random_dmg_idx(), (byte)impact_shape, crush); 

                for(int i = 0; i < (int)CarDamageLevel.MAX; ++i) 
                {
                    for(int b = 0; b < 12; ++b) 
                    {
                        m_blends[i][b] = m_target_blends[i][b];
                    }
                }

                push_blend_states();
            }

            /// <summary>
            /// The first call builds the handlers from the child renderers, and slots that
            /// get_renderers left empty are skipped.
            /// </summary>
            public void SetDamageBuffer(CarLOD lod, CarDamageLevel damage_level, ComputeBuffer buffer)
            {
                if(!m_got_renderers) 
                {
                    get_renderers();
                }

                var pb_handler = m_pbs[(int)lod];

                if(pb_handler != null) 
                {
                    pb_handler.damage_buffers[(int)damage_level] = buffer;
                    pb_handler.pblock.SetBuffer(DAMAGE_BUFFER_IDS[(int)damage_level], buffer);
                    pb_handler.Apply();
                }
            }

            /// <summary>
            /// Returns null for a slot that get_renderers has not filled.
            /// </summary>
            public CarPropertyBlockHandler GetCarPropertyBlockHandler(CarLOD lod)
            {
                var ret = m_pbs[(int)lod];

                return ret;
            }

            /// <summary>
            /// Writes every blend array, damage buffer and the transparency flag into p's block,
            /// but does not Apply it; the caller must do that.
            /// </summary>
            public void SetCarProperties(CarPropertyBlockHandler p) 
            {
                for(int i = 0; i < (int)CarDamageLevel.MAX; ++i) 
                {
                    p.pblock.SetFloatArray(BLEND_BUFFER_IDS[i], m_blends[i]);
                    p.pblock.SetBuffer(DAMAGE_BUFFER_IDS[i], p.damage_buffers[i]);
                }

                p.pblock.SetFloat(TRANSPARENCY_ID, m_transparent ? 1.0f : 0.0f);
            }

            /// <summary>
            /// Replay snapshot of the three drawn blend arrays, stored as one byte per weight.
            /// </summary>
            private class ReplayBlends
            {
                private readonly byte[] m_light_blends = new byte[BLEND_CNT];
                private readonly byte[] m_medium_blends = new byte[BLEND_CNT];
                private readonly byte[] m_heavy_blends = new byte[BLEND_CNT];

                public ReplayBlends(float[] light, float[] medium, float[] heavy)
                {
                    for(int i = 0; i < BLEND_CNT; ++i)
                    {
                        m_light_blends[i] = encode(light[i]);
                        m_medium_blends[i] = encode(medium[i]);
                        m_heavy_blends[i] = encode(heavy[i]);
                    }
                }

                public void CopyTo(float[] light, float[] medium, float[] heavy)
                {
                    for(int i = 0; i < BLEND_CNT; ++i) 
                    {
                        light[i] = decode(m_light_blends[i]);
                        medium[i] = decode(m_medium_blends[i]);
                        heavy[i] = decode(m_heavy_blends[i]);
                    }
                }

                /// <summary>
                /// Clamps to 0..1 and truncates, so 0.5 becomes 127, which decodes to about 0.498;
                /// replayed weights can sit slightly below the recorded ones.
                /// </summary>
                private byte encode(float f)
                {
                    return (byte)(255.0f * Mathf.Clamp01(f));
                }

                private float decode(byte b)
                {
                    return (float)b / 255.0f;
                }
            }

            /// <summary>
            /// Ignored during playback and when damage is off. The impulse is split evenly over up
            /// to 16 contacts and turned into this object's local space, and each contact point,
            /// also in local space, applies that same force. For example, an impulse of 30000 over
            /// 3 contacts gives 10000 per contact, which passes the 1000 threshold.
            /// </summary>
            void ICarCollisionListener.NotifyCollision(int car_idx, Rigidbody rb, Collision c)
            {
                if(m_is_replay || m_damage_mode == PhysType.DamageMode.DM_OFF)
                {
                    return;
                }

                var inv_transform = transform.worldToLocalMatrix;

                int num_contacts = DORNEMEXMath.iMin(CONTACT_MAX, c.contacts.Length);
                var force = inv_transform.MultiplyVector(c.impulse / num_contacts);

                // Compares squared lengths, which avoids a square root.
                if(force.sqrMagnitude < MIN_FORCE * MIN_FORCE)
                {
                    return;
                }

                for(int i = 0; i < num_contacts; ++i)
                {
                    var p = inv_transform.MultiplyPoint(c.contacts[i].point);
                    apply_damage(p, force);
                }
            }

            /// <summary>
            /// Collisions, race restarts and replay status are hooked up only when a parent
            /// Rigidbody exists; without one, this blender never takes damage or records. The
            /// Rigidbody's object must carry a CarCollisionNotifier.
            /// </summary>
            private void Start()
            {
                m_spheremgr = new CarBlendCollisionSphereManager();
                m_rbody = GetComponentInParent<Rigidbody>();

                if(m_rbody != null)
                {
                    var notif = m_rbody.gameObject.GetComponent<CarCollisionNotifier>();
                    notif.AddListener(this);
                    m_phys_xform = m_rbody.gameObject.transform;
                    DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += cb_restart_new_race_mode;
                    DORNEMEXReplayController.GetGlobal().StatusListener += cb_replay_status_listener;
                    m_replay_handler = new DORNEMEXReplayStateHandler<ReplayBlends>(
                        REPLAY_STATE_MAX,
                        cb_replay_updater
                    );

                    ResetBlends();
                }
            }

            /// <summary>
            /// During playback cb_replay_updater supplies the weights, so the step returns at once.
            /// While paused, flaps and easing stop, but pending changes are still pushed.
            /// </summary>
            private void FixedUpdate()
            {
                if(m_is_replay)
                {
                    return;
                }

                var pc = DORNEMEXPauseController.TryGlobal();

                if(m_rbody != null && (pc == null || !pc.IsPaused()))
                {
                    do_flaps();
                    animate_collision_blends();
                }

                if(m_dirty_blends)
                {
                    push_blend_states();
                    m_dirty_blends = false;
                }
            }

            /// <summary>
            /// Sorts child renderers into slots by name substring, checked in the order LOD0, LOD1,
            /// LOD2, Shadow, so a name holding several tags goes to the first match. A later
            /// renderer for the same slot replaces an earlier one. The flag is set even if nothing
            /// matched, so this runs once.
            /// </summary>
            private void get_renderers()
            {
                var mrs = GetComponentsInChildren<MeshRenderer>();

                foreach(var mr in mrs)
                {
                    if(mr.name.Contains("LOD0"))
                    {
                        var h = new CarPropertyBlockHandler();
                        h.renderer = mr;
                        h.pblock = new MaterialPropertyBlock();
                        m_pbs[0] = h;
                    }
                    else if(mr.name.Contains("LOD1"))
                    {
                        var h = new CarPropertyBlockHandler();
                        h.renderer = mr;
                        h.pblock = new MaterialPropertyBlock();
                        m_pbs[1] = h;
                    }
                    else if(mr.name.Contains("LOD2"))
                    {
                        var h = new CarPropertyBlockHandler();
                        h.renderer = mr;
                        h.pblock = new MaterialPropertyBlock();
                        m_pbs[2] = h;
                    }
                    else if(mr.name.Contains("Shadow"))
                    {
                        var h = new CarPropertyBlockHandler();
                        h.renderer = mr;
                        h.pblock = new MaterialPropertyBlock();
                        m_pbs[3] = h;
                    }
                }

                m_got_renderers = true;
            }

            /// <summary>
            /// At 6 units per second or more, the flap value follows velocity along the reverse of
            /// the physics transform's forward axis. Moving backwards at 12 gives -12 × -2 = 24,
            /// then (24 − 6) / 24 = 0.75, while forward motion clamps to 0. A value of 0.12 or more
            /// gets a small jitter and engages the flaps. Below 6, engaged flaps drop by 0.1 per
            /// step down to 0, and that zero is written before the flaps disengage.
            /// </summary>
            private void do_flaps()
            {
                if(m_rbody.velocity.sqrMagnitude >= 6.0f * 6.0f) 
                {
                    m_flaps = Vector3.Dot(m_rbody.velocity, m_phys_xform.forward);
                    m_flaps *= -2.0f;
                    m_flaps = Mathf.Clamp01((m_flaps - 6.0f) / 24.0f);

                    if(m_flaps >= 0.12f) 
                    {
                        m_flaps += UnityEngine.Random.Range(-0.02f, 0.02f);
                        m_flaps_engaged = true;
                    }
                }
                else if(m_flaps_engaged) 
                {
                    m_flaps -= 0.1f;

                    if(m_flaps <= 0.0f) 
                    {
                        m_flaps = 0.0f;
                    }
                }

                if(m_flaps_engaged) 
                {
                    if(m_flaps <= 0.0f) 
                    {
                        m_flaps_engaged = false;
                    }

                    m_blends[0][10] = m_flaps;
                    m_blends[0][11] = m_flaps;
                    m_blends[0][8] = m_flaps;
                    m_blends[0][9] = m_flaps;
                    m_dirty_blends = true;
                }
            }

            /// <summary>
            /// Eases only shapes 0 to 7 of each level, leaving shapes 8 and up to do_flaps and the
            /// direct setters. For example, a target of 0.5 from 0 takes three steps: 0.2, 0.4,
            /// 0.5.
            /// </summary>
            private void animate_collision_blends()
            {
                const int CRUSH_END = 8;

                for(int damage_idx = 0; damage_idx < (int)CarDamageLevel.MAX; ++damage_idx) 
                {
                    for(int crush_idx = 0; crush_idx < CRUSH_END; ++crush_idx) 
                    {
                        float cur = m_blends[damage_idx][crush_idx];
                        float target = m_target_blends[damage_idx][crush_idx];

                        float delta = target - cur;

                        if(Mathf.Abs(delta) > Mathf.Epsilon)
                        {
                            float move_val = Mathf.Clamp(delta, -MAX_BLEND_CHANGE_PER_FRAME, MAX_BLEND_CHANGE_PER_FRAME);
                            m_blends[damage_idx][crush_idx] = cur + move_val;
                            m_dirty_blends = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Every shape whose sphere contains the local point takes damage from the same force.
            /// </summary>
            private void apply_damage(Vector3 p, Vector3 force)
            {
                m_spheremgr.ForSpheresContaining(
                    p, 
                    (CarBlendShape shape) => 
                    {
                        set_blend_state_for_shape(shape, force);
                    }
                );
            }

            /// <summary>
            /// Not random: it steps through the levels in turn, incrementing before returning, so
            /// from 0 the sequence is 1, 2, 0, 1 and so on, and successive hits spread across the
            /// three levels.
            /// </summary>
            private int get_random_dmg_idx()
            {
                ++m_rand_dmg_idx;

                if(m_rand_dmg_idx == (int)CarDamageLevel.MAX)
                {
                    m_rand_dmg_idx = 0;
                }

                return m_rand_dmg_idx;
            }

            /// <summary>
            /// Only the force component along the shape's crush vector counts, in either direction.
            /// It is ramped from MIN_FORCE to MAX_FORCE, so 14500 gives 0.5 and 28000 or more gives
            /// 1, and that amount is added to the target.
            /// </summary>
            private void set_blend_state_for_shape(CarBlendShape shape, Vector3 force)
            {
                var sph = m_spheremgr.GetSphereForShape(shape);
                float local_force = Mathf.Abs(Vector3.Dot(force, sph.crush_vector));
                float v = Mathf.Clamp01(Mathf.InverseLerp(MIN_FORCE, MAX_FORCE, local_force));
                increase_blend(get_random_dmg_idx(), (byte)shape, v);
            }

            /// <summary>
            /// Never lowers a target; an equal value still goes through set_blend, which raises the
            /// neighbours again.
            /// </summary>
            private void set_blend_at_least(int dmg_idx, int shape_idx, float val)
            {
                if(m_target_blends[dmg_idx][shape_idx] > val)
                {
                    return;
                }

                set_blend(dmg_idx, shape_idx, val);
            }

            /// <summary>
            /// Raises each adjacent shape to at least val minus the allowed gap, recursing through
            /// set_blend_at_least until the rise falls below existing targets. For example, setting
            /// shape 0 to 0.9 lifts shape 2 to at least 0.65, which lifts shape 1 to at least 0.4.
            /// If this shape's targets across the three levels then sum to more than 1, all of them
            /// are scaled to sum to 1, so 0.6 and 0.8 become about 0.43 and 0.57.
            /// </summary>
            private void set_blend(int dmg_idx, int shape_idx, float val)
            {
                m_target_blends[dmg_idx][shape_idx] = val;

                for(int i = 0; i < ADJACENTS[shape_idx].Length; ++i) 
                {
                    set_blend_at_least(dmg_idx, ADJACENTS[shape_idx][i], val - m_max_adjacent_difference);
                }

                float ds = 0.0f;

                for(int i = 0; i < m_target_blends.Length; ++i) 
                {
                    ds += m_target_blends[i][shape_idx];
                }

                if(ds > 1.0f) 
                {
                    float div = 1.0f / ds;

                    for(int i = 0; i < m_target_blends.Length; ++i) 
                    {
                        m_target_blends[i][shape_idx] *= div;
                    }
                }
            }

            /// <summary>
            /// Each hit adds at least 0.01. It returns early when the target is already 1, which
            /// skips the spread to neighbours and the normalization.
            /// </summary>
            private void increase_blend(int dmg_idx, int shape_idx, float delta)
            {
                delta = Mathf.Max(0.01f, delta);

                float cur = m_target_blends[dmg_idx][shape_idx];
                float nv = Mathf.Clamp01(cur + delta);

                if(cur == nv)
                {
                    return;
                }

                set_blend(dmg_idx, shape_idx, nv);
            }

            /// <summary>
            /// Writes the drawn weights into every handler's block. In a race, outside playback,
            /// and with both a replay handler and a Rigidbody, each push also records a snapshot.
            /// </summary>
            private void push_blend_states()
            {
                for(int i = 0; i < m_pbs.Length; ++i) 
                {
                    var handler = m_pbs[i];

                    for(int b = 0; b < BLEND_BUFFER_IDS.Length; ++b) 
                    {
                        handler.pblock.SetFloatArray(BLEND_BUFFER_IDS[b], m_blends[b]);
                    }

                    handler.Apply();
                }

                if(!m_is_replay && m_is_race && m_replay_handler != null && m_rbody != null)
                {
                    float[] lights = m_blends[0];
                    float[] medium = m_blends[1];
                    float[] heavy = m_blends[2];

                    var rb = new ReplayBlends(lights, medium, heavy);
                    m_replay_handler.PushStateChangeEvent(rb);
                }
            }

            /// <summary>
            /// Compares by reference, so a snapshot handed over repeatedly is applied only once.
            /// </summary>
            private void cb_replay_updater(ReplayBlends b)
            {
                if(b != m_last_replay_blend)
                {
                    m_last_replay_blend = b;
                    b.CopyTo(m_blends[0], m_blends[1], m_blends[2]);
                    push_blend_states();
                }
            }

            /// <summary>
            /// Turns on replay recording only in RM_RACE, and clears damage on every restart.
            /// </summary>
            private void cb_restart_new_race_mode(PhysType.RaceMode rm)
            {
                m_is_race = (rm == PhysType.RaceMode.RM_RACE);
                ResetBlends();
            }

            /// <summary>
            /// Entering playback clears damage and the last applied snapshot, so the first recorded
            /// state is always applied. Any other mode ends replay but keeps the current weights.
            /// </summary>
            private void cb_replay_status_listener(DORNEMEXReplayController.Mode mode)
            {
                var v = (mode == DORNEMEXReplayController.Mode.Playback);

                if(v && !m_is_replay)
                {
                    m_is_replay = true;
                    m_last_replay_blend = null;
                    ResetBlends();
                }
                else if(!v)
                {
                    m_is_replay = false;
                }
            }
        }
    }
}
