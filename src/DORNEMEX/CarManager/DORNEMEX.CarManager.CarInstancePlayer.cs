/*
 * Drives what a player car shows each frame. For the player's default viewport it asks the camera
 * properties whether the cockpit, shell and wheels should be visible, and ANDs each answer with
 * the per-requestor visibility flags. Shell parts (LOD group, hood and flap meshes, car blender
 * property block) are looked up lazily the first time shell visibility is set. While the cockpit
 * is visible, it draws the hood and flap itself and, when the camera renders motion vectors,
 * queues a command buffer using last update's car matrix. It also forwards mute calls to the sound
 * controllers and feeds the car's speed to the cockpit animation.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;
using DORNEMEX;
using DORNEMEX.Types;
using Overlay;

namespace DORNEMEX.CarManager
{

	public class CarInstancePlayer : MonoBehaviour
    {
        /// <summary>
        /// One flag per VIS_REQUESTOR; the car shows only while all are true, and Start sets every
        /// flag to true.
        /// </summary>
        private bool[] m_vis_requests;
        public enum VIS_REQUESTOR {
            PIT_ANIM,
            MAX
        };

        private const string CMD_BUFFER_NAME = "Hood Motion Vectors";
        private const int MOTION_VECTOR_PASS = 0; // set in hood-mobile.shader

        private Rigidbody m_rbody;
        private NetAnimController m_net_anim;
        private GameObject m_cockpit;

        /// <summary>
        /// -1 means no submesh found; draw_hood does nothing while the hood index is negative.
        /// </summary>
        int m_hood_submesh = -1,
            m_flap_submesh = -1;
        private bool m_found_hood_components;
        private CarBlender m_car_blender;
        private Mesh m_hood_mesh;
        private Material m_hood_mat;

        private Mesh m_flap_mesh;
        private Material m_flap_mat;
        private CarBlender.CarPropertyBlockHandler m_hood_pbh;
        /// <summary>
        /// Car world matrix stored at the end of the last update, used as _PreviousM for the motion
        /// vector pass.
        /// </summary>
        private Matrix4x4 m_hood_previous_xform;
        private CommandBuffer m_hood_motion_vector_commands;
        private Transform m_transform;

        private DORNEMEXEngineSoundController m_engine_sounds;
        private DORNEMEXTransmissionSoundController m_trans_sounds;

        /// <summary>
        /// Car index used for the player lookup and the wheel drawer; -1 until SetCarNumber is
        /// called.
        /// </summary>
        private int m_car_number = -1;
        private CarInstance m_ci;

        private LODGroup m_lod_group;
        private GameObject[] m_lod_objs;

        /// <summary>
        /// set_cockpit_vis dereferences m_cockpit, so this must be called before Start resumes
        /// after its first yield; the search includes inactive children.
        /// </summary>
        public void SetCockpit(GameObject o)
        {
            m_cockpit = o;
            m_net_anim = m_cockpit.GetComponentInChildren<NetAnimController>(true);
        }

        /// <summary>
        /// Only usable after Start has allocated m_vis_requests.
        /// </summary>
        public void SetVisibility(VIS_REQUESTOR r, bool vis)
        {
            m_vis_requests[(int)r] = vis;
        }

        public void MuteEngine(bool mute)
        {
            if (m_engine_sounds != null)
                m_engine_sounds.Mute(mute);
        }
        public void MuteTransmission(bool mute)
        {
			if (m_trans_sounds != null)
				m_trans_sounds.Mute(mute);
    	}

        // needed so PER cams know what network car they're tied to
        public void SetCarNumber(int c) {
            m_car_number = c;
        }

        /// <summary>
        /// The code before the first yield runs before the first Update, so m_vis_requests and m_ci
        /// exist when Update reads them. The cockpit is then shown for one frame and hidden the
        /// next.
        /// </summary>
        IEnumerator Start()
        {
            m_ci = GetComponent<CarInstance>();
            m_vis_requests = new bool[(int)VIS_REQUESTOR.MAX];
            for (int i = 0; i < m_vis_requests.Length; i++)
                m_vis_requests[i] = true;
            
            m_transform = transform;
            // Rigidbody and sound controllers are searched on this object and its parents; any may
            // be missing, which the mute methods and Update check for.
            m_rbody = GetComponentInParent<Rigidbody>();
            m_found_hood_components = false;

            m_engine_sounds = GetComponentInParent<DORNEMEXEngineSoundController>();
            m_trans_sounds = GetComponentInParent<DORNEMEXTransmissionSoundController>();

			yield return null;
			set_cockpit_vis(true);
			yield return null;
			set_cockpit_vis(false);
        }

        /// <summary>
        /// Each frame maps the car number to a player index and then to that player's default
        /// viewport. That viewport's camera properties decide visibility and hood drawing. Nothing
        /// is updated for visibility while no game master exists.
        /// </summary>
        void Update()
        {
            DORNEMEXGameMaster dornemexGameMaster = DORNEMEXGameMaster.TryGlobal();
            if(dornemexGameMaster != null)
            {
                int defaultViewportForPlayer = OverlayHelper.GetDefaultViewportForPlayer(dornemexGameMaster.GetPlayerIndex(m_car_number));
                update_vis_for_viewport(defaultViewportForPlayer, dornemexGameMaster.GetCameraProperties(defaultViewportForPlayer));
            }

            // late starters may not realize they're too fast
            if(m_net_anim != null && m_rbody != null)
                m_net_anim.SetSpeed(m_rbody.velocity.magnitude);
        }

        /// <summary>
        /// Components count as found only when a LODGroup exists below the car; otherwise
        /// set_shell_vis calls this again on every call. The group's direct children are cached for
        /// toggling, and the hood and flap meshes come from CarInstance.
        /// </summary>
        private void find_hood_components()
        {
            m_lod_group = GetComponentInChildren<LODGroup>();
            if(m_lod_group != null)
            {
                Transform lod_group = m_lod_group.transform;
                int c = lod_group.childCount;
                m_lod_objs = new GameObject[c];
                for(int i = 0; i < c; i++)
                {
                    m_lod_objs[i] = lod_group.GetChild(i).gameObject;
                }

                m_hood_mesh = m_ci.GetHoodSubmesh(out m_hood_submesh, out m_hood_mat);
                m_flap_mesh = m_ci.SearchForFlapSubmesh(out m_flap_submesh, out m_flap_mat);

                m_car_blender = m_ci.GetCarBlender();

                // Hood and flap draws both use LOD0's property block handler.
                m_hood_pbh = m_car_blender.GetCarPropertyBlockHandler(CarLOD.LOD0);

                m_hood_motion_vector_commands = new CommandBuffer();
                m_hood_motion_vector_commands.name = CMD_BUFFER_NAME;

                m_found_hood_components = true;
            }
        } // find_hood_components()

        private void set_cockpit_vis(bool vis) {
            m_cockpit.SetActive(vis);
        } // set_cockpit_vis()

        private void set_shell_vis(bool vis)
        {
            if (!m_found_hood_components)
            {
                // we test this flag here because it's possible the car isn't
                // entirely loaded and created when we do the normal startup
                find_hood_components();
            }
            
            // Both the group and each cached LOD child are switched, so no LOD level stays active
            // when hidden.
            if(m_lod_group != null)
            {
                m_lod_group.enabled = vis;
                if(m_lod_objs != null)
                {
                    for(int i = 0; i < m_lod_objs.Length; i++)
                    {
                        m_lod_objs[i].SetActive(vis);
                    }
                }
            }
            else
            {
                // Without a LOD group, renderers under each direct child are toggled, skipping
                // children whose names contain Cockpit or Mirror so they keep their own state.
                int c = transform.childCount;
                for (int i = 0; i < c; i++)
                {
                    GameObject o = transform.GetChild(i).gameObject;
                    if (o.name.Contains("Cockpit") || o.name.Contains("Mirror"))
                        continue;
                    Renderer[] rends = o.GetComponentsInChildren<Renderer>(true);
                    foreach (Renderer r in rends)
                        r.enabled = vis;
                }
            }

            // Unfortunately we have to cache this instead of using GetComponentInChildren
            // because the CarInstance objects are getting deleted before OnDestroy is
            // being called, which causes a MissingReferenceException when CarInstanceUI
            // tries to verify the carEntry isn't null.
            MeshRenderer name_renderer = m_ci.GetCustomDriverNameRenderer();
            if (name_renderer != null)
                name_renderer.enabled = vis;
        }

        private void set_wheels_vis(bool vis) {
            // tires are being managed by DORNEMEXWheelDrawer
            DORNEMEXWheelDrawer.SetWheelsVisible(vis, m_car_number);
        } // set_wheels_vis()

        /// <summary>
        /// Returns false as soon as any requestor has asked to hide the car; with only PIT_ANIM
        /// defined, that one flag decides.
        /// </summary>
        private bool is_visible() {
            for(int i = 0; i < m_vis_requests.Length; i++) {
                if( !m_vis_requests[i] )
                    return false;
            }
            return true;
        } // is_visible()

        /// <summary>
        /// Queues hood and flap for this frame only through Graphics.DrawMesh, using the car's
        /// current world matrix. When the camera outputs motion vectors, it also loads the previous
        /// and current matrices into the property block. It then rebuilds the command buffer to
        /// draw the same meshes with MOTION_VECTOR_PASS and attaches it before opaque image
        /// effects.
        /// </summary>
        private void draw_hood(Camera cam) {
            if( m_hood_mesh == null ||
                    m_hood_mat == null ||
                    m_hood_submesh < 0 ) {
                return;
            }

            Matrix4x4 car_xform = m_transform.localToWorldMatrix;

            Graphics.DrawMesh(
                m_hood_mesh,
                car_xform,
                m_hood_mat,
                10, // overlay. render last
                null,
                m_hood_submesh,
                m_hood_pbh.pblock
            );

            if(m_flap_mesh != null)
            {
                Graphics.DrawMesh(
                    m_flap_mesh,
                    car_xform,
                    m_flap_mat,
                    10, // overlay. render last
                    null,
                    m_flap_submesh,
                    m_hood_pbh.pblock
                );
            }

            // do we need to do the previous frame fixup stuff?
            if( (cam.depthTextureMode & DepthTextureMode.MotionVectors) == 0 )
                return;

            // needed for the motion vectors pass to work
            m_hood_pbh.pblock.SetMatrix("_PreviousM", m_hood_previous_xform);
            // The non-jittered projection is converted for rendering into a texture and multiplied
            // with the view matrix, giving the current matrix without camera jitter.
            m_hood_pbh.pblock.SetMatrix("_NonJitteredVP",
                    GL.GetGPUProjectionMatrix(cam.nonJitteredProjectionMatrix, true) * cam.worldToCameraMatrix);
            m_hood_pbh.pblock.SetMatrix("_PreviousVP", cam.previousViewProjectionMatrix);

            // The same buffer is refilled on each draw, so it is cleared first.
            m_hood_motion_vector_commands.Clear();
            // Draws into the camera target while keeping the currently active depth buffer.
            m_hood_motion_vector_commands.SetRenderTarget(
                BuiltinRenderTextureType.CameraTarget,
                BuiltinRenderTextureType.CurrentActive
           );
            m_hood_motion_vector_commands.DrawMesh(
                m_hood_mesh,
                car_xform,
                m_hood_mat,
                m_hood_submesh,
                MOTION_VECTOR_PASS,
                m_hood_pbh.pblock
            );
            if(m_flap_mesh != null)
            {
                m_hood_motion_vector_commands.DrawMesh(
                    m_flap_mesh,
                    car_xform,
                    m_flap_mat,
                    m_flap_submesh,
                    MOTION_VECTOR_PASS,
                    m_hood_pbh.pblock
                );
            }
            // update_vis_for_viewport removes this buffer at the start of the next update, before
            // it may be added again.
            cam.AddCommandBuffer(
                CameraEvent.BeforeImageEffectsOpaque,
                m_hood_motion_vector_commands
            );

            // fix the pblock
            m_hood_pbh.pblock.Clear();
            // Clears the matrices added above and has the car blender write its own properties
            // back into the block.
            m_car_blender.SetCarProperties(m_hood_pbh);
        } // draw_hood()

        /// <summary>
        /// Dash vibration and compression fixup follow the camera's cockpit and wheel settings
        /// without checking the requests, while the three setters combine both.
        /// </summary>
        private void update_vis_for_viewport(int cur_viewport_idx,
                CamTypeProperties cam_prop) {
            m_ci.UseDashVibrationFactor(cam_prop.IsFocusCarCockpitVisible());
            m_ci.DoCompressionFixup(cam_prop.AreFocusCarWheelsVisible());
            bool is_vis = is_visible();
            set_cockpit_vis(is_vis && cam_prop.IsFocusCarCockpitVisible());
            set_shell_vis(is_vis && cam_prop.IsFocusCarShellVisible());
            set_wheels_vis(is_vis && cam_prop.AreFocusCarWheelsVisible());
            
            Camera cam = DORNEMEX.Types.BaseMonoSingleton<RaceCameras.RaceCameraPackage,
                    RaceCameras.RaceCameraPackage>.Instance.GetCamera(cur_viewport_idx);
            // The buffer is null until the hood components are found; removing it first stops the
            // same buffer being attached to the camera twice.
            if (m_hood_motion_vector_commands != null)
                cam.RemoveCommandBuffer(CameraEvent.BeforeImageEffectsOpaque,
                        m_hood_motion_vector_commands);
            
            if (is_vis && cam_prop.IsFocusCarCockpitVisible() ) {
                draw_hood(cam);
            }

            // do this at the end of the frame so we can use it as the previous frame
            // if we draw it this frame :)
            m_hood_previous_xform = m_transform.localToWorldMatrix;
        } // update_vis_for_viewport()
    } // CarInstancePlayer
} // DORNEMEX.CarManager
