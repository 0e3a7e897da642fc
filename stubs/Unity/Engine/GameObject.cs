// Stand-in for the Unity engine: GameObject, Component, Transform, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		static readonly List<GameObject> s_all = new List<GameObject>();
		internal readonly List<Component> m_components = new List<Component>();
		internal Scene m_scene;
		internal bool m_asset;
		bool m_active = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tag = "Untagged";
			m_scene = SceneManager.GetActiveScene();
			s_all.Add(this);
			m_components.Add(new Transform { m_gameObject = this });
			foreach (Type t in components) AddComponent(t);
		}

		internal static IEnumerable<GameObject> AllLive() { return s_all.Where(g => IsAlive(g)).ToList(); }

		public Transform transform { get { return (Transform)m_components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is stored; Unity throws when a tag is set that is not defined in the project,
		/// and CompareTag and the tag searches complain about such tags too.
		/// </summary>
		public string tag { get; set; }
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public Scene scene { get { return transform.root.gameObject.m_scene; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return !m_asset && m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			bool was = activeInHierarchy;
			m_active = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.HierarchyActivationChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				Transform old = transform;
				if (type.IsInstanceOfType(old)) return old;
				Transform t = (Transform)Activator.CreateInstance(type, true);
				t.m_gameObject = this;
				t.TakeOver(old);
				m_components[0] = t;
				return t;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (r != null && GetComponent(r) == null) AddComponent(r);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => IsAlive(c) && type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return m_components.FirstOrDefault(c => IsAlive(c) && c.GetType().Name == type); }
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		public Component[] GetComponents(Type type) { return m_components.Where(c => IsAlive(c) && type.IsInstanceOfType(c)).ToArray(); }

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in transform.m_children.ToList())
				foreach (GameObject g in child.gameObject.SelfAndDescendants(includeInactive))
					yield return g;
		}
		IEnumerable<GameObject> SelfAndAncestors()
		{
			for (Transform t = transform; t != null; t = t.parent) yield return t.gameObject;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type) { return SelfAndAncestors().Where(g => g.activeInHierarchy).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return SelfAndAncestors().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// options is ignored: with RequireReceiver, Unity logs an error when no behaviour has
			// the method, and here nothing happens.
			foreach (Component c in m_components.ToList())
				if (c is MonoBehaviour mb) Engine.Invoke(mb, methodName, value);
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (GameObject g in SelfAndDescendants(false).ToList()) g.SendMessage(methodName, parameter, options);
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				GameObject root = AllLive().FirstOrDefault(g => g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
				if (root == null) return null;
				Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
				return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			return AllLive().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return AllLive().Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// This gives only a named empty object with a Transform; Unity's primitive also gets a
			// MeshFilter, a MeshRenderer and a collider.
			return new GameObject(type.ToString());
		}

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			foreach (Transform child in transform.m_children.ToList()) child.gameObject.DestroyNow();
			bool was_active = activeInHierarchy;
			foreach (Component c in m_components.ToList()) { Engine.ComponentDestroyed(c, was_active); c.m_destroyed = true; }
			if (transform.parent != null) transform.parent.m_children.Remove(transform);
			base.DestroyNow();
			s_all.Remove(this);
		}

		/// <summary>Copies this object and its children; references inside the copy (and in its arrays) to the original hierarchy point at the copy.</summary>
		internal GameObject Clone(Transform parent)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(map);
			foreach (object o in map.Values) if (o is GameObject g) g.m_asset = false;
			copy.name = name + "(Clone)";
			// Only fields holding a copied reference, or Object arrays with such elements, get new
			// values; other arrays and lists stay shared between original and copy, while Unity's
			// Instantiate gives each serialized array or list in the copy its own instance.
			foreach (object o in map.Values)
				for (Type t = o.GetType(); t != null && t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(o);
						if (v != null && !f.FieldType.IsValueType && map.TryGetValue(v, out object nv)) f.SetValue(o, nv);
						// An array of objects is the copy's own, its elements in the original hierarchy pointing at the copy.
						else if (v is Object[] a && a.Any(e => e != null && map.ContainsKey(e)))
						{
							Object[] na = (Object[])a.Clone();
							for (int i = 0; i < na.Length; i++) if (na[i] != null && map.TryGetValue(na[i], out object ne)) na[i] = (Object)ne;
							f.SetValue(o, na);
						}
					}
			if (parent != null) copy.transform.SetParent(parent, false);
			else copy.m_scene = SceneManager.GetActiveScene();
			foreach (GameObject g in copy.SelfAndDescendants(true).ToList())
			{
				// A copy of a prefab is no asset, its children neither.
				g.m_asset = false;
				foreach (Component c in g.m_components.ToList()) if (!(c is Transform)) Engine.ComponentAdded(c);
			}
			return copy;
		}

		GameObject CloneTree(Dictionary<object, object> map)
		{
			GameObject copy = (GameObject)ShallowCopy();
			map[this] = copy;
			typeof(GameObject).GetField("m_components", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, new List<Component>());
			s_all.Add(copy);
			foreach (Component c in m_components)
			{
				Component cc = (Component)c.ShallowCopy();
				cc.m_gameObject = copy;
				cc.ResetForClone();
				map[c] = cc;
				copy.m_components.Add(cc);
			}
			foreach (Transform child in transform.m_children)
			{
				GameObject cchild = child.gameObject.CloneTree(map);
				cchild.transform.m_parent = copy.transform;
				copy.transform.m_children.Add(cchild.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public new string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public bool CompareTag(string t) { return m_gameObject.tag == t; }

		internal virtual void ResetForClone() { }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public bool TryGetComponent<T>(out T component) { return m_gameObject.TryGetComponent(out component); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { m_gameObject.GetComponents(results); }
		public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { m_gameObject.GetComponentsInChildren(includeInactive, results); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return m_gameObject.GetComponentInParent(type); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInParent<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.BroadcastMessage(methodName, parameter, options); }

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			if (this is Transform) { m_gameObject.DestroyNow(); return; }
			Engine.ComponentDestroyed(this, m_gameObject.activeInHierarchy);
			m_gameObject.m_components.Remove(this);
			base.DestroyNow();
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy) Engine.EnabledChanged(this, value);
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

		internal override void ResetForClone()
		{
			m_awoken = m_started = false;
			typeof(MonoBehaviour).GetField("m_coroutines", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, new List<Coroutine>());
			// As the engine builds a copy: a script's fields it does not serialize hold what the script's
			// field initializers give (an array made there is the copy's own), not the original's.
			object fresh = null;
			for (Type t = GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						f.SetValue(this, f.GetValue(fresh = fresh ?? Activator.CreateInstance(GetType(), true)));
		}

		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			// Unlike Unity, this does not record the name, so StopCoroutine(string) does not reach
			// a coroutine started here; a method the behaviour lacks leaves m null and throws,
			// where Unity logs an error.
			MethodInfo m = Engine.FindMessage(GetType(), methodName);
			object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return StartCoroutine((IEnumerator)r);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_coroutines.ToList()) if (c.m_root == routine) c.Stop(); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in m_coroutines.ToList()) if (c.m_method == methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in m_coroutines.ToList()) c.Stop(); }

		/// <summary>
		/// Built on coroutines, so StopCoroutine and StopAllCoroutines cancel these too; in Unity
		/// only CancelInvoke stops an Invoke.
		/// </summary>
		public void Invoke(string methodName, float time) { StartCoroutine(InvokeLater(methodName, time, -1f)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { StartCoroutine(InvokeLater(methodName, time, repeatRate)); }
		public void CancelInvoke() { foreach (Coroutine c in m_coroutines.ToList()) if (c.m_method != null && c.m_method.StartsWith("\u0001")) c.Stop(); }
		public void CancelInvoke(string methodName) { foreach (Coroutine c in m_coroutines.ToList()) if (c.m_method == "\u0001" + methodName) c.Stop(); }
		public bool IsInvoking(string methodName) { return m_coroutines.Any(c => c.m_method == "\u0001" + methodName); }
		IEnumerator InvokeLater(string methodName, float time, float repeat)
		{
			m_coroutines[m_coroutines.Count - 1].m_method = "\u0001" + methodName;
			yield return new WaitForSeconds(time);
			do
			{
				Engine.Invoke(this, methodName, null);
				if (repeat < 0f) yield break;
				yield return new WaitForSeconds(repeat);
			} while (true);
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
