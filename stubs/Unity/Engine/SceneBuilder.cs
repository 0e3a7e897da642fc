// Stand-in for the Unity engine's scene files, of which none exist. Scene data that ships as
// Resources/Scenes/NAME.json (components by class name, with their fields) loads as written. A scene named after one of the
// game's MonoBehaviour classes loads as one root object carrying that component. Each serialized
// reference the scene data would fill gets a blank placeholder of its type (missing art): a child
// object with that component, an empty object, or a blank asset. Serialized arrays, lists, strings
// and plain serializable classes start empty, as the engine's deserializer leaves them. A root
// whose class belongs to a UI namespace is a canvas root, as the game's UI scenes are; placeholders
// under a UI object carry a RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	public static class SceneBuilder
	{
		const int MaxDepth = 2;
		static readonly string[] CanvasRootParts = { "UnityEngine.RectTransform", "UnityEngine.Canvas", "UnityEngine.UI.CanvasScaler", "UnityEngine.CanvasGroup" };

		/// <summary>Adds the builder to SceneManager.SceneContents, after whatever is there already.</summary>
		public static void Install(Assembly game)
		{
			Action<Scene> previous = SceneManager.SceneContents;
			SceneManager.SceneContents = scene =>
			{
				previous?.Invoke(scene);
				Build(game, scene.name);
			};
		}

		/// <summary>The game's MonoBehaviour class a scene of this name holds, or null.</summary>
		public static Type FindRootType(Assembly game, string scene_name)
		{
			Type[] found = game.GetTypes().Where(t => t.Name == scene_name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition).ToArray();
			return found.FirstOrDefault(t => t.Namespace != null && t.Namespace.EndsWith("." + scene_name)) ?? found.FirstOrDefault();
		}

		/// <summary>Creates the scene's root object in the active scene; null when no class has the scene's name.</summary>
		public static GameObject Build(Assembly game, string scene_name)
		{
			if (Resources.BuildScene(scene_name)) return null;
			Type type = FindRootType(game, scene_name);
			if (type == null) return null;
			GameObject root = new GameObject(scene_name);
			root.SetActive(false);
			if (IsUI(type))
				foreach (string part in CanvasRootParts)
				{
					Type t = typeof(Object).Assembly.GetType(part);
					if (t != null && root.GetComponent(t) == null) root.AddComponent(t);
				}
			Component c = root.AddComponent(type);
			Fill(c, c, 0);
			root.SetActive(true);
			return root;
		}

		static bool IsUI(Type t)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.Namespace != null && t.Namespace.Split('.').Contains("UI")) return true;
			return false;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			for (; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						yield return f;
		}

		/// <summary>Fills the null serialized fields of a component built from shipped data, but those the data sets to null (unassigned).</summary>
		internal static void FillBlanks(Component c, ICollection<string> unassigned = null)
		{
			if (c != null && c.GetType().Assembly != typeof(Object).Assembly) Fill(c, c, 0, unassigned);
		}

		/// <summary>Fills the null serialized fields of a component or serializable object.</summary>
		static void Fill(object target, Component owner, int depth, ICollection<string> unassigned = null)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null || unassigned != null && unassigned.Contains(f.Name)) continue;
				object value = Placeholder(f.FieldType, f.Name, owner, depth);
				if (value != null) f.SetValue(target, value);
			}
		}

		/// <summary>An empty string, array or list, as the engine's deserializer leaves them; null for other types.</summary>
		internal static object Empty(Type type)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			return null;
		}

		static object Placeholder(Type type, string name, Component owner, int depth)
		{
			object empty = Empty(type);
			if (empty != null) return empty;
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (depth >= MaxDepth) return null;
				if (type == typeof(GameObject)) return Child(owner, name);
				if (type == typeof(Transform)) return Child(owner, name).transform;
				if (typeof(Component).IsAssignableFrom(type))
				{
					if (type.IsAbstract) return null;
					GameObject go = Child(owner, name);
					Component c = go.AddComponent(type);
					if (c != null && c.GetType().Assembly != typeof(Object).Assembly) Fill(c, c, depth + 1);
					return c;
				}
				if (typeof(ScriptableObject).IsAssignableFrom(type)) return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
				if (!type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					return Activator.CreateInstance(type, true);
				return null;
			}
			if (type.IsClass && !type.IsAbstract && type.IsSerializable && type.Assembly != typeof(object).Assembly
				&& type.GetConstructor(Type.EmptyTypes) != null && depth < MaxDepth)
			{
				object o = Activator.CreateInstance(type);
				Fill(o, owner, depth + 1);
				return o;
			}
			return null;
		}

		static GameObject Child(Component owner, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			// Under a UI object every object is laid out by a RectTransform.
			Type rect = typeof(Object).Assembly.GetType("UnityEngine.RectTransform");
			if (rect != null && owner.GetComponent(rect) != null) go.AddComponent(rect);
			return go;
		}
	}
}
