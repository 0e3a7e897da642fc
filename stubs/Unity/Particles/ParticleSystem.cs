// Stand-in for the Unity engine (ParticleSystemModule): a particle system keeps the particles emitted or
// set into it and its play state; nothing simulates or draws them. Modules write through to the system,
// as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			public Color32 startColor { get; set; }
			public float startSize { get; set; }
			public float rotation { get; set; }
		}

		public struct EmitParams
		{
			internal bool m_position_set, m_velocity_set, m_color_set, m_size_set, m_lifetime_set;
			Vector3 m_position, m_velocity; Color32 m_color; float m_size, m_lifetime;
			public Vector3 position { get { return m_position; } set { m_position = value; m_position_set = true; } }
			public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; m_velocity_set = true; } }
			public Color32 startColor { get { return m_color; } set { m_color = value; m_color_set = true; } }
			public float startSize { get { return m_size; } set { m_size = value; m_size_set = true; } }
			public float startLifetime { get { return m_lifetime; } set { m_lifetime = value; m_lifetime_set = true; } }
		}

		public struct MainModule
		{
			readonly ParticleSystem m_ps;
			internal MainModule(ParticleSystem ps) { m_ps = ps; }
			public int maxParticles { get { return m_ps.m_max; } set { m_ps.m_max = Math.Max(0, value); } }
			public float duration { get { return m_ps.m_duration; } set { m_ps.m_duration = value; } }
			public bool loop { get { return m_ps.m_loop; } set { m_ps.m_loop = value; } }
			public Color startColor { get { return m_ps.m_start_color; } set { m_ps.m_start_color = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_ps;
			internal EmissionModule(ParticleSystem ps) { m_ps = ps; }
			public bool enabled { get { return m_ps.m_emission_enabled; } set { m_ps.m_emission_enabled = value; } }
		}

		List<Particle> m_particles = new List<Particle>();
		internal override void ResetForClone() { m_particles = new List<Particle>(); }
		int m_max = 1000;
		float m_duration = 5f, m_sim_speed = 1f, m_start_lifetime = 5f, m_start_size = 1f, m_rate = 10f;
		bool m_loop = true, m_emission_enabled = true, m_playing = true, m_paused;
		Color m_start_color = Color.white;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public bool isPlaying { get { return m_playing && !m_paused; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_playing = true; m_paused = false; if (withChildren) ForChildren(p => p.Play(false)); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { if (m_playing) m_paused = true; if (withChildren) ForChildren(p => p.Pause(false)); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			m_playing = false; m_paused = false;
			if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) m_particles.Clear();
			if (withChildren) ForChildren(p => p.Stop(false, stopBehavior));
		}
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { m_particles.Clear(); if (withChildren) ForChildren(p => p.Clear(false)); }
		public bool IsAlive() { return IsAlive(true); }
		/// <summary>
		/// withChildren is ignored, so only this system counts. Unity also reports the system alive
		/// while any child is.
		/// </summary>
		public bool IsAlive(bool withChildren) { return m_playing || m_particles.Count > 0; }
		void ForChildren(Action<ParticleSystem> a) { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) a(p); }

		/// <summary>
		/// With no parameters, every particle starts at the transform position with zero velocity.
		/// Unity would place them by the shape module and give them the start speed.
		/// </summary>
		public void Emit(int count) { Emit(new EmitParams(), count); }
		public void Emit(EmitParams emitParams, int count)
		{
			for (int i = 0; i < count && m_particles.Count < m_max; i++)
			{
				float life = emitParams.m_lifetime_set ? emitParams.startLifetime : m_start_lifetime;
				m_particles.Add(new Particle
				{
					position = emitParams.m_position_set ? emitParams.position : transform.position,
					velocity = emitParams.m_velocity_set ? emitParams.velocity : Vector3.zero,
					startColor = emitParams.m_color_set ? emitParams.startColor : (Color32)m_start_color,
					startSize = emitParams.m_size_set ? emitParams.startSize : m_start_size,
					startLifetime = life, remainingLifetime = life,
				});
			}
		}
		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_particles.Count);
			m_particles.CopyTo(0, particles, 0, n);
			return n;
		}
		/// <summary>As in Unity, particles set with no lifetime left are gone.</summary>
		public void SetParticles(Particle[] particles, int size)
		{
			m_particles.Clear();
			for (int i = 0; i < size && i < particles.Length && m_particles.Count < m_max; i++)
				if (particles[i].remainingLifetime > 0f) m_particles.Add(particles[i]);
		}
		public void SetParticles(Particle[] particles) { SetParticles(particles, particles.Length); }
		/// <summary>Advances the particles by t seconds: they move and age; restart clears them first.</summary>
		public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
		{
			if (restart) m_particles.Clear();
			for (int i = m_particles.Count - 1; i >= 0; i--)
			{
				Particle p = m_particles[i];
				p.remainingLifetime -= t * m_sim_speed;
				p.position += p.velocity * (t * m_sim_speed);
				if (p.remainingLifetime > 0f) m_particles[i] = p; else m_particles.RemoveAt(i);
			}
			if (withChildren) ForChildren(c => c.Simulate(t, false, restart, fixedTimeStep));
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh { get; set; }
	}
}
