using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;//dictionary
using UnityEngine;
using UnityEngine.SceneManagement;

using DORNEMEX.Input;
using DORNEMEX.Types;

using DORNEMEX.Debug;

namespace DORNEMEX.Globals
{
	/// <summary>
	/// Global bootstrap, created once from AppBegin. It builds the persistent root object and the
	/// core MonoBehaviour systems, then finishes setup in the init_game coroutine.
	/// </summary>
	public class AppManager : LazySingleton<AppManager>
	{
		public enum AppRunModeType
		{
			INVALID,
			TRACK_PROJECT,
			GAME_PROJECT,
		};

		private static AppRunModeType s_run_mode = AppRunModeType.INVALID;

		private Dictionary<Type, GameObject> m_dict;
		private GameObject m_appManager_go;
		private bool m_is_inited;

		public AppManager()
		  : base(BaseSingletonFlags.NONE)
		{
			Application.backgroundLoadingPriority = ThreadPriority.High;
			Cursor.visible = false;
			m_appManager_go = new GameObject(GetAppManagerObjectName());
			// The root survives scene loads, so every system parented under it stays alive across
			// scenes.
			MonoBehaviour.DontDestroyOnLoad(m_appManager_go);
			m_dict = new Dictionary<Type, GameObject>();

			// MessageRelay is created first so on_quit can subscribe at once. Its true-quit event
			// tears this singleton down.
			instantiate_go<MessageRelay>("MessageRelay");
			MessageRelay.Instance.e_OnTrueApplicationQuit += on_quit;
			instantiate_go<ErrorHandler>("ErrorHandler");
			instantiate_go<DORNEMEX.Utility.Coroutines.DORNEMEXCoroutineMaster>("DORNEMEXCoroutineMaster");
			instantiate_go<DORNEMEX.Utility.AssetBundles.AssetBundleManager>("AssetBundleManager");

			// Setup continues asynchronously. IsInited stays false until init_game ends, and
			// MessageRelay drops every event until then.
			DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(init_game());
		}

		void on_quit()
		{
			Destroy();
		}

		//only reason this is split is because edit modes
		//are initialized after Start() is received so it
		//is too late for rock
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		static void AppPreBegin()
		{
			DORNEMEX.Debug.Log.Instance.LogBegin();
		}
		[RuntimeInitializeOnLoadMethod]
		static void AppBegin()
		{
			// Defaults to TRACK_PROJECT only when SetAppRunMode has not already set a mode, so an
			// earlier choice is kept.
			if(s_run_mode == AppRunModeType.INVALID)
			{
				s_run_mode = AppRunModeType.TRACK_PROJECT;
			}

			//singleton creates a new instance
			new AppManager();
		}

		static string GetAppManagerObjectName()
		{
			return "DORNEMEX System Objects";
		}

		static ResourceRequest make_resource_request(string name, bool game_year_agnostic)
		{
			if (game_year_agnostic)
			{
				return DORNEMEXResources.LoadAsyncGameYearAgnostic(name);
			}

			return DORNEMEXResources.LoadAsync(name);
		}

		IEnumerator create_initable(IInitable obj)
		{
			while (!obj.IsInited())
			{
				yield return null;
			}
		}

		/// <summary>
		/// Loads the prefab, parents an instance under parent, then waits until every IInitable
		/// component on it reports inited. A missing asset is only logged, and the coroutine ends
		/// without waiting.
		/// </summary>
		IEnumerator instantiate_initable_as_child(string name, GameObject parent, bool game_year_agnostic)
		{
			ResourceRequest req = make_resource_request(name, game_year_agnostic);

			yield return req;

			UnityEngine.Object prefab = req.asset;

			if (prefab == null)
			{
				Log.LogReportFormat("AppManager: {0} is null", name);
			}
			else
			{
				GameObject obj = GameObject.Instantiate(prefab) as GameObject;

				obj.transform.SetParent(parent.transform);

				IInitable[] initables = obj.GetComponents<IInitable>();

				foreach (IInitable initable in initables)
				{
					//create a busy loop since monostates are updated
					//after Start and thus after this method is called.
					while (!initable.IsInited())
					{
						yield return null;
					}
				}
			}
		}

		IEnumerator instantiate_prefab_as_child(string name, GameObject parent, bool game_year_agnostic)
		{
			ResourceRequest req = make_resource_request(name, game_year_agnostic);

			yield return req;

			UnityEngine.Object prefab = req.asset;

			if (prefab == null)
			{
				Log.LogReportFormat("AppManager: {0} is null", name);
			}
			else
			{
				GameObject obj = GameObject.Instantiate(prefab) as GameObject;

				obj.transform.SetParent(parent.transform);
			}
		}

		void instantiate_go<T>(string name)
		{
			GameObject go = new GameObject(name, typeof(T));

			// A second call with the same T replaces the stored object, and the earlier one is no
			// longer tracked or reparented.
			m_dict[typeof(T)] = go;//adds a new key if there isn't one.
		}

		IEnumerator load_prefabs()
		{
			yield return GameDataManager.CreateAsync();
			yield return DORNEMEXResources.LoadAsyncResourcesFromScene("GlobalResourceScene");
		}

		IEnumerator load_late_prefabs()
		{
			yield break;
		}

		IEnumerator init_game()
		{
			// Defers the sequence by one frame, so none of the steps below run inside the
			// constructor call.
			yield return null;

			//order is significant here.

			//the following need the resources loaded first
			//(MessageRelay and ErrorHandler are being created while loading is up)

			//those things which do not depend upon other DORNEMEX systems
			new TimeConfigurator();
			new DORNEMEX.Utility.FileIO.FileManager();
			new DORNEMEX.Utility.MemCard.MemCardSystem();

			//these things which register in interfaces for monostate objects,
			//so do not place this things after them.
			new ApplicationState();
			new LoadingIndicator();
			new InputSys();
			new PlatformProxy();

			//other objects
			new GameYearManager();	//needs to be initialized before asset warehouse
			new PersonaAssetWarehouse(); //need to create before asset warehouse so things can
											//register for its events
			yield return PersonaAssetWarehouse.Setup();

			// Blocks until LeagueManager reports inited before anything later in the sequence
			// runs.
			yield return create_initable(new LeagueManager()); //is used by asset warehouse

			//do not move this up with MemCard objects, this depends on PersonaAssetWarehouse for the equipment
			new GameState.CareerCharacterState();

			yield return load_prefabs();

			//to gamestate objects
			new MoviePlayer();

			//anything which uses player prefs should be init after PlatformInit
			yield return PlatformProxy.PlatformInit();

			// Moves the objects made by instantiate_go under the persistent root once platform
			// init is done.
			foreach (GameObject go in m_dict.Values)
			{
				go.transform.SetParent(m_appManager_go.transform);
			}

			// Headless test builds get an AffirmingInputDevice registered and bound to player 0.
			if(PlatformProxy.platformFeatures.GetCommandLineParams().IsHeadlessMultiplayerTestBuild())
			{
				AffirmingInputDevice ai_dev = new AffirmingInputDevice();
				InputSys.Global().RegisterDevice(ai_dev);
				InputSys.Global().GetPlayerControls(0).AssociateDevice(ai_dev);
			}

			// Unity's global limits and the platform renderer get the same range, min 2 and max 8.
			// Keep both calls in step.
			UnityEngine.Texture.SetGlobalAnisotropicFilteringLimits(2, 8);	//this is required for neds -- heat3 -- 2642
			PlatformProxy.platformFeatures.GetRenderer().SetAnisotropicFilteringLimits(2, 8);

            //Be the last line in this coroutine sequence, being bump on a log
            m_is_inited = true;
		}

		/// <summary>
		/// Throws KeyNotFoundException when T was never registered through instantiate_go.
		/// </summary>
		public T GetManager<T>()
		{
			return m_dict[typeof(T)].GetComponent<T>();
		}

		public static GameObject GetAppManagerGameObject()
		{
			return Instance.m_appManager_go;
		}

		public static GameObject CreateSysGameObject(string name)
		{
			GameObject go = new GameObject(name);

			go.transform.SetParent(Instance.m_appManager_go.transform);

			return go;
		}

		public static bool IsInited()
		{
			return Instance.m_is_inited;
		}

		public static string GetApplicationUserDirectoryPath()
		{
			// Where USERPROFILE is unset, path is null and Path.Combine throws
			// ArgumentNullException.
			string path = System.Environment.GetEnvironmentVariable("USERPROFILE");
			string sub = Application.productName;

			return Path.Combine(path, sub);
		}

		public static void SetAppRunMode(AppRunModeType m)
		{
			s_run_mode = m;
		}

		public static bool AppRunModeIsGameProject()
		{
			return s_run_mode == AppRunModeType.GAME_PROJECT;
		}
	}
}
