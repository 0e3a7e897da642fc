// Stand-in for the Unity engine: the player loop. It sends the engine's messages (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), steps coroutines and runs destroys
// and scene loads. The Player calls Step once a frame. (Own namespace: the game has an Engine class too.)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Animator> s_animators = new List<Animator>();
		static readonly List<Playables.PlayableDirector> s_directors = new List<Playables.PlayableDirector>();
		static readonly List<KeyValuePair<float, Object>> s_destroy_queue = new List<KeyValuePair<float, Object>>();
		static readonly List<Action> s_end_of_frame = new List<Action>();
		static readonly Dictionary<string, MethodInfo> s_messages = new Dictionary<string, MethodInfo>();
		internal static bool s_quit_requested;

		/// <summary>True once Application.Quit was called.</summary>
		public static bool QuitRequested { get { return s_quit_requested; } }

		/// <summary>Runs the static methods marked [RuntimeInitializeOnLoadMethod] of the given load type.</summary>
		public static void RunInitializeMethods(Assembly game, RuntimeInitializeLoadType when)
		{
			foreach (Type t in game.GetTypes())
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
					if (a != null && a.loadType == when) m.Invoke(null, null);
				}
		}

		internal static MethodInfo FindMessage(Type t, string name)
		{
			string key = t.AssemblyQualifiedName + ":" + name;
			if (s_messages.TryGetValue(key, out MethodInfo found)) return found;
			for (Type b = t; b != null && b.Assembly != typeof(Object).Assembly; b = b.BaseType)
			{
				found = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
				if (found != null) break;
			}
			s_messages[key] = found;
			return found;
		}

		/// <summary>Calls a message method if the behaviour has one; an exception is logged, as the engine does.</summary>
		internal static object Invoke(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMessage(mb.GetType(), name);
			if (m == null) return null;
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
				return r;
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			return null;
		}

		internal static void CallAwake(ScriptableObject so)
		{
			foreach (string message in new[] { "Awake", "OnEnable" })
			{
				MethodInfo m = FindMessage(so.GetType(), message);
				try { m?.Invoke(so, null); }
				catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is Animator an) s_animators.Add(an);
			if (c is Playables.PlayableDirector pd) s_directors.Add(pd);
			if (!(c is MonoBehaviour mb)) return;
			s_behaviours.Add(mb);
			if (mb.gameObject.activeInHierarchy) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Invoke(mb, "Awake", null);
			}
			if (mb.enabled && Object.IsAlive(mb) && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable", null);
		}

		internal static void HierarchyActivationChanged(GameObject go, bool active)
		{
			foreach (GameObject g in go.SelfAndDescendants(true).ToList())
			{
				if (g != go && !g.activeSelf) continue;
				foreach (Component c in g.m_components.ToList())
				{
					if (!(c is MonoBehaviour mb) || !Object.IsAlive(mb)) continue;
					if (active) Wake(mb);
					else
					{
						foreach (Coroutine co in mb.m_coroutines.ToList()) co.Stop();
						if (mb.enabled) Invoke(mb, "OnDisable", null);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b, bool enabled)
		{
			if (b is MonoBehaviour mb)
			{
				if (enabled) Wake(mb);
				else Invoke(mb, "OnDisable", null);
			}
		}

		internal static void ComponentDestroyed(Component c, bool was_active)
		{
			if (!(c is MonoBehaviour mb)) return;
			foreach (Coroutine co in mb.m_coroutines.ToList()) co.Stop();
			if (was_active && mb.enabled) Invoke(mb, "OnDisable", null);
			if (mb.m_awoken) Invoke(mb, "OnDestroy", null);
			s_behaviours.Remove(mb);
		}

		internal static void QueueDestroy(Object obj, float t) { s_destroy_queue.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			owner.m_coroutines.Add(co);
			co.Resume(Coroutine.Phase.Update);
			return co;
		}

		internal static void AtEndOfFrame(Action a) { s_end_of_frame.Add(a); }

		static List<MonoBehaviour> Live()
		{
			return s_behaviours.Where(b => Object.IsAlive(b) && b.enabled && b.gameObject.activeInHierarchy).ToList();
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in Live())
				if (Object.IsAlive(mb) && mb.enabled && mb.gameObject.activeInHierarchy && mb.m_started) Invoke(mb, message, null);
		}

		static void StepCoroutines(Coroutine.Phase phase)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToList())
				if (Object.IsAlive(mb))
					foreach (Coroutine co in mb.m_coroutines.ToList()) co.Resume(phase);
		}

		/// <summary>Runs one frame of the player loop.</summary>
		public static void Step()
		{
			Time.BeginFrame();
			foreach (MonoBehaviour mb in Live())
				if (!mb.m_started && Object.IsAlive(mb) && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.m_started = true;
					Invoke(mb, "Start", null);
				}
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.BeginFixedStep();
				Each("FixedUpdate");
				StepCoroutines(Coroutine.Phase.FixedUpdate);
			}
			Time.EndFixedSteps();
			Each("Update");
			StepCoroutines(Coroutine.Phase.Update);
			s_animators.RemoveAll(a => !Object.IsAlive(a));
			foreach (Animator a in s_animators.ToList())
				if (Object.IsAlive(a) && a.enabled && a.gameObject.activeInHierarchy) a.Evaluate();
			s_directors.RemoveAll(d => !Object.IsAlive(d));
			foreach (Playables.PlayableDirector d in s_directors.ToList())
				if (Object.IsAlive(d) && d.enabled && d.gameObject.activeInHierarchy) d.Evaluate();
			Each("LateUpdate");
			StepCoroutines(Coroutine.Phase.EndOfFrame);
			foreach (Action a in s_end_of_frame.ToList()) { s_end_of_frame.Remove(a); a(); }
			// Objects destroyed this frame go only now, after LateUpdate and the end-of-frame
			// coroutines; Unity destroys them after the Update loop and before rendering, so
			// end-of-frame code here still finds them alive.
			foreach (var d in s_destroy_queue.ToList())
				if (d.Key <= Time.time) { s_destroy_queue.Remove(d); if (Object.IsAlive(d.Value)) d.Value.DestroyNow(); }
			SceneManagement.SceneManager.ProcessPendingLoads();
		}

		/// <summary>Loads the player's first scene at once, before any frame runs.</summary>
		public static void LoadFirstScene(string name) { SceneManagement.SceneManager.LoadScene(name); SceneManagement.SceneManager.ProcessPendingLoads(); }

		/// <summary>Sends OnApplicationQuit to every live behaviour, as the engine does when the player closes.</summary>
		public static void Shutdown()
		{
			// Only OnApplicationQuit is sent; on closing, Unity then also destroys every object,
			// which sends OnDisable and OnDestroy, and those never come here.
			foreach (MonoBehaviour mb in s_behaviours.Where(b => Object.IsAlive(b)).ToList()) Invoke(mb, "OnApplicationQuit", null);
		}
	}
}
