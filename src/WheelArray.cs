/*
 * Keeps a car's four wheel objects in step with physics wheel packets and turns each wheel's
 * surface, speed, skid amount and flags into dust, smoke, thrown grass, skid marks and a crowd
 * score. The constructor builds one root object per wheel. Its graphics are either registered with
 * the shared wheel drawer or created and parented under the root, and three skid controllers are
 * looked up on it. UpdateWheelPacket stores the packet that every effect method reads and moves
 * the wheel transform that contact points are measured from. It also advances the grass-clump
 * chance counter that GenerateGrass resets.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Types;

internal class WheelArray
{
    /// <summary>
    /// The effect methods treat indices 0 and 1 as front wheels and 2 and 3 as rear wheels
    /// (GenerateGrass, is_rear, GetCrowdPleasingFactor).
    /// </summary>
    const int WHEEL_CNT = 4;
    const float THROW_DIRT_SKID_AMT = 0.2f;
    /// <summary>
    /// A dirt skid mark is only laid when the skid-mark flag is set and skid_amount is above this.
    /// </summary>
    const float DIRT_SHOULD_SKID_AMT = 0.25f;
    /// <summary>
    /// Start and cap of m_low_chance_to_throw_dirt. GenerateGrass throws clumps when
    /// Random.Range(counter, 2) &gt; 0. The int overload excludes the maximum, so only 1 passes: 1
    /// in 402 right after a reset, rising to 1 in 27 at the cap.
    /// </summary>
    const int DIRT_STARTING_CHANCE = -400;
    const int DIRT_CHANCE_MAX = -25;

    const float MIN_TIME_FOR_DUST = 0.5f;
    const float MAX_TIME_FOR_DUST = 1.25f;
        
    /// <summary>
    /// One root per wheel, placed from the packet each update; the skid controllers are its
    /// children, and its transform is cached in m_wheel_trans.
    /// </summary>
    public GameObject[] m_wheel_root;
    /// <summary>
    /// Only filled when the wheel drawer is not in use; otherwise its entries stay null.
    /// </summary>
    public GameObject[] m_wheel_gfx;

    DORNEMEXSkidController[] m_road_skid_cont;
    DORNEMEXSkidController[] m_grass_skid_cont;
    DORNEMEXSkidController[] m_dirt_skid_cont;
    Transform[] m_wheel_trans;

    DORNEMEXWheelDrawer m_wd;
    /// <summary>
    /// Null when the drawer was not instantiated at construction, which is how UpdateWheelPacket
    /// picks the graphics path.
    /// </summary>
    DORNEMEXWheelDrawer.IGfxWheel[] m_igw;

    bool m_is_burnout_mode;

    /// <summary>
    /// Latest packet per wheel; until UpdateWheelPacket runs for a wheel, its entry is a default
    /// struct.
    /// </summary>
    PhysType.LWheelPacket[] m_wp;

    int m_low_chance_to_throw_dirt = DIRT_STARTING_CHANCE;

    public WheelArray(Transform parent_xform, int car_idx, ICarGraphicalObjectCreator goc, DORNEMEXTireSkidOverride m_skid_override)
    {
        // The drawing path is chosen once here and never switches for this car.
        bool draw_wheels_with_drawer = DORNEMEXWheelDrawer.isInstantiated;
        
        m_wheel_root = new GameObject[WHEEL_CNT];
        m_wheel_gfx = new GameObject[WHEEL_CNT];
        m_road_skid_cont = new DORNEMEXSkidController[WHEEL_CNT];
        m_grass_skid_cont = new DORNEMEXSkidController[WHEEL_CNT];
        m_dirt_skid_cont = new DORNEMEXSkidController[WHEEL_CNT];
        m_wheel_trans = new Transform[WHEEL_CNT];
        if (draw_wheels_with_drawer)
        {
            m_igw = new DORNEMEXWheelDrawer.IGfxWheel[WHEEL_CNT];
            m_wd = DORNEMEXWheelDrawer.Instance;
        }

        m_wp = new PhysType.LWheelPacket[WHEEL_CNT];

        for (int i = 0; i < WHEEL_CNT; i++)
        {
            // The root prefab must hold children named RoadSkid, GrassSkid and DirtSkid; if one is
            // missing, Find returns null and the GetComponent call throws.
            m_wheel_root[i] = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateWheelRoot();
            m_wheel_root[i].name = "Wheel" + i;

            // Assigning transform.parent keeps world pose, so the root stays at the world origin
            // rather than the parent's origin until UpdateWheelPacket moves it.
            set_ident_xform(m_wheel_root[i]);
            m_wheel_root[i].transform.parent = parent_xform;

            if (draw_wheels_with_drawer)
            {
                m_igw[i] = m_wd.AddWheel(goc.GetWheelInstanceData(car_idx, i), car_idx);
                m_igw[i].SetPos(m_wheel_root[i].transform.position);
                m_igw[i].SetRot(m_wheel_root[i].transform.rotation);
                m_igw[i].SetBlurred(false);
            }
            else
            {
                m_wheel_gfx[i] = goc.MakeCarWheel();
                set_ident_xform(m_wheel_gfx[i]);
                m_wheel_gfx[i].transform.parent = m_wheel_root[i].transform;
            }

            m_road_skid_cont[i] = m_wheel_root[i].transform.Find("RoadSkid").GetComponent<DORNEMEXSkidController>();
            m_grass_skid_cont[i] = m_wheel_root[i].transform.Find("GrassSkid").GetComponent<DORNEMEXSkidController>();
            m_dirt_skid_cont[i] = m_wheel_root[i].transform.Find("DirtSkid").GetComponent<DORNEMEXSkidController>();
            m_wheel_trans[i] = m_wheel_root[i].transform;

            // Each surface's material override is applied to all four wheels' controllers of that
            // surface, only when the override reports one.
            if (m_skid_override != null) {
                if (m_skid_override.HasRoadOverride()) {
                    m_road_skid_cont[i].OverrideMaterial(m_skid_override.GetRoadOverride());
                }
                if (m_skid_override.HasGrassOverride()) {
                    m_grass_skid_cont[i].OverrideMaterial(m_skid_override.GetGrassOverride());
                }
                if (m_skid_override.HasDirtOverride()) {
                    m_dirt_skid_cont[i].OverrideMaterial(m_skid_override.GetDirtOverride());
                }
            }
        }

        // Keeps m_is_burnout_mode in step with the race mode for the particle methods.
        DORNEMEXProviderManager.GetGlobal().GetGameMaster().RestartNewRaceModeEvent += notify_new_race_mode;
    }

    private Transform get_tire_xform(int idx)
    {
        return m_wheel_trans[idx];
    }

    /// <summary>
    /// Moves from the wheel centre along the car up vector by y_adj minus the radius. With y_adj 0
    /// the point sits one radius below the centre; with 0.5 it sits 0.1444 above that ground point.
    /// </summary>
    private Vector3 get_tire_contact_point(int idx, float y_adj, Vector3 car_up_vector)
    {
        Transform xform = get_tire_xform(idx);
        float tire_radius = 0.3556f;
        return xform.position + (car_up_vector * (y_adj - tire_radius));
    }

    static void set_ident_xform(GameObject o)
    {
        o.transform.localPosition = UnityEngine.Vector3.zero;
        o.transform.localRotation = UnityEngine.Quaternion.identity;
    }

    void notify_new_race_mode(PhysType.RaceMode rm)
    {
        m_is_burnout_mode = rm == PhysType.RaceMode.VRM_BURNOUT_MODE;
    }

    public void GenerateSmoke(DORNEMEXTireSmokeController tg, float throttle, Rigidbody car_rb, Vector3 car_basis_y, Vector3 car_basis_z, int car_idx)
    {
        // The car body velocity, not the wheel's, is passed to smoke and grass-cloud effects.
        PhysType.LCarPacket cp = DORNEMEXPhysXProvider.GetGlobal().GetCarPacket(car_idx);
        Vector3 v = cp.velocity.Convert();

        for (int i = 0; i < WHEEL_CNT; ++i)
        {
            var w = m_wp[i];
            
            // On dirt each wheel may emit both a small and a big cloud, each sized by its own
            // settings. In burnout mode each positive amount is tripled, so an amount of 4 becomes
            // 12.
            if (w.surface == PhysType.SurfaceType.TERRAIN_TRACK_DIRT)
            {
                float speed = w.speed;
                float skid = w.skid_amount;
                float lat_terrain_speed = w.lat_terrain_speed;
                Vector3 horz_contact_point = get_tire_contact_point(i, 0.0f, car_basis_y);
                TireParticleSettings small_dirtcloud_settings = tg.m_small_dirt_dirtcloud_settings;
                TireParticleSettings big_dirtcloud_settings = tg.m_big_dirt_dirtcloud_settings;
                float burnout_multiplier = m_is_burnout_mode ? 3.0f : 1.0f;
                float small_emit_amount = small_dirtcloud_settings.GetEmitAmountForFrame(speed, skid, lat_terrain_speed, throttle, 0f);
                float big_emit_amount = big_dirtcloud_settings.GetEmitAmountForFrame(speed, skid, lat_terrain_speed, throttle, 0f);
                if (small_emit_amount > 0f)
                {
                    small_emit_amount *= burnout_multiplier; // Burnouts put way more particles out.
                    tg.MakeTireDirtTrackCloudShort(horz_contact_point, speed, lat_terrain_speed, small_emit_amount, car_rb);
                } 
                
                if (big_emit_amount > 0f) 
                {
                    big_emit_amount *= burnout_multiplier; // Burnouts put way more particles out.
                    tg.MakeTireDirtTrackCloud(horz_contact_point, speed, lat_terrain_speed, big_emit_amount, car_rb);
                }
            }
            else
            {
                // Off dirt, skidding takes precedence: a skidding wheel on grass makes smoke, not
                // a grass cloud.
                bool wheel_skidding = (w.wheel_flags & DORNEMEXPhysicsPhuncs.LWheelFlags.WF_SKIDDING) != 0;
                if (wheel_skidding)
                {
                    tg.MakeTireSmoke(get_tire_contact_point(i, 0.5f, car_basis_y), v, car_idx, i, m_is_burnout_mode);
                }
                else if (m_wp[i].surface == PhysType.SurfaceType.TERRAIN_PENALTY_GRASS)
                {
                    tg.MakeTireGrassDirtCloud(get_tire_contact_point(i, 0.5f, car_basis_y), v, car_idx, i, m_wp[i].speed, car_basis_z);
                }
            }
        }
    }
    
    /// <summary>
    /// Only wheels on dirt throw, from the ground contact point, with the amount from the grass
    /// thrower's dirt settings. A zero or negative amount throws nothing.
    /// </summary>
    public void GenerateDirt(DORNEMEXGrassThrowerController gtc, float throttle, Rigidbody car_rb)
    {
        TireParticleSettings tps = gtc.m_dirt_settings;
        Vector3 up = car_rb.transform.up;

        for (int i = 0; i < WHEEL_CNT; ++i)
        {
            if (m_wp[i].surface == PhysType.SurfaceType.TERRAIN_TRACK_DIRT)
            {
                float speed = m_wp[i].speed;
                float skid = m_wp[i].skid_amount;
                float lat_terrain_speed = m_wp[i].lat_terrain_speed;
                float emit_amount = tps.GetEmitAmountForFrame(speed, skid, lat_terrain_speed, throttle, 0f);

                if (emit_amount > 0f)
                {
                    Vector3 contact_point = get_tire_contact_point(i, 0f, up);
                    gtc.ThrowDirt(contact_point, speed, lat_terrain_speed, emit_amount, car_rb);
                }
            }
        }
    }
    
    public void GenerateGrass(DORNEMEXGrassThrowerController gtc, Vector3 car_basis_y, Transform trans, Vector3 velocity)
    {
        // Front clumps and clouds need a squared speed above 1000, about 31.6 units per second;
        // rear grass below is thrown at any speed.
        if (velocity.sqrMagnitude > 1000f)
        {
            // See if we're big enough to throw grass
            bool throw_grass = (UnityEngine.Random.Range(m_low_chance_to_throw_dirt, 2)) > 0;
            if (throw_grass) {
                // The counter is reset after a successful roll even when neither front wheel is on
                // grass.
                for (int i = 0; i < 2; i++) {
                    if (m_wp[i].surface == PhysType.SurfaceType.TERRAIN_PENALTY_GRASS)
                    {
                        Vector3 contact_point = get_tire_contact_point(i, 0f, car_basis_y);

                        gtc.ThrowFrontDirtClumps(i == 0, contact_point, trans, velocity);
                    }
                    
                    m_low_chance_to_throw_dirt = DIRT_STARTING_CHANCE;
                }
            }
            
            // Independent roll for front dirt clouds: values -50 to 1, so 1 in 52 calls.
            if (UnityEngine.Random.Range(-50, 2) > 0) {
                for (int i = 0; i < 2; i++) {
                    if (m_wp[i].surface == PhysType.SurfaceType.TERRAIN_PENALTY_GRASS)
                    {
                        Vector3 contact_point = get_tire_contact_point(i, 0f, car_basis_y);

                        gtc.ThrowFrontDirtCloud(i == 0, contact_point, trans, velocity);
                    }
                }
            }
        }
        
        // Rear wheels throw grass every call while on grass, along the car's forward direction.
        for (int i = 2; i < 4; i++)
        {
            if (m_wp[i].surface == PhysType.SurfaceType.TERRAIN_PENALTY_GRASS)
            {
                gtc.ThrowGrass(get_tire_contact_point(i, 0f, car_basis_y), trans.forward.normalized, m_wp[i].speed, velocity);
            }
        }
    }

    /// <summary>
    /// Each wheel feeds all three controllers each call, passing false to the ones whose surface
    /// does not apply so their marks stop.
    /// </summary>
    public void GenerateSkid(Vector3 car_basis_y, bool car_teleported)
    {
        for (int i = 0; i < WHEEL_CNT; ++i)
        {
            bool ws = (m_wp[i].wheel_flags & DORNEMEXPhysicsPhuncs.LWheelFlags.WF_SKID_MARK) != 0;
            Vector3 cp = get_tire_contact_point(i, 0.0254f, car_basis_y);// offset a little bit just to make sure we're above the ground and not too much.

            var scs_dirt = m_dirt_skid_cont[i];
            var scs_road = m_road_skid_cont[i];
            var scs_grass = m_grass_skid_cont[i];

            // Every existing controller hears of a teleport before this call's UpdateSkid.
            if (car_teleported)
            {
                if (scs_dirt != null)
                {
                    scs_dirt.NotifyTeleported();
                }
                if (scs_road != null)
                {
                    scs_road.NotifyTeleported();
                }
                if (scs_grass != null)
                {
                    scs_grass.NotifyTeleported();
                }
            }

            if (m_wp[i].surface == PhysType.SurfaceType.TERRAIN_TRACK_DIRT)
            {
                if (scs_road != null)
                {
                    scs_road.UpdateSkid(false, 0.0f, cp, car_basis_y);
                }

                if (scs_grass != null)
                {
                    scs_grass.UpdateSkid(false, 0.0f, cp, car_basis_y);
                }

                if (scs_dirt != null)
                {
                    // Needs both the skid-mark flag and skid_amount above DIRT_SHOULD_SKID_AMT,
                    // e.g. flag set with amount 0.2 lays no dirt mark.
                    bool actually_skidding = ws && (m_wp[i].skid_amount > DIRT_SHOULD_SKID_AMT);
                    scs_dirt.UpdateSkid(actually_skidding, m_wp[i].skid_amount, cp, car_basis_y);
                }
            }
            else
            {
                if ( scs_dirt != null )
                {
                    scs_dirt.UpdateSkid(false, 0.0f, cp, car_basis_y);
                }

                // If either the road or the grass controller is missing, neither is updated for
                // this wheel.
                if ( scs_road == null || scs_grass == null )
                {
                    continue;
                }

                // Road marks need both the skid-mark and sliding flags.
                bool actually_skidding = ws && (m_wp[i].wheel_flags & DORNEMEXPhysicsPhuncs.LWheelFlags.WF_SLIDING) != 0;

                float speed = m_wp[i].speed;
                bool  is_rear = i >= 2;
                // Grass marks come only from rear wheels with the skid-mark flag on grass with
                // wheel speed above 75 or below -22. A speed of 50 lays none.
                bool  is_sliding = speed > 75f || speed < -22f;
                bool  is_really_skidding = ws && is_rear && m_wp[i].surface == PhysType.SurfaceType.TERRAIN_PENALTY_GRASS && is_sliding;

                scs_road.UpdateSkid(actually_skidding, m_wp[i].skid_amount, cp, car_basis_y);
                scs_grass.UpdateSkid(is_really_skidding, m_wp[i].skid_amount, cp, car_basis_y);
            }
        }
    }

    /// <summary>
    /// Stores the packet and places the wheel root from its position and rotation. On the drawer
    /// path the drawer wheel gets the same pose, blur from the blur flag, and transparency whenever
    /// alpha is not exactly 1.
    /// </summary>
    public void UpdateWheelPacket(int idx, ref PhysType.LWheelPacket wp, float alpha)
    {
        m_wp[idx] = wp;
        Vector3 pos;
        Transform trans = get_tire_xform(idx);

        pos = wp.f.pos.Convert();
        trans.position = pos;
        trans.rotation = wp.f.q.Convert();

        if (m_igw != null)
        {
            m_igw[idx].SetBlurred((wp.wheel_flags & DORNEMEXPhysicsPhuncs.LWheelFlags.WF_BLUR) != 0);
            m_igw[idx].SetPos(pos);
            m_igw[idx].SetRot(trans.rotation);
            m_igw[idx].SetTransparent(alpha != 1f);
        }

        // One step per call, so 375 calls take the counter from -400 to its cap of -25.
        if (m_low_chance_to_throw_dirt < DIRT_CHANCE_MAX) {
            m_low_chance_to_throw_dirt++;
        }
    }

    public Transform GetWheelTransform(int wheel_idx)
    {
        return get_tire_xform(wheel_idx);
    }
    
    public float GetWheelAV(int wheel_idx)
    {
        return m_wp[wheel_idx].speed;
    }

    /// <summary>
    /// Signed distance of the wheel above the car body origin along the body's up axis; negative
    /// when the wheel is below it.
    /// </summary>
    public float GetWheelCompression(int wheel_idx, Transform car_rb_xform)
    {
        Vector3 wheel_pos = get_tire_xform(wheel_idx).position;
        Vector3 offset = wheel_pos - car_rb_xform.position;
        return Vector3.Dot(car_rb_xform.up, offset);
    }

    /// <summary>
    /// Uses the rear wheels only: 0.5 for each that is skidding, plus 0.5 for each sliding on dirt,
    /// so the result is 0 to 2. Both rear wheels skidding on asphalt give 1.0.
    /// </summary>
    public float GetCrowdPleasingFactor()
    {
        float crowd_pleasing_factor = 0.0f;
        if ((m_wp[3].wheel_flags & DORNEMEX.Types.DORNEMEXPhysicsPhuncs.LWheelFlags.WF_SKIDDING) != 0)
            crowd_pleasing_factor += 0.5f;
        
        if ((m_wp[2].wheel_flags & DORNEMEX.Types.DORNEMEXPhysicsPhuncs.LWheelFlags.WF_SKIDDING) != 0)
            crowd_pleasing_factor += 0.5f;

        if (m_wp[3].surface == PhysType.SurfaceType.TERRAIN_TRACK_DIRT)
        {
            if ((m_wp[3].wheel_flags & DORNEMEX.Types.DORNEMEXPhysicsPhuncs.LWheelFlags.WF_SLIDING) != 0)
                crowd_pleasing_factor += 0.5f;
        }

        if (m_wp[2].surface == PhysType.SurfaceType.TERRAIN_TRACK_DIRT)
        {
            if ((m_wp[2].wheel_flags & DORNEMEX.Types.DORNEMEXPhysicsPhuncs.LWheelFlags.WF_SLIDING) != 0)
                crowd_pleasing_factor += 0.5f;
        }

        return crowd_pleasing_factor;
    }
}
