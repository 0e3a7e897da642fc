// Stand-in for the Unity engine (DirectorModule: UnityEngine.Playables, and the Timeline package:
// UnityEngine.Timeline). A director plays its asset: its time runs with game time while playing and it
// stops (or holds, or loops) at the asset's end; a timeline's duration is the end of its last clip.
// A director written in data binds its timeline's output tracks, in order, to the objects of its
// m_SceneBindings; while it plays, an activation track's bound object is active within the track's
// clips (and left as it is once the director stops). Other tracks animate nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
	public enum PlayState { Paused = 0, Playing = 1, Delayed = 2 }
	public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }
	public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }

	public abstract class PlayableAsset : ScriptableObject
	{
		public virtual double duration { get { return 0.0; } }
	}

	public class PlayableDirector : Behaviour
	{
		double m_time;
		float m_last_clock;
		PlayState m_state = PlayState.Paused;
		Dictionary<Object, Object> m_bindings = new Dictionary<Object, Object>();
		[SerializeField] Object[] m_SceneBindings = new Object[0];
		internal override void ResetForClone() { m_bindings = new Dictionary<Object, Object>(m_bindings); }

		public PlayableAsset playableAsset { get; set; }
		public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
		public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
		public bool playOnAwake { get; set; } = true;
		public double duration { get { return playableAsset != null ? playableAsset.duration : 0.0; } }

		float Clock { get { return timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledTime : Time.time; } }
		/// <summary>Moves the time on by the game time passed since last read, and applies the wrap mode at the end.</summary>
		void Advance()
		{
			if (m_state != PlayState.Playing || timeUpdateMode == DirectorUpdateMode.Manual) return;
			float now = Clock;
			m_time += now - m_last_clock;
			m_last_clock = now;
			double d = duration;
			if (m_time < d) return;
			switch (extrapolationMode)
			{
				case DirectorWrapMode.Loop: m_time = d > 0.0 ? m_time % d : 0.0; break;
				case DirectorWrapMode.Hold: m_time = d; break;
				default: m_time = 0.0; m_state = PlayState.Paused; break;
			}
		}

		public PlayState state { get { Advance(); return m_state; } }
		public double time { get { Advance(); return m_time; } set { Advance(); m_time = value; } }
		public void Play() { if (m_state == PlayState.Playing) return; m_state = PlayState.Playing; m_last_clock = Clock; }
		public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }
		public void Pause() { Advance(); if (m_state != PlayState.Playing) return; m_state = PlayState.Paused; }
		public void Resume() { Play(); }
		public void Stop() { m_state = PlayState.Paused; m_time = 0.0; }
		public void SetGenericBinding(Object key, Object value) { if (key != null) m_bindings[key] = value; }
		public Object GetGenericBinding(Object key)
		{
			if (key == null) return null;
			if (m_bindings.TryGetValue(key, out Object v)) return v;
			int i = playableAsset is TimelineAsset tl ? tl.GetOutputTracks().ToList().IndexOf(key as TrackAsset) : -1;
			return i >= 0 && i < m_SceneBindings.Length ? m_SceneBindings[i] : null;
		}

		/// <summary>Once a frame (the player loop's): while playing, each activation track's bound object active within its clips.</summary>
		internal void Evaluate()
		{
			if (state != PlayState.Playing || !(playableAsset is TimelineAsset tl)) return;
			double t = time;
			foreach (ActivationTrack track in tl.GetOutputTracks().OfType<ActivationTrack>())
				if (!track.muted && GetGenericBinding(track) is GameObject go)
				{
					bool on = track.GetClips().Any(c => c.start <= t && t < c.end);
					if (go.activeSelf != on) go.SetActive(on);
				}
		}
	}
}

namespace UnityEngine.Timeline
{
	using UnityEngine.Playables;

	public enum TrackBindingFlags { None = 0, AllowCreateComponent = 1, All = 1 }

	[AttributeUsage(AttributeTargets.Class)]
	public class TrackBindingTypeAttribute : Attribute
	{
		public readonly Type type;
		public readonly TrackBindingFlags flags;
		public TrackBindingTypeAttribute(Type type) { this.type = type; flags = TrackBindingFlags.All; }
		public TrackBindingTypeAttribute(Type type, TrackBindingFlags flags) { this.type = type; this.flags = flags; }
	}

	[Serializable]
	public class TimelineClip
	{
		[SerializeField] double m_Start;
		[SerializeField] double m_Duration;
		public double start { get { return m_Start; } set { m_Start = value; } }
		public double duration { get { return m_Duration; } set { m_Duration = value; } }
		public double end { get { return start + duration; } }
		public double timeScale { get; set; } = 1.0;
		public string displayName { get; set; } = "";
		public Object asset { get; set; }
		public TrackAsset parentTrack { get; set; }
	}

	[Serializable]
	public abstract class TrackAsset : PlayableAsset
	{
		[SerializeField] List<TimelineClip> m_Clips = new List<TimelineClip>();
		[SerializeField] List<TrackAsset> m_Children = new List<TrackAsset>();
		public bool muted { get; set; }
		public TimelineAsset timelineAsset { get; internal set; }
		public PlayableAsset parent { get; internal set; }
		public IEnumerable<TimelineClip> GetClips() { return m_Clips; }
		public IEnumerable<TrackAsset> GetChildTracks() { return m_Children; }
		public override double duration { get { return m_Clips.Select(c => c.end).Concat(m_Children.Select(t => t.duration)).DefaultIfEmpty(0.0).Max(); } }
		public TimelineClip CreateDefaultClip() { TimelineClip c = new TimelineClip { start = duration, duration = 5.0, parentTrack = this }; m_Clips.Add(c); return c; }
		internal void RemoveChild(TrackAsset t) { m_Children.Remove(t); }
		internal bool RemoveClip(TimelineClip c) { return m_Clips.Remove(c); }
		internal TimelineClip AddClip(Object asset, double length) { TimelineClip c = new TimelineClip { start = duration, duration = length, asset = asset, displayName = asset != null ? asset.name : "", parentTrack = this }; m_Clips.Add(c); return c; }
		internal void AddChild(TrackAsset t) { t.parent = this; t.timelineAsset = timelineAsset; m_Children.Add(t); }
		internal void Adopt() { foreach (TrackAsset t in m_Children) { t.parent = this; t.timelineAsset = timelineAsset; t.Adopt(); } }
	}

	[Serializable] [TrackBindingType(typeof(GameObject))] public class ActivationTrack : TrackAsset { }
	[Serializable] [TrackBindingType(typeof(Animator))] public class AnimationTrack : TrackAsset
	{
		/// <summary>Adds a clip for the animation at the end of the track, as long as the animation.</summary>
		public TimelineClip CreateClip(AnimationClip clip) { return AddClip(clip, clip != null && clip.length > 0f ? clip.length : 1.0); }
	}
	[Serializable] [TrackBindingType(typeof(AudioSource))] public class AudioTrack : TrackAsset { }
	[Serializable] public class GroupTrack : TrackAsset { }

	public class TimelineAsset : PlayableAsset
	{
		public enum DurationMode { BasedOnClips = 0, FixedLength = 1 }
		[SerializeField] List<TrackAsset> m_Tracks = new List<TrackAsset>();
		public DurationMode durationMode { get; set; }
		public double fixedDuration { get; set; }
		public override double duration { get { return durationMode == DurationMode.FixedLength ? fixedDuration : m_Tracks.Select(t => t.duration).DefaultIfEmpty(0.0).Max(); } }
		public IEnumerable<TrackAsset> GetRootTracks() { return m_Tracks; }
		/// <summary>A timeline read from data: its tracks know their parents and timeline, as the engine loads them.</summary>
		[System.Runtime.Serialization.OnDeserialized]
		void Loaded(System.Runtime.Serialization.StreamingContext context) { foreach (TrackAsset t in m_Tracks) { t.parent = this; t.timelineAsset = this; t.Adopt(); } }
		/// <summary>Every track that binds to something: all tracks but groups, depth first.</summary>
		public IEnumerable<TrackAsset> GetOutputTracks() { return Flatten(m_Tracks).Where(t => !(t is GroupTrack)); }
		static IEnumerable<TrackAsset> Flatten(IEnumerable<TrackAsset> tracks) { foreach (TrackAsset t in tracks) { yield return t; foreach (TrackAsset c in Flatten(t.GetChildTracks())) yield return c; } }
		public bool DeleteTrack(TrackAsset track)
		{
			if (track == null || track.timelineAsset != this) return false;
			if (!m_Tracks.Remove(track) && track.parent is TrackAsset p) p.RemoveChild(track);
			return true;
		}
		public bool DeleteClip(TimelineClip clip) { return clip != null && clip.parentTrack != null && clip.parentTrack.RemoveClip(clip); }
		public T CreateTrack<T>(TrackAsset parent, string name) where T : TrackAsset, new()
		{
			T t = CreateInstance<T>();
			t.name = name;
			t.timelineAsset = this;
			if (parent != null) parent.AddChild(t); else { t.parent = this; m_Tracks.Add(t); }
			return t;
		}
	}
}
