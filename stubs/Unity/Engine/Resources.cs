// Stand-in for the Unity engine: Resources, ScriptableObject, TextAsset and PlayerPrefs.
// Assets ship with the game under its Resources folder: a text file loads as a TextAsset, and a
// JSON file loads as the ScriptableObject (or plain object) asked for. Where none ships, the answer is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Engine.CallAwake(so);
			return so;
		}
		public static ScriptableObject CreateInstance(string className)
		{
			Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(x => x != null);
			return t == null ? null : CreateInstance(t);
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes); } }
		public byte[] bytes { get { return m_bytes; } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		/// <summary>The Resources folder that ships beside the game assembly.</summary>
		public static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

		static string[] Files(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path.Replace('\\', '/')));
			string stem = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return new string[0];
			return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem).OrderBy(f => f).ToArray();
		}

		static Object FromFile(string file, Type type)
		{
			string key = file + "|" + type.FullName;
			if (s_loaded.TryGetValue(key, out Object cached) && Object.IsAlive(cached)) return cached;
			Object asset = null;
			if (Path.GetExtension(file).ToLowerInvariant() == ".json")
				asset = FromJson(JToken.Parse(File.ReadAllText(file)), type);
			if (asset == null && type.IsAssignableFrom(typeof(TextAsset)))
				asset = new TextAsset(File.ReadAllBytes(file));
			if (asset != null)
			{
				if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileNameWithoutExtension(file);
				s_loaded[key] = asset;
			}
			return asset;
		}

		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		/// <summary>The Object-derived class of this name in the loaded assemblies, or null.</summary>
		internal static Type FindType(string name)
		{
			if (s_types.TryGetValue(name, out Type t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition);
			return s_types[name] = t;
		}

		/// <summary>
		/// An asset in JSON: either the serialized fields of the asked ScriptableObject type, or an
		/// object whose keys name classes: one ScriptableObject class, or the components of a prefab.
		/// </summary>
		static Object FromJson(JToken token, Type type)
		{
			JObject o = token as JObject;
			if (o == null) return null;
			Type[] named = o.Properties().Where(p => p.Name != "children" && p.Name != "prefab" && p.Name != "active").Select(p => FindType(p.Name)).ToArray();
			if (named.Length > 0 && named.All(t => t != null))
			{
				if (named.Length == 1 && typeof(ScriptableObject).IsAssignableFrom(named[0]) && type.IsAssignableFrom(named[0]))
					return NewScriptableObject(named[0], (JObject)o.Properties().First().Value);
				if (named.All(t => typeof(Component).IsAssignableFrom(t)) && type.IsAssignableFrom(typeof(GameObject)))
				{
					GameObject prefab = BuildObject("", o, true);
					return prefab;
				}
				// One other engine class written empty (a material, an animator controller): that asset blank, missing art;
				// written with fields (an animator controller's states), that asset with them.
				if (named.Length == 1 && type.IsAssignableFrom(named[0]))
				{
					Object blank = Blank(named[0]);
					if (blank != null && o.Properties().First().Value is JObject fields && fields.HasValues)
						using (JsonReader r = fields.CreateReader()) JsonSerializer.Create(JsonSettings).Populate(r, blank);
					return blank;
				}
				return null;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
				return NewScriptableObject(type, o);
			return null;
		}

		static ScriptableObject NewScriptableObject(Type type, JObject fields)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			using (JsonReader r = fields.CreateReader()) JsonSerializer.Create(JsonSettings).Populate(r, so);
			Engine.CallAwake(so);
			return so;
		}

		/// <summary>
		/// A GameObject carrying the components named by the keys, their fields set from the values;
		/// references the data leaves unset get blank placeholders, as in built scenes.
		/// "children" lists child objects (objects of components, prefab paths, or an object of named
		/// children), and a reference written as an object of components is a child object of its own.
		/// An object with a "prefab" path is a copy of that prefab.
		/// An asset (a prefab) is in no scene and wakes only in its copies.
		/// </summary>
		internal static GameObject BuildObject(string name, JObject components, bool asset, Transform parent = null)
		{
			// "prefab": a copy of that prefab, its components' fields then set from the other keys.
			GameObject source = components["prefab"] is JValue path ? Load((string)path, typeof(GameObject)) as GameObject : null;
			GameObject go = source != null ? source.Clone(parent) : new GameObject(name);
			if (source == null && parent != null) go.transform.SetParent(parent, false);
			if (source != null) go.name = name == "" || name == "prefab" ? source.name : name;
			// "active": false, an object saved inactive (as a scene's m_IsActive).
			bool active = go.activeSelf && !(components["active"] is JValue a && a.Type == JTokenType.Boolean && !(bool)a);
			if (asset) { go.m_asset = true; go.m_scene = default(SceneManagement.Scene); }
			else go.SetActive(false);
			JsonSerializer serializer = JsonSerializer.Create(JsonSettings);
			Transform outer = s_scene_parent;
			s_scene_parent = go.transform;
			try
			{
				foreach (JProperty p in components.Properties())
				{
					if (p.Name == "prefab" || p.Name == "active") continue;
					if (p.Name == "children")
					{
						// Children: objects of components, prefab paths (copies), or named objects.
						IEnumerable<JProperty> kids = p.Value is JObject named ? named.Properties() : p.Value.Select(v => new JProperty(v is JObject k ? k.Properties().First().Name : "", v));
						foreach (JProperty child in kids)
						{
							if (child.Value is JObject parts) BuildObject(child.Name, parts, asset, go.transform);
							else if (Load((string)child.Value, typeof(GameObject)) is GameObject prefab) ((GameObject)Object.Instantiate(prefab)).transform.SetParent(go.transform, false);
						}
						continue;
					}
					Component c = go.GetComponent(FindType(p.Name)) ?? go.AddComponent(FindType(p.Name));
					// A RectTransform written takes the Transform's place: children built from here on go under it.
					s_scene_parent = go.transform;
					if (p.Value is JObject fields)
						using (JsonReader r = fields.CreateReader()) serializer.Populate(r, c);
					SceneBuilder.FillBlanks(c, (p.Value as JObject)?.Properties().Where(f => f.Value.Type == JTokenType.Null).Select(f => f.Name).ToList());
				}
			}
			finally { s_scene_parent = outer; }
			if (!asset || !active) go.SetActive(active);
			return go;
		}

		/// <summary>The scene object whose components are being read, if any.</summary>
		[ThreadStatic] static Transform s_scene_parent;

		/// <summary>
		/// Scene data shipped as Resources/Scenes/NAME.json: one root object, or an array of them. A root
		/// written {"NAME":{...}}, a name no class has, is an object of that name (as named children are).
		/// </summary>
		internal static bool BuildScene(string scene_name)
		{
			string file = Path.Combine(Root, "Scenes", scene_name + ".json");
			if (!File.Exists(file)) return false;
			JToken token = JToken.Parse(File.ReadAllText(file));
			foreach (JObject root in token is JArray a ? a.OfType<JObject>() : new[] { (JObject)token })
			{
				JProperty first = root.Properties().First();
				if (root.Count == 1 && first.Value is JObject parts && first.Name != "children" && FindType(first.Name) == null) BuildObject(first.Name, parts, false);
				else BuildObject(first.Name, root, false);
			}
			return true;
		}

		/// <summary>Serialized fields, private ones included, as the engine reads assets.</summary>
		public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
		{
			ContractResolver = new SerializedFieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Converters = { new AssetReferenceConverter() },
		};

		/// <summary>
		/// A field holding an engine object: a string is the Resources path of the asset it refers
		/// to, or "#NAME", the object of that name in the scene being built; an object is a
		/// ScriptableObject written in place.
		/// </summary>
		class AssetReferenceConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
			public override bool CanWrite { get { return false; } }
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				JToken token = JToken.Load(reader);
				if (token.Type == JTokenType.String)
				{
					string path = (string)token;
					if (string.IsNullOrEmpty(path)) return null;
					// "#FIELD": the object built from that field of the same scene (or prefab) data, written before this one.
					if (path[0] == '#' && s_scene_parent != null)
					{
						// Nearest first: under the object being built, then under each of its parents; "#A/B" is B under A.
						string[] parts = path.Substring(1).Split('/', 2);
						Transform found = null;
						for (Transform t = s_scene_parent.gameObject.transform; t != null && found == null; t = t.parent) found = Named(t, parts[0]);
						if (found != null && parts.Length > 1) found = found.Find(parts[1]);
						return found == null ? null : objectType == typeof(GameObject) || objectType == typeof(Object) ? found.gameObject : (object)found.GetComponent(objectType);
					}
					// A component field refers to that component on a prefab.
					return typeof(Component).IsAssignableFrom(objectType) ? (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(objectType) : Load(path, objectType);
				}
				if (token is JObject o && o.Count > 0 && s_scene_parent != null && (typeof(Component).IsAssignableFrom(objectType) || objectType == typeof(GameObject) || objectType == typeof(Object))
					&& o.Properties().All(p => p.Name == "children" || p.Name == "prefab" || p.Name == "active" || FindType(p.Name) != null))
				{
					// Under the object's transform as it is now (a RectTransform added since takes the old one's place).
					GameObject child = BuildObject(reader.Path.Substring(reader.Path.LastIndexOf('.') + 1), o, s_scene_parent.gameObject.m_asset, s_scene_parent.gameObject.transform);
					return objectType == typeof(GameObject) || objectType == typeof(Object) ? child : (object)child.GetComponent(objectType);
				}
				if (token is JObject o2) return FromJson(o2, objectType) ?? (o2.Count == 0 ? Blank(objectType) : null);
				return null;
			}
		}

		/// <summary>The object whose name, the data path it was built from, ends with this field path.</summary>
		static Transform Named(Transform t, string name)
		{
			if (t.name == name || t.name.EndsWith("." + name)) return t;
			for (int i = 0; i < t.childCount; i++)
				if (Named(t.GetChild(i), name) is Transform found) return found;
			return null;
		}

		/// <summary>An empty object for an art asset (sprite, texture...) is that asset blank: missing art.</summary>
		static Object Blank(Type type)
		{
			if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
			return type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null ? null : (Object)Activator.CreateInstance(type, true);
		}

		class SerializedFieldResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
		{
			protected override Newtonsoft.Json.Serialization.JsonContract CreateContract(Type objectType)
			{
				if (typeof(Object).IsAssignableFrom(objectType)) return CreateObjectContract(objectType);
				return base.CreateContract(objectType);
			}
			protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<System.Reflection.MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
					members.AddRange(t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)
						.Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
				// The engine's own components are written by their public properties (a RectTransform's anchoredPosition, sizeDelta...).
				if (objectType.Assembly == typeof(Object).Assembly && typeof(Component).IsAssignableFrom(objectType))
					members.AddRange(objectType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
						.Where(p => p.CanWrite && p.GetIndexParameters().Length == 0 && p.SetMethod.IsPublic));
				return members;
			}
			protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			// A prefab asked for by one of its component types is that component of the prefab.
			if (typeof(Component).IsAssignableFrom(systemTypeInstance))
				return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(systemTypeInstance);
			foreach (string f in Files(path))
			{
				Object o = FromFile(f, systemTypeInstance);
				if (o != null && systemTypeInstance.IsInstanceOfType(o)) return o;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f).Select(f => FromFile(f, systemTypeInstance)).Where(o => o != null && systemTypeInstance.IsInstanceOfType(o)).ToArray();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest req = new ResourceRequest();
			Engine.AtEndOfFrame(() => { req.m_asset = Load(path, type); req.Complete(); });
			return req;
		}

		public static void UnloadAsset(Object assetToUnload) { s_loaded.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList().ForEach(k => s_loaded.Remove(k)); }
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			Engine.AtEndOfFrame(op.Complete);
			return op;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (s_prefs == null)
					s_prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
				return s_prefs;
			}
		}

		public static void SetInt(string key, int value) { Prefs[key] = (long)value; }
		public static void SetFloat(string key, float value) { Prefs[key] = (double)value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out object v) && v is double d ? (float)d : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void DeleteAll() { Prefs.Clear(); }
		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs)); }
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}
	public enum CursorLockMode { None, Locked, Confined }
}
