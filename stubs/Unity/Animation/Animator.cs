// Stand-in for the Unity engine (AnimationModule): the Animator keeps its parameters and, per layer,
// the state it was told to play; a state's normalizedTime runs with time over the length of the clip of
// that name in its controller (a state with no such clip counts as finished: 1; the base layer starts in
// the state the controller marks as its entry). Each frame after the
// updates, a set trigger moves to the state its controller names for it, the clip events passed are
// sent to the object, and a state whose clip has played moves on to its next state. No pose is computed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	public class AnimatorControllerParameter
	{
		public string name { get; set; } = "";
		public int nameHash { get { return Animator.StringToHash(name); } }
		public AnimatorControllerParameterType type { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal int m_name, m_tag;
		internal float m_normalized, m_length, m_speed;
		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_name || name == "Base Layer." + Animator.NameOf(m_name); }
		public int shortNameHash { get { return m_name; } }
		public float normalizedTime { get { return m_normalized; } }
		public float length { get { return m_length; } }
		public float speed { get { return m_speed; } }
	}

	public struct AnimatorClipInfo
	{
		internal AnimationClip m_clip;
		public AnimationClip clip { get { return m_clip; } }
		public float weight { get { return 1f; } }
	}

	/// <summary>
	/// A controller's clips. Written in data, it lists its states (the editor's state machine, which the
	/// engine does not expose): each a clip of the state's name and length, the trigger whose setting
	/// moves the animator to it, and the clip's events.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		[Serializable]
		public class State { public string name = ""; public float length; public string trigger = ""; public string next = ""; public bool entry; public AnimationEvent[] events = new AnimationEvent[0]; }
		[SerializeField] State[] m_States = new State[0];
		AnimationClip[] m_clips;
		public AnimationClip[] animationClips
		{
			get { return m_clips ?? (m_clips = m_States.Select(st => new AnimationClip { name = st.name, length = st.length, events = st.events }).ToArray()); }
			set { m_clips = value; }
		}
		/// <summary>The state a trigger of this name moves to, or null.</summary>
		internal string StateForTrigger(string trigger) { return m_States.FirstOrDefault(st => st.trigger != "" && st.trigger == trigger)?.name; }
		/// <summary>The state the base layer starts in (the machine's entry, marked "entry"), or null.</summary>
		internal string EntryState() { return m_States.FirstOrDefault(st => st.entry)?.name; }
		/// <summary>The state that follows this one when its clip has played (its exit), or null.</summary>
		internal string NextState(int state) { State st = m_States.FirstOrDefault(x => Animator.StringToHash(x.name) == state); return st == null || st.next == "" ? null : st.next; }
	}

	public class Motion : Object { }

	public class AnimationClip : Motion
	{
		AnimationEvent[] m_events = new AnimationEvent[0];
		public float length { get; set; }
		public bool legacy { get; set; }
		public AnimationEvent[] events { get { return (AnimationEvent[])m_events.Clone(); } set { m_events = (AnimationEvent[])(value ?? new AnimationEvent[0]).Clone(); } }
		public void AddEvent(AnimationEvent evt) { events = m_events.Append(evt).ToArray(); }
	}

	/// <summary>A clip's event: when the clip's time passes it, the function is sent to the animator's object.</summary>
	[Serializable]
	public class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
		/// <summary>Unity hashes names with CRC32.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			int h = (int)~crc;
			lock (s_names) s_names[h] = name;
			return h;
		}
		internal static string NameOf(int hash) { lock (s_names) return s_names.TryGetValue(hash, out string n) ? n : ""; }

		class Layer { public int state; public float start_time; public float offset; public float weight = 1f; public string name = ""; public int evaluated_state; public float evaluated_start = float.NaN; public float evaluated_time; }
		Dictionary<int, Layer> m_layers = new Dictionary<int, Layer>();
		Dictionary<int, AnimatorControllerParameter> m_params = new Dictionary<int, AnimatorControllerParameter>();
		Dictionary<int, object> m_values = new Dictionary<int, object>();
		internal override void ResetForClone() { m_layers = new Dictionary<int, Layer>(); m_params = new Dictionary<int, AnimatorControllerParameter>(); m_values = new Dictionary<int, object>(); m_manual_time = 0f; }
		float m_manual_time;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public AnimatorUpdateMode updateMode { get; set; }
		public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>Root motion of the last frame: no pose is computed, so none.</summary>
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public float playbackTime { get; set; }
		public void StopPlayback() { }

		Layer GetLayer(int layer)
		{
			if (!m_layers.TryGetValue(layer, out Layer l))
				m_layers[layer] = l = new Layer { weight = layer == 0 ? 1f : 0f, state = layer == 0 && runtimeAnimatorController?.EntryState() is string entry ? StringToHash(entry) : 0 };
			return l;
		}
		float Now { get { return (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time) + m_manual_time; } }
		AnimationClip ClipOf(int stateHash)
		{
			if (runtimeAnimatorController == null || stateHash == 0) return null;
			return runtimeAnimatorController.animationClips.FirstOrDefault(c => c != null && StringToHash(c.name) == stateHash);
		}

		// parameters
		AnimatorControllerParameter Param(int id, AnimatorControllerParameterType type)
		{
			if (!m_params.TryGetValue(id, out var p)) m_params[id] = p = new AnimatorControllerParameter { name = NameOf(id), type = type };
			return p;
		}
		public AnimatorControllerParameter[] parameters { get { return m_params.Values.ToArray(); } }
		public int parameterCount { get { return m_params.Count; } }
		public AnimatorControllerParameter GetParameter(int index) { return parameters[index]; }
		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { Param(id, AnimatorControllerParameterType.Float); m_values[id] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { return m_values.TryGetValue(id, out object v) && v is float f ? f : 0f; }
		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { Param(id, AnimatorControllerParameterType.Int); m_values[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { return m_values.TryGetValue(id, out object v) && v is int i ? i : 0; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { Param(id, AnimatorControllerParameterType.Bool); m_values[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return m_values.TryGetValue(id, out object v) && v is bool b && b; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { Param(id, AnimatorControllerParameterType.Trigger); m_values[id] = true; }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { Param(id, AnimatorControllerParameterType.Trigger); m_values[id] = false; }

		// layers and states
		public int GetLayerIndex(string layerName) { foreach (var kv in m_layers) if (kv.Value.name == layerName) return kv.Key; int i = Math.Max(1, m_layers.Keys.DefaultIfEmpty(0).Max() + 1); GetLayer(i).name = layerName; return i; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Layer l = GetLayer(layer < 0 ? 0 : layer);
			bool same = l.state == stateNameHash;
			l.state = stateNameHash;
			if (!same || !float.IsNegativeInfinity(normalizedTime))
			{
				l.start_time = Now;
				l.offset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			}
		}
		public bool HasState(int layerIndex, int stateID) { return GetLayer(layerIndex).state == stateID || ClipOf(stateID) != null; }
		public bool IsInTransition(int layerIndex) { return false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex);
			AnimationClip clip = ClipOf(l.state);
			AnimatorStateInfo info = new AnimatorStateInfo { m_name = l.state, m_speed = speed, m_length = clip != null ? clip.length : 0f };
			info.m_normalized = clip != null && clip.length > 0f ? l.offset + (Now - l.start_time) * speed / clip.length : 1f;
			return info;
		}
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimationClip clip = ClipOf(GetLayer(layerIndex).state);
			return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { m_clip = clip } };
		}

		/// <summary>
		/// The engine's evaluation after the frame's updates: a set trigger that moves to a state of the
		/// controller plays it (and is used up); the events of each layer's clip that its time passed
		/// since the last evaluation are sent to the object.
		/// </summary>
		internal void Evaluate()
		{
			if (runtimeAnimatorController == null) return;
			foreach (int id in m_values.Keys.ToList())
			{
				if (!(m_params.TryGetValue(id, out var p) && p.type == AnimatorControllerParameterType.Trigger && GetBool(id))) continue;
				string to = runtimeAnimatorController.StateForTrigger(p.name);
				if (to == null) continue;
				m_values[id] = false;
				Play(to, 0, 0f);
			}
			foreach (Layer l in m_layers.Values.ToList())
			{
				AnimationClip clip = ClipOf(l.state);
				if (l.state != l.evaluated_state || l.start_time != l.evaluated_start) { l.evaluated_state = l.state; l.evaluated_start = l.start_time; l.evaluated_time = l.offset * (clip != null ? clip.length : 0f) - 1e-6f; }
				if (clip == null) continue;
				float t = l.offset * clip.length + (Now - l.start_time) * speed;
				foreach (AnimationEvent e in clip.events)
					if (e.time > l.evaluated_time && e.time <= t && Object.IsAlive(this) && gameObject.activeInHierarchy)
						gameObject.SendMessage(e.functionName, e.stringParameter != "" ? (object)e.stringParameter : null);
				l.evaluated_time = t;
				string next = runtimeAnimatorController.NextState(l.state);
				if (next != null && t >= clip.length) Play(next, m_layers.First(kv => kv.Value == l).Key, 0f);
			}
		}

		/// <summary>Steps the animator by hand: its states' time moves on by deltaTime * speed.</summary>
		public void Update(float deltaTime) { m_manual_time += deltaTime; }
		public void Rebind() { m_layers.Clear(); }
		public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
	}
}
