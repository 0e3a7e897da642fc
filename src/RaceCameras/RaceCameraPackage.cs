/*
 * Singleton Unity component that owns the race camera sets and decides which camera renders each
 * of up to two viewports. Each viewport keeps an internal camera from the current RaceCameraSet
 * and an active camera, which differs only while an external camera override is in place. Every
 * change of active camera raises CameraObjectChangedEvent, whose handler added in Awake sets up
 * the platform renderer. Awake builds the viewport data and switches all sets on, and Start
 * switches them off and picks set 0 in single view. Configure, SetMode and the game master's
 * camera-changed callback later reapply cameras, layout, post effects, shadows and fog.
 */
using UnityEngine;
using System;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;
using UnityStandardAssets.ImageEffects;
using UnityEngine.Rendering.PostProcessing;
using RaceCameraCB = System.Action<int, UnityEngine.Camera, UnityEngine.Camera>;
using FMODUnity;
using DORNEMEX.TrackSupport;

namespace RaceCameras
{
	public class RaceCameraPackage : MonoSingleton<RaceCameraPackage>, IPauseListener, IMGIRaceMessageRelayRestrictor
	{
		/**
		 * This function is invoked when the camera on a viewport is changed.
		 *
		 * Params:
		 *		viewport: the viewport on which the change occurred
		 *		obj_old: the old camera, null if this is the first camera
		 *		obj_new: the new camera
		 */
		public event RaceCameraCB CameraObjectChangedEvent;

		/// <summary>
		/// Viewport 0 is the first player, and viewport 1 is the second, shown only in split view.
		/// </summary>
		public const int VIEWPORT_MAX = 2;
		private ViewportData[] m_viewport_data = new ViewportData[VIEWPORT_MAX];
		private RaceCameraSet[] m_cam_sets;
		private RaceCameraSet m_current_cam_set;
		private VIEW_MODE m_mode;

		/// <summary>
		/// False until Start has finished; reported through MessagesAreAllowed.
		/// </summary>
		private bool m_relay_can_send_messages;
		private bool m_is_night;
		private bool m_is_paused;

		/// <summary>
		/// Handler added in Awake: it releases the old camera from the platform renderer and
		/// registers the new one for this viewport.
		/// </summary>
		private static void setup_native_camera(int viewport, Camera old_cam, Camera new_cam)
		{
			IPlatformRenderer renderer = PlatformProxy.platformFeatures.GetRenderer();

			if (old_cam != null)
				renderer.CleanupCamera(old_cam);

			if (new_cam != null)
				renderer.SetupCamera(new_cam, viewport);
		}

		private static void set_kinematic(Rigidbody rb, bool b)
		{
			if (rb)
				rb.isKinematic = b;
		}

		/// <summary>
		/// The local pose is zeroed after reparenting with worldPositionStays false, so the camera
		/// ends up exactly on the new parent's origin.
		/// </summary>
		private static void reset_and_reparent_xform(Transform xf, Transform parent)
		{
			xf.SetParent(parent, false);
			xf.localPosition = Vector3.zero;
			xf.localRotation = Quaternion.identity;
		}

		/// <summary>
		/// Cameras without a PostProcessLayer are left as they are; otherwise the mode is SMAA or
		/// none.
		/// </summary>
		private static void activate_antialiasing(Camera c, bool b)
		{
			PostProcessLayer layer = c.GetComponent<PostProcessLayer>();

			if (layer == null)
				return;

			layer.antialiasingMode = b ? PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing : PostProcessLayer.Antialiasing.None;
		}

		/// <summary>
		/// Only bloom that is already active is changed. Its enabled value is switched, so a later
		/// call with true turns it back on.
		/// </summary>
		private static void activate_bloom(Camera c, bool b)
		{
			PostProcessVolume v = c.GetComponentInChildren<PostProcessVolume>();

			if (v == null)
				return;

			UnityEngine.Rendering.PostProcessing.Bloom bv;
			v.profile.TryGetSettings(out bv);
			if (bv != null && bv.active)
			{
				bv.enabled.value = b;
			}
		}

		/// <summary>
		/// Settings passed to Configure. sky_idx is an index into the camera sets found under this
		/// object.
		/// </summary>
		public class Configuration
		{
			/*
			 * Globalfog script specifics.
			 * A value of -1 indicates default.
			 */
			public int fog_height;
			public float fog_density;
			public float fog_start_distance;
			public float max_fog_amount;
			public int sky_idx;

			public bool is_night;
			public CamTypeProperties vp0_camera_props;
		}

		private static void set_camera_fog(Camera cam, Configuration cfg)
		{
			GlobalFog fog = cam.GetComponent<GlobalFog>();

			if (fog == null)
				return;

			// Negative values keep the GlobalFog component's current setting.
			if (cfg.fog_height >= 0)
				fog.height = cfg.fog_height;

			if (cfg.fog_density >= 0.0f)
				fog.heightDensity = cfg.fog_density;

			if (cfg.fog_start_distance >= 0.0f)
				fog.startDistance = cfg.fog_start_distance;

			if (cfg.max_fog_amount >= 0.0f)
				fog.maxFogAmt = cfg.max_fog_amount;
		}

		/// <summary>
		/// Does nothing until the shadow settings singleton exists, and it is not created from
		/// here.
		/// </summary>
		private static void update_shadow_quality(VIEW_MODE mode, bool is_night, CamTypeProperties vp0_cam_props)
		{
			/* Set up shadow quality according to view type. */

			if (!MonoLazySingleton<DORNEMEXShadowQualitySettings>.IsInstantiated)
				return;

			if (is_night)
				MonoLazySingleton<DORNEMEXShadowQualitySettings>.Instance.ApplyNightSettings(mode, vp0_cam_props);
			else
				MonoLazySingleton<DORNEMEXShadowQualitySettings>.Instance.ApplyDaySettings(mode, vp0_cam_props);
		}

		/// <summary>
		/// Records the mode first, then makes the game master switch this viewport to its override
		/// camera type.
		/// </summary>
		private void start_override(int vp_idx, OverrideMode mode)
		{
			m_viewport_data[vp_idx].override_mode = mode;

			DORNEMEXGameMaster.GetGlobal().ForceCamera(vp_idx, PhysType.CameraTypeEnum.CAMERA_OVERRIDE);
		}

		/// <summary>
		/// With TryGlobal, when no game master is available only the local mode is cleared.
		/// </summary>
		private void end_override(int vp_idx)
		{
			m_viewport_data[vp_idx].override_mode = OverrideMode.None;

			DORNEMEXGameMaster m = DORNEMEXGameMaster.TryGlobal();
			if (m != null)
				m.UnforceCamera(vp_idx, DORNEMEXGameMaster.UnforceType.ReturnToPreviousCamera);
		}

		/// <summary>
		/// Awake switched the sets on; they are switched off here so set_current_cam_set can enable
		/// just the chosen one.
		/// </summary>
		private void initialize_cam_sets()
		{
			m_cam_sets = GetComponentsInChildren<RaceCameraSet>(true);

			for (int i = 0; i < m_cam_sets.Length; i++)
				m_cam_sets[i].gameObject.SetActive(false);
		}

		/// <summary>
		/// Deactivates the previous set object and activates the new one. Choosing the current set
		/// again does nothing.
		/// </summary>
		private void set_current_cam_set(int idx)
		{
			var set = m_cam_sets[idx];

			if (m_current_cam_set == set)
				return;

			if (m_current_cam_set != null)
				m_current_cam_set.gameObject.SetActive(false);

			m_current_cam_set = set;

			if (m_current_cam_set != null)
				m_current_cam_set.gameObject.SetActive(true);
		}

		/// <summary>
		/// Keeps one camera object active per viewport along this path. The event is invoked
		/// directly and relies on the handler added in Awake.
		/// </summary>
		private void set_active_camera(int vp_idx, Camera c)
		{
			var vpdata = m_viewport_data[vp_idx];
			Camera old_camera = vpdata.active_camera;

			if (vpdata.active_camera == c)
				return;

			if (vpdata.active_camera != null)
				vpdata.active_camera.gameObject.SetActive(false);

			vpdata.active_camera = c;

			if (vpdata.active_camera != null)
				vpdata.active_camera.gameObject.SetActive(true);

			CameraObjectChangedEvent(vp_idx, old_camera, vpdata.active_camera);
		}

		/// <summary>
		/// While an override is active, the new internal camera is only remembered, and
		/// EndOverrideCamera later makes it active.
		/// </summary>
		private void assign_internal_camera(int vp_idx, Camera c)
		{
			ViewportData vpdata = m_viewport_data[vp_idx];

			vpdata.internal_camera = c;

			if (!vpdata.IsUsingOverride())
				set_active_camera(vp_idx, c);
		}

		/// <summary>
		/// Viewport 0 uses the cockpit camera when the focus car's cockpit is visible, and VP1
		/// otherwise. Viewport 1 gets VP2 in every case.
		/// </summary>
		private void assign_current_vp_cams(CamTypeProperties vp0_cam_props)
		{
			bool cockpit_visible = vp0_cam_props.IsFocusCarCockpitVisible();

			RaceCameraSet.CamType type1 = cockpit_visible ? RaceCameraSet.CamType.COCKPIT : RaceCameraSet.CamType.VP1;

			Camera vp1_cam = m_current_cam_set.GetCam(type1);
			Camera vp2_cam = m_current_cam_set.GetCam(RaceCameraSet.CamType.VP2);

			assign_internal_camera(0, vp1_cam);
			assign_internal_camera(1, vp2_cam);
		}

		/// <summary>
		/// In split view, player 0's cameras take the top half (y 0.5, height 0.5) and player 1's
		/// the bottom half. In single view, player 0 fills the screen. Both viewports must already
		/// have an active camera, so callers assign cameras first.
		/// </summary>
		private void apply_mode_settings()
		{
			bool split = m_mode == VIEW_MODE.SPLIT;
			float yoffset = split ? 0.5f : 0.0f;
			float height = split ? 0.5f : 1.0f;

			DORNEMEXAudio.SetListenerCount(split ? 2 : 1);

			var cams = m_current_cam_set.GetCamsForPlayer(0);

			while (cams.MoveNext())
			{
				var c = cams.Current;

				c.rect = new UnityEngine.Rect(0.0f, yoffset, 1.0f, height);
				set_listener_number(c, 0);
			}

			cams = m_current_cam_set.GetCamsForPlayer(1);

			while (cams.MoveNext())
			{
				var c = cams.Current;

				c.rect = new UnityEngine.Rect(0.0f, 0.0f, 1.0f, 0.5f);
				set_listener_number(c, 1);
			}

			// Viewport 1's camera is shown only in split view.
			m_viewport_data[0].active_camera.gameObject.SetActive(true);

			m_viewport_data[1].active_camera.gameObject.SetActive(split);

			{
				/*
				 * In full-detail view, use the highest LOD for models.
				 * In split view, we have high and low simultaneously,
				 * so use a lower LOD that is still decent enough.
				 */
				QualitySettings.maximumLODLevel = split ? 1 : 0;

				bool antialiasing_enabled = false;
				bool use_bloom = true;

				// Antialiasing and vsync are set only on PC, from the saved player settings. On
				// other platforms the cameras keep their own antialiasing, and bloom starts as on.
				if (PlatformProxy.platformFeatures.GetPlatformType().isPC)
				{
					//Use player save values pc
					DORNEMEX.GameState.Settings.Data settingsData = DORNEMEX.GameState.GSProxy.playerState.GetSettingsData();
					antialiasing_enabled = settingsData.antialiasing != 0;
					use_bloom = settingsData.bloom != 0;
					QualitySettings.vSyncCount = settingsData.VSync;

					this.m_current_cam_set.ForAllCams((c) => activate_antialiasing(c, antialiasing_enabled));
				}

				bool split_screen = m_mode == VIEW_MODE.SPLIT;
				// Bloom is turned off in split view whatever the saved setting is.
				use_bloom &= !split_screen;


				this.m_current_cam_set.ForAllCams((c) => activate_bloom(c, use_bloom));
			}
		}

		/// <summary>
		/// The camera needs a StudioListener component. Its number matches the listener count set
		/// in apply_mode_settings.
		/// </summary>
		private void set_listener_number(Camera c, int n)
		{
			StudioListener listener = c.GetComponent<StudioListener>();
			listener.ListenerNumber = n;
		}

		/// <summary>
		/// Only viewport 0 changes trigger a refresh, but the refresh reassigns both viewports'
		/// cameras and the shadow settings.
		/// </summary>
		private void cb_notify_camera_change(int viewport, CamTypeProperties vp0_cam_props)
		{
			if (viewport != 0)
				return;

			this.assign_current_vp_cams(vp0_cam_props);
			update_shadow_quality(m_mode, m_is_night, vp0_cam_props);
		}

		/// <summary>
		/// Runs on the relay's start event, hooked in Awake.
		/// </summary>
		private void do_start()
		{
			DORNEMEXGameMaster.GetGlobal().CameraChangedEvent += cb_notify_camera_change;
		}

		/// <summary>
		/// Registers for pause notices and gives each viewport's slammer its late start.
		/// </summary>
		private void do_late_start()
		{
			DORNEMEXPauseController.GetGlobal().Register(this);

			for (int i = 0; i < m_viewport_data.Length; i++)
				m_viewport_data[i].slammer.LateStart();
		}

		/// <summary>
		/// Viewport data must exist before anything reads it. setup_native_camera is added here so
		/// every later camera change reaches the renderer.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			for (int i = 0; i < m_viewport_data.Length; i++)
				m_viewport_data[i] = new ViewportData(i);

			CameraObjectChangedEvent += setup_native_camera;

			/*
			 * Ensure all camera packages are enabled before we get too far
			 * into the setup process. They cannot be activated later
			 * because at that point, their children might not be valid/available.
			 */

			var packages = GetComponentsInChildren<RaceCameraSet>(true);
			foreach (var package in packages)
				package.gameObject.SetActive(true);

			DORNEMEXRaceMessageRelayer.Instance.e_OnStart += do_start;
			DORNEMEXRaceMessageRelayer.Instance.e_OnLateStart += do_late_start;
		}

		/// <summary>
		/// Cameras are assigned before apply_mode_settings, which needs active cameras on both
		/// viewports. new CamTypeProperties(0) serves as the initial viewport 0 properties.
		/// </summary>
		private void Start()
		{
			initialize_cam_sets();

			this.set_current_cam_set(0);
			this.assign_current_vp_cams(new CamTypeProperties(0));
			m_mode = VIEW_MODE.SINGLE;
			this.apply_mode_settings();

			m_relay_can_send_messages = true;
		}

		/// <summary>
		/// Slam effects are not advanced while paused.
		/// </summary>
		private void Update()
		{
			if (m_is_paused)
				return;

			for (int i = 0; i < m_viewport_data.Length; i++)
				m_viewport_data[i].slammer.Update();
		}

		/// <summary>
		/// The old set's cameras are switched off, the new set is chosen and cameras reassigned,
		/// and only then are layout, shadows and fog applied to it. m_is_night is stored last, so
		/// later SetMode calls and camera changes use it.
		/// </summary>
		public void Configure(Configuration cfg)
		{
			// Disable current skycam pieces

			m_current_cam_set.ForAllCams(c => c.gameObject.SetActive(false));

			// Now set up new skycam pieces
			set_current_cam_set(cfg.sky_idx);

			//Properly assign skycam
			assign_current_vp_cams(cfg.vp0_camera_props);
			apply_mode_settings();

			//Shadow quality
			update_shadow_quality(m_mode, cfg.is_night, cfg.vp0_camera_props);

			m_current_cam_set.ForAllCams(c => set_camera_fog(c, cfg));

			m_is_night = cfg.is_night;
		}

		public void SetMode(VIEW_MODE mode)
		{
			// Viewport 0's current camera properties come from the game master, so shadow settings
			// match the camera in use.
			CamTypeProperties vp0_cam_props = DORNEMEXGameMaster.GetGlobal().GetCameraProperties(0);

			m_mode = mode;
			apply_mode_settings();
			update_shadow_quality(mode, m_is_night, vp0_cam_props);
		}

		public VIEW_MODE GetMode() { return m_mode; }

		public Camera GetBuiltinVP1Camera()
		{
			return m_current_cam_set != null ? m_current_cam_set.GetCam(RaceCameraSet.CamType.VP1) : null;

		}

		/* Get the currently active camera for viewport [idx] */
		public Camera GetCamera(int idx) { return m_viewport_data[idx].active_camera; }
		/// <summary>
		/// The enum value is used as the viewport index.
		/// </summary>
		public Camera GetCamera(DORNEMEXMainView.Enum view) { return GetCamera((int)view); }

		/// <summary>
		/// Attaches the active camera to tx with a zeroed local pose until
		/// EndOverrideParentTransform. The internal camera choice is not changed.
		/// </summary>
		public void BeginOverrideParentTransform(int vp_idx, Transform tx)
		{
			var vpdata = m_viewport_data[vp_idx];
			Camera c = vpdata.active_camera;

			/*
			 * In case the package will be locked in time, force RB's
			 * kinematic status so the camera stays attached to the RB.
			 */

			set_kinematic(c.GetComponent<Rigidbody>(), true);

			reset_and_reparent_xform(c.transform, tx);
			start_override(vp_idx, OverrideMode.TransformOnly);
		}

		public void EndOverrideParentTransform(int vp_idx)
		{
			var vpdata = m_viewport_data[vp_idx];
			Camera c = vpdata.active_camera;

			// Puts the camera back under this package's transform, not under its camera set, with
			// a zeroed local pose.
			set_kinematic(c.GetComponent<Rigidbody>(), false);
			reset_and_reparent_xform(c.transform, base.transform);
			end_override(vp_idx);
		}

		/// <summary>
		/// The external camera becomes active at once, and the internal camera stays recorded for
		/// EndOverrideCamera.
		/// </summary>
		public void BeginOverrideCamera(int vp_idx, Camera external_cam)
		{
			var vpdata = m_viewport_data[vp_idx];
			this.set_active_camera(vp_idx, external_cam);
			this.start_override(vp_idx, OverrideMode.Camera);
		}

		/// <summary>
		/// The viewport goes back to whatever internal camera is recorded, which may have changed
		/// during the override.
		/// </summary>
		public void EndOverrideCamera(int vp_idx, Camera external_cam)
		{
			var vpdata = m_viewport_data[vp_idx];
			this.set_active_camera(vp_idx, vpdata.internal_camera);
			this.end_override(vp_idx);
		}

		public bool IsUsingOverride(int camera_idx)
		{
			return m_viewport_data[camera_idx].IsUsingOverride();
		}

		/// <summary>
		/// Applies to whichever camera is active, including an override camera.
		/// </summary>
		public void ApplySlamEffectToTransform(int viewport_idx)
		{
			var vpdata = m_viewport_data[viewport_idx];
			vpdata.slammer.ApplySlamEffect(vpdata.active_camera.transform);
		}

		/* Overrides */

		class ViewportData
		{
			/// <summary>
			/// Each viewport gets its own CameraSlammer keyed by its index. override_mode starts as
			/// None, the enum's first value.
			/// </summary>
			public ViewportData(int viewport_idx)
			{
				slammer = new CameraSlammer(viewport_idx);
			}

			public bool IsUsingOverride() { return override_mode != OverrideMode.None; }
			public bool IsUsingTransformOverride() { return override_mode == OverrideMode.TransformOnly; }
			public bool IsUsingCameraOverride() { return override_mode == OverrideMode.Camera; }

			public UnityEngine.Camera active_camera;
			public UnityEngine.Camera internal_camera;

			public OverrideMode override_mode;
			public CameraSlammer slammer;
		}

		/// <summary>
		/// None shows the internal camera, TransformOnly keeps the camera but moves its parent, and
		/// Camera swaps in an external camera.
		/// </summary>
		private enum OverrideMode
		{
			None,
			TransformOnly,
			Camera
		}

		/* IPauseListener */

		void IPauseListener.NotifyPauseStatus(bool p)
		{
			m_is_paused = p;
		}

		/* IMGIRaceMessageRelayRestrictor */

		bool IMGIRaceMessageRelayRestrictor.MessagesAreAllowed()
		{
			return m_relay_can_send_messages;
		}
	}
}
