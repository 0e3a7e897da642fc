/*
 * Feeds a Unity camera's frame into a native renderer plugin. SetViewport must be called first: it
 * lazily gets the plugin callback, creates a command buffer the renderer hooks into the camera's
 * G-buffer stage, and records a plugin event tagged with the viewport index. OnPreCull then pushes
 * the camera's matrices, position, HDR flag and ambient probe to the renderer under that same
 * index each frame. Enable and disable toggle the recorded event and an optional fixup child
 * object, and OnDestroy detaches the buffer and destroys the child.
 */
using DORNEMEX.TrackSupport;
using DORNEMEX.Types;
using RaceCameras;
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace DORNEMEX {
    [RequireComponent(typeof(Camera))]
    public class NativeCamera : MonoBehaviour {
        private int m_viewport_index;

        /// <summary>
        /// Native render-event function from the platform renderer; it is the callback that the
        /// recorded plugin event invokes.
        /// </summary>
        private IntPtr m_callback;
        private Camera m_camera;
        CommandBuffer m_cmds;
        GameObject m_fixup;

        /// <summary>
        /// Runs its body only once, because m_camera is null only before the first call; every
        /// later SetViewport reuses the same callback, command buffer and fixup object.
        /// </summary>
        private void ensure_initialized() {
            if (m_camera == null) {
                IPlatformRenderer renderer = PlatformProxy.platformFeatures.GetRenderer();
                m_callback = renderer.GetRenderEventCallback();
                m_camera = GetComponent<Camera>();
                m_cmds = new CommandBuffer();
                m_cmds.name = "Native Render Plugin";
                // The renderer decides where in the camera's G-buffer pass this buffer runs, and
                // OnDestroy must later detach this same buffer instance.
                renderer.AttachGBufferCommands(m_camera, m_cmds);
                // Null when the renderer needs no fixup; otherwise the object is parented to the
                // camera and placed 5 units along its local +z, the direction a Unity camera
                // faces.
                m_fixup = MonoSingleton<NativeTrackLoader>.Instance.ConstructRenderstateFixupObject();
                if(m_fixup != null) {
                    m_fixup.transform.SetParent(gameObject.transform);
                    m_fixup.transform.localPosition = new Vector3(0, 0, 5.0f);
                }
            }
        }

        private void enable_native_rendering(int viewport) {
            // Clearing first keeps exactly one plugin event in the buffer, however often the
            // viewport is changed.
            m_cmds.Clear();
            // The viewport number travels as the pointer's value, not as an address; viewport 2
            // becomes an IntPtr equal to 2.
            IntPtr viewport_ptr = new IntPtr(viewport);
            m_cmds.IssuePluginEventAndData(this.m_callback, 1, viewport_ptr);
        }

        public void SetViewport(int viewport) {
            m_viewport_index = viewport;
            // The index is stored before initializing so OnEnable, which reads m_viewport_index,
            // re-records the same viewport later.
            ensure_initialized();
            enable_native_rendering(m_viewport_index);
        }

        private void OnEnable() {
            // m_cmds is null until the first SetViewport, so enabling a camera that was never
            // assigned a viewport records nothing.
            if (m_cmds != null) {
                enable_native_rendering(m_viewport_index);
                if (m_fixup != null) {
                    m_fixup.SetActive(true);
                }
            }
        }

        private void OnDisable() {
            if(m_cmds != null) {
                // The buffer stays attached to the camera but empty, so the plugin is not invoked
                // while disabled; OnEnable refills it.
                m_cmds.Clear();
                if (m_fixup != null) {
                    m_fixup.SetActive(false);
                }
            }
        }

        private void OnPreCull() {
            if (m_camera != null) {
                // The ambient light probe is sampled at the world origin, not at the camera, so
                // every camera gets the same ambient term.
                LightProbes.GetInterpolatedProbe(Vector3.zero, null, out SphericalHarmonicsL2 ambient_probe);

                // form culling matrix
                var view_matrix = m_camera.worldToCameraMatrix;
                var proj_matrix = m_camera.projectionMatrix;
                // Adjusted for the graphics API's clip-space and render-to-texture conventions,
                // and used for the deferred pass parameters.
                var gpu_proj_matrix_for_messing_around = GL.GetGPUProjectionMatrix(proj_matrix, true);
                var new_vp = gpu_proj_matrix_for_messing_around * view_matrix;
                // Culling keeps Unity's unadjusted projection; only the deferred pass gets the
                // GPU-adjusted product.
                var old_vp = proj_matrix * view_matrix;

                var camera_position = m_camera.transform.position;

                DeferredPassParams deferred_params = new DeferredPassParams {
                    view_projection_matrix = new_vp,
                    view_matrix = view_matrix,
                    camera_position = new Vector4(camera_position.x, camera_position.y, camera_position.z, 0),
                    ambient_probe = new LightProbe(ambient_probe)
                };

                CameraParameters p = new CameraParameters {
                    deferred = deferred_params,
                    culling = old_vp,
                    hdr = m_camera.allowHDR
                };

                // Keyed by viewport index, so two cameras sharing an index would overwrite each
                // other's parameters.
                PlatformProxy.platformFeatures.GetRenderer().SetCameraParams(m_viewport_index, ref p);
            }
        }

        private void OnDestroy() {
            // Detaching is skipped when the camera was never initialized or the PlatformProxy
            // singleton isn't instantiated.
            if(m_camera != null && BaseSingleton<PlatformProxy>.isInstantiated) {
                PlatformProxy.platformFeatures.GetRenderer().DetachGBufferCommands(m_camera, m_cmds);
            }
            if(m_fixup != null) {
                UnityEngine.Object.Destroy(m_fixup);
                m_fixup = null;
            }
        }
    }
}
