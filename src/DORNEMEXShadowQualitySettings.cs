/*
 * Picks a shadow setup and writes it into Unity's global QualitySettings. First one serialized
 * quality asset is chosen: high off PC or outside the game project run mode, otherwise the
 * player's shadow quality setting. Then a block inside it is chosen by priority: raceday, night,
 * split screen, then the viewport 0 camera type, then default. UseRacedaySettings stores the
 * raceday flag that later ApplyDaySettings and ApplyNightSettings calls reuse, so only another
 * call with false clears it. Night settings are built on a fresh copy, so the assets themselves
 * are never changed.
 */
using UnityEngine;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.Types;
using RaceCameras;
using DORNEMEX.EventData;

public class DORNEMEXShadowQualitySettings : MonoPersistentLazySingleton<DORNEMEXShadowQualitySettings> {

    [SerializeField]
    private DORNEMEXQualitySettings m_low;

    [SerializeField]
    private DORNEMEXQualitySettings m_medium;

    [SerializeField]
    private DORNEMEXQualitySettings m_high;

    [SerializeField]
    private DORNEMEXQualitySettings m_splitscreen;

    /// <summary>
    /// Starts false and keeps its value between calls.
    /// </summary>
    bool m_raceday;

    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake();
    }
    #endregion

    #region Public

    public void UseRacedaySettings(bool raceday)
    {
        m_raceday = raceday;
        // View mode, viewport 0 camera and time of day come from global singletons, so all of them
        // must exist before this is called.
        VIEW_MODE vm = RaceCameraPackage.Instance.GetMode();
        CamTypeProperties vp0_cam_type = DORNEMEXGameMaster.GetGlobal().GetCameraProperties(0);

        bool is_day = TimeOfDayToggle.GetGlobal().GetCurrentTimeOfDay() == TimeOfDay.DAY;

        var settings = get_shadow_settings(vm, vp0_cam_type, is_day, m_raceday);

        apply_shadow_settings(settings);
    }

    public void ApplyDaySettings(VIEW_MODE rc_mode, CamTypeProperties vp0_cam_props)
    {
        var settings = get_shadow_settings(rc_mode, vp0_cam_props, true, m_raceday);

        apply_shadow_settings(settings);
    }

    public void ApplyNightSettings(VIEW_MODE rc_mode, CamTypeProperties vp0_cam_props)
    {
        var settings = get_shadow_settings(rc_mode, vp0_cam_props, false, m_raceday);

        apply_shadow_settings(settings);
    }

    #endregion

    #region Private

    DORNEMEXQualitySettings.ShadowSettings get_shadow_settings(VIEW_MODE rc_mode, CamTypeProperties vp0_cam_props, bool daytime, bool raceday)
    {
        var curr_quality_settings = get_quality_settings_from_player_state();

		// Raceday wins over time of day, view mode and camera type.
		if (raceday)
		{
			return curr_quality_settings.racedayShadowSettings;
		}

        if (!daytime)
        {
            // A new object is filled so the shared asset's default block stays untouched: a
            // default of 150 distance and 4 cascades becomes 300 distance, 0 cascades and very
            // high resolution, with projection, near plane and splits kept.
            var settings = new DORNEMEXQualitySettings.ShadowSettings();
            copy_shadow_settings(settings, curr_quality_settings.defaultShadowSettings);
            settings.shadowResolution = DORNEMEXQualitySettings.DORNEMEXShadowResolution.VERYHIGH;
            settings.shadowCascades = 0;
            settings.shadowDistance = 300;
            return settings;
        }

        if (rc_mode == VIEW_MODE.SPLIT)
        {
            // Split screen uses its own asset's default block whatever the quality level.
            return m_splitscreen.defaultShadowSettings;
        }
        else if (vp0_cam_props.UseChaseCamShadowSettings())
        {
            return curr_quality_settings.nearChaseShadowSettings;
        }
        else if (vp0_cam_props.UseTVShadowSettings())
        {
            return curr_quality_settings.tvCamShadowSettings;
        }
        else if (vp0_cam_props.UsePitBoxShadowSettings())
        {
            return curr_quality_settings.pitboxShadowSettings;
        }

        return curr_quality_settings.defaultShadowSettings;
    }

    DORNEMEXQualitySettings get_quality_settings_from_player_state()
    {
        // Every non-PC platform uses the high asset, whatever the player's setting.
        if (!DORNEMEX.PlatformProxy.platformFeatures.GetPlatformType().isPC)
        {
            return m_high;
        }

		if (!DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
		{
            return m_high;
        }

        return get_quality_settings(DORNEMEX.GameState.GSProxy.playerState.GetSettingsData().shadowQuality);
    }

    DORNEMEXQualitySettings get_quality_settings(DORNEMEXShadowQuality sq)
    {

        switch (sq)
        {
            case DORNEMEXShadowQuality.HIGH:
                return m_high;

            case DORNEMEXShadowQuality.MEDIUM:
                return m_medium;

            case DORNEMEXShadowQuality.LOW:
                return m_low;

            // Any value not listed falls back to the low asset.
            default:
                return m_low;
        }
    }

    static void copy_shadow_settings(DORNEMEXQualitySettings.ShadowSettings dest, DORNEMEXQualitySettings.ShadowSettings src)
    {
        dest.shadowResolution = src.shadowResolution;
        dest.shadowProjection = src.shadowProjection;
        dest.shadowNearPlane = src.shadowNearPlane;
        dest.shadowDistance = src.shadowDistance;
        dest.shadowCascades = src.shadowCascades;
        dest.shadowCascade2Split = src.shadowCascade2Split;
        dest.shadowCascade4Split = src.shadowCascade4Split;
    }

    static void apply_shadow_settings(DORNEMEXQualitySettings.ShadowSettings s)
    {
        // These are global settings, so the change applies to every camera until the next call.
        QualitySettings.shadowResolution = MapDORNEMEXResToUnityRes(s.shadowResolution);
        QualitySettings.shadowProjection = s.shadowProjection;
        QualitySettings.shadowDistance = s.shadowDistance;
        QualitySettings.shadowNearPlaneOffset = s.shadowNearPlane;
        QualitySettings.shadowCascades = s.shadowCascades;
        QualitySettings.shadowCascade2Split = s.shadowCascade2Split;
        QualitySettings.shadowCascade4Split = s.shadowCascade4Split;
    }

    public static ShadowResolution MapDORNEMEXResToUnityRes(DORNEMEXQualitySettings.DORNEMEXShadowResolution s)
    {
        switch (s)
        {
            case DORNEMEXQualitySettings.DORNEMEXShadowResolution.LOW:
                return ShadowResolution.Low;
            case DORNEMEXQualitySettings.DORNEMEXShadowResolution.MEDIUM:
                return ShadowResolution.Medium;
            case DORNEMEXQualitySettings.DORNEMEXShadowResolution.HIGH:
                return ShadowResolution.High;
            case DORNEMEXQualitySettings.DORNEMEXShadowResolution.VERYHIGH:
                return ShadowResolution.VeryHigh;
            default:
                return ShadowResolution.Low;
        }
    }

    public static DORNEMEXQualitySettings.DORNEMEXShadowResolution MapUnityResToDORNEMEXRes(ShadowResolution s)
    {
        switch (s)
        {
            case ShadowResolution.Low:
                return DORNEMEXQualitySettings.DORNEMEXShadowResolution.LOW;
            case ShadowResolution.Medium:
                return DORNEMEXQualitySettings.DORNEMEXShadowResolution.MEDIUM;
            case ShadowResolution.High:
                return DORNEMEXQualitySettings.DORNEMEXShadowResolution.HIGH;
            case ShadowResolution.VeryHigh:
                return DORNEMEXQualitySettings.DORNEMEXShadowResolution.VERYHIGH;
            default:
                return DORNEMEXQualitySettings.DORNEMEXShadowResolution.LOW;
        }
    }
    #endregion
}
