/*
 * Keeps the newsfeed shown to the player, together with store-enabled flags and a small queue of
 * post-race analytics. A load runs as a coroutine: it reads the cached item list from temporary
 * storage, then fetches the server's id/version list. It keeps cached items whose id and version
 * still match, downloads the rest, sorts by Order, writes the cache back and only then publishes
 * the list. m_is_updating brackets each load, and StartUpdateProcess uses it to avoid starting a
 * second load. Analytics are queued by SubmitPostRaceAnalytics and sent only when
 * FlushPendingAnalytics is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using WebAPI;
using WebAPI.Responses;
using DORNEMEX.Debug;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using DORNEMEX.Utility.Coroutines;

internal class NewsfeedManager: BaseSingleton<NewsfeedManager>
{
	private WebAPI.IWWWService m_web;
	/// <summary>
	/// The published list. It is replaced as a whole at the end of each load and never edited in
	/// place, so callers of Items() see either the old list or the new one.
	/// </summary>
	private List<NewsItem> m_list;
	private Queue<PostRaceAnalyticsData> m_pending_analytics;

	private bool m_is_updating;

	/// <summary>
	/// Both flags start as true in the constructor and are overwritten by every list response that
	/// parses.
	/// </summary>
	private static bool g_is_store_enabled;
	private static bool g_is_ps4_store_enabled;

	private enum LoadDuration
	{
		AsFastAsPossible,
		TakeALongTime
	}

	/// <summary>
	/// The first load starts right away with no minimum duration.
	/// </summary>
	public NewsfeedManager(IWWWService websrv)
		:
		base(BaseSingletonFlags.NONE)
	{
		m_web = websrv;
		m_list = new List<NewsItem>();
		m_pending_analytics = new Queue<PostRaceAnalyticsData>();
		g_is_store_enabled = true;
		g_is_ps4_store_enabled = true;
		DORNEMEXCoroutine.StartCoroutine(load_news_items(LoadDuration.AsFastAsPossible));
	}

	private static bool VERBOSE()
	{
		return false;
	}

	private static void log(string format, params object[] args)
	{
		if(VERBOSE())
			{
			}
	}

	private static int find_matching_item_in_list(NewsfeedItemVersion[] vl, NewsItem item)
	{
		// A match needs the same Id and the same Version. The first remote entry with the item's
		// Id decides: a different version stops the search and returns -1.
		for(int i = 0; i < vl.Length; ++i)
			{
				if(vl[i].Id == item.Id)
					{
						if(vl[i].Version == item.Version)
							{
								return i;
							}
						else
							{
								break;
							}
					}
			}
		return -1;
	}

	private static string get_cache_filename()
	{
		var p = DORNEMEX.PlatformProxy.platformFeatures.GetTemporaryStorage();
		if(p == null)
			{
				return null;
			}
		var newsfeed_folder = p.GetSubdir("newsfeed");
		if(newsfeed_folder == null)
		{
			return null;
		}
		return Path.Combine(newsfeed_folder, "cache.dat");
	}

	private static IEnumerator save_to_cache(List<NewsItem> l)
	{
		var fname = get_cache_filename();
		if(fname == null)
			{
				yield break;
			}
		FileStream fs;
		try
		{
			// FileMode.Create overwrites any earlier cache. If the file cannot be opened, the save
			// is skipped silently.
			fs = new FileStream(fname, FileMode.Create);
		}
		catch(Exception)
		{
			yield break;
		}
		yield return NewsfeedCacheData.Serialize(fs, l);
		fs.Dispose();
	}

	private static IEnumerator load_from_cache()
	{
		string fname = get_cache_filename();
		if(fname == null)
			{
				yield break;
			}
		FileStream sr;
		try
		{
			sr = new FileStream(fname, FileMode.Open);
		}
		// This happens if, for instance, the file hasn't been created yet,
		// or it has been erased by the user, or we don't have permissions
		// to read it, or whatever.
		catch(Exception)
		{
			yield break;
		}
		// If deserializing fails, nothing is yielded and load_news_items falls back to an empty
		// list.
		ProductiveCoroutine<List<NewsItem>> task = new ProductiveCoroutine<List<NewsItem>>(NewsfeedCacheData.Deserialize(sr));
		yield return task;
		sr.Dispose();
		if(!task.HasValue())
			{
				yield break;
			}
		var l = task.Value();
		log("newsfeed: load_from_cache: loaded {0} items", l.Count);
		for(int i = 0; i < l.Count; ++i)
			{
				var item = l[i];
				log("newsfeed[{0}]: {1}.{2}: {3}", i, item.Id, item.Version, item.Title);
			}
		yield return l;
	}

	private static IEnumerator update_list(IWWWService ws, List<NewsItem> cur_items)
	{
		// If the list request fails, this returns before touching cur_items, so the caller saves
		// and publishes the cached items unchanged.
		var task = new ProductiveCoroutine<IWWWResult>(ws.GetNewsfeedList());
		yield return task;
		if(!task.HasValue())
			{
				yield break;
			}
		var fr = task.Value().Data();
		if(!(fr is NewsfeedListResponse))
			{
				yield break;
			}
		var lr = fr as NewsfeedListResponse;
		if(lr == null)
			{
				yield break;
			}
		g_is_store_enabled = lr.is_store_enabled;
		g_is_ps4_store_enabled = lr.is_ps4_store_enabled;
		if(lr.version == null)
			{
				// A null version array is treated as an empty remote list, so the loop below drops
				// every cached item.
				lr.version = new NewsfeedItemVersion[]{};
			}
		log("newsfeed: remote list contains {0} elements.", lr.version.Length);
		for(int le = 0; le < lr.version.Length; ++le)
			{
				log("lr.version[{0}]: {1}.{2}", le, lr.version[le].Id, lr.version[le].Version);
			}
		// Example: cache {A.1, B.2} against remote {A.1, B.3, C.1}. A is kept and its remote entry
		// is marked. B.2 is removed. The second loop then downloads B and C.
		for(int i = 0; i < cur_items.Count; ++i)
			{
				int match_idx = find_matching_item_in_list(lr.version, cur_items[i]);
				if(match_idx >= 0)
					{
						log("newsfeed: item {0}.{1} already in cache.  Won't fetch", lr.version[match_idx].Id, lr.version[match_idx].Version);
						// The -1 tells the download loop that this item is already cached.
						lr.version[match_idx].Version = -1;
					}
				else
					{
						log("newsfeed: cached item {0}.{1} is obsolete.", cur_items[i].Id, cur_items[i].Version);
						// The i-- re-examines the index that the next item shifted into.
						cur_items.RemoveAt(i--);
					}
			}
		for(int i = 0; i < lr.version.Length; ++i)
			{
				var vi = lr.version[i];
				// If the updated version of the item is already in the cache, the task is done.
				if(vi.Version < 0)
					{
						continue;
					}
				var task2 = new ProductiveCoroutine<IWWWResult>(ws.GetNewsfeedItem(vi.Id));
				yield return task2;
				if(!task2.HasValue())
					{
						// If we can't get the item, simply skip it.
						// This will still leave the cache file with the old data, but we'll try to
						// fetch it again next time.
						log("newsfeed: item {0}.{1} failed to retrieve.", vi.Id, vi.Version);
						continue;
					}
				var fr2 = task2.Value().Data();
				if(!(fr2 is NewsfeedItemResponse))
					{
						log("newsfeed: item {0}.{1} failed to retrieve.", vi.Id, vi.Version);
						continue;
					}
				var ir = fr2 as NewsfeedItemResponse;
				NewsItem item = ir.post;
				cur_items.Add(item);
				log("newsfeed: item {0}.{1} updated.", vi.Id, vi.Version);
			}
		log("newsfeed: update_list complete: {0} items", cur_items.Count);
		// The subtraction sorts by ascending Order.
		cur_items.Sort((NewsItem a, NewsItem b) => { return a.Order - b.Order; });
		for(int i = 0; i < cur_items.Count; ++i)
			{
				var item = cur_items[i];
				log("newsfeed[{0}]: {1}.{2}: {3}", i, item.Id, item.Version, item.Title);
			}
	}

	private IEnumerator load_news_items(LoadDuration ld)
	{
		m_is_updating = true;
		float t0 = Time.time;
		var cache_task = new ProductiveCoroutine<List<NewsItem>>(load_from_cache());
		yield return cache_task;
		// If there is no usable cache, everything in the remote list is downloaded into a fresh
		// list.
		List<NewsItem> l = cache_task.HasValue() ? cache_task.Value() : new List<NewsItem>();
		yield return update_list(m_web, l);
		yield return save_to_cache(l);
		// A user-started update lasts at least three seconds. For example, if 1.2 s have elapsed,
		// it waits a further 1.8 s.
		if(ld == LoadDuration.TakeALongTime)
			{
				float elapsed = Time.time - t0;
				if(elapsed < 3.0f)
					{
						yield return new WaitForSeconds(3.0f - elapsed);
					}
			}
		// The list is published only after the cache write has finished.
		m_list = l;
		m_is_updating = false;
	}

	private IEnumerator flush_pending_analytics()
	{
		// Count is checked again on each pass, so items queued during a flush are sent too. Each
		// submission is yielded before the next one is dequeued.
		while(m_pending_analytics.Count > 0)
			{
				var pa = m_pending_analytics.Dequeue();
				yield return m_web.SubmitPostRaceAnalytics(pa);
			}
	}

	public List<NewsItem> Items()
	{
		return m_list;
	}

	public bool IsUpdating()
	{
		return m_is_updating;
	}

	public void StartUpdateProcess()
	{
		// Ignored while a load is already running, including the one started by the constructor.
		if(!m_is_updating)
			{
				DORNEMEXCoroutine.StartCoroutine(load_news_items(LoadDuration.TakeALongTime));
			}
	}

	public static bool IsStoreEnabled()
	{
		return g_is_store_enabled;
	}

	public static bool IsPS4StoreEnabled()
	{
		return g_is_ps4_store_enabled;
	}

	public void FlushPendingAnalytics()
	{
		DORNEMEXCoroutine.StartCoroutine(flush_pending_analytics());
	}

	public void SubmitPostRaceAnalytics(PostRaceAnalyticsData d)
	{
		m_pending_analytics.Enqueue(d);
		// At most five entries are kept, and the oldest are dropped first. For example, a sixth
		// submission discards the first one.
		while(m_pending_analytics.Count > 5)
			{
				m_pending_analytics.Dequeue();
			}
	}
}
