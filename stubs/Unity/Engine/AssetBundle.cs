// Stand-in for the Unity engine (AssetBundleModule): no bundles are shipped, so loads find nothing
// (null), and asynchronous loads complete on a later frame like a ResourceRequest.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			AssetBundleCreateRequest req = new AssetBundleCreateRequest();
			Engine.AtEndOfFrame(req.Complete);
			return req;
		}
		public Object LoadAsset(string name) { return null; }
		public string[] GetAllAssetNames() { return new string[0]; }
		public T LoadAsset<T>(string name) where T : Object { return null; }
		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
		public AssetBundleRequest LoadAllAssetsAsync<T>() { return LoadAssetAsync("", typeof(T)); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest req = new AssetBundleRequest();
			Engine.AtEndOfFrame(req.Complete);
			return req;
		}
		public void Unload(bool unloadAllLoadedObjects) { Destroy(this); }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get { return null; } }
	}

	public class AssetBundleRequest : ResourceRequest
	{
		public Object[] allAssets { get { return asset == null ? new Object[0] : new[] { asset }; } }
	}
}
