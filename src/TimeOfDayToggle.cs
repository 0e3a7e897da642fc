/*
 * Drives the track's lighting for a race event: for a time slot (practice, qualify or a race
 * stage) it reads a sky index, hour, signage index and sun override from the global event info,
 * instantiates the matching skybox prefab, switches the day and night light groups and signage,
 * sets ambient colors and fog, configures the race camera package and raises TimeOfDayUpdateEvent.
 * Awake subscribes handlers to the race message relayer and collects signage objects among the
 * parent's children; do_awake then either enables a shader keyword or prunes reflection probes and
 * moves day-only and night-only objects under new parents. The skybox set is loaded through
 * Preload, when InitRequiresPreload asks for it, before Initialize or AdvanceToStage applies a
 * slot. The last applied hour, sky, signage and sun angles are kept so the light override and the
 * debug keys can reapply the same state. The instance set in Awake is reachable through GetGlobal.
 */
using DORNEMEX;
using DORNEMEX.Input;
using Overlay;
using DORNEMEX.Types;
using RaceCameras;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class TimeOfDayToggle : MonoBehaviour
{
    /// <summary>
    /// Invalid means no slot has been applied yet; Stage1 to Stage3 match the three stage slots
    /// held by the event data.
    /// </summary>
    public enum EventTimeSlot
    {
        Invalid,
        Practice,
        Qualify,
        Stage1,
        Stage2,
        Stage3,
    }

    /// <summary>
    /// Filled in Awake from the parent's children by name; the first list is shown when the signage
    /// index is 1, the second when it is 2.
    /// </summary>
    List<GameObject> m_event01 = new List<GameObject>();
    List<GameObject> m_event02 = new List<GameObject>();
    /// <summary>
    /// When set, do_awake enables the billboard keyword and skips probe pruning and object
    /// relocation.
    /// </summary>
    [SerializeField, HideInInspector] bool m_track_was_preprocessed;
    /// <summary>
    /// Both arrays are switched as whole groups; RelocateTODExclusiveObjects appends its relocation
    /// parent to each, so they can grow by one entry.
    /// </summary>
    [SerializeField] GameObject[] m_nightLights;
    [SerializeField] GameObject[] m_dayLights;
    [Range(-90f, 90f), Tooltip("Latitude of the current location in degrees.")]
    public float TOD_Latitude;
    [Range(-180f, 180f), Tooltip("Longitude of the current location in degrees.")]
    public float TOD_Longitute;
    [Range(-14f, 14f), Tooltip("UTC/GMT time zone of the current location in hours.")]
    public float TOD_UTC;
    /// <summary>
    /// Slot last applied; Initialize skips a repeat of it, and InitRequiresPreload compares whether
    /// it and the requested slot are stages.
    /// </summary>
    EventTimeSlot m_initialized_time_slot = EventTimeSlot.Invalid;

    public event Action<DORNEMEX.EventData.TimeOfDay> TimeOfDayUpdateEvent;

    /// <summary>
    /// Ambient trilight colors indexed by sky index; each table has ten entries, matching the
    /// indices 0 to 9 from all_skyboxes.
    /// </summary>
    readonly static uint[] SKY_COLORS = new uint[] { 0xeef7ff, 0xeef7ff, 0xeef7ff, 0xfffdf9, 0xbec4d0, 0xffffff, 0xffffff, 0xeef7ff, 0xeef7ff, 0xeef7ff };
    readonly static uint[] EQUATOR_COLORS = new uint[] { 0xacadae, 0xacadae, 0xacadae, 0xcec4ae, 0x5d6569, 0x808080, 0x808080, 0xacadae, 0xacadae, 0xacadae };
    readonly static uint[] GROUND_COLORS = new uint[] { 0x4b4d4f, 0x4b4d4f, 0x4b4d4f, 0x453f36, 0x191b1e, 0x3e3e3e, 0x3e3e3e, 0x4b4d4f, 0x4b4d4f, 0x4b4d4f };
    /// <summary>
    /// Hour used by the debug keys for each debug sky index; through tod_from_hour, 14 and 18 give
    /// DAY and 1 gives NIGHT, so indices 0 to 2 are day and 3 to 6 are night.
    /// </summary>
    readonly static float[] DEBUG_SKY_HOURS = new float[] {
        14.00f, 14.00f, 18.00f, 1.00f, 1.00f, 1.00f, 1.00f
    };
    /// <summary>
    /// Event data holds three stage slots; events with fewer stages are aligned to the last ones,
    /// see GetRaceTimeSlotForStage.
    /// </summary>
    const int EVENT_DATA_STAGE_COUNT = 3;
    const int DEBUG_SKY_COUNT = 7;

    /// <summary>
    /// -1 matches no real index, so the first update always instantiates a skybox.
    /// </summary>
    int m_sky_idx = -1;
    int m_signage_idx;     // 0, 1 or 2
    float m_hour = 0.0f;
    Vector3 m_sun_dir; // current sun dir set by post time event data
    /// <summary>
    /// Last value given to RaceDayOverrideLights, reused by Initialize, AdvanceToStage and the
    /// debug keys so they keep the override in place.
    /// </summary>
    bool m_rd_anim_override_lights;

    GameObject m_sky_box;
    Light m_sky_box_light;
    /// <summary>
    /// Local Euler angles of the skybox's Light when it was created; restored whenever the sun
    /// override is zero.
    /// </summary>
    Vector3 m_original_sun_dir;
    /// <summary>
    /// Union of layers that some active light does not light; read by
    /// GetStencilReadMaskFromLightCullingMask.
    /// </summary>
    int m_light_excluded_layers;

    private static void set_all_lights_active(GameObject[] lights, bool on)
    {
        for (int i = 0; i < lights.Length; ++i)
        {
            GameObject g = lights[i];
            if (g != null)
            {
                g.SetActive(on);
            }
        }

    }

    /// <summary>
    /// Picks the day or the night fog values from the track info depending on use_day_settings, and
    /// passes them with the sky index and viewport 0's camera properties.
    /// </summary>
    private static void configure_racecamerapackage(bool use_day_settings, int sky_idx)
    {
        ITrackInfo track_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track;

        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        RaceCameraPackage.Configuration configuration = new RaceCameraPackage.Configuration();
        configuration.fog_height = use_day_settings ? track_info.dayFogAmount : track_info.nightFogAmount;
        configuration.fog_density = use_day_settings ? track_info.dayFogDensity : track_info.nightFogDensity;
        configuration.fog_start_distance = use_day_settings ? track_info.dayFogStartDistance : track_info.nightFogStartDistance;
        configuration.max_fog_amount = use_day_settings ? track_info.dayMaxFogAmount : track_info.nightMaxFogAmount;
        configuration.sky_idx = sky_idx;
        configuration.is_night = !use_day_settings;
        configuration.vp0_camera_props = gm.GetCameraProperties(0);
        RaceCameraPackage.Instance.Configure(configuration);
    }

    /// <summary>
    /// Day only when strictly between 5 and 23: 14 gives DAY, while 5.0, 23.0 and 1 give NIGHT.
    /// </summary>
    static DORNEMEX.EventData.TimeOfDay tod_from_hour(float hour)
    {
        if (hour > 5.0f && hour < 23.0f)
        {
            return DORNEMEX.EventData.TimeOfDay.DAY;
        }
        else
        {
            return DORNEMEX.EventData.TimeOfDay.NIGHT;
        }
    }

    /// <summary>
    /// A zero override means none, so the original angles are used. Needs m_sky_box_light, so it
    /// only works once a skybox exists. m_sun_dir keeps the applied angles so later reapplies pass
    /// them back as the override.
    /// </summary>
    void update_sun_direction(Vector3 normal_sun_dir, Vector3 override_sun_dir)
    {
        Vector3 new_sun_dir;

        if (override_sun_dir == Vector3.zero)
        {
            new_sun_dir = normal_sun_dir;
        }
        else
        {
            new_sun_dir = override_sun_dir;
        }

        m_sky_box_light.transform.localEulerAngles = new_sun_dir;
        m_sun_dir = new_sun_dir;
    }

    /// <summary>
    /// Resolves the slot into its hour, sky, signage and sun values, applies them, then records the
    /// slot.
    /// </summary>
    private void update_time_of_day(bool override_lights, EventTimeSlot time_slot)
    {
        IEventInfo event_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();

        int new_sky_idx = get_sky_idx_from_event(event_info, time_slot);
        float new_hour = get_hour_from_event(event_info, time_slot);
        int new_signage_idx = event_info.eventSignageIdx;
        Vector3 new_sun_override = get_sun_override_from_event(event_info, time_slot);

        update_time_of_day(override_lights, new_hour, new_sky_idx, new_signage_idx, new_sun_override);
        m_initialized_time_slot = time_slot;
    }

    /// <summary>
    /// Sizes the skybox probe from the track centerline bounds scaled by 2.5 with height fixed at
    /// 800; bounds of 1000 x 20 x 600 give 2500 x 800 x 1500. Objects without a probe, or bounds
    /// whose size magnitude is under 1, are left unchanged.
    /// </summary>
    static void set_skybox_reflectionprobe_extents(GameObject g)
    {
        ReflectionProbe probe = g.GetComponent<ReflectionProbe>();
        if (probe == null)
        {
            return;
        }

        DORNEMEXProviderManager provider_manager = DORNEMEXProviderManager.GetGlobal();
        Bounds bounds = provider_manager.GetCenterlineBounds();
        Vector3 mag = bounds.size;

        // ignore bound approximations for skyboxes
        // these always seem to hang around 0
        //  that shouldn't be the case though
        //  but at any rate, this skybox shouldn't aim to accommodate tiny centerline bounds
        if (mag.magnitude < 1.0f)
        {
            return;
        }

        // hack approximation scale factors, with the y value fixed at accommodating
        //  planes etc in the air
        mag *= 2.5f;
        mag.y = 800;
        probe.size = mag;
        probe.center = bounds.center;
    }

    /// <summary>
    /// Main apply step; writes the render and light state first and stores hour, sky and signage
    /// only at the end.
    /// </summary>
    private void update_time_of_day(bool override_lights, float hour, int sky_idx, int signage_idx, Vector3 sun_override)
    {
        DORNEMEX.EventData.TimeOfDay time_of_day = tod_from_hour(hour);

        bool is_day = (time_of_day == DORNEMEX.EventData.TimeOfDay.DAY);

        // The skybox is rebuilt only when the index changes; the old one is destroyed first so
        // only one exists at a time.
        if (sky_idx != m_sky_idx)
        {
            if (m_sky_box != null)
            {
                Destroy(m_sky_box);
                m_sky_box = null;
            }

            Transform root = DORNEMEXProviderManager.GetGlobal().GetPhysXProvider().GetRootRuntimeTree().transform;

            m_sky_box = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateRaceSkyBox(root, sky_idx);

            // grab the skybox material
            DORNEMEXSkyBox skp = m_sky_box.GetComponent<DORNEMEXSkyBox>();
            if (skp != null)
            {
                Material skybox_mat = skp.SkyBoxMaterial;
                if (RenderSettings.skybox != skybox_mat)
                {
                    RenderSettings.skybox = skybox_mat;
                }
            }

            // The prefab must have a child named "Light" with a Light component; its angles are
            // captured before any override is applied.
            var skybox = m_sky_box.transform.Find("Light");

            m_sky_box_light = skybox.GetComponent<Light>();
            m_original_sun_dir = skybox.localEulerAngles;
        }

        // While override_lights is on, the skybox, both light groups and the night light drawer
        // are all hidden.
        m_sky_box.SetActive(!override_lights);
        update_sun_direction(m_original_sun_dir, sun_override);
        // The skybox sun is lit only in daytime.
        m_sky_box_light.enabled = is_day;

        set_all_lights_active(m_dayLights, (!override_lights && is_day));
        set_all_lights_active(m_nightLights, (!override_lights && !is_day));
        if (NightLightDrawer.isInstantiated) NightLightDrawer.Instance.enabled = !override_lights && !is_day;

        if (is_day)
            Shader.SetGlobalFloat("_NightTime", 0.0f);
        else
            Shader.SetGlobalFloat("_NightTime", 1.0f);

        // The excluded layer mask is recomputed only when lights are not overridden; otherwise the
        // previous mask stays in force.
        if (!override_lights)
        {
            // hide night lights when day light is active, and vice versa
            m_light_excluded_layers = 0;
            if (m_sky_box_light != null && m_sky_box_light.enabled)
            {
                // Each light's unlit layers are OR'd in; a light whose culling mask covers
                // everything but layer 9 adds bit 9.
                m_light_excluded_layers = m_light_excluded_layers | ~m_sky_box_light.cullingMask;
            }
            GameObject[] active_lights = is_day ? m_dayLights : m_nightLights;
            for (int i = 0; i < active_lights.Length; ++i)
            {
                if (active_lights[i] != null)
                {
                    Light[] direct_lights = active_lights[i].GetComponentsInChildren<Light>();
                    for (int j = 0; j < direct_lights.Length; ++j)
                    {
                        m_light_excluded_layers = m_light_excluded_layers | ~direct_lights[j].cullingMask;
                    }
                }
            }

            PlatformProxy.platformFeatures.GetRenderer().SetLightExcludedLayers(m_light_excluded_layers);
        }

        // set colors
        IEventInfo event_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
        ITrackInfo track_info = event_info.track;

        RenderSettings.ambientMode = AmbientMode.Trilight;
        // sky_idx must lie within the ten entries of the color tables.
        RenderSettings.ambientSkyColor = (Color)DORNEMEXUtil.MakeOpaqueColor32(SKY_COLORS[sky_idx]);
        RenderSettings.ambientEquatorColor = (Color)DORNEMEXUtil.MakeOpaqueColor32(EQUATOR_COLORS[sky_idx]);
        RenderSettings.ambientGroundColor = (Color)DORNEMEXUtil.MakeOpaqueColor32(GROUND_COLORS[sky_idx]);
        RenderSettings.fogColor = (is_day) ? track_info.dayFogColor : track_info.nightFogColor;
        RenderSettings.fogMode = FogMode.Exponential;
        RenderSettings.fogDensity = 0.0005f;
        RenderSettings.fogStartDistance= 150;
        RenderSettings.fogEndDistance = 1000;

        // initialize day signage
        if (m_event01 != null)
        {
            for (int i = 0; i < m_event01.Count; ++i)
            {
                if (m_event01[i] != null)
                {
                    m_event01[i].SetActive((signage_idx == 1));
                }
            }
        }

        //initialize twilight signage
        if (m_event02 != null)
        {
            for (int i = 0; i < m_event02.Count; ++i)
            {
                if (m_event02[i] != null)
                {
                    m_event02[i].SetActive((signage_idx == 2));
                }
            }
        }

        configure_racecamerapackage(is_day, sky_idx);

        if (RaceDayAnimations.isInstantiated)
        {
            RaceDayAnimations.Instance.SetSkyIndex(sky_idx);
        }

        // Raised before m_hour is updated, so GetCurrentTimeOfDay inside a handler still reflects
        // the previous hour.
        if (TimeOfDayUpdateEvent != null)
        {
            TimeOfDayUpdateEvent(time_of_day);
        }

        // Stored so RaceDayOverrideLights and the debug keys can reapply the same state.
        m_hour = hour;
        m_sky_idx = sky_idx;
        m_signage_idx = signage_idx;
    }

    /// <summary>
    /// Sky index of the first race stage's slot.
    /// </summary>
    public static int GetRaceDayRaceSkyIndex()
    {
        IEventInfo event_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
        var race_slot = GetFirstRaceTimeSlot();
        int sky_idx = get_sky_idx_from_event(event_info, race_slot);
        return sky_idx;
    }

    public static EventTimeSlot GetFirstRaceTimeSlot()
    {
        return GetRaceTimeSlotForStage(0);
    }

    /// <summary>
    /// The last stage is stage_count - 1, with stage_count at least 1.
    /// </summary>
    public static EventTimeSlot GetLastRaceTimeSlot()
    {
        int stage_count = get_stage_count();
        return GetRaceTimeSlotForStage(stage_count - 1);
    }

    /// <summary>
    /// Stages are right-aligned into the three slots. With 2 stages the padding is 1: stage 0 gives
    /// Stage2, stage 1 gives Stage3. With 1 stage the padding is 2, giving Stage3. With 5 stages
    /// stage 4 is clamped to 2, giving Stage3.
    /// </summary>
    public static EventTimeSlot GetRaceTimeSlotForStage(int stage)
    {
        if (OverlayHelper.IsMultiplayer()) // only a single stage in multiplayer
        {
            return EventTimeSlot.Stage3;
        }

        int stage_count = get_stage_count();
        int left_padding_counts = DORNEMEXMath.iMax(EVENT_DATA_STAGE_COUNT - stage_count, 0);

        int clamp_count = DORNEMEXMath.iMin(left_padding_counts + stage, EVENT_DATA_STAGE_COUNT - 1);

        switch (clamp_count)
        {
            case 0: return EventTimeSlot.Stage1;
            case 1: return EventTimeSlot.Stage2;
            case 2: return EventTimeSlot.Stage3;
            default:
                return EventTimeSlot.Stage3;
        }
    }

    /// <summary>
    /// Race mode starts at the first race stage's slot; unlisted modes fall back to Practice.
    /// </summary>
    public static EventTimeSlot GetTimeSlotForStartOfRaceMode(PhysType.RaceMode rm)
    {
        switch (rm)
        {
            case PhysType.RaceMode.VRM_SLEEPY_PRACTICE: return EventTimeSlot.Practice;
            case PhysType.RaceMode.RM_PRACTICE: return EventTimeSlot.Practice;
            case PhysType.RaceMode.RM_QUALIFY: return EventTimeSlot.Qualify;
            case PhysType.RaceMode.RM_RACE: return GetFirstRaceTimeSlot();
            default:
                return EventTimeSlot.Practice;
        }
    }

    /// <summary>
    /// The debug key handler is registered only in debug builds; the object needs a parent, whose
    /// children are scanned for signage.
    /// </summary>
    private void Awake()
    {
        DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.e_OnAwake += do_awake;
        DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.e_OnLateStart += do_start;
        if (Policy.IsDebugBuild())
        {
            DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.e_OnUpdate += do_update_debug;
        }

        g_global = this;

        // Children whose names end in _Event01 or _Event02, or match the combination names, join
        // the matching signage list.
        for (int j = 0; j < transform.parent.childCount; j++)
        {
            if (transform.parent.GetChild(j).name.EndsWith("_Event01") || transform.parent.GetChild(j).name == "event_01_combinations")
                m_event01.Add(transform.parent.GetChild(j).gameObject);
            if (transform.parent.GetChild(j).name.EndsWith("_Event02") || transform.parent.GetChild(j).name == "event_02_combinations")
                m_event02.Add(transform.parent.GetChild(j).gameObject);
        }
        m_initialized_time_slot = EventTimeSlot.Invalid;
    }

    /// <summary>
    /// Compares with elem.Equals, so elem must not be null.
    /// </summary>
    bool array_contains<T>(T[] arr, T elem)
    {
        for (int i = 0; i < arr.Length; ++i)
        {
            if (elem.Equals(arr[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Fills the first null slot if there is one; otherwise replaces the array through ref with a
    /// copy one entry longer.
    /// </summary>
    void array_add<T>(ref T[] arr, T elem)
    {
        for (int i = 0; i < arr.Length; ++i)
        {
            if (arr[i] == null)
            {
                arr[i] = elem;
                return;
            }
        }
        T[] new_arr = new T[arr.Length + 1];
        Array.Copy(arr, new_arr, arr.Length);
        new_arr[new_arr.Length-1] = elem;
        arr = new_arr;
    }

    private void do_awake()
    {
        if (m_track_was_preprocessed)
        {
            Shader.EnableKeyword("ENABLE_LIGHT_BILLBOARDS");
        }
        else
        {
            // Probes under the parent are deactivated unless ReflectionProbeIsUsed accepts their
            // name.
            ReflectionProbe[] reflection_probes = transform.parent.gameObject.GetComponentsInChildren<ReflectionProbe>();
            for (int i = 0; i < reflection_probes.Length; ++i)
            {
                if (!ReflectionProbeIsUsed(reflection_probes[i]))
                {
                    reflection_probes[i].gameObject.SetActive(false);
                }
            }

            RelocateTODExclusiveObjects();
        }

        if (NightLightDrawer.isInstantiated)
        {
            // Runs after relocation, so the night objects include the new night-only parent.
            NightLightDrawer.Instance.SetNightObjects(m_nightLights);
        }
    }

    /// <summary>
    /// Deactivates a scene object named TempSunLight if one exists.
    /// </summary>
    private void do_start()
    {
        GameObject temp_light = GameObject.Find("TempSunLight");
        if (temp_light != null)
            temp_light.SetActive(false);
    }

    /// <summary>
    /// Bit 7 is always set. Each set bit of m_light_excluded_layers, in ascending order, gets a
    /// position k from 0; when culling_mask lacks that bit, 8 &gt;&gt; k is OR'd in. With excluded
    /// bits 3 and 5 and a culling mask holding bit 3 but not 5, bit 5 has k = 1 and adds 4, giving
    /// 132. From k = 4 on, 8 &gt;&gt; k is 0.
    /// </summary>
    public int GetStencilReadMaskFromLightCullingMask(int culling_mask)
    {
        // bits 1-7 are reserved for unique LOD_type
        // DrawProcedural brdf objects don't have an associated light
        //  which is associated with a culling mask
        // so they are exempt from these stencil load tests
        int rv = 128;

        // extremely hacky, use this to obtain the bits associated
        //  with the last set bit index
        // first set bit index is sometimes used to hide objects manually from
        //  lighting effects (edge case)
        // this will also be hidden (edge case) 
        int culling_bit_idx = 0;
        for (int i = 0; i < 32; ++i)
        {
            int lbit = 1 << i;
            if ((m_light_excluded_layers & lbit) != 0)
            {
                // mask value to use if culled
                //  is 8 >> bit_idx
                if ((culling_mask & lbit) == 0)
                {
                    rv |= (8 >> culling_bit_idx);
                }
                culling_bit_idx++;
            }
        }

        return rv;
    }

    /// <summary>
    /// Derived from the stored hour, not from the sky index.
    /// </summary>
    public DORNEMEX.EventData.TimeOfDay GetCurrentTimeOfDay()
    {
        return tod_from_hour(m_hour);
    }

    /// <summary>
    /// Applies the override on top of the original sun angles; a zero vector restores them.
    /// </summary>
    public void OverrideSunRotationForVictorySequence(Vector3 sun_override)
    {
        update_sun_direction(m_original_sun_dir, sun_override);
    }

    /// <summary>
    /// Reapplies the current hour, sky and signage with the new override flag, passing m_sun_dir so
    /// the current sun angles are kept.
    /// </summary>
    public void RaceDayOverrideLights(bool b)
    {
        update_time_of_day(b, m_hour, m_sky_idx, m_signage_idx, m_sun_dir);
        m_rd_anim_override_lights = b;
    }

    /// <summary>
    /// True once a skybox has been instantiated; Preload clears it again.
    /// </summary>
    public bool IsReadyToInitialize()
    {
        if (m_sky_box != null)
        {
            return true;
        }

        return false;
    }

    private void OnDestroy()
    {
        Shader.DisableKeyword("ENABLE_LIGHT_BILLBOARDS");
        g_global = null;
    }

    //
    // default debug behaviors
    //

    static bool is_alt_down() 
    { 
        return InputSys.Global().Debug_GetKeyDown(DORNEMEXKeyCode.LEFT_ALT) || InputSys.Global().Debug_GetKeyDown(DORNEMEXKeyCode.RIGHT_ALT); 
    }

    /// <summary>
    /// True if any entry is non-null; the relocation parent added in do_awake counts.
    /// </summary>
    bool has_night_lights()
    {
        bool has_lights = false;
        for (int i = 0; i < m_nightLights.Length; ++i)
        {
            if (m_nightLights[i] != null)
            {
                has_lights = true;
            }
        }

        return has_lights;
    }

    /// <summary>
    /// Alt+G advances the sky index. Without night lights it wraps from 3 back to 0, skipping the
    /// night debug hours; otherwise it wraps at DEBUG_SKY_COUNT. From 2 without night lights the
    /// result is 0.
    /// </summary>
    int maybe_increment_time()
    {
        bool incr = is_alt_down() && InputSys.Global().Debug_GetKeyHit(DORNEMEXKeyCode.G);
        if (incr)
        {
            int rv = m_sky_idx + 1;
            if (!has_night_lights() && rv >= 3)
            {
                rv = 0;
            }
            
            if (rv >= DEBUG_SKY_COUNT)
            { 
                rv = 0;
            }
            return rv;
        }

        return m_sky_idx;
    }

    /// <summary>
    /// Alt+H cycles the signage index between 1 and 2; 0 goes to 1 and 2 goes back to 1.
    /// </summary>
    int maybe_increment_event()
    {
        bool incr = is_alt_down() && InputSys.Global().Debug_GetKeyHit(DORNEMEXKeyCode.H);
        if (incr)
        {
            int rv = m_signage_idx + 1;
            if (rv > 2)
            {
                rv = 1;
            }
            return rv;
        }

        return m_signage_idx;
    }

    /// <summary>
    /// Reapplies only when a key changed the sky or signage index, taking the hour from
    /// DEBUG_SKY_HOURS for that sky index.
    /// </summary>
    private void do_update_debug()
    {
        int test_sky_idx = maybe_increment_time();
        int test_event = maybe_increment_event();

        if (test_sky_idx != m_sky_idx || test_event != m_signage_idx)
        {
            update_time_of_day(m_rd_anim_override_lights, DEBUG_SKY_HOURS[test_sky_idx], test_sky_idx, test_event, m_sun_dir);
        }
    }

    //
    // global singleton management
    //

    static TimeOfDayToggle g_global;
    public static TimeOfDayToggle GetGlobal()
    {
        return g_global;
    }

    //
    // a set of helper functions
    //

    static int get_sky_idx_from_event(IEventInfo event_info, EventTimeSlot time_slot)
    {
        // Unlisted slots, Invalid included, fall back to the stage 3 values; the two helpers below
        // do the same.
        switch (time_slot)
        {
            case EventTimeSlot.Practice: return event_info.practiceSkyIdx;
            case EventTimeSlot.Qualify: return event_info.qualifySkyIdx;
            case EventTimeSlot.Stage1: return event_info.stage1SkyIdx;
            case EventTimeSlot.Stage2: return event_info.stage2SkyIdx; 
            case EventTimeSlot.Stage3: return event_info.stage3SkyIdx;
            default:
                return event_info.stage3SkyIdx;
        }
    }

    static float get_hour_from_event(IEventInfo event_info, EventTimeSlot time_slot)
    {
        switch (time_slot)
        {
            case EventTimeSlot.Practice: return event_info.practiceHour;
            case EventTimeSlot.Qualify: return event_info.qualifyHour;
            case EventTimeSlot.Stage1: return event_info.stage1Hour;
            case EventTimeSlot.Stage2: return event_info.stage2Hour;
            case EventTimeSlot.Stage3: return event_info.stage3Hour;
            default:
                return event_info.stage3Hour;
        }
    }

    static Vector3 get_sun_override_from_event(IEventInfo event_info, EventTimeSlot time_slot)
    {
        switch (time_slot)
        {
            case EventTimeSlot.Practice: return event_info.practiceSunOverride;
            case EventTimeSlot.Qualify: return event_info.qualifySunOverride;
            case EventTimeSlot.Stage1: return event_info.stage1SunOverride;
            case EventTimeSlot.Stage2: return event_info.stage2SunOverride;
            case EventTimeSlot.Stage3: return event_info.stage3SunOverride;
            default:
                return event_info.stage3SunOverride;
        }
    }

    /// <summary>
    /// Only probes whose name starts with this prefix, in any letter case, count as used.
    /// </summary>
    public static bool ReflectionProbeIsUsed(ReflectionProbe probe)
    {
        return probe.gameObject.name.StartsWith("flagstandreflectionprobe", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// A stage count below 1 is raised to 1.
    /// </summary>
    static int get_stage_count()
    {
        PhysType.StageConfiguration stage_cfg = DORNEMEXOptionsHub.GetGlobal().GetStageConfiguration();
        int stage_count = DORNEMEXMath.iMax(stage_cfg.stage_cnt, 1);
        return stage_count;
    }

    /// <summary>
    /// Every sky index from 0 to 9.
    /// </summary>
    static int[] all_skyboxes()
    {
        int[] skybox_set = new int[10];
        for (int i = 0; i < skybox_set.Length; ++i) skybox_set[i] = i;

        return skybox_set;
    }

    /// <summary>
    /// Resetting the sky index and slot forces the next update to rebuild the skybox and stops
    /// Initialize from skipping.
    /// </summary>
    void invalidate_skybox()
    {
        if (m_sky_box != null)
        {
            Destroy(m_sky_box);
            m_sky_box = null;
        }

        m_sky_box_light = null;
        m_sky_idx = -1;
        m_initialized_time_slot = EventTimeSlot.Invalid;
    }

    /// <summary>
    /// In the editor all ten skies are loaded; otherwise the practice, qualify and first race stage
    /// skies.
    /// </summary>
    public static int[] GetInitialSkyboxSet()
    {
        if (Application.isEditor)
        {
            return all_skyboxes();
        }

        IEventInfo event_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
        EventTimeSlot initial_time_slot = GetFirstRaceTimeSlot();

        int[] skybox_set = new int[3];
        skybox_set[0] = get_sky_idx_from_event(event_info, EventTimeSlot.Practice);
        skybox_set[1] = get_sky_idx_from_event(event_info, EventTimeSlot.Qualify);
        skybox_set[2] = get_sky_idx_from_event(event_info, initial_time_slot);

        return skybox_set;
    }

    static bool time_slot_is_stage(EventTimeSlot time_slot)
    {
        switch (time_slot)
        {
            case EventTimeSlot.Invalid: return false;
            case EventTimeSlot.Practice: return false;
            case EventTimeSlot.Qualify: return false;


            case EventTimeSlot.Stage1: return true;
            case EventTimeSlot.Stage2: return true;
            case EventTimeSlot.Stage3: return true;
        }
        return false;
    }

    /// <summary>
    /// A preload is needed only in single-player events with more than one stage, and only when
    /// moving between a stage slot and a non-stage slot. Invalid to Practice needs none; Invalid or
    /// Qualify to Stage1 needs one.
    /// </summary>
    public bool InitRequiresPreload(EventTimeSlot time_slot)
    {

        if (OverlayHelper.IsMultiplayer()) // because time_of_day doesnt change in multiplayer
        {
            return false;
        }

        int stage_count = get_stage_count();
        if (stage_count == 1)
        {
            // because time_of_day doesnt change in single stage events
            return false;
        }

        bool transition_between_practice_qualifying_and_racing = time_slot_is_stage(m_initialized_time_slot) != time_slot_is_stage(time_slot);
        
        return transition_between_practice_qualifying_and_racing;
    }

    /// <summary>
    /// Drops the current skybox first, so IsReadyToInitialize is false until a slot is applied
    /// again. Stage slots load one sky per stage. Each step of the warehouse loader yields null, so
    /// run as a coroutine it spans one frame per step.
    /// </summary>
    public IEnumerator Preload(EventTimeSlot time_slot)
    {
        invalidate_skybox();

        int[] skybox_set;
        if (Application.isEditor)
        {
            skybox_set = all_skyboxes();
        }
        else if (time_slot_is_stage(time_slot))
        {
            int stage_count = get_stage_count();
            skybox_set = new int[stage_count];
            IEventInfo event_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
            for (int i = 0; i < stage_count; ++i)
            {
                EventTimeSlot stage_time_slot = GetRaceTimeSlotForStage(i);
                skybox_set[i] = get_sky_idx_from_event(event_info, stage_time_slot);
            }
        }
        else
        {
            skybox_set = GetInitialSkyboxSet();
        }

        IEnumerator load_skyboxes = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().TimeOfDayToggleLoadRaceSkyboxSet(skybox_set);
        while (load_skyboxes.MoveNext())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Invalid is ignored, and a slot equal to the one already applied is skipped.
    /// </summary>
    public void Initialize(EventTimeSlot time_slot)
    {
        switch (time_slot)
        {
            case EventTimeSlot.Invalid:
                return;
        }

        if (time_slot == m_initialized_time_slot)
        {
            return;
        }

        update_time_of_day(m_rd_anim_override_lights, time_slot);
    }

    /// <summary>
    /// Unlike Initialize, always reapplies, even for the current slot.
    /// </summary>
    public void AdvanceToStage(int stage)
    {
        EventTimeSlot time_slot = GetRaceTimeSlotForStage(stage);
        update_time_of_day(m_rd_anim_override_lights, time_slot);
    }

   /// <summary>
   /// Depth-first walk over the parent's subtree. Inactive nodes and the light group roots are
   /// skipped without descending; nodes named _NightONLY or _DayONLY are moved whole under a new
   /// parent and their children are not visited.
   /// </summary>
   public void RelocateTODExclusiveObjects()
    {
        GameObject global_exterior_root = transform.parent.gameObject;

        List<GameObject> stack = new List<GameObject>();
        stack.Add(global_exterior_root);

        // The new parents are created outside the walked subtree and attached to it only after the
        // walk, so they are never visited.
        GameObject dst_parent_night = new GameObject("RelocatedObjects_NightTime");
        GameObject dst_parent_day = new GameObject("RelocatedObjects_DayTime");

        dst_parent_night.isStatic = true;
        dst_parent_day.isStatic = true;

        while (stack.Count > 0)
        {
            GameObject node = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);

            if (!node.activeSelf)
            {
                // deactivated nodes are already in a satisfied state
                continue;
            }

            if (array_contains(m_dayLights, node) ||
                array_contains(m_nightLights, node))
            {
                continue;
            }

            Transform node_xf = node.transform;
            if (node.name.EndsWith("_NightONLY"))
            {
                node_xf.SetParent(dst_parent_night.transform);
                continue;
            }

            if (node.name.EndsWith("_DayONLY"))
            {
                node_xf.SetParent(dst_parent_day.transform);
                continue;
            }

            int child_cnt = node_xf.childCount;
            for (int i = 0; i < child_cnt; ++i)
            {
                stack.Add(node_xf.GetChild(i).gameObject);
            }
        }

        dst_parent_night.transform.SetParent(global_exterior_root.transform);
        dst_parent_day.transform.SetParent(global_exterior_root.transform);

        // Added to the light groups so relocated objects switch with day and night.
        array_add(ref m_nightLights, dst_parent_night);
        array_add(ref m_dayLights, dst_parent_day);

        // Shadow casting is turned off for every mesh under the night-only parent.
        MeshRenderer[] mrs = dst_parent_night.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < mrs.Length; ++i)
        {
            mrs[i].shadowCastingMode = ShadowCastingMode.Off;
        }
    }
}
