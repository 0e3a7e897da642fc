/*
 * Loads league data at startup and tracks which league is current. The constructor starts a
 * coroutine that loads the present and future LeagueInfoWarehouse prefabs. Then, for each of four
 * leagues, it additively loads that league's data-store scene, keeps its LeagueDataStore alive in
 * an array indexed by league type, and loads that league's persona assets. Finally it selects the
 * default league and raises m_inited. League infos come from whichever warehouse matches the
 * current game year, while cross-league lookups scan the stored data stores. Reload clears and
 * rebuilds the stores and the current league but keeps the warehouses already loaded.
 */
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public interface ILeagueManager : IInitable
{
	ILeagueInfo GetCurrentLeagueInfo();
	ILeagueInfo GetLeagueInfo(LeagueType league);

	ILeagueDataProvider GetCurrentLeagueDataProvider();
	ILeagueDataProvider GetLeagueDataProvider(LeagueType league);

	IEnumerator SetCurrentLeague(LeagueType league);
	bool CurrentLeagueMatches(LeagueType league);

	IEventInfo GetEventInfoFromAnyLeagueByEventId(EventId event_id);
	IPersona GetPersonaFromAnyLeagueByPersonaId(PersonaId persona_id);
	IEventSet GetEventSetFromAnyLeague(EventSetId id);

	IEnumerator Reload();
}
public class LeagueManager : InterfaceSingleton<LeagueManager, ILeagueManager>, ILeagueManager
{
	/// <summary>
	/// Selected at the end of first initialization and again after every Reload.
	/// </summary>
	public const LeagueType DEFAULT_LEAGUE = LeagueType.CUP;

	/// <summary>
	/// Sizes m_data_stores and bounds the loading loop; LeagueType values are cast straight to
	/// array indices, so they must fall in 0..3.
	/// </summary>
	const int LEAGUE_COUNT = 4;

	ILeagueInfoWarehouse m_present_league_warehouse;
	ILeagueInfoWarehouse m_future_league_warehouse;
	bool m_inited;
	LeagueDataStore m_cur_data_store;
	ILeagueInfo m_cur_league_info;
	LeagueDataStore[] m_data_stores;

	public LeagueManager()
	{
		// The array has to exist before the coroutine starts, because load_league_data_store
		// writes into it.
		m_data_stores = new LeagueDataStore[LEAGUE_COUNT];
		DORNEMEXCoroutine.StartCoroutine(init_cort());
	}

	/// <summary>
	/// Chosen anew on every call, so league info lookups follow the game year in effect at call
	/// time; an unlisted year uses the present warehouse.
	/// </summary>
	ILeagueInfoWarehouse get_cur_warehouse()
	{
		switch (GameYearManager.Instance.GetCurrentYear())
		{
			case GameYearManager.GameYear.PRESENT:
				return m_present_league_warehouse;
			case GameYearManager.GameYear.FUTURE:
				return m_future_league_warehouse;
			default:
				return m_present_league_warehouse;
		}
	}

	/// <summary>
	/// The coroutine's last yielded value is the warehouse component, which ProductiveCoroutine
	/// captures as its result. It ends without yielding one when the asset is missing or has no
	/// LeagueInfoWarehouse, so HasValue is false and the caller's field stays null.
	/// </summary>
	static IEnumerator load_warehouse(GameYearManager.GameYear y)
	{
		var appman_go = DORNEMEX.Globals.AppManager.GetAppManagerGameObject();
		var req = DORNEMEXResources.LoadAsyncForGameYear("LeagueInfoWarehouse", y);
		yield return req;

		var prefab = req.asset;

		if (prefab == null) { 
			yield break; 
		}

		GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (obj != null && obj.GetComponent<LeagueInfoWarehouse>() != null)
		{
			// Parenting under the app manager object ties the warehouse's lifetime to that object
			// rather than to any scene.
			obj.transform.SetParent(appman_go.transform);
			yield return obj.GetComponent<LeagueInfoWarehouse>();
		} else {
			yield break; 
		}
	}

	/// <summary>
	/// Only root objects of the loaded scene are searched; if several carry a LeagueDataStore, the
	/// last one found fills the league's slot.
	/// </summary>
	IEnumerator load_league_data_store(ILeagueInfo info)
	{
		yield return SceneManager.LoadSceneAsync(info.dataStoreScene, LoadSceneMode.Additive);
		Scene s = SceneManager.GetSceneByName(info.dataStoreScene);
		var gos = s.GetRootGameObjects();

		for (int i = 0; i < gos.Length; i++)
		{
			LeagueDataStore ds = gos[i].GetComponent<LeagueDataStore>();
			if (ds != null)
			{
				// This must happen before the scene is unloaded below; otherwise the store would
				// be destroyed with the scene.
				MonoPersister.MakePersistent(ds.gameObject);
				m_data_stores[(int)info.leagueType] = ds;
			}
			
		}

		yield return SceneManager.UnloadSceneAsync(s);
		yield return Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// List.Find returns null when no info has that league type, and callers such as set_league
	/// pass that null on unchanged.
	/// </summary>
	ILeagueInfo find_league_info(LeagueType league)
	{
		LeagueInfo info = get_cur_warehouse().GetLeagueInfos().Find(
			x =>
			{ 
				ILeagueInfo info_cast = (ILeagueInfo)x;
				return info_cast.leagueType == league; 
			});

		return info;
	}

	/// <summary>
	/// Slots are searched in index order, and the first non-null result wins, so lookups favor
	/// lower league indices; null means no league matched.
	/// </summary>
	DataT find_in_any_league<DataT>(Func<ILeagueDataProvider, DataT> searcher) where DataT : class
	{
		for (var i = 0; i < m_data_stores.Length; i++)
		{
			var result = searcher(m_data_stores[i]);
			if (result != null)
			{
				return result;
			}
		}

		return null;
	}

	IEventInfo get_event_info_from_any_league(EventId event_id)
	{
		return find_in_any_league((ds) =>
		{
			return ds.eventList.GetById(event_id);
		});
	}

	IPersona get_persona_from_any_league(PersonaId persona_id)
	{
		// The custom-player and career IDs never reach the data stores; each such call builds a
		// new CustomPlayerPersona.
		if (persona_id == PersonaId.CUSTOM_PLAYER_ID || persona_id == PersonaId.CAREER_PERSONA_ID)
		{
			return new CustomPlayerPersona();
		}

		return find_in_any_league((ds) =>
		{
			return ds.personaList.GetById(persona_id);
		});
	}

	void notify_league_changed()
	{
        DORNEMEX.GameState.GSProxy.OnLeagueChanged();
	}

	IEnumerator init_stores()
	{
		// For each league, its data store finishes loading before its persona assets load.
		for (var t = LeagueType.CUP; (int)t < LEAGUE_COUNT; t++)
		{
			ILeagueInfo li = find_league_info(t);
			yield return load_league_data_store(li);
			yield return PersonaAssetWarehouse.LoadAssetsForLeague(t);
		}
	}

	void destroy_stores()
	{
		for (int i = 0; i < m_data_stores.Length; i++)
		{
			if (m_data_stores[i] != null)
			{
				UnityEngine.Object.Destroy(m_data_stores[i].gameObject);
				m_data_stores[i] = null;
			}
		}
	}

	/// <summary>
	/// Clearing the current league info is required: set_league returns early when the requested
	/// league is already current, so without this the default league would not be reapplied and no
	/// change notification would fire.
	/// </summary>
	IEnumerator reload()
	{
		m_inited = false;
		m_cur_league_info = null;
		m_cur_data_store = null;

		yield return PersonaAssetWarehouse.UnloadAssets();
		destroy_stores();
		yield return init_stores();
		yield return init_default_league(false);

		m_inited = true;
	}

	/// <summary>
	/// Does nothing and sends no notification when the league is already current. Otherwise it
	/// reads the info from the current-year warehouse and the store from its slot, then notifies
	/// game state.
	/// </summary>
	IEnumerator set_league(LeagueType league)
	{
		if (m_cur_league_info != null && m_cur_league_info.leagueType == league) {
			yield break;
		}

		m_cur_league_info = find_league_info(league);
		m_cur_data_store = m_data_stores[(int)league];

		notify_league_changed();
	}

	IEnumerator init_default_league(bool check_inited)
	{
		if (check_inited) {
			// On first initialization no league may be set yet; Reload passes false because it has
			// already cleared the field itself.
			Debug.Assert(m_cur_league_info == null);
		}

		yield return set_league(DEFAULT_LEAGUE);
	}

	/// <summary>
	/// Steps run in order: present warehouse, future warehouse, stores, default league. IsInited
	/// stays false until all of them finish.
	/// </summary>
	IEnumerator init_cort()
	{
		var ecr = new ProductiveCoroutine<ILeagueInfoWarehouse>(load_warehouse(GameYearManager.GameYear.PRESENT));
		yield return ecr;
		if (ecr.HasValue())
		{
			m_present_league_warehouse = ecr.Value();
		}
		
		ecr = new ProductiveCoroutine<ILeagueInfoWarehouse>(load_warehouse(GameYearManager.GameYear.FUTURE));
		yield return ecr;
		if (ecr.HasValue())
		{
			m_future_league_warehouse = ecr.Value();
		}

		yield return init_stores();
		yield return init_default_league(true);

		m_inited = true;
	}

	protected override void DestroyImpl()
	{
		// The stores were made persistent, so they outlive their scenes and must be destroyed
		// explicitly here.
		destroy_stores();
	}

	#region ILeague Manager
	ILeagueInfo ILeagueManager.GetCurrentLeagueInfo()
	{
		return m_cur_league_info;
	}

	ILeagueInfo ILeagueManager.GetLeagueInfo(LeagueType league)
	{
		return find_league_info(league);
	}

	ILeagueDataProvider ILeagueManager.GetCurrentLeagueDataProvider()
	{
		return m_cur_data_store;
	}

	ILeagueDataProvider ILeagueManager.GetLeagueDataProvider(LeagueType league)
	{
		// The league value indexes the array directly: a value of 4 or more throws, and a slot is
		// null until its store has loaded. IsValidLeague checks the upper bound.
		return m_data_stores[(int)league];
	}

	bool ILeagueManager.CurrentLeagueMatches(LeagueType league)
	{
		if (m_cur_league_info != null && m_cur_league_info.leagueType == league)
		{
			return true;
		}

		return false;
	}

	IEnumerator ILeagueManager.SetCurrentLeague(LeagueType league)
	{
		// Returns an iterator, so nothing changes until the caller runs it, for example by
		// yielding it from a coroutine.
		return set_league(league);
	}

	IEventInfo ILeagueManager.GetEventInfoFromAnyLeagueByEventId(EventId event_id)
	{
		return get_event_info_from_any_league(event_id);
	}

	IPersona ILeagueManager.GetPersonaFromAnyLeagueByPersonaId(PersonaId persona_id)
	{
		return get_persona_from_any_league(persona_id);
	}

	IEventSet ILeagueManager.GetEventSetFromAnyLeague(EventSetId id)
	{
		// Each store's multiplayerEventSets are scanned linearly, and the first set whose id
		// matches is returned.
		return find_in_any_league((ds) =>
		{
			var eventsets = ds.multiplayerEventSets;
			for (var i = 0; i < eventsets.Length; ++i)
			{
				if (eventsets[i].id == id)
				{
					return eventsets[i];
				}
			}
			return null;
		});
	}

	IEnumerator ILeagueManager.Reload()
	{
		return reload();
	}
	#endregion

	#region DORNEMEX.IInitable
	public static bool IsValidLeague(LeagueType lt)
	{
		// Checks only the upper bound against LEAGUE_COUNT.
		return (int)lt < LEAGUE_COUNT;
	}

	bool IInitable.IsInited()
	{
		return m_inited;
	}
	#endregion

	protected override bool IsReadyToBeUsed()
	{
		return m_inited;
	}
}
