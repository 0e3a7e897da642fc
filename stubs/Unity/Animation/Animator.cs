// Stand-in for the Unity engine (AnimationModule): the Animator keeps its parameters and, per layer,
// the state it was told to play; a state's normalizedTime runs with time over the length of the clip of
// that name in its controller (a state with no such clip counts as finished: 1). No pose is computed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	public class AnimatorControllerParameter
	{
		public string name { get; set; } = "";
		public int nameHash { get { return Animator.StringToHash(name); } }
		public AnimatorControllerParameterType type { get; set; }
		public float defaultFloat { get; set; }
		public int defaultInt { get; set; }
		public bool defaultBool { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal int m_name, m_tag;
		internal float m_normalized, m_length, m_speed;
		internal bool m_loop;
		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_name || h == fullPathHash; }
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_tag; }
		public int shortNameHash { get { return m_name; } }
		public int fullPathHash { get { return m_name == 0 ? 0 : Animator.StringToHash("Base Layer." + Animator.NameOf(m_name)); } }
		public int nameHash { get { return fullPathHash; } }
		public int tagHash { get { return m_tag; } }
		public float normalizedTime { get { return m_normalized; } }
		public float length { get { return m_length; } }
		public float speed { get { return m_speed; } }
		public bool loop { get { return m_loop; } }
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
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
		public bool legacy { get; set; }
	}
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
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
		readonly Dictionary<int, Layer> m_layers = new Dictionary<int, Layer>();
		readonly Dictionary<int, AnimatorControllerParameter> m_params = new Dictionary<int, AnimatorControllerParameter>();
		readonly Dictionary<int, object> m_values = new Dictionary<int, object>();
		float m_manual_time;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public bool keepAnimatorControllerStateOnDisable { get; set; }
		public bool isInitialized { get { return runtimeAnimatorController != null; } }
		public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>Root motion of the last frame: no pose is computed, so none.</summary>
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public float playbackTime { get; set; }
		public void StopPlayback() { }
		public bool hasBoundPlayables { get { return runtimeAnimatorController != null; } }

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
		/// <summary>Stand-in: whether a trigger is set and not yet reset (no state graph consumes it here).</summary>
		public bool IsTriggerSet(string name) { return GetBool(StringToHash(name)); }

		// layers and states
		public int layerCount { get { return Math.Max(1, m_layers.Count); } }
		public int GetLayerIndex(string layerName) { foreach (var kv in m_layers) if (kv.Value.name == layerName) return kv.Key; int i = Math.Max(1, m_layers.Keys.DefaultIfEmpty(0).Max() + 1); GetLayer(i).name = layerName; return i; }
		public string GetLayerName(int layerIndex) { return GetLayer(layerIndex).name; }
		public float GetLayerWeight(int layerIndex) { return GetLayer(layerIndex).weight; }
		public void SetLayerWeight(int layerIndex, float weight) { GetLayer(layerIndex).weight = weight; }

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
		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { Play(stateName, layer, float.IsNegativeInfinity(fixedTime) ? fixedTime : fixedTime / Math.Max(1e-6f, ClipOf(StringToHash(stateName))?.length ?? 1f)); }
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Play(stateName, layer, normalizedTimeOffset); }
		public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Play(stateHashName, layer, normalizedTimeOffset); }
		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { Play(stateName, layer, 0f); }
		public bool HasState(int layerIndex, int stateID) { return GetLayer(layerIndex).state == stateID || ClipOf(stateID) != null; }
		public bool IsInTransition(int layerIndex) { return false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l = GetLayer(layerIndex);
			AnimationClip clip = ClipOf(l.state);
			AnimatorStateInfo info = new AnimatorStateInfo { m_name = l.state, m_speed = speed, m_length = clip != null ? clip.length : 0f, m_loop = clip != null && clip.isLooping };
			info.m_normalized = clip != null && clip.length > 0f ? l.offset + (Now - l.start_time) * speed / clip.length : 1f;
			return info;
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimationClip clip = ClipOf(GetLayer(layerIndex).state);
			return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { m_clip = clip } };
		}

		/// <summary>Steps the animator by hand: its states' time moves on by deltaTime * speed.</summary>
		public void Update(float deltaTime) { m_manual_time += deltaTime; }
		public void Rebind() { m_layers.Clear(); }
		public void WriteDefaultValues() { }
		public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
	}
}
