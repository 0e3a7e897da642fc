using UnityEngine;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;
using RaceCameras;

// takes requests for spawning tire related particles and consolidates it into one class for convenience.
// IMPORTANT: all requests should come after the wheels and suspensions for car in question is updated for the phyisics tick.
// So, the runner should give a request for a particle only once per wheel per tick.

public class DORNEMEXTireSmokeController : MonoBehaviour, IPauseListener {

	public ParticleSystem m_big_smoke;
	public ParticleSystem m_big_grass_dirtcloud;
	public ParticleSystem m_big_grass_dirtcloud_residual;
	public ParticleSystem m_big_dirt_dirtcloud_residual;

	public ParticleSystem m_small_dirt_dirtcloud;

	[SerializeField] public TireParticleSettings m_big_dirt_dirtcloud_settings = null;

	[SerializeField] public TireParticleSettings m_small_dirt_dirtcloud_settings = null;

	[SerializeField] private float m_safe_particle_distance = 5.0f;

	private ParticleSystem.Particle[] m_big_dirtcloud_particles = null;

	struct WheelInfo {
		public float big_spew_t;
		public float big_spew_multiplier;
		public float long_acc;
	}

	WheelInfo[] m_wi = null;
	const int MAX_CARS = 64;
	/// <summary>
	/// Four wheels per car for 64 cars; a car index of 64 or more would overrun m_wi.
	/// </summary>
	const int MAX_WHEEL_IDX = 256;// MAX_CARS * 4;

	const float TIRE_OFFSET_OF_PARTICLES = 0.5f; // distance towards the center of the tire so particles don't get instantiated outside.

	UnityEngine.Color32 START_POOF_COLOR = new Color32( 255, 255, 255, 50 );
	UnityEngine.Color32 END_POOF_COLOR = new Color32( 255, 255, 255, 255 );

	const float MINIMUM_BIG_SPEW = 0.0f;
	const float MAXIMUM_BIG_SPEW = 1.0f;
	const float RESET_BIG_SPEW_T = 2.0f;

	const int MIN_UPDATES_TO_SKIP = 5;
	const int MAX_UPDATES_TO_SKIP = 12;

	const int MIN_UPDATES_TO_DRAW = 20;
	const int MAX_UPDATES_TO_DRAW = 35;

	private static int get_wheel_idx( int car, int wheel) {

		return car * 4 + wheel;
	}

	private static Vector3 make_random_scatter_vector() {

		return new Vector3(
			Random.Range( -0.6f, 0.6f ),

			//BUGFIX: 13688 - particles were damping too fast at start
			Random.Range(0.0f, 0.1f),
			Random.Range( -0.6f, 0.6f ));
	}

	private static Vector3 make_random_spread_vector() {

		return new Vector3( 
			Random.Range( -1.8f, 1.8f ),

			//BUGFIX: 13688 - particles were damping too fast at start
			Random.Range(0.0f, 0.1f),
			Random.Range( -1.8f, 1.8f ) );
	}

	// Use this for initialization
	void Start () {

		// set wheel info structure to default --
		m_wi = new WheelInfo[ MAX_WHEEL_IDX ];
		// Stamping the current time means a wheel's first emission within 2 s is counted as
		// continuing.
		for ( int i = 0; i < m_wi.Length; ++i ) {

			m_wi[i].big_spew_t = Time.time;
			m_wi[i].big_spew_multiplier = 0.0f;
		}

		// Each manager hooks itself to global events, so the instances stay alive without a stored
		// reference.
		new DORNEMEXParticleSystemManager(m_big_smoke, m_big_smoke.main.maxParticles);
		new DORNEMEXParticleSystemManager(m_big_grass_dirtcloud, m_big_grass_dirtcloud.main.maxParticles);
		new DORNEMEXParticleSystemManager(m_big_grass_dirtcloud_residual, m_big_grass_dirtcloud_residual.main.maxParticles);
		new DORNEMEXParticleSystemManager(m_big_dirt_dirtcloud_residual, m_big_dirt_dirtcloud_residual.main.maxParticles);
		new DORNEMEXParticleSystemManager(m_small_dirt_dirtcloud, m_small_dirt_dirtcloud.main.maxParticles);

		DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += notify_new_race_mode;

		DORNEMEXPauseController.GetGlobal().Register( this );

		m_big_smoke.Pause();
		m_big_grass_dirtcloud.Pause();
		m_big_grass_dirtcloud_residual.Pause();
		m_big_dirt_dirtcloud_residual.Pause();
		m_small_dirt_dirtcloud.Pause();


		// Sized to the residual system's maximum so GetParticles in the late update fits every
		// live particle.
		m_big_dirtcloud_particles = new ParticleSystem.Particle[ m_big_dirt_dirtcloud_residual.main.maxParticles ];

		DORNEMEXRaceMessageRelayer.Instance.e_OnLateUpdate += do_late_update;
	}

	bool m_system_paused = false;
	bool m_burnout_mode = false;

	// from IPauseListener --
	void IPauseListener.NotifyPauseStatus( bool b ) {

		m_system_paused = b;
	}

	private void notify_new_race_mode( PhysType.RaceMode rm ) {

		m_burnout_mode = rm == PhysType.RaceMode.VRM_BURNOUT_MODE;
	}

	private void FixedUpdate() {

		for ( int i = 0; i < m_wi.Length; ++i ) {
			// long_acc counts down by one each physics tick until it reaches zero.
			if ( m_wi[i].long_acc > 0 ) {
				m_wi[i].long_acc--;
			}
		}

		// shuttle cpu particle systems manually --
		if ( !m_system_paused ) {

			// Stepped manually by the fixed timestep so particles follow physics ticks and stop
			// under pause.
			m_big_smoke.Simulate( Time.fixedDeltaTime, true, false, true );
			m_big_grass_dirtcloud.Simulate( Time.fixedDeltaTime, true, false, true );
			m_big_grass_dirtcloud_residual.Simulate( Time.fixedDeltaTime, true, false, true );
			m_big_dirt_dirtcloud_residual.Simulate( Time.fixedDeltaTime, true, false, true );
			m_small_dirt_dirtcloud.Simulate(Time.fixedDeltaTime, true, false, true);
		}
	}

	private void do_late_update() {

		// we don't do this during burnout mode as the player is usually covered in a cloud of dust and likes the look.
		if ( !m_burnout_mode ) {

			int num_particles = m_big_dirt_dirtcloud_residual.GetParticles( m_big_dirtcloud_particles );

			float dist_squared = m_safe_particle_distance * m_safe_particle_distance;

			for ( int i = 0; i < DORNEMEXMainView.Count; ++i ) {

				// don't render for cameras that aren't allowed to render --
				Camera c = BaseMonoSingleton<RaceCameras.RaceCameraPackage, RaceCameras.RaceCameraPackage>.Instance.GetCamera( (DORNEMEXMainView.Enum) i );
				if ( c != null ) {

					// compare particles to camera distance, and remove it from the buffer if it is too close.
					Vector3 cam_pos = c.transform.position;

					for ( int part = 0; part < num_particles; ++ part ) {

						if ( (m_big_dirtcloud_particles[ part ].position - cam_pos).sqrMagnitude < dist_squared ) {

							//close enough; remove particle
							m_big_dirtcloud_particles[part] = m_big_dirtcloud_particles[ num_particles - 1 ];
							num_particles--;
							part--;
						}
					}
				}
			}

			m_big_dirt_dirtcloud_residual.SetParticles( m_big_dirtcloud_particles, num_particles );
		}
	}

    private void swap_particles_material( ParticleSystem ps, Material mat ) {
        ParticleSystemRenderer psr = ps.GetComponent< ParticleSystemRenderer >();
        if ( psr != null )
            psr.material = mat;
    }

    public void SetParticleOverrides( DORNEMEXTireSkidOverride skid_override ) {

        if ( skid_override.HasBigSmokeParticleOverride() )
            swap_particles_material( m_big_smoke, skid_override.GetBigSmokeParticleOverride() );

		if ( skid_override.HasBigGrassDirtCloudParticleOverride() )
			swap_particles_material( m_big_grass_dirtcloud, skid_override.GetBigGrassDirtCloudParticleOverride() );

		if ( skid_override.HasBigGrassDirtCloudResidualParticleOverride() )
			swap_particles_material( m_big_grass_dirtcloud_residual, skid_override.GetBigGrassDirtCloudResidualParticleOverride() );

		if ( skid_override.HasBigDirtCloudResidualParticleOverride() ) {
			swap_particles_material( m_big_dirt_dirtcloud_residual, skid_override.GetBigDirtCloudResidualParticleOverride() );
			// The small cloud shares the big residual material, including any per-skybox choice.
			swap_particles_material(m_small_dirt_dirtcloud, skid_override.GetBigDirtCloudResidualParticleOverride());
		}
    }

	#region ColoredSmokeMethods

	// effects --
	public void MakeTireSmoke( Vector3 p, Vector3 v, int car, int wheel, bool burnout ) {

		// slow down smoke a bit --
		v = v * 0.6f;

		// go up for the doge!
		v.y += 0.15f;

		// get wheel info --
		int idx = get_wheel_idx( car, wheel );

		// detect resetting --
		if ( Time.time - m_wi[ idx ].big_spew_t < RESET_BIG_SPEW_T ) {

			// increment --
			m_wi[ idx ].big_spew_multiplier += 0.02f;
			if ( m_wi[ idx ].big_spew_multiplier > 1.0f )
				m_wi[ idx ].big_spew_multiplier = 1.0f;

		} else {

			// reset
			m_wi[ idx ].big_spew_multiplier = 0.0f;
		}

		m_wi[ idx ].big_spew_t = Time.time;


		// Burnout emits three particles per request instead of one.
		int emit_count = burnout ? 3 : 1;

		for ( int i = 0; i < emit_count; ++i ) {
			
			//BUGFIX: 14711 - fixed sizes of particles emitting into the sky
			var emit_params = new ParticleSystem.EmitParams();
			emit_params.position = p + make_random_scatter_vector();
			emit_params.velocity = v + make_random_spread_vector();
			emit_params.startColor = UnityEngine.Color32.Lerp( START_POOF_COLOR, END_POOF_COLOR, m_wi[ idx ].big_spew_multiplier );
			emit_params.startSize = Mathf.Lerp( 1.0f, 2.0f, m_wi[ idx ].big_spew_multiplier );

			m_big_smoke.Emit( emit_params,1 );
		}
		// Re-paused after emitting because FixedUpdate drives these systems through Simulate.
		m_big_smoke.Pause();
	}




	

	#endregion


	#region GrassAndDirtMaterialEffects

	private static Vector3 make_random_scatter_for_dirt_vector() {

		return new Vector3(
			Random.Range(-0.25f, 0.25f),

			//BUGFIX: 13704 - particles were damping too fast at start

			Random.Range( -0.8f, -0.4f ),
			Random.Range(-0.25f, 0.25f));
	}

	private static Vector3 make_random_spread_for_dirt_vector() {

		return new Vector3(
			Random.Range(-2.8f, 2.8f),

			//BUGFIX: 13689 - more upwards for particles when surface is grass and dirt
			Random.Range(0.0f, 0.5f),
			Random.Range(-2.8f, 2.8f));
	}

	private static Vector3 make_random_scatter_for_dirt_track_vector() {

		return new Vector3(
			Random.Range(-0.25f, 0.25f),

			//BUGFIX: 13704 - particles were damping too fast at start

			Random.Range( -1.4f, -0.7f ),
			Random.Range(-0.25f, 0.25f));
	}

	private static Vector3 make_random_spread_for_dirt_track_vector() {

		return new Vector3(
			Random.Range(-2.8f, 2.8f),

			//BUGFIX: 13689 - more upwards for particles when surface is grass and dirt
			Random.Range(0.0f, 0.25f),
			Random.Range(-2.8f, 2.8f));
	}

	public void MakeTireGrassDirtCloud( Vector3 p, Vector3 v, int car, int wheel, float rot_speed, Vector3 car_basis_z ) {

		// Only fast forward spin over 75 or reverse spin under -22 throws dirt.
		if ( rot_speed > 75.0f || rot_speed < -22.0f ) {
			
			float spew_rate = 0.85f;

			// Wheels 0 and 1 throw dirt at 20% odds; the others at 85%.
			if ( wheel < 2 )
				spew_rate = 0.2f;


			if ( Random.Range( 0.0f, 1.0f ) < spew_rate ) {

				// get wheel info --
				int idx = get_wheel_idx( car, wheel );

				// slow down the cloud a bit --
				v = v * 0.8f;
				v.y += 0.5f;

				// Pushes the cloud along the car's z axis, opposite to the wheel spin.
				v = v + car_basis_z * rot_speed * -0.02f;

				if ( Random.Range( 0.0f, 1.0f ) < 0.4f ) {

					// detect resetting --
					if ( Time.time - m_wi[ idx ].big_spew_t < RESET_BIG_SPEW_T ) {

						// increment --
						m_wi[ idx ].big_spew_multiplier += 0.02f;
						if ( m_wi[ idx ].big_spew_multiplier > 1.0f )
							m_wi[ idx ].big_spew_multiplier = 1.0f;

					} else {

						// reset
						m_wi[ idx ].big_spew_multiplier = 0.0f;
					}

					m_wi[ idx ].big_spew_t = Time.time;


					//BUGFIX: 13697 - wheels stop from skidding onto grass and track, but particles keep emitting.

					// prepare emitting params --

					var emit_params = new ParticleSystem.EmitParams();

					emit_params.position = p + 
						make_random_scatter_for_dirt_vector() +
						(rot_speed > 0.0f ? car_basis_z * TIRE_OFFSET_OF_PARTICLES : car_basis_z * -TIRE_OFFSET_OF_PARTICLES);

					// taper the particles for more realistic look, pushing it up instead of sideways
					emit_params.velocity = v + make_random_spread_for_dirt_vector();

					// change the color of the particles to the color we want.
					emit_params.startColor = UnityEngine.Color32.Lerp(START_POOF_COLOR, END_POOF_COLOR, m_wi[idx].big_spew_multiplier);

					emit_params.startSize = Mathf.Lerp( 1.0f, 2.0f, m_wi[ idx ].big_spew_multiplier );

					// emit particles --
					m_big_grass_dirtcloud.Emit( emit_params, Random.Range(1, 6) );
					m_big_grass_dirtcloud.Pause();
					m_big_grass_dirtcloud_residual.Emit( emit_params, Random.Range(1, 6) );
					m_big_grass_dirtcloud_residual.Pause();
				}
			}
		}
	}

	public void MakeTireDirtTrackCloud( Vector3 p, float av, float lat, float count, Rigidbody car_rb ) {

        m_big_dirt_dirtcloud_settings.EmitIntoSystem(m_big_dirt_dirtcloud_residual, p, car_rb.transform, car_rb, av, lat, count);
		m_big_dirt_dirtcloud_residual.Pause();
	}

	public void MakeTireDirtTrackCloudShort(Vector3 p, float av, float lat, float count, Rigidbody car_rb)
	{
        m_small_dirt_dirtcloud_settings.EmitIntoSystem(m_small_dirt_dirtcloud, p, car_rb.transform, car_rb, av, lat, count);
		m_small_dirt_dirtcloud.Pause();
	}

	#endregion

}
