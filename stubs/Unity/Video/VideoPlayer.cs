// Stand-in for the Unity engine (VideoModule): a video player keeps its settings and play state. No
// decoder: a clip or an existing file at the url is prepared on the next frame and then plays (its time
// running with game time) until stopped; a missing file reports an error, as Unity does.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine.Video
{
	public enum VideoSource { VideoClip = 0, Url = 1 }
	public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
	public enum VideoTimeReference { Freerun = 0, InternalTime = 1, ExternalTime = 2 }
	public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }

	public class VideoClip : Object
	{
		public double length { get; set; }
	}

	public sealed class VideoPlayer : Behaviour
	{
		public delegate void ErrorEventHandler(VideoPlayer source, string message);
		public event ErrorEventHandler errorReceived;

		bool m_prepared, m_playing, m_preparing;
		double m_time; float m_clock;

		public VideoSource source { get; set; }
		public string url { get; set; }
		public VideoClip clip { get; set; }
		public VideoRenderMode renderMode { get; set; }
		public RenderTexture targetTexture { get; set; }
		public VideoTimeReference timeReference { get; set; }
		public VideoAudioOutputMode audioOutputMode { get; set; }
		public double externalReferenceTime { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isLooping { get; set; }
		public float playbackSpeed { get; set; } = 1f;
		public bool isPrepared { get { return m_prepared; } }
		public bool isPlaying { get { return m_playing; } }
		public Texture texture { get { return m_prepared ? targetTexture : null; } }
		/// <summary>
		/// A url source always reports 0 in this stub, while Unity reports the video's duration
		/// once it is prepared.
		/// </summary>
		public double length { get { return source == VideoSource.VideoClip && clip != null ? clip.length : 0.0; } }
		public double time
		{
			get
			{
				if (m_playing && timeReference == VideoTimeReference.ExternalTime) return externalReferenceTime;
				// Time keeps running past the end here and isLooping is ignored, while Unity loops
				// or stops playback at the end of the video.
				if (m_playing) { m_time += (Time.time - m_clock) * playbackSpeed; m_clock = Time.time; }
				return m_time;
			}
			set { m_time = value; m_clock = Time.time; }
		}

		bool Readable { get { return source == VideoSource.VideoClip ? clip != null : !string.IsNullOrEmpty(url) && File.Exists(url.StartsWith("file://") ? url.Substring(7) : url); } }

		public void Prepare()
		{
			if (m_prepared || m_preparing) return;
			m_preparing = true;
			Engine.AtEndOfFrame(() =>
			{
				m_preparing = false;
				if (!Readable) { errorReceived?.Invoke(this, "VideoPlayer cannot play url : " + url); return; }
				m_prepared = true;
			});
		}
		public void Play()
		{
			if (m_playing) return;
			if (!m_prepared) { Prepare(); Engine.AtEndOfFrame(() => { if (m_prepared) StartPlaying(); }); return; }
			StartPlaying();
		}
		void StartPlaying() { m_playing = true; m_clock = Time.time; }
		public void Pause() { if (!m_playing) return; double t = time; m_playing = false; m_time = t; }
		public void Stop() { m_playing = false; m_prepared = false; m_time = 0.0; }
	}
}
