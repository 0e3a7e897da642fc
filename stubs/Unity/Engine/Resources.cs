// Stand-in for the Unity engine: Resources, ScriptableObject, TextAsset and PlayerPrefs.
// Assets ship with the game under its Resources folder: a text file loads as a TextAsset, and a
// JSON file loads as the ScriptableObject (or plain object) asked for. Where none ships, the answer is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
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
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (type.IsAssignableFrom(typeof(TextAsset)))
				asset = new TextAsset(File.ReadAllBytes(file));
			else if (ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type))
			{
				ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
				JsonConvert.PopulateObject(File.ReadAllText(file), so, JsonSettings);
				Engine.CallAwake(so);
				asset = so;
			}
			else if (ext == ".json" && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
				asset = (Object)JsonConvert.DeserializeObject(File.ReadAllText(file), type, JsonSettings);
			else if (type.IsAbstract || type == typeof(Object))
				asset = new TextAsset(File.ReadAllBytes(file));
			if (asset != null)
			{
				asset.name = Path.GetFileNameWithoutExtension(file);
				s_loaded[key] = asset;
			}
			return asset;
		}

		/// <summary>Serialized fields, private ones included, as the engine reads assets.</summary>
		public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
		{
			ContractResolver = new SerializedFieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		class SerializedFieldResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
		{
			protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<System.Reflection.MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
					members.AddRange(t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)
						.Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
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
