/*
 * Emits tire debris into four particle systems: dirt, grass, front dirt clumps and a front dirt
 * cloud. The systems are paused in Start and again after every emit, and FixedUpdate advances them
 * by one fixed step with Simulate unless the pause flag is set. Debris therefore moves only with
 * the physics step and freezes during a game pause. The public Throw methods build randomized emit
 * positions and velocities around the car and emit particles one at a time. ThrowFrontDirtClumps
 * combines front dirt, cloud bursts and repeated ThrowGrass calls, and SetParticleOverrides swaps
 * renderer materials.
 */
using DORNEMEX;
using UnityEngine;

public class DORNEMEXGrassThrowerController: MonoBehaviour, IPauseListener {

  const float   VELOCITY_SCALE      = 0.75f;

  public ParticleSystem m_dirt_ps, m_grass_ps, m_dirt_front_ps, m_dirt_front_cloud_ps;
  Vector3               m_dirt_up_v = new Vector3(0f, 4.5f, 0f);
  Vector3               m_grass_up_v = new Vector3(0f, 5.5f, 0f);
  Vector3               m_dirt_front_up_v = new Vector3(0f, 4.75f, 0f);

  public TireParticleSettings m_dirt_settings;

  /// <summary>
  /// This flag is set through NotifyPauseStatus. While it is true, FixedUpdate skips simulation and
  /// every system stays frozen.
  /// </summary>
  bool m_system_paused;

  void Start() {
    new DORNEMEXParticleSystemManager(m_dirt_ps, m_dirt_ps.main.maxParticles);
    new DORNEMEXParticleSystemManager(m_grass_ps, m_grass_ps.main.maxParticles);
    new DORNEMEXParticleSystemManager(m_dirt_front_ps, m_dirt_front_ps.main.maxParticles);
    new DORNEMEXParticleSystemManager(m_dirt_front_cloud_ps, m_dirt_front_cloud_ps.main.maxParticles);
    DORNEMEXPauseController.GetGlobal().Register(this);

    m_dirt_ps.Pause();
    m_grass_ps.Pause();
    m_dirt_front_ps.Pause();
    m_dirt_front_cloud_ps.Pause();
  }

  void IPauseListener.NotifyPauseStatus(bool b) {
    m_system_paused = b;
  } 

  void swap_particles_material(ParticleSystem ps, Material mat)
  {
    ParticleSystemRenderer psr = ps.GetComponent<ParticleSystemRenderer>();
    if(psr != null)
    {
      psr.material = mat;
    }
  }

  public void SetParticleOverrides(DORNEMEXTireSkidOverride skid_override)
  {
    // Each material is replaced only when the override supplies one. This method does not touch
    // the plain dirt system.
    if(skid_override.HasGrassChunkParticleOverride())
    {
      swap_particles_material(m_grass_ps, skid_override.GetGrassChunkParticleOverride());
    }

    if(skid_override.HasDirtFrontChunkParticleOverride())
    {
      swap_particles_material(m_dirt_front_ps, skid_override.GetDirtFrontChunkParticleOverride());
    }

    if(skid_override.HasDirtFrontCloudChunkParticleOverride())
    {
      swap_particles_material(m_dirt_front_cloud_ps, skid_override.GetDirtFrontCloudChunkParticleOverride());
    }
  }

  public void ThrowGrass(Vector3 location, Vector3 forward, float rot_speed, Vector3 velocity) {
    // Debris is thrown only at large rotation speeds, above 75 or below -22. The forward vector is
    // reversed and scaled by rot_speed / 100, so a speed of 100 throws it backward at unit length,
    // while -50 gives half length pointing forward.
    if (rot_speed > 75.0f || rot_speed < -22.0f) {
      forward *= -1.0f;
      forward *= rot_speed / 100.0f;
      // Integer Random.Range excludes its upper bound, so ct ranges from -15 to 2. Only draws of 1
      // or 2 emit anything, because negative counts skip the loop.
      var ct = Random.Range(-15, 3);
      for (var i = 0 ;i < ct; i++) {
        var v = forward + m_dirt_up_v + get_random_vector(2.5f);
        v += velocity * 0.9f;
        emit_single_dirt_particle(location + get_random_vector(0.75f), v*0.75f);
      }
      // Here ct ranges from -10 to 9, so 9 of 20 draws emit between 1 and 9 grass particles.
      ct = Random.Range(-10, 10);
      for (var i = 0 ;i < ct; i++) {
        var v = forward + m_grass_up_v + get_random_vector(2.5f);
        v += velocity * 0.85f;
        emit_single_grass_particle(location + get_random_vector(0.5f), v * 0.75f);
      }
    }
  }

  static Vector3 get_random_vector (float r) {
    return new Vector3 (Random.Range(-r, r), Random.Range(-r, r), Random.Range(-r, r));
  }

  void emit_single_dirt_particle(Vector3 p, Vector3 v) {
    ParticleSystem.EmitParams ep = new ParticleSystem.EmitParams();
    ep.position = p;
    ep.velocity = v;
    ep.startColor = Color.white;
    m_dirt_ps.Emit(ep, 1);
    // Re-pausing after Emit keeps the system from advancing on its own; only the Simulate calls in
    // FixedUpdate move it.
    m_dirt_ps.Pause();
  }

  void emit_single_grass_particle(Vector3 p, Vector3 v) {
    ParticleSystem.EmitParams ep = new ParticleSystem.EmitParams();
    ep.position = p;
    ep.velocity = v;
    m_grass_ps.Emit(ep, 1);
    m_grass_ps.Pause();
  }

  void emit_single_dirt_front_particle(Vector3 p, Vector3 v) {
    ParticleSystem.EmitParams ep = new ParticleSystem.EmitParams();
    ep.position = p;
    ep.velocity = v;
    ep.startColor = Color.white;
    m_dirt_front_ps.Emit(ep, 1);
    m_dirt_front_ps.Pause();
  }

  /// <summary>
  /// The offsets stay within ±0.8 m horizontally and 0 to 0.6 m upward, so burst particles start at
  /// or above the emit point.
  /// </summary>
  static Vector3 make_random_explosion_position_vector() {
    const float x_y_max   = 0.8f;
    const float y_min     = 0.0f;
    const float y_max     = 0.6f;
    return new Vector3(Random.Range(-x_y_max, x_y_max), 
                       Random.Range(y_min, y_max),
                       Random.Range(-x_y_max, x_y_max));
  }

  /// <summary>
  /// The added velocity is within ±6.5 sideways and 0 to 5 upward, which spreads the burst outward
  /// and never downward.
  /// </summary>
  static Vector3 make_random_explosion_velocity_vector() {
    const float x_z_max   = 6.5f;
    const float y_min     = 0.0f;
    const float y_max     = 5.0f;
    return new Vector3(Random.Range(-x_z_max, x_z_max),
                       Random.Range(y_min, y_max),
                       Random.Range(-x_z_max, x_z_max));
  }

  void emit_dirt_front_cloud_explosion_particles(Vector3 p, Vector3 v) {
    const int   EXPLOSION_PARTICLE_CT = 25;
    // One EmitParams is reused across the loop. Only position and velocity change on each pass, so
    // all 25 particles share the white start color.
    ParticleSystem.EmitParams ep   = new ParticleSystem.EmitParams();
    ep.startColor = Color.white;

    for (var i = 0; i < EXPLOSION_PARTICLE_CT; i++) {
      ep.position = p + make_random_explosion_position_vector();
      ep.velocity = v + make_random_explosion_velocity_vector();
      m_dirt_front_cloud_ps.Emit(ep, 1);
      m_dirt_front_cloud_ps.Pause();
    }
  }

  static Vector3 make_random_ground_hugging_position_vector() {
    const float x_z_max   = 0.5f;
    const float y_min     = 0.0f;
    const float y_max     = 0.25f;
    return new Vector3(Random.Range(-x_z_max, x_z_max), 
                       Random.Range(y_min, y_max),
                       Random.Range(-x_z_max, x_z_max));
  }

  static Vector3 make_random_ground_hugging_velocity_vector() {
    const float x_z_max   = 2.5f;
    const float y_min     = 0.0f;
    const float y_max     = 0.5f;
    return new Vector3(Random.Range(-x_z_max, x_z_max),
                       Random.Range(y_min, y_max),
                       Random.Range(-x_z_max, x_z_max));
  }

  void emit_dirt_front_cloud_ground_hugging_particles(Vector3 p, Vector3 v) {
    const int   GROUND_HUGGING_PARTICLE_CT = 5;
    ParticleSystem.EmitParams ep = new ParticleSystem.EmitParams();
    ep.startColor = Color.white;

    for (var i = 0; i < GROUND_HUGGING_PARTICLE_CT; i++) {
      ep.position = p + make_random_ground_hugging_position_vector();
      ep.velocity = v + make_random_ground_hugging_velocity_vector();
      m_dirt_front_cloud_ps.Emit(ep, 1);
      m_dirt_front_cloud_ps.Pause();
    }
  }

  public void ThrowDirt(Vector3 p, float av, float lat, float count, Rigidbody car_rb) {
    TireParticleSettings particle_settings = m_dirt_settings;
    // The emission shape comes from the TireParticleSettings asset. This method only supplies the
    // car transform, the rigidbody and the caller's av, lat and count.
    particle_settings.EmitIntoSystem(m_dirt_ps, p, car_rb.transform, car_rb, av, lat, count);
    m_dirt_ps.Pause();
  }

  public void ThrowFrontDirtClumps(bool left, Vector3 location, Transform trans, Vector3 velocity) {
    const float offset_s      = 1.25f;
    const float offset_w      = 0.5f;
    const int   clump_ct_min  = 2;
    const int   clump_ct_max  = 4;
    const int   part_ct_min   = 3;
    const int   part_ct_max   = 9;
    const float lat_range     = 2.5f;
    const float lat_mult      = 0.25f;
    float       side_sign    = left ? -1.0f : 1.0f;

    // The emit point starts 1.25 m ahead of location along the car's forward axis. It is then
    // shifted sideways by a random amount of up to 0.5 m, with side_sign setting the side.
    Vector3 emit_point        = location + trans.forward.normalized * offset_s + trans.right.normalized * side_sign * Random.Range(0f, -offset_w);

    // The bound is redrawn on every check as 2 or 3. Passes 0 and 1 always run, and pass 2 runs
    // only when the draw is 3, giving 2 or 3 clumps.
    for (var i = 0; i < Random.Range(clump_ct_min, clump_ct_max); i++) {
      var lat_dir_off = Random.Range(-1f, lat_range*2);
      var lat_dir     = trans.right.normalized * (side_sign * lat_dir_off) * lat_mult;
      // lat_dir_off lies between -1 and 5, so lat_range_m runs from 1.2 down to 0. A clump pushed
      // farthest sideways gets no extra lift, while one at -1 gets 1.2 times the random lift.
      var lat_range_m = (lat_range*2 - lat_dir_off)/(lat_range*2);
      var up          = m_dirt_front_up_v * Random.Range(0.2f, 0.4f) * lat_range_m;
      var iv          = velocity * Random.Range(0.75f, 0.95f);
      var ct          = Random.Range(part_ct_min, part_ct_max);
      for (var j = 0; j < ct; j++) {
        var v = lat_dir + get_random_vector(1.0f) + m_dirt_front_up_v + up + iv;
        emit_single_dirt_front_particle(emit_point + get_random_vector(0.25f), v);
      }
      // Each clump also adds a 25-particle cloud burst and 3 to 8 ThrowGrass calls. A rot_speed of
      // 100 always passes the threshold in ThrowGrass and reverses forward at unit length.
      emit_dirt_front_cloud_explosion_particles(emit_point, velocity * 0.85f);
      var grass_ct = Random.Range(part_ct_min, part_ct_max);
      for (var j = 0; j < grass_ct; j++) {
        ThrowGrass(emit_point, trans.forward, 100.0f, velocity);
      }
    }
  }

  public void ThrowFrontDirtCloud(bool left, Vector3 location, Transform trans, Vector3 velocity) {
    const float offset_s  = 0.85f;
    const float offset_w  = 0.5f;
    float       side_sign = left ? -1.0f : 1.0f;
    Vector3     emit_point = location + trans.forward.normalized * offset_s + trans.right.normalized * side_sign * Random.Range(0f, -offset_w);
    emit_dirt_front_cloud_ground_hugging_particles(emit_point, velocity * 0.65f);
  }

  void FixedUpdate() {
    if (!m_system_paused) {
      // Simulate with restart set to false advances from the current state. The last argument
      // requests fixed-timestep simulation.
      m_dirt_ps.Simulate (Time.fixedDeltaTime, true, false, true);
      m_grass_ps.Simulate (Time.fixedDeltaTime, true, false, true);
      m_dirt_front_ps.Simulate (Time.fixedDeltaTime, true, false, true);
      m_dirt_front_cloud_ps.Simulate (Time.fixedDeltaTime, true, false, true);
    }
  }
}
