// Stand-in for the Unity engine (AssetBundleModule). No bundle files ship (they hold the game's art),
// so every bundle opens as a blank placeholder: it lists no assets, and an asset asked for by name is
// its data where that ships (Resources/AssetBundles/BUNDLE/ASSET.json), else a blank one of the type
// asked (an empty ScriptableObject, an empty prefab, a blank texture or material).
// Asynchronous loads complete on a later frame like a ResourceRequest.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			AssetBundleCreateRequest req = new AssetBundleCreateRequest();
			Engine.AtEndOfFrame(() => { req.m_bundle = new AssetBundle { name = System.IO.Path.GetFileName(path) }; req.Complete(); });
			return req;
		}
		public Object LoadAsset(string name) { return Find(typeof(Object), name); }
		public string[] GetAllAssetNames() { return new string[0]; }
		public T LoadAsset<T>(string name) where T : Object { return (T)Find(typeof(T), name); }

		/// <summary>Bundle data that ships as Resources/AssetBundles/BUNDLE/ASSET.json, else a blank asset.</summary>
		Object Find(Type type, string asset_name)
		{
			return Resources.Load("AssetBundles/" + name + "/" + asset_name, type) ?? Blank(type, asset_name);
		}

		/// <summary>A blank asset of the type asked for, or null where no blank one can be made.</summary>
		internal static Object Blank(Type type, string name)
		{
			Object o = null;
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
			{
				ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
				for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
					foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
						if (f.GetValue(so) == null && !f.IsInitOnly && SceneBuilder.Empty(f.FieldType) is object empty)
							f.SetValue(so, empty);
				Engine.CallAwake(so);
				o = so;
			}
			else if (type == typeof(GameObject) || type == typeof(Object))
			{
				GameObject go = new GameObject(name);
				go.m_asset = true;
				go.m_scene = default(SceneManagement.Scene);
				o = go;
			}
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(4, 4);
			else if (type == typeof(Material)) o = new Material((Shader)null);
			else if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
			else if (type == typeof(TextAsset)) o = new TextAsset("");
			if (o != null) o.name = name;
			return o;
		}
		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
		/// <summary>Every asset the bundle's data ships (Resources/AssetBundles/BUNDLE/*).</summary>
		public AssetBundleRequest LoadAllAssetsAsync<T>()
		{
			AssetBundleRequest req = new AssetBundleRequest();
			Engine.AtEndOfFrame(() => { req.m_all = Resources.LoadAll("AssetBundles/" + name, typeof(T)); req.Complete(); });
			return req;
		}
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest req = new AssetBundleRequest();
			Engine.AtEndOfFrame(() => { if (name != "") req.m_asset = Find(type, name); req.Complete(); });
			return req;
		}
		public void Unload(bool unloadAllLoadedObjects) { Destroy(this); }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_bundle;
		public AssetBundle assetBundle { get { return m_bundle; } }
	}

	public class AssetBundleRequest : ResourceRequest
	{
		internal Object[] m_all;
		public Object[] allAssets { get { return m_all ?? (asset == null ? new Object[0] : new[] { asset }); } }
	}
}
