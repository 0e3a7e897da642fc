/*
 * Keeps one garage car under this object and switches garage camera views around it. Appearance
 * changes run as coroutines: the appearance is loaded if needed, ensure_car builds a car only when
 * model or league differ from the current one, and the car is then repainted. Update turns the car
 * each frame, either spinning at a fixed rate or easing toward a target yaw. The view methods set
 * m_mode, which alone decides whether the car is visible. Paint kit and character creator views
 * reparent the main camera after saving its home placement, which
 * LeavePaintKitOrCharacterCreatorView restores, so each of those views should be left through that
 * method.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.CarManager;
using DORNEMEX.Types;
using DORNEMEX.UI;

/// <summary>
/// The front-end car on its turntable in the garage scene, and the garage camera views it is shown
/// in (driver selection, championship/career office, paint kit, character creator). The car is
/// built from a loaded car appearance and is visible only while one of those views is up. It
/// outlives the race's scene loads, so the last appearance can be rebuilt afterwards.
/// </summary>
public class UICar : MonoPersistentLazySingleton<UICar>
{
    /// <summary>
    /// NONE hides the car; every other value shows it through apply_visibility.
    /// </summary>
    public enum CameraMode
    {
        NONE,
        DRIVER_SELECTION,
        CHAMPIONSHIP,
        PAINT_KIT,
        CHARACTER_CREATOR
    }

    public delegate void CarAppearanceOnChangeFunc(ICarAppearance appearance);

    /// <summary>
    /// At 10 degrees per second a full turn takes 36 seconds.
    /// </summary>
    private const float TURNTABLE_DEGREES_PER_SECOND = 10.0f;
    /// <summary>
    /// Used as a per-second lerp factor: at 60 frames per second each frame closes about 4/60,
    /// roughly 7%, of the remaining angle; Clamp01 snaps straight to the target once a frame lasts
    /// 0.25 seconds or more.
    /// </summary>
    private const float ROTATE_TO_TARGET_SPEED = 4.0f;
    /// <summary>
    /// Local y offset applied by apply_car_pose while m_underground is set.
    /// </summary>
    private const float UNDERGROUND_DEPTH = -20.0f;
    /// <summary>
    /// Bounds for the z component of m_user_zoom, the only component UserZoom changes.
    /// </summary>
    private const float MIN_USER_ZOOM = -1.5f;
    private const float MAX_USER_ZOOM = 1.5f;

    private CarInstanceUI m_car;
    private CarModel m_car_model;
    /// <summary>
    /// MAX means no car is built, so ensure_car's cache test fails after destroy_car even when the
    /// model matches.
    /// </summary>
    private LeagueType m_car_league = LeagueType.MAX;
    /// <summary>
    /// Survives destroy_car and Shutdown, so reload_car can rebuild the last appearance; reload_car
    /// does nothing while it is still null.
    /// </summary>
    private CarAppearanceId m_appearance_id;

    private CameraMode m_mode = CameraMode.NONE;
    private bool m_custom_driver_names_enabled;
    private bool m_underground;

    private float m_car_rotation;
    private float m_target_rotation;
    private bool m_turntable_spinning;

    private Vector3 m_user_zoom = Vector3.zero;

    // Where the camera sat before a paint kit or character creator view took it over.
    private Transform m_camera_home_parent;
    private Vector3 m_camera_home_position;
    private Quaternion m_camera_home_rotation;
    /// <summary>
    /// The view's own camera placement, read right after attaching; SetCameraPosition and
    /// SetCameraRotation add their offsets to these.
    /// </summary>
    private Vector3 m_view_base_position;
    private Vector3 m_view_base_rotation;

    /// <summary>
    /// Can return null when no garage scene is present, so every caller checks the result.
    /// </summary>
    static UIGarageScene garage()
    {
        return UIGarage.GetGarageUIScript();
    }

    //////////////////////////////////////////////////////////////////////////////
    // CAR

    void destroy_car()
    {
        if (m_car != null)
        {
            m_car.DestroyMe();
        }
        m_car = null;
        m_car_league = LeagueType.MAX;
    }

    /// <summary>
    /// A new car starts with its own defaults, so name plate visibility, pose and visibility are
    /// reapplied after it is built.
    /// </summary>
    void ensure_car(CarModel model, LeagueType league)
    {
        if (m_car != null && m_car_model == model && m_car_league == league)
        {
            return;
        }
        destroy_car();
        m_car = CarManager.CreateUICar(model, league);
        m_car_model = model;
        m_car_league = league;
        // worldPositionStays false keeps the car's local pose, so apply_car_pose places it
        // relative to this object.
        m_car.transform.SetParent(transform, false);
        m_car.RotateTiresRandomly();
        apply_driver_name_visibility();
        apply_car_pose();
        apply_visibility();
    }

    void apply_driver_name_visibility()
    {
        if (m_car == null)
        {
            return;
        }
        // The stored flag is kept even when no plate exists, so the next car built picks it up.
        GameObject name_plate = CustomDriverNameBuilder.GetExistingCustomCarName(m_car.transform);
        if (name_plate != null)
        {
            name_plate.SetActive(m_custom_driver_names_enabled);
        }
    }

    void apply_car_pose()
    {
        if (m_car == null)
        {
            return;
        }
        m_car.transform.localPosition = new Vector3(0.0f, m_underground ? UNDERGROUND_DEPTH : 0.0f, 0.0f);
        m_car.transform.localEulerAngles = new Vector3(0.0f, m_car_rotation, 0.0f);
    }

    void apply_visibility()
    {
        if (m_car != null)
        {
            m_car.SetVisibility(m_mode != CameraMode.NONE);
        }
    }

    /// <summary>
    /// If the new appearance has the same model and league, the existing car is kept and only
    /// repainted.
    /// </summary>
    IEnumerator set_car_appearance(CarAppearanceId id, CarAppearanceOnChangeFunc on_change, bool quick)
    {
        if (!CarAppearanceManager.IsCarAppearanceLoaded(id))
        {
            yield return CarAppearanceManager.LoadCarAppearance(id, false);
        }
        ICarAppearance appearance = CarAppearanceManager.GetCarAppearance(id);
        m_appearance_id = id;
        ensure_car(appearance.model, appearance.league);
        m_car.SetPaintjob(appearance);
        // A full change starts the new car on the turntable again; a quick one (paging through
        // paint schemes) keeps the car where it is.
        if (!quick)
        {
            m_car_rotation = 0.0f;
            m_target_rotation = 0.0f;
            m_turntable_spinning = true;
            apply_car_pose();
            yield return null;
        }
        if (on_change != null)
        {
            on_change(appearance);
        }
    }

    /// <summary>
    /// destroy_car resets the league to MAX first, so the car is always built afresh; the quick
    /// path keeps the current yaw.
    /// </summary>
    IEnumerator reload_car()
    {
        destroy_car();
        if (m_appearance_id != null)
        {
            yield return set_car_appearance(m_appearance_id, null, true);
        }
    }

    void Update()
    {
        if (m_car == null)
        {
            return;
        }
        if (m_turntable_spinning)
        {
            m_car_rotation += TURNTABLE_DEGREES_PER_SECOND * Time.deltaTime;
            // The target follows the spin, so the yaw and its target stay equal while spinning.
            m_target_rotation = m_car_rotation;
        }
        else
        {
            // LerpAngle wraps around: a yaw of 370 after long spinning with target 0 is treated as
            // 10 and eases back 10 degrees, not 370.
            m_car_rotation = Mathf.LerpAngle(m_car_rotation, m_target_rotation, Mathf.Clamp01(ROTATE_TO_TARGET_SPEED * Time.deltaTime));
        }
        apply_car_pose();
    }

    //////////////////////////////////////////////////////////////////////////////
    // CAMERA VIEWS

    void take_camera(bool paint_kit)
    {
        UIGarageScene g = garage();
        if (g == null)
        {
            return;
        }
        // The camera's home parent and local pose are saved before anything moves it, and the
        // animator is switched off before the view attaches the camera.
        Transform cam = g.GetMainCamera().transform;
        m_camera_home_parent = cam.parent;
        m_camera_home_position = cam.localPosition;
        m_camera_home_rotation = cam.localRotation;
        g.EnableGarageCameraAnimator(false);
        if (paint_kit)
        {
            g.PaintKitAttachCamera(cam);
            g.SwitchToPaintKitLightingAndEffects();
        }
        else
        {
            g.CharacterCreatorAttachCamera(cam);
            g.SwitchToCharacterCreatorLightingAndEffects();
        }
        // Read after attaching, so user offsets are relative to the placement of the view just
        // entered.
        m_view_base_position = g.GetCameraLocalPosition();
        m_view_base_rotation = g.GetCameraLocalRotation();
    }

    void enter_view(CameraMode mode)
    {
        m_mode = mode;
        apply_visibility();
    }

    void leave_view()
    {
        m_mode = CameraMode.NONE;
        apply_visibility();
    }

    public void GotoDriverSelectionView()
    {
        UIGarageScene g = garage();
        if (g != null)
        {
            // With no car built m_car_league is MAX, so the non-dirt animation is chosen.
            g.SwitchToCarChooserAnim(m_car_league == LeagueType.DIRT);
        }
        enter_view(CameraMode.DRIVER_SELECTION);
    }

    public void LeaveDriverSelectionView()
    {
        leave_view();
    }

    public IEnumerator GotoChampionshipView()
    {
        UIGarageScene g = garage();
        if (g != null)
        {
            g.ToggleGarage(true);
            g.SwitchToChampionshipAnim();
            g.SetupReflectionCamera(g.GetMainCamera());
        }
        enter_view(CameraMode.CHAMPIONSHIP);
        // One frame for the camera animator to take its start pose.
        yield return null;
    }

    public void LeaveChampionshipView()
    {
        UIGarageScene g = garage();
        if (g != null)
        {
            g.ToggleGarage(false);
        }
        leave_view();
    }

    public IEnumerator GotoPaintKitView()
    {
        take_camera(true);
        enter_view(CameraMode.PAINT_KIT);
        yield return null;
    }

    public IEnumerator GotoCharacterCreatorView()
    {
        take_camera(false);
        enter_view(CameraMode.CHARACTER_CREATOR);
        yield return null;
    }

    public void LeavePaintKitOrCharacterCreatorView()
    {
        UIGarageScene g = garage();
        // The camera is restored only if take_camera saved a home; clearing the parent afterwards
        // makes a second call leave the camera alone.
        if (g != null && m_camera_home_parent != null)
        {
            Transform cam = g.GetMainCamera().transform;
            cam.SetParent(m_camera_home_parent, false);
            cam.localPosition = m_camera_home_position;
            cam.localRotation = m_camera_home_rotation;
            g.TurnOffAllLights();
            g.EnableGarageCameraAnimator(true);
        }
        m_camera_home_parent = null;
        leave_view();
    }

    public void SetCustomDriverNamesEnabled(bool enabled)
    {
        m_custom_driver_names_enabled = enabled;
        apply_driver_name_visibility();
    }

    //////////////////////////////////////////////////////////////////////////////
    // STATIC INTERFACE

    public static void Shutdown()
    {
        // The appearance id is kept, so a later reload can still rebuild the last car.
        Instance.destroy_car();
        Instance.m_mode = CameraMode.NONE;
    }

    /// <summary>
    /// After the game year changes the car loaders hold other models, so the car is built again.
    /// </summary>
    public static IEnumerator ReloadForGameDataChange()
    {
        yield return Instance.reload_car();
    }

    /// <summary>
    /// The race unloads every car appearance, so the last one shown is loaded and built again.
    /// </summary>
    public static IEnumerator ReloadAfterReturningFromTrack()
    {
        yield return Instance.reload_car();
    }

    public static IEnumerator SetCarAppearance(CarAppearanceId id, CarAppearanceOnChangeFunc on_change = null)
    {
        yield return Instance.set_car_appearance(id, on_change, false);
    }

    public static IEnumerator SetCarAppearanceQuick(CarAppearanceId id, CarAppearanceOnChangeFunc on_change = null)
    {
        yield return Instance.set_car_appearance(id, on_change, true);
    }

    /// <summary>
    /// Shows a paint kit texture being edited on a car of the given model, without an appearance.
    /// </summary>
    public static void SetPaintKitCarUp(LeagueType league, int model, Texture paint_kit_texture, Material rim)
    {
        // Reuses the current car when model and league match, painting over its appearance;
        // m_appearance_id is unchanged, so a reload brings back the last appearance.
        Instance.ensure_car((CarModel)model, league);
        Instance.m_car.SetPaintjob(paint_kit_texture, null, rim);
    }

    public static void FadeCareerCarCamera(bool fade_out)
    {
        UIGarageScene g = garage();
        if (g != null)
        {
            g.ForceFadeGarageCamera(fade_out);
        }
    }

    public static void PutCarUnderground()
    {
        Instance.m_underground = true;
        Instance.apply_car_pose();
    }

    public static void PutCarAboveground()
    {
        Instance.m_underground = false;
        Instance.apply_car_pose();
    }

    /// <summary>
    /// Turns the car to a yaw in degrees: at once, or eased over the next frames.
    /// </summary>
    public static void SetCarRotation(float degrees, bool immediate = false)
    {
        // Any call stops the turntable; without immediate, Update eases toward the new yaw.
        Instance.m_turntable_spinning = false;
        Instance.m_target_rotation = degrees;
        if (immediate)
        {
            Instance.m_car_rotation = degrees;
            Instance.apply_car_pose();
        }
    }

    public static void StartRotatingImmediateAnim()
    {
        // Spinning resumes from the current yaw, because Update adds to m_car_rotation.
        Instance.m_turntable_spinning = true;
    }

    /// <summary>
    /// Camera placement in the paint kit and character creator views, as offsets from the view's
    /// own placement (zero puts it back).
    /// </summary>
    public static void SetCameraPosition(Vector3 offset)
    {
        UIGarageScene g = garage();
        if (g != null)
        {
            // An offset of zero puts the camera back on the base saved by take_camera.
            g.SetCameraLocalPosition(Instance.m_view_base_position + offset);
        }
    }

    public static void SetCameraRotation(Vector3 offset)
    {
        UIGarageScene g = garage();
        if (g != null)
        {
            g.SetCameraLocalRotation(Instance.m_view_base_rotation + offset);
        }
    }

    public static void UserRotate(float degrees)
    {
        UIGarageScene g = garage();
        if (g != null)
        {
            // Rotates through the garage's world-relative rotation rather than the car's yaw
            // fields, so Update does not undo it.
            g.SetWorldRelativeRotation(g.GetWorldRelativeRotation() + new Vector3(0.0f, degrees, 0.0f));
        }
    }

    public static void UserZoom(float amount)
    {
        // Only z accumulates; at 1.2 a further 0.5 clamps to 1.5.
        Instance.m_user_zoom.z = Mathf.Clamp(Instance.m_user_zoom.z + amount, MIN_USER_ZOOM, MAX_USER_ZOOM);
        UIGarageScene g = garage();
        if (g != null)
        {
            g.SetZoomPosition(Instance.m_user_zoom);
        }
    }

    public static void RemoveUsersCustomZoom()
    {
        Instance.m_user_zoom = Vector3.zero;
        UIGarageScene g = garage();
        if (g != null)
        {
            g.SetZoomPosition(Vector3.zero);
        }
    }

    public static CameraMode GetCameraMode()
    {
        return Instance.m_mode;
    }

    /// <summary>
    /// Leaves and re-enters a view around something that takes the screen for a while, such as a
    /// movie.
    /// </summary>
    public static IEnumerator LeaveMode(CameraMode mode)
    {
        // NONE matches no case, so leaving it does nothing; the method finishes without waiting a
        // frame.
        switch (mode)
        {
            case CameraMode.DRIVER_SELECTION: Instance.LeaveDriverSelectionView(); break;
            case CameraMode.CHAMPIONSHIP: Instance.LeaveChampionshipView(); break;
            case CameraMode.PAINT_KIT:
            case CameraMode.CHARACTER_CREATOR: Instance.LeavePaintKitOrCharacterCreatorView(); break;
        }
        yield break;
    }

    public static IEnumerator EnterMode(CameraMode mode)
    {
        // The championship, paint kit and character creator cases wait for their view coroutines'
        // frame; NONE enters nothing.
        switch (mode)
        {
            case CameraMode.DRIVER_SELECTION: Instance.GotoDriverSelectionView(); break;
            case CameraMode.CHAMPIONSHIP: yield return Instance.GotoChampionshipView(); break;
            case CameraMode.PAINT_KIT: yield return Instance.GotoPaintKitView(); break;
            case CameraMode.CHARACTER_CREATOR: yield return Instance.GotoCharacterCreatorView(); break;
        }
    }
}
