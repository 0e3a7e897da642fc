/*
 * Controls the garage scene's camera rig, lighting groups and per-mode objects. Each mode switch
 * (car chooser, championship, paint kit, character creator) first turns every light group off and
 * then turns on the blur, panel, lights and objects that mode wants. Start snapshots the pivot
 * rotation, zoom position and attach-point transforms; the attach methods reparent a given camera
 * and restore those snapshots, and SetZoomPosition treats its input as an offset from the
 * snapshot. A reflection camera is created on demand and destroyed when the garage parts are
 * hidden.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/* Handles client-specific pieces of the scene */
public class UIGarageScene : MonoBehaviour
{
    // refs
    [SerializeField] Camera m_main_camera;
    /// <summary>
    /// The pivot carries the rotation and the zoom transform the distance; both are restored to
    /// their Start values by the attach methods.
    /// </summary>
    [SerializeField] Transform m_camera_pivot;
    [SerializeField] Transform m_camera_zoom;
    [SerializeField] Transform m_paint_kit_camera_attach_point;
    /// <summary>
    /// Shown or hidden together by ToggleGarage.
    /// </summary>
    [SerializeField] GameObject[] m_garage_parts_to_toggle;
    [SerializeField] Animator m_camera_animator;
    [SerializeField] RuntimeAnimatorController m_car_chooser_anim;
    [SerializeField] RuntimeAnimatorController m_car_chooser_dirt_anim;
    [SerializeField] RuntimeAnimatorController m_championship_anim;

    [SerializeField] UIBlurSource m_garage_blur_effect;

    [SerializeField] PostProcessLayer m_cameras_ppl;

    [SerializeField] GameObject m_driver_select_lights;
    [SerializeField] GameObject m_career_lights;
    [SerializeField] GameObject m_paintkit_lights;
    [SerializeField] GameObject[] m_charactercreator_lights;

    [SerializeField] GameObject m_ryans_camera_darkner_panel;

    [SerializeField] GameObject m_floor_plane;
    [SerializeField] Transform m_reflection_plane;
    [SerializeField] Material m_reflection_mat;
    [SerializeField] RenderTexture m_reflection_rt;
    [SerializeField] GameObject[] m_charactercreator_objects;
    [SerializeField] GameObject[] m_paintkit_objects;

    /// <summary>
    /// Created by SetupReflectionCamera, destroyed and cleared by ToggleGarage(false).
    /// </summary>
    private GameObject m_reflection_cam;
    private Vector3 m_original_pivot;
    private Vector3 m_original_zoom;
    private Vector3 m_paintkit_camera_attach_original_pos;
    private Vector3 m_paintkit_camera_attach_original_rot;

    private Vector3 m_character_creator_camera_attach_original_pos;
    private Vector3 m_character_creator_camera_attach_original_rot;

    [SerializeField] GameObject m_character_creator_photobooth_placement;
    [SerializeField] GameObject m_character_creator_camera_placement;
    [SerializeField] GameObject m_character_creator_rotater_placement;
    [SerializeField] Animator m_character_creator_camera_animator;

    /// <summary>
    /// The snapshots read by the attach methods and SetZoomPosition are taken here, so those calls
    /// are only meaningful after Start has run.
    /// </summary>
    void Start()
    {
        m_original_pivot = m_camera_pivot.localEulerAngles;
        m_original_zoom = m_camera_zoom.localPosition;

        m_paintkit_camera_attach_original_pos = m_paint_kit_camera_attach_point.localPosition;
        m_paintkit_camera_attach_original_rot = m_paint_kit_camera_attach_point.localEulerAngles;

        m_character_creator_camera_attach_original_pos = m_character_creator_camera_placement.transform.localPosition;
        m_character_creator_camera_attach_original_rot = m_character_creator_camera_placement.transform.localEulerAngles;
    }

    public Camera GetMainCamera()
    {
        return m_main_camera;
    }

    /// <summary>
    /// Hiding also turns off every light, removes the reflection camera and releases the reflection
    /// texture; showing only reactivates the parts, leaving lights and reflection to the mode
    /// switches and SetupReflectionCamera.
    /// </summary>
    public void ToggleGarage(bool show_garage_parts)
    {
        for (int i = 0; i < m_garage_parts_to_toggle.Length; ++i)
        {
            m_garage_parts_to_toggle[i].SetActive(show_garage_parts);
        }
        if (!show_garage_parts)
        {
            TurnOffAllLights();
            if (m_reflection_cam != null)
            {
                Destroy(m_reflection_cam);
                m_reflection_cam = null;
            }
            // Release frees the GPU memory but keeps the asset; SetupReflectionCamera creates it
            // again when IsCreated is false.
            m_reflection_rt.Release();
        }
    }

    /// <summary>
    /// Called at the start of every mode switch so only that mode's lights end up on.
    /// </summary>
    public void TurnOffAllLights()
    {
        m_driver_select_lights.SetActive(false);
        m_career_lights.SetActive(false);
        m_paintkit_lights.SetActive(false);
        for (int i = 0; i < m_charactercreator_lights.Length; ++i)
        {
            m_charactercreator_lights[i].SetActive(false);
        }
    }

    /// <summary>
    /// Enabling the garage animator turns the character creator animator off so only one drives the
    /// camera; disabling leaves the other untouched.
    /// </summary>
    public void EnableGarageCameraAnimator(bool enable)
    {
        m_camera_animator.enabled = enable;
        if (enable)
        {
            m_character_creator_camera_animator.enabled = false;
        }
    }
    [SerializeField] RuntimeAnimatorController m_fade_cam_anim;
    /// <summary>
    /// Records whether ForceFadeOut has played since the last Start, so repeated calls with the
    /// same argument replay nothing.
    /// </summary>
    bool m_career_garage_camera_blacked_out = false;
    public void ForceFadeGarageCamera(bool fade_out)
    {
        // this should only be called from the career screen... if it is called
        // from somewhere else, just ignore it, no need to assert
        if (m_camera_animator.runtimeAnimatorController != m_championship_anim)
        {
            return;
        }
        // Only a change of state plays a clip: fading out while visible plays ForceFadeOut, fading
        // in while blacked out replays Start from time 0.
        if (fade_out && !m_career_garage_camera_blacked_out)
        {
            m_camera_animator.Play("ForceFadeOut", 0, 0f);
            m_career_garage_camera_blacked_out = true;
        }
        else if (!fade_out & m_career_garage_camera_blacked_out)
        {
            m_camera_animator.Play("Start", 0, 0f);
            m_career_garage_camera_blacked_out = false;
        }
    }

    public void SwitchToCarChooserAnim(bool dirt_cam)
    {
        TurnOffAllLights();

        m_garage_blur_effect.enabled = false;
        m_ryans_camera_darkner_panel.SetActive(true);
        // Swapping the controller and playing Start at time 0 restarts the camera path from its
        // beginning.
        m_camera_animator.runtimeAnimatorController = (dirt_cam) ? m_car_chooser_dirt_anim : m_car_chooser_anim;
        m_camera_animator.Play("Start", 0, 0f);
    }

    public void SwitchToChampionshipAnim()
    {
        TurnOffAllLights();

        m_garage_blur_effect.enabled = true;
        m_ryans_camera_darkner_panel.SetActive(true);
        m_camera_animator.runtimeAnimatorController = m_championship_anim;
        // Reset because the new controller starts visible; a stale true would make the next
        // fade-out request be skipped.
        m_career_garage_camera_blacked_out = false;
        m_camera_animator.Play("Start", 0, 0f);
    }

    public void SwitchToPaintKitLightingAndEffects()
    {
        TurnOffAllLights();

        m_paintkit_lights.SetActive(true);
        m_ryans_camera_darkner_panel.SetActive(false);

        m_garage_blur_effect.enabled = true;
        // Null entries in these object arrays are skipped; paint kit objects are shown and
        // character creator objects hidden, the reverse of the character creator switch.
        for (int i = 0; i < m_charactercreator_objects.Length; ++i)
        {
            if (m_charactercreator_objects[i] != null)
            {
                m_charactercreator_objects[i].SetActive(false);
            }
        }

        for (int i = 0; i < m_paintkit_objects.Length; ++i)
        {
            if (m_paintkit_objects[i] != null)
            {
                m_paintkit_objects[i].SetActive(true);
            }
        }
    }

    public void SwitchToCharacterCreatorLightingAndEffects()
    {
        TurnOffAllLights();

        for (int i = 0; i < m_charactercreator_lights.Length; ++i)
        {
            m_charactercreator_lights[i].SetActive(true);
        }
        m_ryans_camera_darkner_panel.SetActive(false);

        m_garage_blur_effect.enabled = true;
        for (int i = 0; i < m_charactercreator_objects.Length; ++i)
        {
            if (m_charactercreator_objects[i] != null)
            {
                m_charactercreator_objects[i].SetActive(true);
            }
        }

        for (int i = 0; i < m_paintkit_objects.Length; ++i)
        {
            if (m_paintkit_objects[i] != null)
            {
                m_paintkit_objects[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Parents with worldPositionStays false so the camera keeps its local offset under the attach
    /// point, then puts zoom, pivot and attach point back to the Start snapshot.
    /// </summary>
    public void PaintKitAttachCamera(Transform camera_trans)
    {
        camera_trans.SetParent(m_paint_kit_camera_attach_point, false);

        m_camera_zoom.localPosition = m_original_zoom;
        m_camera_pivot.localEulerAngles = m_original_pivot;

        m_paint_kit_camera_attach_point.localPosition = m_paintkit_camera_attach_original_pos;
        m_paint_kit_camera_attach_point.localEulerAngles = m_paintkit_camera_attach_original_rot;
    }

    public void CharacterCreatorAttachCamera(Transform camera_trans)
    {
        // EnableGarageCameraAnimator(true) turns this animator off again.
        m_character_creator_camera_animator.enabled = true;

        camera_trans.SetParent(m_character_creator_camera_placement.transform, false);
        
        m_camera_zoom.localPosition = m_original_zoom;
        m_camera_pivot.localEulerAngles = m_original_pivot;

        m_character_creator_camera_placement.transform.localPosition = m_character_creator_camera_attach_original_pos;
        m_character_creator_camera_placement.transform.localEulerAngles = m_character_creator_camera_attach_original_rot;

    }

    public void PhotoBoothAttachCamera(Transform camera_trans)
    {
        camera_trans.SetParent(m_character_creator_photobooth_placement.transform, false);
        // Unlike the other attach methods, zeroes the camera's own local transform so it sits
        // exactly on the placement.
        camera_trans.localPosition = Vector3.zero;
        camera_trans.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Reads and writes the pivot's local Euler angles.
    /// </summary>
    public Vector3 GetWorldRelativeRotation()
    {
        return m_camera_pivot.localEulerAngles;
    }

    public void SetWorldRelativeRotation(Vector3 rotation)
    {
        m_camera_pivot.localEulerAngles = rotation;
    }

    public Vector3 GetZoomPosition()
    {
        return m_camera_zoom.localPosition;
    }

    /// <summary>
    /// Input is an offset: with an original zoom of (0,0,-5), an input of (0,0,1) puts the zoom
    /// transform at (0,0,-4). GetZoomPosition returns that absolute position, not the offset.
    /// </summary>
    public void SetZoomPosition(Vector3 zoom_pos)
    {
        m_camera_zoom.localPosition = (zoom_pos + m_original_zoom);
    }

    public Transform GetZoomTransform()
    {
        return m_camera_zoom;
    }

    /// <summary>
    /// These four getters and setters act on the paint kit attach point, not on the camera itself.
    /// </summary>
    public Vector3 GetCameraLocalRotation()
    {
        return m_paint_kit_camera_attach_point.localEulerAngles;
    }

    public void SetCameraLocalRotation(Vector3 rotation)
    {
        m_paint_kit_camera_attach_point.localEulerAngles = rotation;
    }

    public Vector3 GetCameraLocalPosition()
    {
        return m_paint_kit_camera_attach_point.localPosition;
    }

    public void SetCameraLocalPosition(Vector3 pos)
    {
        m_paint_kit_camera_attach_point.localPosition = pos;
    }

    public GameObject GetCharacterCreatorCameraPlacement()
    {
        return m_character_creator_camera_placement;
    }

    public GameObject GetCharacterCreatorRotaterPlacement()
    {
        return m_character_creator_rotater_placement;
    }

    public void ResetHistory()
    {
        // Clears the post-processing layer's stored history so effects that blend earlier frames
        // start fresh after a camera cut.
        m_cameras_ppl.ResetHistory();
    }

    /// <summary>
    /// Creates a child Camera object and passes it to UIReflectionCamera.Init with a mask holding
    /// only the car and wheel-tire layers; for example, layers 9 and 10 would give 512 | 1024 =
    /// 1536.
    /// </summary>
    public void SetupReflectionCamera(Camera main_cam)
    {
        m_reflection_cam = new GameObject("Camera_Reflection");
        m_reflection_cam.transform.SetParent(transform);
        m_reflection_cam.AddComponent<Camera>();
        UIReflectionCamera reflection_cam = m_reflection_cam.AddComponent<UIReflectionCamera>();

        int car_layer = 1 << LayerMask.NameToLayer("CarGfxPrefab");
        int tire_layer = 1 << LayerMask.NameToLayer("WheelTireGfxPrefab");
        int layer_mask = car_layer | tire_layer;

        // ToggleGarage(false) may have released the texture, so it is created again before being
        // handed over.
        if (!m_reflection_rt.IsCreated())
        {
            m_reflection_rt.Create();
        }

        reflection_cam.Init(main_cam, m_reflection_plane, m_reflection_rt, layer_mask, m_reflection_mat, m_floor_plane);
    }
}
