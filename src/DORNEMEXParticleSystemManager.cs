/*
 * Each instance wraps one ParticleSystem, sets its particle cap and sizes a scratch buffer to
 * match. It then subscribes to the game master, pause controller and replay controller. Race mode
 * restarts, skipped cautions and replay mode changes all clear the system. Replay shuttle deltas
 * are batched into 1/60 second steps and applied by shifting the particles' remaining lifetimes.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;

// keeps a cpu particle system in step with pause, race restarts and replay shuttling.
public class DORNEMEXParticleSystemManager : IPauseListener {

	private ParticleSystem m_ps;
	private ParticleSystem.Particle[] m_temp_particles;
	private ShuttleAccumulator m_shuttle_acc;
	private bool m_should_play;

	// turns replay shuttle deltas into whole fixed steps --
	private class ShuttleAccumulator {

		private float acc;
		private float last_dt;

		public const float DELTA_T = 1.0f / 60.0f;

		/// <summary>
		/// Two calls with dt 0.01 give acc 0.02, which reaches DELTA_T (about 0.0167) and returns
		/// 1, leaving about 0.0033. A negative acc yields negative steps, because the cast
		/// truncates toward zero.
		/// </summary>
		public int Add( float dt ) {

			// direction changed; start over --
			if ( (last_dt < 0.0f) != (dt < 0.0f) )
				acc = 0.0f;

			last_dt = dt;
			acc += dt;

			if ( DORNEMEXMath.Abs( acc ) >= DELTA_T ) {

				int steps = (int) (acc / DELTA_T);
				acc -= steps * DELTA_T;
				return steps;
			}

			return 0;
		}
	}

	public DORNEMEXParticleSystemManager( ParticleSystem ps, int initial_max_particles ) {

		m_ps = ps;

		var main = ps.main;
		main.maxParticles = initial_max_particles;

		m_shuttle_acc = new ShuttleAccumulator();
		// GetParticles copies at most this many particles, the cap set just above.
		m_temp_particles = new ParticleSystem.Particle[ initial_max_particles ];

		DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
		gm.CautionSkipped += notify_caution_skipped;
		gm.RestartNewRaceModeEvent += notify_new_race_mode;

		DORNEMEXPauseController.GetGlobal().Register( this );

		DORNEMEXReplayController rc = DORNEMEXReplayController.GetGlobal();
		rc.ShuttleListener += notify_replay_shuttle;
		rc.StatusListener += notify_replay_status;

		m_should_play = true;
	}

	private void clear() {

		m_ps.Clear();
	}

	private void notify_new_race_mode( PhysType.RaceMode rm ) {

		clear();
	}

	private void notify_caution_skipped() {

		clear();
	}

	private void notify_replay_status( DORNEMEXReplayController.Mode mode ) {

		clear();
	}

	private void shuttle_particles( ParticleSystem ps, float dt ) {

		int num_particles = ps.GetParticles( m_temp_particles );
		if ( num_particles == 0 )
			return;

		for ( int i = 0; i < num_particles; ++i ) {

			ParticleSystem.Particle part = m_temp_particles[i];
			// A negative dt (rewind) raises the remaining lifetime, which is what the check below
			// detects.
			part.remainingLifetime -= dt;

			// rewound to before it was born; kill it --
			if ( part.remainingLifetime >= part.startLifetime )
				part.remainingLifetime = -1.0f;

			m_temp_particles[i] = part;
		}

		ps.SetParticles( m_temp_particles, num_particles );
	}

	private void notify_replay_shuttle( float dt ) {

		int steps = m_shuttle_acc.Add( dt );
		if ( steps != 0 )
			shuttle_particles( m_ps, steps * ShuttleAccumulator.DELTA_T );
	}

	public void SetIsPlaying( bool b ) {

		// Read only when the next pause notification arrives; it does not change playback by
		// itself.
		m_should_play = b;
	}

	// from IPauseListener --
	void IPauseListener.NotifyPauseStatus( bool b ) {

		if ( m_should_play ) {

			if ( b )
				m_ps.Pause();
			else
				m_ps.Play();

		} else {

			// With play disabled, both pausing and unpausing stop the system.
			m_ps.Stop();
		}
	}
}
