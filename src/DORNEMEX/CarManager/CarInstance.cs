/*
 * Drives a car's visual model. It applies paint textures and the spoiler color through a material
 * manager, finds named submeshes on the LOD0 renderer, switches clip transparency from physics
 * packets, and offsets the model's local position with speed-based shake. Start registers for car
 * packets under the index set by SetIndex, subscribes to damage repairs and time-of-day changes,
 * and picks a wheel-compression threshold by league. OnDestroy removes those subscriptions and
 * destroys materials. Renderers, the blender and the chassis changer are looked up lazily and
 * cached.
 */
using System;
using DORNEMEX.Types;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace DORNEMEX.CarManager
{
    public class CarInstance : MonoBehaviour,
        IWheelCompressionHandler
    {
        private const int HOOD_REFLECTIONS_PASS = 0;

        private DORNEMEX.Utility.MaterialManager<MeshRenderer> m_mat_manager;
        /// <summary>
        /// Stays -1 until SetIndex runs. Start registers packet notifications with whatever value
        /// is set at that point, so SetIndex must come before Start.
        /// </summary>
        private int m_car_idx = -1;

        // It's possible for blender to be null (DLC cars that don't support damage will have null blender)
        // so keep a cached value of that result and only try to load it if uninitialized
        private CarBlender m_cb;
        /// <summary>
        /// Stays -1 until GetHoodSubmesh finds a hood material.
        /// </summary>
        private int m_hood_submesh = -1;
        private Renderer[] m_renderers;
        /// <summary>
        /// Current transparency state; set_transparent returns early when asked for the same value.
        /// </summary>
        private bool m_use_clip_transparency = false;
        private bool m_do_compression_fixup = true;
        private ChassisChanger m_chassis_changer;

        /// <summary>
        /// Upper bound on the length of the shake offset, in local units.
        /// </summary>
        private const float MAX_SHAKE = 0.008f;

        /// <summary>
        /// Base local position that the shake and compression offsets are added to; captured in
        /// Start and replaceable through UpdateModelOffset.
        /// </summary>
        private Vector3 m_default_pos;

        /// <summary>
        /// Smoothed upward offset from wheel compression; reset to zero whenever the fixup is
        /// toggled.
        /// </summary>
        private float m_compression_fixup_y = 0f;
        /// <summary>
        /// Set by league in Start; only the compression above this value counts toward the fixup.
        /// </summary>
        private float m_compression_threshold;

        private Material m_hood_mat;
        private Mesh m_hood_mesh;
        private MeshRenderer m_custom_driver_name;
        private bool m_use_dash_factor = false;

        /// <summary>
        /// Caches the hood search result. If no hood mesh is found, the cache stays null and the
        /// search runs again on the next call.
        /// </summary>
        public Mesh GetHoodSubmesh(out int submesh_idx, out Material hood_mat)
        {
            if (m_hood_mesh == null)
            {
                m_hood_mesh = search_for_submesh(out m_hood_submesh, out m_hood_mat, "body_hood");
            }

            hood_mat = m_hood_mat;
            submesh_idx = m_hood_submesh;

            return m_hood_mesh;
        }

        /// <summary>
        /// Not cached, unlike the hood search.
        /// </summary>
        public Mesh SearchForFlapSubmesh(out int submesh_idx,out Material flap_mat)
        {
            return search_for_submesh(out submesh_idx, out flap_mat, "flaps");
        }


        public CarBlender GetCarBlender()
        {
            if (m_cb == null)
            {
                // The true argument includes inactive children, so a disabled blender is still
                // found.
                m_cb = GetComponentInChildren<CarBlender>(true);
            }
            return m_cb;
        }

        public void UpdateModelOffset(Vector3 model_offset)
        {
            m_default_pos = model_offset;
        }

        /// <summary>
        /// Applies chassis changes for the current time of day before swapping the body paint
        /// texture, the _MatMap texture and the spoiler color, so the appearance's own textures are
        /// set last.
        /// </summary>
        public void SetPaintjob(ICarAppearance appearance)
        {
            // Create a new material manager the first time this is called
            if (m_mat_manager == null)
            {
                m_mat_manager = new DORNEMEX.Utility.MaterialManager<MeshRenderer>(gameObject);
            }

            if (m_chassis_changer == null)
            {
                m_chassis_changer = GetComponentInChildren<ChassisChanger>(true);
            }

            if (m_chassis_changer != null)
            {
                m_chassis_changer.ModifyChassis(m_mat_manager, TimeOfDayToggle.GetGlobal().GetCurrentTimeOfDay());
            }

            m_mat_manager.SwapTexture("Body", appearance.paintjob);
            m_mat_manager.SwapTexture("Body", appearance.matmap, "_MatMap");
            m_mat_manager.SwapColor("Spoiler", appearance.spoilerColor, "_SpoilerColor");
        }

        public static bool IsCompressionFixupEnabledAtAll()
        {
            // This turns off the collider fixup entirely
            // by turning this into a no-op
            return false;
        }

        void IWheelCompressionHandler.UpdateWheelCompression(float compression)
        {
            if (!IsCompressionFixupEnabledAtAll())
            {
                return;
            }

            Vector3 extra_offset = Vector3.zero;

            // Compression under 0.25 counts as on the ground. The amount past the league threshold
            // raises the offset at once, but lowers it gradually through DORNEMEXMath.Interpolate
            // with factor 0.0025, snapping to zero below 0.0001. Example: a CUP threshold of 0.03
            // and a compression of 0.1 give 0.07, which becomes the offset if it is larger than
            // the current one.
            bool on_ground = compression < 0.25f;

            if (m_do_compression_fixup && on_ground)
            {
                float under_compression = DORNEMEXMath.Max(0.0f, compression - m_compression_threshold);
                if (under_compression > m_compression_fixup_y)
                {
                    m_compression_fixup_y = under_compression;
                }
                else
                {
                    m_compression_fixup_y = DORNEMEXMath.Interpolate(m_compression_fixup_y, under_compression, 0.0025f);
                    if (m_compression_fixup_y < 0.0001f)
                    {
                        m_compression_fixup_y = 0.0f;
                    }
                }

                if (m_compression_fixup_y > 0.0f)
                {
                    extra_offset.y = m_compression_fixup_y;
                }
            }

            // The position is rebuilt from the base on each call, so offsets never accumulate.
            transform.localPosition = m_default_pos + get_shake() + extra_offset;
        }

        public void DoCompressionFixup(bool b)
        {
            if (!IsCompressionFixupEnabledAtAll())
            {
                return;
            }

            // turn off fixup if threshold is too high
            if (m_compression_threshold > 500000f)
            {
                b = false;
            }

            m_do_compression_fixup = b;
            m_compression_fixup_y = 0f;
            if (!m_do_compression_fixup)
            {
                transform.localPosition = m_default_pos + get_shake();
            }
        }

        public void UseDashVibrationFactor(bool b)
        {
            m_use_dash_factor = b;
        }

        public void SetIndex(int idx)
        {
            m_car_idx = idx;
        }

        public void SetCustomDriverNameRenderer(MeshRenderer r)
        {
            m_custom_driver_name = r;
        }

        public MeshRenderer GetCustomDriverNameRenderer()
        {
            return m_custom_driver_name;
        }

        Renderer[] get_renderers()
        {
            if (m_renderers == null)
            {
                m_renderers = GetComponentsInChildren<Renderer>(true);
            }

            return m_renderers;
        }

        /// <summary>
        /// Looks only at the first renderer whose name contains LOD0; the outer break stops after
        /// it whether or not a match was found. In that renderer, the first shared material whose
        /// name starts with the prefix, ignoring case, gives the submesh index and the material,
        /// and the mesh comes from its MeshFilter if one is present. With no match, the outputs
        /// stay -1, null and null.
        /// </summary>
        Mesh search_for_submesh(out int result_submesh, out Material result_mat, string mat_prefix)
        {
            Mesh result_mesh = null;
            result_submesh = -1;
            result_mat = null;
            var renderers = get_renderers();

            foreach (var r in renderers)
            {
                if (!r.name.Contains("LOD0"))
                {
                    continue;
                }

                // find the hood submesh of this car
                var handler_material = r.sharedMaterials;

                for (int i = 0; i < handler_material.Length; ++i)
                {
                    var mat = handler_material[i];
                    if (mat.name.StartsWith(mat_prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        result_mat = mat;
                        result_submesh = i;
                        var mf = r.GetComponent<MeshFilter>();
                        if (mf != null)
                        {
                            result_mesh = mf.sharedMesh;
                        }
                        break;
                    }
                }
                break;
            }

            return result_mesh;
        }

        /// <summary>
        /// Called with true when a packet's alpha is below 1. Shows Shadow_Body only while opaque,
        /// passes the state to the blender, and reapplies the blender's LOD0 property block to the
        /// custom driver name renderer so it matches the car.
        /// </summary>
        void set_transparent(bool b)
        {
            if (b == m_use_clip_transparency)
            {
                return;
            }

            var blender = GetCarBlender();
            var renderers = get_renderers();
            m_use_clip_transparency = b;

            // Hide the shadows for now, because the model for the body ends before
            // it gets to the tires and makes for an inconsistent shadow.  This needs
            // to change before being turned back on.
            foreach (var r in renderers)
            {
                if (r.name == "Shadow_Body")
                {
                    r.enabled = !m_use_clip_transparency;
                }
            }

            if (blender != null)
            {
                blender.SetTransparent(m_use_clip_transparency);

                if (m_custom_driver_name != null)
                {
                    m_custom_driver_name.SetPropertyBlock(blender.GetCarPropertyBlockHandler(CarLOD.LOD0).pblock);
                }
            }


        }

        /// <summary>
        /// Damage repair events arrive for every car, so only the car with the matching index
        /// resets its blends.
        /// </summary>
        void cb_damage_repaired(int car_idx)
        {
            if (car_idx != m_car_idx)
            {
                return;
            }

            var blender = GetCarBlender();
            if (blender != null)
            {
                blender.ResetBlends();
            }
        }

        /// <summary>
        /// Subscribed in Start only when a chassis changer exists.
        /// </summary>
        void update_tod(DORNEMEX.EventData.TimeOfDay tod)
        {
            m_chassis_changer.ModifyChassis(m_mat_manager, tod);
        }

        void Start()
        {
            DORNEMEXPhysXProvider.GetGlobal().AddNewCarPacketNotification(m_car_idx, notify_new_car_packet);
            m_default_pos = transform.localPosition;

            // The league decides the compression threshold: 0.03 for CUP, 1e+06 for DIRT so
            // DoCompressionFixup switches the fixup off, and 0 otherwise.
            switch (InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType)
            {
                case LeagueType.CUP:
                    m_compression_threshold = .03f;
                    break;
                case LeagueType.DIRT:
                    // some large number to turn off the fixup
                    m_compression_threshold = 1e+06f;
                    break;
                default:
                    m_compression_threshold = 0f;
                    break;
            }

            var CPitTasksProvider = DORNEMEXProviderManager.GetGlobal().GetPitTasksProvider();
            CPitTasksProvider.DamageRepaired += cb_damage_repaired;

            m_chassis_changer = GetComponentInChildren<ChassisChanger>(true);
            if (m_chassis_changer != null)
            {
                TimeOfDayToggle.GetGlobal().TimeOfDayUpdateEvent += update_tod;
            }
        }

        /// <summary>
        /// Paused games get no shake. Otherwise shake scales with the parent rigidbody's speed:
        /// 5e-05 per unit of speed, or 2e-05 with the dash factor. Example: 80 units/s gives 0.004,
        /// while 200 units/s gives 0.01, clamped to MAX_SHAKE 0.008.
        /// </summary>
        Vector3 get_shake()
        {
            if (DORNEMEXPauseController.GetGlobal().IsPaused())
            {
                return Vector3.zero;
            }

            Vector3 offset = Vector3.zero;

            // Get the rigid body that is the root of the car to find out how fast it's going and what the forces acting on it are.
            if (m_rbody == null)
            {
                m_rbody = GetComponentInParent<Rigidbody>();
            }

            var shake_factor = m_rbody.velocity.magnitude * (m_use_dash_factor ? 2e-05f : 5e-05f);

            offset = Vector3.ClampMagnitude(UnityEngine.Random.insideUnitSphere * shake_factor, MAX_SHAKE);

            // Flipping upward components means the shake never moves the model up.
            if (offset.y > 0f)
            {
                offset.y *= -1f;
            }

            return offset;
        }

        void OnDestroy()
        {
            // Either global may already be gone when the scene unloads, and its event with it.
            if (DORNEMEXProviderManager.GetGlobal() != null)
            {
                DORNEMEXProviderManager.GetGlobal().GetPitTasksProvider().DamageRepaired -= cb_damage_repaired;
            }
            if (m_chassis_changer != null && TimeOfDayToggle.GetGlobal() != null)
            {
                TimeOfDayToggle.GetGlobal().TimeOfDayUpdateEvent -= update_tod;
            }

            if (m_mat_manager != null)
            {
                // Materials created through the manager are destroyed together with the car.
                m_mat_manager.DestroyMaterials();
            }
        }

        Rigidbody m_rbody;

        /// <summary>
        /// Called by the physics provider for the index registered in Start.
        /// </summary>
        void notify_new_car_packet(PhysType.LCarPacket p)
        {
            set_transparent(p.alpha < 1);
        }
    }
}
