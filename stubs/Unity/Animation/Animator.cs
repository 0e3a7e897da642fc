// Stand-in for the Unity engine (AnimationModule): the Animator keeps its parameters and, per layer,
// the state it was told to play; a state's normalizedTime runs with time over the length of the clip of
// that name in its controller (a state with no such clip counts as finished: 1). No pose is computed.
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

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public class Motion : Object { }

	public class AnimationClip : Motion
	{
		public float length { get; set; }
		public bool legacy { get; set; }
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

		class Layer { public int state; public float start_time; public float offset; public float weight = 1f; public string name = ""; }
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

		Layer GetLayer(int layer) { if (!m_layers.TryGetValue(layer, out Layer l)) m_layers[layer] = l = new Layer { weight = layer == 0 ? 1f : 0f }; return l; }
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

		/// <summary>Steps the animator by hand: its states' time moves on by deltaTime * speed.</summary>
		public void Update(float deltaTime) { m_manual_time += deltaTime; }
		public void Rebind() { m_layers.Clear(); }
		public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
	}
}
