/*
 * Adds a replay depth-of-field effect to the camera of viewport 0, with one shared instance
 * returned by GetGlobal. When the player setting allows it, Startup builds a hidden DepthOfField
 * setting that starts disabled, listens for replay status and enables the effect at once. While
 * enabled, the setting is attached to the post-process volume profile under the camera. Each late
 * update aims the focus at the followed car, and camera changes switch the blur on only for TV
 * cameras. Shutdown unsubscribes everything, detaches the setting and drops it.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

using DORNEMEX.TrackSupport;
using RaceCameras;

namespace DORNEMEX
{
    public class ReplayCameraEffects
    {
        /// <summary>
        /// All camera and focus queries use this index, and camera-change events for any other
        /// viewport are ignored.
        /// </summary>
        private const int VIEWPORT_IDX = 0;

        // DepthOfField
        private const KernelSize DOF_KERNEL_SIZE = KernelSize.Medium;
        /// <summary>
        /// The focused and unfocused aperture and focal length are equal, so switching between the
        /// two states changes only the focus distance.
        /// </summary>
        private const float DOF_UNFOCUSED_DISTANCE = 25.0f;
        private const float DOF_UNFOCUSED_APERTURE = 5.6f;
        private const float DOF_UNFOCUSED_FOCAL_LENGTH = 130.0f;
        private const float DOF_FOCUSED_APERTURE = 5.6f;
        private const float DOF_FOCUSED_FOCAL_LENGTH = 130.0f;
        private DepthOfField m_dof = null;
        private Camera m_camera = null;
        private Transform m_camera_xform = null;
        private PostProcessProfile m_profile = null;

        /// <summary>
        /// Tells whether the late-update and camera-change handlers are subscribed, so enable and
        /// disable can each run any number of times.
        /// </summary>
        private bool m_enabled = false;
        private static ReplayCameraEffects g_global = null;

        public ReplayCameraEffects() {}
        public static ReplayCameraEffects GetGlobal()
        {
            if (g_global == null)
            {
                g_global = new ReplayCameraEffects();
            }
            return g_global;
        }

        public void Startup()
        {
            // Depth of Field
            bool enable_dof = true;
            GameState.Settings.Data settings_data = GameState.GSProxy.playerState.GetSettingsData();
            // A nonzero setting turns the effect on. If it is zero, m_dof stays null and nothing
            // is subscribed, and Shutdown then only removes a listener that was never added.
            enable_dof = settings_data.replayDepthOfFieldEnabled != 0;
            if (enable_dof)
            {
                m_dof = ScriptableObject.CreateInstance<DepthOfField>();
                m_dof.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
                m_dof.name = "DepthOfField";
                // Each parameter needs overrideState set, or the profile keeps its default value
                // in place of the values below.
                m_dof.enabled.overrideState = true;
                m_dof.focusDistance.overrideState = true;
                m_dof.aperture.overrideState = true;
                m_dof.focalLength.overrideState = true;
                m_dof.kernelSize.overrideState = true;

                // The blur starts off and is turned on only when a camera change reports a TV
                // camera.
                m_dof.enabled.value = false;
                m_dof.focusDistance.value = DOF_UNFOCUSED_DISTANCE;
                m_dof.aperture.value = DOF_UNFOCUSED_APERTURE;
                m_dof.focalLength.value = DOF_UNFOCUSED_FOCAL_LENGTH;
                m_dof.kernelSize.value = DOF_KERNEL_SIZE;

                DORNEMEXReplayController repctrl = DORNEMEXReplayController.GetGlobal();
                repctrl.StatusListener += cb_replay_status;

                // The handlers are subscribed right away instead of waiting for a Playback status,
                // and any later status other than Playback removes them.
                enable();
            }
        }

        public void Shutdown()
        {
            shutdown();
        }

        private void cb_replay_status(DORNEMEXReplayController.Mode mode) 
        {
            if (mode == DORNEMEXReplayController.Mode.Playback)
            {
                enable();
            }
            else
            {
                // Every mode other than Playback switches the effect off.
                disable();
            }
        }

        private void cb_cam_change_event(int viewport, CamTypeProperties props)
        {
            if (viewport != VIEWPORT_IDX)
            {
                return;
            }

            if (m_dof != null)
            {
                // set_camera moves the setting to the current camera's profile, or returns at once
                // if the camera has not changed.
                set_camera(get_camera());
                m_dof.enabled.value = props.IsTVCamera();
            }
        }

        // NOTE: Time dependant.
        private void cb_update_camera_state()
        {
            if (m_dof == null)
            {
                return;
            }

            DORNEMEXGameMaster gmaster = DORNEMEXGameMaster.GetGlobal();
            if (gmaster.GetCameraProperties(VIEWPORT_IDX).IsCamFocusedOnCar())
            {
                DORNEMEXPhysXProvider physx = DORNEMEXPhysXProvider.GetGlobal();
                int car_idx = gmaster.GetFocusCar(VIEWPORT_IDX);
                Transform car_xform = physx.GetCarTransform(car_idx);
                // The focus distance is the world-space distance from camera to car, so a camera
                // at (0,0,0) and a car at (3,0,4) gives 5.
                m_dof.focusDistance.value = (m_camera_xform.position - car_xform.position).magnitude;
                m_dof.aperture.value = DOF_FOCUSED_APERTURE;
                m_dof.focalLength.value = DOF_FOCUSED_FOCAL_LENGTH;
            }
            else
            {
                // When the camera does not follow a car, the focus goes back to a fixed 25 units.
                m_dof.focusDistance.value = DOF_UNFOCUSED_DISTANCE;
                m_dof.aperture.value = DOF_UNFOCUSED_APERTURE;
                m_dof.focalLength.value = DOF_UNFOCUSED_FOCAL_LENGTH;
            }
        }

        private void shutdown()
        {
            DORNEMEXReplayController repctrl = DORNEMEXReplayController.GetGlobal();
            repctrl.StatusListener -= cb_replay_status;

            disable();
            // After this, both handlers return early until Startup creates a new setting.
            m_dof = null;
        }

        private void enable()
        {
            // The guard keeps handlers from being subscribed twice when Startup and a Playback
            // status both call enable.
            if (m_enabled)
            {
                return;
            }

            set_camera(get_camera());
            DORNEMEXRaceMessageRelayer.Instance.e_OnLateUpdate += cb_update_camera_state;
            DORNEMEXGameMaster gm = DORNEMEXGameMaster.TryGlobal();
            gm.CameraChangedEvent += cb_cam_change_event;

            m_enabled = true;
        }

        private void disable()
        {
            if (!m_enabled)
            {
                return;
            }

            // Passing null removes the setting from the old camera's profile and clears the cached
            // transform.
            set_camera(null);
            DORNEMEXRaceMessageRelayer.Instance.e_OnLateUpdate -= cb_update_camera_state;
            DORNEMEXGameMaster gm = DORNEMEXGameMaster.TryGlobal();
            gm.CameraChangedEvent -= cb_cam_change_event;

            m_enabled = false;
        }

        private void set_camera(Camera cam)
        {
            // Returning on the same camera keeps the setting from being added to one profile
            // twice.
            if (cam == m_camera)
            {
                return;
            }

            if (m_camera != null && m_profile != null)
            {
                m_profile.RemoveSettings<DepthOfField>();
                m_profile = null;
            }

            m_camera = cam;

            if (m_camera != null)
            {
                m_camera_xform = m_camera.transform;
                // If no PostProcessVolume is found, m_profile stays null and no blur is applied,
                // but the transform is still cached, so focus tracking keeps running.
                PostProcessVolume ppv = m_camera.GetComponentInChildren<PostProcessVolume>();
                if (ppv  != null)
                {
                    m_profile = ppv.profile;
                    m_profile.AddSettings(m_dof);
                }
            }
            else
            {
                m_camera_xform = null;
            }
        }

        private Camera get_camera()
        {
            return RaceCameraPackage.Instance.GetCamera(VIEWPORT_IDX);
        }
    }
}
