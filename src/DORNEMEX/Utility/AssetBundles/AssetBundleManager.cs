/*
 * Loads Unity AssetBundles from disk one at a time and reference-counts them by name. Requests go
 * through do_load_bundle_async: a loaded bundle gains a reference, a queued bundle gains one on
 * its pending node, and otherwise load_bundle_coroutine queues a node in m_pending_bundles, waits
 * until it reaches the head, resolves the file path and calls LoadFromFileAsync. On success the
 * node's collected references move onto an entry in m_bundles and e_onFinishedLoading fires, and
 * UnloadBundle releases references until it unloads at zero. Asset requests work only on bundles
 * already in m_bundles. AssetBundleFileLoader is a separate helper that reads a whole file's bytes
 * on a background thread.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Globals;
using DORNEMEX.Debug;


namespace DORNEMEX.Utility.AssetBundles
{
	/// <summary>
	/// Reads one file on a worker thread while a coroutine polls, frame by frame, for it to finish.
	/// </summary>
	public class AssetBundleFileLoader
	{
		/// <summary>
		/// Set by the worker thread only after bytes has been assigned, whether the read worked or
		/// not.
		/// </summary>
		private bool m_file_is_loaded = false;
		private string m_filename;
		/// <summary>
		/// Null when the read threw; otherwise the whole file's contents.
		/// </summary>
		public byte[] bytes { get; private set; }

		/// <summary>
		/// Runs on the worker thread. Exceptions are logged and leave bytes null rather than
		/// escaping, so the flag is still set and the polling loop still ends.
		/// </summary>
		private void load_file_thread()
		{
			string name = m_filename;
			FileIO.FileReader reader = new FileIO.FileReader();
			try
			{
				reader.Open(name);
				bytes = reader.GetBytes();
				reader.Close();
			}
			catch (Exception e)
			{
				bytes = null;
				UnityEngine.Debug.LogException(e);
			}
			m_file_is_loaded = true;
		}

		/// <summary>
		/// Yield this from a coroutine and read bytes once it completes; it resumes every frame
		/// until the worker sets the flag.
		/// </summary>
		public IEnumerator LoadBundle(string name)
		{
			m_filename = name;
			System.Threading.Thread thr = new System.Threading.Thread(new System.Threading.ThreadStart(load_file_thread));
			thr.Priority = System.Threading.ThreadPriority.Highest;
			thr.Start();
			while (!m_file_is_loaded)
			{
				yield return null;
			}
			yield break;
		}
	}

	public class AssetBundleManager : Types.MonoPersistentSingleton<AssetBundleManager>
	{
		public string[] m_bundleVariants;
		/// <summary>
		/// Default bundle directory, built once in Awake and used by the entry points that take no
		/// explicit path.
		/// </summary>
		private string m_pathToBundles;
		/// <summary>
		/// FIFO of loads in progress; only the coroutine whose node is at the head touches the
		/// disk, so bundles load strictly one after another.
		/// </summary>
		private Queue<AssetBundlePendingLoadNode> m_pending_bundles;
		/// <summary>
		/// Bundles that finished loading, keyed by name; having a key here is exactly what
		/// IsBundleLoaded means.
		/// </summary>
		private Dictionary<string, AssetBundleNode> m_bundles;
		// ------------------------------ AB events ------------------------------
		public event System.Action<string, string> e_onFinishedLoading;

		/// <summary>
		/// Measures wall-clock seconds with realtimeSinceStartup, so pauses and timeScale changes
		/// do not distort reported load times.
		/// </summary>
		private class AssetTimer
		{
			private float t0;

			public AssetTimer()
			{
				Reset();
			}
			public void Reset()
			{
				t0 = Time.realtimeSinceStartup; 
			}
			public float GetDeltaT()
			{
				return Time.realtimeSinceStartup - t0; 
			}
			public string GetDeltaTText()
			{
				return GetDeltaT().ToString();
			}
		}

		#region pending load node - helper class

		/// <summary>
		/// Stands in for a bundle that is queued or loading; ref_count counts every request that
		/// arrived before the load finished, starting at 1 for the request that created it.
		/// </summary>
		private class AssetBundlePendingLoadNode
		{
			public AssetBundlePendingLoadNode(string _name)
			{
				name = _name;
				ref_count = 1;
			}

			public string name { get; set; }
			public bool is_loaded { get; private set; }
			public int ref_count { get; private set; }

			public void AddRef()
			{
				ref_count++;
			}
		}

		#endregion pending load node - helper class

		#region loaded node - helper class

		private class AssetBundleNode
		{
			public AssetBundleNode(AssetBundle _ab, string _path, string _name)
			{
				ab = _ab;
				path = _path;
				name = _name;

				// Starts at zero; load_bundle_coroutine immediately adds the pending node's
				// ref_count, so a new entry holds one reference per request that waited on it.
				refCnt = 0;
			}

			public int refCnt { get; set; }
			public AssetBundle ab { get; private set; }
			public string path { get; private set; }
			public string name { get; private set; }
		}

		#endregion loaded node - helper class
		

		/// <summary>
		/// Gets the loaded bundle - assumes that it is loaded.  Use careful!
		/// </summary>
		/// <param name="name">Name.</param>
		private static AssetBundle get_loaded_bundle(string name)
		{
			// The dictionary indexer throws KeyNotFoundException when the name is not loaded.
			return Instance.m_bundles[name].ab;
		}


		/// <summary>
		/// Linear scan of the queue; returns the first node with a matching name, or null when none
		/// is queued.
		/// </summary>
		private AssetBundlePendingLoadNode get_pending_node(string name)
		{
			//search for any pending node with that name...
			foreach (var node in m_pending_bundles)
			{
				if (node.name == name)
				{
					return node;
				}
			}
			return null;
		}

		/// <summary>
		/// Raises the on finished loading event.
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="bundle">Bundle.</param>
		private void raise_on_finished_loading(string path, string bundle)
		{
			// Copies the delegate to a local before the null check, so a handler removed between
			// the check and the call cannot leave a null invocation.
			System.Action<string, string> tmp = e_onFinishedLoading;
			if (tmp != null)
			{
				tmp(path, bundle);
			}
		}

		private bool this_platform_wants_cleaned_up_dir_separators_for_file_exists()
		{
			return Util.ThisPlatformDoesNotLikeForwardSlashesInPathsForFileLib();
		}

		/// <summary>
		/// Removes the pending node from the queue so the bundle can load.
		/// </summary>
		/// <returns>The pending.</returns>
		/// <param name="pending">Pending.</param>
		private void remove_pending(AssetBundlePendingLoadNode pending)
		{
			// Dequeues the head without looking at the argument, so it must only run while pending
			// is at the head, which load_bundle_coroutine ensures by waiting first.
			m_pending_bundles.Dequeue();
		}


		private IEnumerator load_bundle_coroutine(string bundleName, string path, bool must_load)
		{

			// Already loaded: returns without adding a reference, because the callers count that
			// case themselves.
			if (IsBundleLoaded(bundleName))
			{
				yield break;
			}
			// The new node starts at ref_count 1, which covers the request that started this load.
			AssetBundlePendingLoadNode pending = new AssetBundlePendingLoadNode(bundleName);
			m_pending_bundles.Enqueue(pending);

			// Waits one frame at a time until every earlier node has been dequeued; comparing by
			// reference tells this node apart from others with the same name.
			while (System.Object.ReferenceEquals(m_pending_bundles.Peek(), pending) == false)
			{
				yield return null;
			}

			// ------------------------------ top of the pending queue now ------------------------------

			AssetTimer timer = new AssetTimer();
			// The path is resolved only once this node reaches the head, so the year subdirectory
			// is read when the load actually starts.
			string filepath = make_file_path(bundleName, path);

			if (IsVerboseToLog())
			{
				Log.LogVerboseFormat("about to LoadFromFileAsync: {0}", filepath);
			}

			//load the bundle in

			//if we are asked to load a bundle that doesn't exist, and the caller told us
			//we "must" load it, then continue normally (which will log an error)
			//if the caller instead told us to "try", then don't log an error and don't create an
			//empty AssetBundle.  That's trashy data.
			if (must_load || System.IO.File.Exists(filepath))
			{
				//continue to load as usual..
			}
			else //the bundle doesn't exist and the caller doesn't care...
			{
				// The node must be dequeued before leaving, otherwise every later load would wait
				// at the head check forever.
				remove_pending(pending);
				pending = null;
				yield break;
			}

			AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(filepath);
			yield return abcr;
			AssetBundle asset_bundle = abcr.assetBundle;
			// Load failed: the node is removed without creating an entry, so the references
			// collected on it are dropped and no event fires.
			if (asset_bundle == null)
			{
				remove_pending(pending);
				pending = null;
				yield break;
			}

			// Dictionary.Add throws if an entry with this name already exists.
			m_bundles.Add(bundleName, new AssetBundleNode(asset_bundle, path, bundleName));
			// Example: three requests for "ui" arrive before its load finishes, so ref_count is 3,
			// refCnt becomes 3, and three UnloadBundle calls are needed to unload it.
			m_bundles[bundleName].refCnt += pending.ref_count;

			//remove the pending node and notify
			remove_pending(pending);
			pending = null;

			report_completed_loading(bundleName, timer);

			if (IsVerboseToLog())
			{
				Log.LogVerboseFormat("number of pending bundles {0}", m_pending_bundles.Count);
			}

			raise_on_finished_loading(path, bundleName);
		}

		/// <summary>
		/// Reports only when a verbose flag is on; the label is the bundle name or a bundle/asset
		/// path.
		/// </summary>
		private static void report_completed_loading(string name, AssetTimer timer)
		{
			if (IsVerboseToLog())
			{
				Log.LogVerboseFormat("AB: {0} in {1}", name, timer.GetDeltaTText());
			}
			if (IsVerboseToScreen())
			{
				string msg = "AB: " + name + " in " + timer.GetDeltaTText();
				LoadingIndicator.SetLoadingText(msg);
			}
		}

		/// <summary>
		/// Polls once per frame until the request completes, then reports the elapsed time under
		/// the given label.
		/// </summary>
		static IEnumerator time_get_asset_from_bundle_async(string name, AssetBundleRequest req, AssetTimer timer)
		{
			while (!req.isDone)
			{
				yield return null;
			}
			report_completed_loading(name, timer);
		}

		/// <summary>
		/// Returns null when the bundle is not loaded. Otherwise it starts the request and a
		/// separate timing coroutine, and returns the request at once so the caller can yield on
		/// it.
		/// </summary>
		private static AssetBundleRequest get_asset_from_bundle_async_impl(string bundleName, string assetName)
		{
			if (!IsBundleLoaded(bundleName))
			{
				return null;
			}
			AssetTimer timer = new AssetTimer();
			AssetBundleRequest req = Instance.m_bundles[bundleName].ab.LoadAssetAsync(assetName);

			DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("get_asset_from_bundle_async", 
			                   time_get_asset_from_bundle_async(bundleName + "/" + assetName, req, timer));
			return req;
		}

		/// <summary>
		/// Gets the asset from bundle async impl.  T is the data type of your asset.
		/// </summary>
		/// <returns>The asset from bundle async impl.</returns>
		/// <param name="bundleName">Bundle name.</param>
		/// <param name="assetName">Asset name.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		private static AssetBundleRequest get_asset_from_bundle_async_impl<T>(string bundleName, string assetName)
		{
			if (!IsBundleLoaded(bundleName))
			{
				return null;
			}
			AssetTimer timer = new AssetTimer();
			AssetBundleRequest req = Instance.m_bundles[bundleName].ab.LoadAssetAsync<T>(assetName);

			DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("get_asset_from_bundle_async", 
			                   time_get_asset_from_bundle_async(bundleName + "/" + assetName, req, timer));
			return req;
		}

		private static AssetBundleRequest get_assets_from_bundle_async_impl<T>(string bundleName)
		{
			if (!IsBundleLoaded(bundleName))
			{
				return null;
			}
			AssetTimer timer = new AssetTimer();
			// Requests every asset of type T in the bundle; the timing label is the bundle name
			// followed by /<T>.
			AssetBundleRequest req = Instance.m_bundles[bundleName].ab.LoadAllAssetsAsync<T>();

			DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start("get_assets_from_bundle_async", 
			                   time_get_asset_from_bundle_async(bundleName + "/<" + typeof(T).ToString() + ">", req, timer));
			return req;
		}

		/// <summary>
		/// Returns true only when the bundle was already loaded and has gained a reference. Returns
		/// false when a pending node got the reference or a new load was started.
		/// </summary>
		private bool load_bundle_begin_async(string bundleName, string path, bool must_load)
		{
			if (IsBundleLoaded(bundleName))
			{
				Instance.m_bundles[bundleName].refCnt++;
				return true;
			}

			AssetBundlePendingLoadNode pending = get_pending_node(bundleName);
			if (pending != null)
			{
				pending.AddRef();
				return false;
			}

			//if not pending, start the coroutine
			Instance.StartCoroutine(Instance.load_bundle_coroutine(bundleName, path, must_load));
			return false;
		}

		/// <summary>
		/// Runs inside its own coroutine.
		/// </summary>
		/// <returns>The load bundle async.</returns>
		/// <param name="bundleName">Bundle name.</param>
		/// <param name="path">Path.</param>
		/// <param name="must_load">If set to <c>true</c> must_load.</param>
		private IEnumerator do_load_bundle_async(string bundleName, string path, bool must_load)
		{
			// Each call adds exactly one reference: directly when loaded, on the pending node when
			// queued, or through the new node's initial count of 1.
			if (IsBundleLoaded(bundleName))
			{
				m_bundles[bundleName].refCnt++;
			}
			else
			{
				//if this bundle is pending, add a ref to that node and clear
				AssetBundlePendingLoadNode pending = get_pending_node(bundleName);
				if (pending != null)
				{
					pending.AddRef();
					// Waits until the node leaves the queue, whether its load succeeded or failed,
					// so callers should check IsBundleLoaded afterwards.
					while (m_pending_bundles.Contains(pending))
					{
						yield return null;
					}
				}
				else //if all else....
				{
					// Runs the load inside this coroutine, so the Coroutine returned by
					// LoadBundleAsync finishes only when this load does.
					yield return load_bundle_coroutine(bundleName, path, must_load);
				}
			}
		}


		/// <summary>
		/// Replaces "/" with the platform separator when Util asks for it; for example "a/b/c"
		/// becomes "a\b\c" where the separator is a backslash.
		/// </summary>
		private string fixup_path(string path)
		{
			if (this_platform_wants_cleaned_up_dir_separators_for_file_exists())
			{

				return path.Replace("/", System.IO.Path.DirectorySeparatorChar.ToString());
			}
			return path;
		}

		//make the file path out of the pieces we know about a bundle.
		//no IO stuff...just make the file path better.
		//use only from inside other Instance functions.
		private string make_file_path(string bundleName, string path)
		{
			//planning (hoping) for the future where the platform's directory separator char 
			//(Path.DirectorySeparatorChar) is not "/"
			//this is "replace forward-slashes (for all platforms/*AND*/ modes)
			//with the platform directory separator char"

			//ex:
			//in Editor/PC mode on OSX/iOS, on an iPad at home, this would be a no-op since "/" 
			//are used both in my code and also in the File IO library

			string yearlyPath = System.IO.Path.Combine(path, GameYearManager.Instance.GetCurrentYearSubdir());
			// Tries <path>/<year subdir>/<bundleName> first and falls back to <path>/<bundleName>
			// without checking it. For example, path "Bundles", subdir "Y" and name "ui" check
			// "Bundles/Y/ui", then return "Bundles/ui".
			string pathname = System.IO.Path.Combine(yearlyPath, bundleName);
			pathname = fixup_path(pathname);

			if (System.IO.File.Exists(pathname))
			{
				return pathname;
			}

			pathname = System.IO.Path.Combine(path, bundleName);
			return fixup_path(pathname);
		}

		//given what i know about the bundle..
		//does it exist on disk/storage?
		private bool bundle_exists(string name, string path)
		{
			// Uses the same lookup as a load, so true means a load would find a file in one of the
			// two locations.
			string pathname = make_file_path(name, path);
			return System.IO.File.Exists(pathname);
		}

		#region System.IDisposable overrides

		/// <summary>
		/// Unloads every remaining bundle regardless of refCnt, using Unload(false) so objects
		/// already taken from them stay alive, then warns with their names.
		/// </summary>
		protected void OnDisable()
		{
			if (IsVerboseToLog())
			{
				Log.LogVerbose("");
			}
			int unclosed_cnt = 0;
			List<string> unclosed_list = new List<string>();
			foreach (var kv in m_bundles)
			{
				kv.Value.ab.Unload(false);
				if (IsVerboseToLog())
				{
					Log.LogVerboseFormat("{0}.Unload(false)", kv.Value.name);
				}
				unclosed_list.Add(kv.Value.name);
				unclosed_cnt++;
			}
			m_bundles.Clear();
			if (IsVerboseToLog())
			{
				Log.LogVerbose("done");
			}
			if (unclosed_cnt > 0)
			{
				StringBuilder unclosed_list_str = new StringBuilder(512);
				for (int i = 0; i < unclosed_list.Count; i++)
				{
					// Each name goes on its own line after the warning header.
					unclosed_list_str.Append("\n");
					unclosed_list_str.Append(unclosed_list[i]);
				}
				Log.LogWarningFormat("AssetBundleManager: {0} bundles were still loaded when disabled:{1}",
				                     unclosed_cnt,
				                     unclosed_list_str.ToString());
			}
			//so if the manager gets disabled therefore deleted, any other systems still
			//using it just fizzle
			e_onFinishedLoading = null;
		}

		#endregion  //IDisposable overrides

		#region overrides

		//cache some init stuff that everyone needs
		protected override void Awake()
		{
			// base.Awake runs first; the collections must exist before any static entry point
			// reaches Instance. The default directory is the platform-specific StreamingAssets
			// path plus "AssetBundles".
			base.Awake();
			m_pathToBundles = System.IO.Path.Combine(PlatformStreamingAssetsHelper.GetPath(PlatformStreamingAssetsHelper.Location.PlatformSpecific), 
			                                         "AssetBundles");
			m_bundles = new Dictionary<string, AssetBundleNode>();
			m_pending_bundles = new Queue<AssetBundlePendingLoadNode>();
		}

		#endregion //overrides

		#region instance helpers -- mostly for convenience/readability

		/// <summary>
		/// Wouldbe public whenever the developer or another function needs to prepare for 
		/// a bundle load by first checking for it existence.  Some situations suggest a
		/// different file path to use.  This version uses the StreamingAssetsPath.
		/// </summary>
		/// <returns>true if the bundle exists</returns>
		/// <param name="name">Name of the bundle.</param>
		public static bool AssetBundleExists(string name)
		{
			return Instance.bundle_exists(name, Instance.m_pathToBundles);
		}

		/// <summary>
		/// Wouldbe public whenever the developer or another function needs to prepare for 
		/// a bundle load by first checking for it existence.  Some situations suggest a
		/// different file path to use.  This version uses the given path.
		/// </summary>
		/// <returns><c>true</c> if asset bundle exists explicit path the specified name path; otherwise, <c>false</c>.</returns>
		/// <param name="name">Name.</param>
		/// <param name="path">Path.</param>
		public static bool AssetBundleExistsExplicitPath(string name, string path)
		{
			return Instance.bundle_exists(name, path);
		}
		/// <summary>
		/// Determines if is bundle loaded the specified bundleName.
		/// </summary>
		/// <returns><c>true</c> if is bundle loaded the specified bundleName; otherwise, <c>false</c>.</returns>
		/// <param name="bundleName">Bundle name.</param>
		public static bool IsBundleLoaded(string bundleName)
		{
			// True only for fully loaded bundles; a bundle that is still queued counts as not
			// loaded.
			return Instance.m_bundles.ContainsKey(bundleName);
		}

		/// <summary>
		/// Goes through get_loaded_bundle, so it throws for a bundle that is not loaded; check
		/// IsBundleLoaded first.
		/// </summary>
		public static string[] GetAssetNamesFromBundle(string bundleName)
		{
			//this name doesn't currently express if the bundle is loaded or not
			return get_loaded_bundle(bundleName).GetAllAssetNames();
		}


		//given bundle and a valid asset nane inside of it, T=type to convert to
		//returns null if bundle not loaded
		//returns null of asset name doesn't exist
		//otherwise returns valid AssetBundleRequest
		public static AssetBundleRequest GetAssetFromBundleAsync<T>(string bundleName, string assetName)
		{
			if (!IsBundleLoaded(bundleName))
			{
				return null;
			}
			return get_asset_from_bundle_async_impl<T>(bundleName, assetName);
		}

		/// <summary>
		/// Gets the array of assets from bundle async.  T should preceed the return value.  T is the data-type of the asset.
		/// </summary>
		/// <returns>The assets from bundle async.</returns>
		/// <param name="bundleName">Bundle name.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static AssetBundleRequest GetAssetsFromBundleAsync<T>(string bundleName) where T : UnityEngine.Object
		{
			if (!IsBundleLoaded(bundleName))
			{
				return null;
			}
			return get_assets_from_bundle_async_impl<T>(bundleName);
		}

		//try async loading a bundle
		public static YieldInstruction LoadBundleAsync(string bundleName)
		{
			// The returned Coroutine can be yielded to wait until the bundle is loaded, the queued
			// load it joined has finished, or the new load has ended.
			return Instance.StartCoroutine(Instance.do_load_bundle_async(bundleName, Instance.m_pathToBundles, true));
		}

		public static YieldInstruction LoadBundleAsyncExplicitPath(string bundleName, string path)
		{
			return Instance.StartCoroutine(Instance.do_load_bundle_async(bundleName, path, true));
		}

		/// <summary>
		/// Tries to load bundle async.  does nothing if it doesn't already exist.
		/// </summary>
		/// <param name="bundleName">Bundle name.</param>
		public static YieldInstruction TryLoadBundleAsync(string bundleName)
		{
			// must_load is false, so a missing file ends the load quietly before LoadFromFileAsync
			// is called.
			return Instance.StartCoroutine(Instance.do_load_bundle_async(bundleName, Instance.m_pathToBundles, false));
		}

		/// <summary>
		/// Unloads the bundle.  false if not loaded, true if successful.
		/// </summary>
		/// <param name="bundleName">Name of the AssetBundle to unload</param>
		public static bool UnloadBundle(string bundleName)
		{
			// Returns true only when this call released the last reference. Example: with refCnt
			// 2, the first call returns false and the second unloads the bundle, removes its entry
			// and returns true.
			if (!IsBundleLoaded(bundleName))
			{
				return false;
			}
			Instance.m_bundles[bundleName].refCnt--;
			if (Instance.m_bundles[bundleName].refCnt == 0)
			{
				Instance.m_bundles[bundleName].ab.Unload(false);
				Instance.m_bundles.Remove(bundleName);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines if is verbose to console. could be a runtime check?
		/// </summary>
		/// <returns><c>true</c> if is verbose to log; otherwise, <c>false</c>.</returns>
		public static bool IsVerboseToLog()
		{
			// Hard-coded to false; every verbose branch in this class depends on this or on
			// IsVerboseToScreen.
			return false;
		}
		/// <summary>
		/// Determines if is verbose to screen. could be a runtime check?
		/// </summary>
		/// <returns><c>true</c> if is verbose to screen; otherwise, <c>false</c>.</returns>
		public static bool IsVerboseToScreen()
		{
			return false;
		}

		#endregion //instance helpers

	}// class
} //namespace
