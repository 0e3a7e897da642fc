// Stand-in for the Unity engine: UnityEngine.Object with the engine's null rules.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int s_next_id = 1;
		int m_id = s_next_id++;
		internal bool m_destroyed;

		public string name { get; set; }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_id; }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !IsAlive(this)); }
		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }

		internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool a_alive = IsAlive(a), b_alive = IsAlive(b);
			if (!a_alive || !b_alive) return a_alive == b_alive;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return IsAlive(o); }

		/// <summary>Marks the object for destruction at the end of the frame (or after t seconds).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsAlive(obj)) return;
			Engine.QueueDestroy(obj, t);
		}
		/// <summary>
		/// allowDestroyingAssets is ignored and every live object is marked destroyed, unlike
		/// Unity, which refuses to destroy an asset unless that flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (IsAlive(obj)) obj.DestroyNow(); }
		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

		internal virtual void DestroyNow() { m_destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// The root of any child object is moved to the persistent scene, unlike Unity, which
			// applies DontDestroyOnLoad only to root GameObjects and their components and warns on
			// a child.
			if (go != null) go.transform.root.gameObject.m_scene = SceneManagement.SceneManager.DontDestroyScene;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			T copy = Instantiate(original);
			GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
			if (go != null) go.transform.SetParent(parent, worldPositionStays);
			return copy;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Instantiate(original);
			GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
			if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
			return copy;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T copy = Instantiate(original, parent);
			GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
			if (go != null) { go.transform.position = position; go.transform.rotation = rotation; }
			return copy;
		}
		public static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return go.Clone(null);
			if (original is Component c) return c.gameObject.Clone(null).GetComponent(c.GetType());
			Object copy = original.ShallowCopy();
			copy.name = original.name + "(Clone)";
			return copy;
		}
		public static Object Instantiate(Object original, Transform parent) { return Instantiate<Object>(original, parent); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate<Object>(original, position, rotation); }

		internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.m_id = s_next_id++; return o; }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in GameObject.AllLive())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.m_components)
					if (IsAlive(c) && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
			}
			// An array of the type asked for, as the engine makes it (a caller may cast it to that type's array).
			Array typed = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
			return (Object[])typed;
		}
	}
}
