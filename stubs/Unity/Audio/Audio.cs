// Stand-in for the Unity engine (AudioModule): sources, listeners, clips and mixers keep what is set on
// them and their play state; no sound is made.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
		public int channels { get; set; } = 2;
		public int frequency { get; set; } = 44100;
		public int samples { get { return (int)(length * frequency); } }
	}

	public class AudioSource : Behaviour
	{
		float m_play_start; bool m_playing; float m_paused_at = -1f;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		/// <summary>Playing while started and not past the clip's end (a looping or clip-less source plays until stopped).</summary>
		public bool isPlaying { get { return m_playing && m_paused_at < 0f && (loop || clip == null || time < clip.length); } }
		public float time
		{
			get { float t = (m_paused_at >= 0f ? m_paused_at : Time.time) - m_play_start; t *= pitch; return clip != null && clip.length > 0f && loop ? t % clip.length : t; }
			set { m_play_start = (m_paused_at >= 0f ? m_paused_at : Time.time) - value / (pitch == 0f ? 1f : pitch); }
		}
		public void Play() { m_playing = true; m_paused_at = -1f; m_play_start = Time.time; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
		public void Stop() { m_playing = false; m_paused_at = -1f; }
		public void Pause() { if (m_playing && m_paused_at < 0f) m_paused_at = Time.time; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}
