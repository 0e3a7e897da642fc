/*
 * Renders a rear-facing camera attached to the focus car of viewport 0 into this object's RawImage
 * and decides when that mirror is shown. Start builds the camera from a prefab, gathers the car's
 * mesh renderers and the shadow-casting lights, and subscribes to render callbacks, time-of-day
 * changes and camera changes. Visibility combines three inputs: the user's setting, permission
 * from the overlay transition and whether the cockpit is visible. Around each rear camera render,
 * shadows and the car's own meshes are switched off and then restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.EventData;
using Overlay;

public class RearViewMirror : VisualComponent {
    [SerializeField] Vector3 camera_offset = new Vector3(0.1f, 0.5f, -1.3f);
    [SerializeField] float far_clip_plane = 300.0f;
    [SerializeField] float near_clip_plane = 0.3f;
    [SerializeField] float fov = 30.0f;
    [SerializeField] GameObject mirror_frame;
    [SerializeField] Camera rear_view_mirror_prefab;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so TryGlobal returns null when no mirror exists.
    /// </summary>
    private static RearViewMirror g_global = null;

    private const int VIEWPORT_IDX = 0;

    private Camera m_rear_cam_obj;
    private RawImage m_image;
    private MeshRenderer[] m_car_graphics;
    private bool m_mirror_is_permitted;
    private bool m_user_wants_mirror;
    private Dictionary<Light, LightShadows> m_orig_light_shadows;
    private List<Light> m_lights;

    private static PerPlayerSettings get_player_settings(int player_idx) {
        return GSProxy.playerState.GetPerPlayerSettingsData(player_idx);
    }

    private static PerPlayerSettings get_settings_for_vp(int vp) {
        var idx = OverlayHelper.GetDefaultPlayerForViewport(vp);
        return get_player_settings(idx);
    }

    /// <summary>
    /// Uses the first direct child that has a MeshRenderer and returns every renderer under it, or
    /// returns null if no child has one.
    /// </summary>
    private static MeshRenderer[] get_meshrenderers_for_car(int car_idx) {
        var car = DORNEMEXPhysXProvider.GetGlobal().GetCarGameObject(car_idx);
        for( int i = 0; i < car.transform.childCount; ++i ) {
            var part = car.transform.GetChild(i).gameObject;
            if( part.GetComponent<MeshRenderer>() == null ) {
                continue;
            }
            return part.GetComponentsInChildren<MeshRenderer>();
        }
        return null;
    }

    public override IEnumerator StartTransition(Vis v, TransitionType tt) {
        // An inactive mirror ignores transitions and keeps its previous permission.
        if( !gameObject.activeSelf ) {
            yield break;
        }
        m_mirror_is_permitted = v == Vis.On;
        update_vis();
    }

    public static RearViewMirror TryGlobal() {
        return g_global;
    }

    public Camera GetCamera() {
        return m_rear_cam_obj;
    }

    private void Awake() {
        g_global = this;
    }

    private void Start() {
        var focus_idx = DORNEMEXGameMaster.GetGlobal().GetFocusCar(VIEWPORT_IDX);
        m_car_graphics = get_meshrenderers_for_car(focus_idx);
        m_rear_cam_obj = Instantiate(rear_view_mirror_prefab);
        m_rear_cam_obj.farClipPlane = far_clip_plane;
        m_rear_cam_obj.nearClipPlane = near_clip_plane;
        m_rear_cam_obj.fieldOfView = fov;
        m_rear_cam_obj.gameObject.transform.SetParent(DORNEMEXPhysXProvider.GetGlobal().GetCarGameObject(focus_idx).transform);

        m_rear_cam_obj.gameObject.transform.localPosition = camera_offset;
        m_rear_cam_obj.gameObject.transform.localRotation = Quaternion.identity;
        // Zeroing the local rotation and then turning 180 degrees about Y points the camera
        // backward relative to the car.
        m_rear_cam_obj.gameObject.transform.Rotate(new Vector3(0, 180, 0));
        DORNEMEX.PlatformProxy.platformFeatures.GetRenderer().SetupCamera(m_rear_cam_obj, -1);

        m_image = GetComponent<RawImage>();
        // The mirror starts hidden, and update_vis decides its visibility once a transition or
        // camera change arrives.
        m_image.enabled = false;
        mirror_frame.SetActive(false);

        var set = get_settings_for_vp( VIEWPORT_IDX );
        m_user_wants_mirror = set.mirrorEnabled;

        // Captures the lights before the render hooks can run, because set_render_quality skips
        // any light missing from the dictionary.
        init_orig_light_shadows(TimeOfDay.DAY);
        // These static hooks fire for every camera, so both handlers return early unless the
        // camera is the rear camera.
        Camera.onPreCull += on_pre_cull;
        Camera.onPostRender += on_post_render;
        TimeOfDayToggle.GetGlobal().TimeOfDayUpdateEvent += init_orig_light_shadows;
        DORNEMEXGameMaster.GetGlobal().CameraChangedEvent += cb_camera_changed;
    }

    private void update_vis() {
        var cp = DORNEMEXGameMaster.GetGlobal().GetCameraProperties(VIEWPORT_IDX);
        var show_image = cp.IsFocusCarCockpitVisible();
        var show_mirror = !show_image;
        // Example: the user wants the mirror and the transition allows it, but the cockpit is
        // visible, so show_mirror is false and the image and frame stay hidden.
        var final_visi = m_user_wants_mirror && m_mirror_is_permitted && show_mirror;
        // The camera keeps rendering while the cockpit is visible, even though the image is off.
        m_rear_cam_obj.enabled = final_visi || show_image;
        m_image.enabled = final_visi;
        mirror_frame.SetActive(final_visi);
    }

    public void ToggleMirror() {
        if( !this.gameObject.activeSelf ) {
            return;
        }

        m_user_wants_mirror = !m_user_wants_mirror;
        var set = get_settings_for_vp( VIEWPORT_IDX );
        // Writes the choice into viewport 0's default player settings, which RequestMirror does
        // not do.
        set.mirrorEnabled = m_user_wants_mirror;
        update_vis();
    }

    public void RequestMirror(bool vis) {
        if( !this.gameObject.activeSelf ) {
            return;
        }

        m_user_wants_mirror = vis;
        update_vis();
    }

    private void OnDestroy() {
        Camera.onPreCull -= on_pre_cull;
        Camera.onPostRender -= on_post_render;
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.TryGlobal();
        if( gm != null ) {
            gm.CameraChangedEvent -= cb_camera_changed;
        }
        if( m_rear_cam_obj != null && m_rear_cam_obj.targetTexture != null ) {
            m_rear_cam_obj.targetTexture.Release();
        }
        g_global = null;
    }

    private enum CAM_MODE {
        DEFAULT,
        REARVIEW
    }

    private void on_pre_cull(Camera c) {
        if( c != m_rear_cam_obj ) {
            return;
        }
        set_render_quality(CAM_MODE.REARVIEW);
    }

    private void on_post_render(Camera c) {
        if( c != m_rear_cam_obj ) {
            return;
        }
        set_render_quality(CAM_MODE.DEFAULT);
    }

    private void set_render_quality(CAM_MODE mode) {
        if( m_lights != null && m_orig_light_shadows != null ) {
            for( var i = 0; i < m_lights.Count; ++i ) {
                if( m_lights[i] == null || !m_orig_light_shadows.ContainsKey(m_lights[i]) ) {
                    continue;
                }
                // Rear renders drop all shadows, and the restore uses the recorded original mode;
                // lights whose shadows were None at capture are never touched.
                m_lights[i].shadows = mode == CAM_MODE.REARVIEW ? LightShadows.None : m_orig_light_shadows[m_lights[i]];
            }
        }

        if( m_car_graphics != null ) {
            for( int i = 0; i < m_car_graphics.Length; ++i ) {
                if( m_car_graphics[i] == null ) {
                    continue;
                }
                // Hides the focus car's own meshes for the rear camera render and re-enables them
                // afterwards.
                m_car_graphics[i].enabled = mode == CAM_MODE.REARVIEW ? false : true;
            }
        }
    }

    private void cb_camera_changed(int viewport_idx,CamTypeProperties props) {
        // Only viewport 0 affects this mirror.
        if( viewport_idx != VIEWPORT_IDX ) {
            return;
        }
        update_vis();
    }

    /// <summary>
    /// Rebuilds both collections from scratch, so the current scene's lights replace the old ones;
    /// the argument is unused.
    /// </summary>
    private void init_orig_light_shadows(TimeOfDay ignored) {
        m_lights = new List<Light>();
        m_orig_light_shadows = new Dictionary<Light, LightShadows>();
        var light_array = GameObject.FindObjectsOfType(typeof(Light)) as Light[];
        foreach(var l in light_array) {
            if( l.shadows == LightShadows.None ) {
                continue;
            }
            m_lights.Add(l);
            m_orig_light_shadows.Add(l, l.shadows);
        }
    }
}
