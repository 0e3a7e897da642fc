/*
 * Loads the race's shared prefabs asynchronously at startup and hands out instances of them. Awake
 * makes this object the global instance, registers it as a restrictor with
 * DORNEMEXRaceMessageRelayer and starts load_resources. That coroutine loads each prefab from
 * Resources under PhysicsPrefabs/ into a dictionary keyed by its short name, and loads the initial
 * skybox set into a separate array. The restrictor allows messages only once the last step sets
 * m_is_loaded, so the relayer's start sequence and per-frame events wait for loading. The
 * Instantiate methods look prefabs up by the same names and clone them, some under a given parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Globals;
using DORNEMEX.TrackSupport;
using DORNEMEX.Pitboxes;
using NHostData;
using RaceCameras;

public class DORNEMEXPhysicsPrefabWarehouse : MonoBehaviour, IMGIRaceMessageRelayRestrictor
{
	private static DORNEMEXPhysicsPrefabWarehouse g_global = null;
	/// <summary>
	/// Keyed by the name without PATH_PREFIX and filled by load_resource.
	/// </summary>
	private Dictionary<string, Object> m_loaded_resources = null;
	private bool m_is_loaded = false;

	/// <summary>
	/// One slot per skybox index; null means that skybox is not in memory.
	/// </summary>
	private Transform[] m_loaded_skyboxes = null;
	/// <summary>
	/// Index last passed to InstantiateRaceSkyBox, or -1 before any call.
	/// </summary>
	private int m_skybox_idx = -1;

	/// <summary>
	/// Used only outside the game project, to choose the lite particle prefabs.
	/// </summary>
	[SerializeField] private bool m_track_project_lite_particles = false;

	private const string RES_PATH_TRAINING_LINE	= "TrainingLine";

	private const string RES_PATH_CAR_SHELL		= "CarShell";
	private const string RES_PATH_CAR_WHEEL		= "CarWheel";
	private const string RES_PATH_WHEEL_ROOT	= "WheelRoot";
	private const string RES_PATH_CAR_RIGID_BODY = "CarRigidBody";

	private const string RES_PATH_IN_GAME_OVERLAYS = "InGameOverlays";

	private const string RES_PATH_RACE_SKY_BOX	= "RaceSkyBox";
	//This is a lazy constant that has to be kept in sync with the pXXXXXXXX prefab package associated with this package.
	public const int TOTAL_SKYBOXES = 10;

	private const string RES_PATH_BLACK_SCREEN  = "BlackScreen";

	private const string RES_PATH_TIRE_SMOKE_CONTROLLER = "TireSmokeController";
	private const string RES_PATH_LITE_TIRE_SMOKE_CONTROLLER = "LiteTireSmokeController";
	private const string RES_PATH_WALL_SCRAPE_CONTROLLER = "WallScrapeController";
	private const string RES_PATH_GHOST_DATA_RECORDER	= "GhostDataRecorder";
	private const string RES_PATH_PITBOX_CONTROLLER		= "PitboxController";
	private const string RES_PATH_COLLISION_SPARK_CONTROLLER = "CollisionSparkController";
	private const string RES_PATH_COLLISION_DEBRIS_CONTROLLER = "CollisionDebrisController";
	private const string RES_PATH_GRASS_THROWER_CONTROLLER = "GrassThrowerController";
	private const string RES_PATH_LITE_GRASS_THROWER_CONTROLLER = "LiteGrassThrowerController";
	private const string RES_PATH_CROWD_NOISE			= "CrowdNoise";

	private const string RES_PATH_RACE_CAMERA_PACKAGE		= "RaceCameraPackage";
	
	private const string RES_PATH_RACE_CAMERA_PACKAGE_XBOX			= "RaceCameraPackage";

	private const string RES_PATH_RACE_CAMERA_PACKAGE_PS4 = "RaceCameraPackage";

	private const string PATH_PREFIX				= "PhysicsPrefabs/";
	/// <summary>
	/// Car count from which the game project uses the lite particle prefabs.
	/// </summary>
	private const int LITE_PARTICLE_CAR_COUNT = 25;

	private static T get_loaded_resource<T>(string path) where T : Object
	{
		// The dictionary indexer throws for a path that was never loaded, so this works only after
		// load_resources has reached that resource; the cast type must fit the stored asset.
		return (T)DORNEMEXPhysicsPrefabWarehouse.GetGlobal().m_loaded_resources[path];
	}

	private static GameObject load_and_instantiate<T>(string path) where T : Component
	{
		T t = get_loaded_resource<T>(path);
		// Instantiating a component clones its whole GameObject, and that clone is returned.
		return Instantiate(t).gameObject;
	}

	private static GameObject load_and_instantiate_child<T>(string path, Transform parent_xform) where T : Component
	{
		T t = get_loaded_resource<T>(path);
		return instantiate_child(t, parent_xform);
	}

	private static GameObject instantiate_child<T>(T prefab_component, Transform parent_xform) where T : Component
	{
		GameObject g = Instantiate(prefab_component).gameObject;
		// SetParent with its default arguments keeps the clone's world pose.
		g.transform.SetParent(parent_xform);
		return g;
	}

	private bool is_sane()
	{
		return m_is_loaded;
	}

	private IEnumerator load_resource<T> (string path) where T : Object
	{
		// Example: the path CarShell loads PhysicsPrefabs/CarShell and is stored under CarShell.
		ResourceRequest req = Resources.LoadAsync<T>(PATH_PREFIX + path);
		yield return req;
		// Dictionary.Add throws on a repeated key, so each name may be loaded only once.
		m_loaded_resources.Add(path, req.asset);
	}

	private string get_camera_package_name()
	{
		return RES_PATH_RACE_CAMERA_PACKAGE;
	}

	private string get_sky_package_name(int sky_idx)
	{
		return RES_PATH_RACE_SKY_BOX + sky_idx.ToString();
	}

	private bool use_lite_particles()
	{
		if (!AppManager.AppRunModeIsGameProject())
			return m_track_project_lite_particles;
		// Example: 24 cars use the full prefabs, while 25 or more use the lite ones. The
		// Instantiate methods recompute this, so the car count must give the same answer as during
		// loading for the name to be found.
		return CarList.GetGlobal().Count() >= LITE_PARTICLE_CAR_COUNT;
	}

	private string get_tire_smoke_name()
	{
		return use_lite_particles() ? RES_PATH_LITE_TIRE_SMOKE_CONTROLLER : RES_PATH_TIRE_SMOKE_CONTROLLER;
	}

	private string get_grass_thrower_name()
	{
		return use_lite_particles() ? RES_PATH_LITE_GRASS_THROWER_CONTROLLER : RES_PATH_GRASS_THROWER_CONTROLLER;
	}

	private IEnumerator load_skyboxes()
	{
		// The initial set comes from TimeOfDayToggle and goes through the same method used for
		// later time-of-day changes.
		int[] skybox_set = TimeOfDayToggle.GetInitialSkyboxSet();
		yield return TimeOfDayToggleLoadRaceSkyboxSet(skybox_set);
	}

	private IEnumerator load_resources ()
	{
		// Both containers are created here, so TimeOfDayToggleLoadRaceSkyboxSet needs this
		// coroutine to have started first.
		m_loaded_resources = new Dictionary<string, Object>();

		m_loaded_skyboxes = new Transform[TOTAL_SKYBOXES];

		// Each load finishes before the next starts, since Unity runs a yielded IEnumerator as a
		// nested coroutine.
		yield return load_resource<Transform>(RES_PATH_CAR_SHELL);
		yield return load_resource<Transform>(RES_PATH_CAR_WHEEL);
		yield return load_resource<Transform>(RES_PATH_WHEEL_ROOT);
		yield return load_resource<Rigidbody>(RES_PATH_CAR_RIGID_BODY);

		yield return load_resource<Transform>(RES_PATH_IN_GAME_OVERLAYS);

		yield return load_skyboxes();

		//NOTE: this and the next few are not only model things, but also logic things (that control the models).
		yield return load_resource<Transform>(RES_PATH_BLACK_SCREEN);
		yield return load_resource<DORNEMEXWallScrapeController>(RES_PATH_WALL_SCRAPE_CONTROLLER);
		yield return load_resource<DORNEMEXGhostDataRecorder>(RES_PATH_GHOST_DATA_RECORDER);
		yield return load_resource<DORNEMEXPitboxController>(RES_PATH_PITBOX_CONTROLLER);
		yield return load_resource<DORNEMEXCollisionSparkController>(RES_PATH_COLLISION_SPARK_CONTROLLER);
		yield return load_resource<DORNEMEXCollisionDebrisController>(RES_PATH_COLLISION_DEBRIS_CONTROLLER);
		yield return load_resource<DORNEMEXCrowdNoise>(RES_PATH_CROWD_NOISE);

		yield return load_resource<RaceCameraPackage>(get_camera_package_name());

		//track support
		yield return load_resource<DORNEMEXTrainingLine>(RES_PATH_TRAINING_LINE);

		//player fx
		yield return load_resource<DORNEMEXTireSmokeController>(get_tire_smoke_name());
		yield return load_resource<DORNEMEXGrassThrowerController>(get_grass_thrower_name());

		// Outside the game project, the extra setup waits for AppManager to be inited, which also
		// delays m_is_loaded.
		if (!AppManager.AppRunModeIsGameProject())
		{
			//wait for app to startup before load bits that might want to talk to the app about what it did last lets say
			while (!AppManager.IsInited())
				yield return null;
			LoadPhysCam.DoLoadPhysCam(null);
			Util.Ignore(AtTrackEffects.Instance);
		}
		
		// Set last, so MessagesAreAllowed becomes true only after everything above is in place.
		m_is_loaded = true;
	}

	private void Awake()
	{
		// Overwrites any earlier instance, so GetGlobal returns whichever warehouse woke last.
		g_global = this;
		Util.Ignore(DORNEMEXRaceMessageRelayer.Instance);
		// Registering before loading starts keeps the relayer restricted for the whole load.
		DORNEMEXRaceMessageRelayer.TryAddRestrictor(this);
		StartCoroutine(load_resources());
	}

	private void OnDestroy()
	{
		g_global = null;
	}

	public GameObject InstantiateCarShell()
	{
		return load_and_instantiate<Transform>(RES_PATH_CAR_SHELL);
	}

	public GameObject InstantiateCarWheel()
	{
		return load_and_instantiate<Transform>(RES_PATH_CAR_WHEEL);
	}

	public GameObject InstantiateWheelRoot()
	{
		return load_and_instantiate<Transform>(RES_PATH_WHEEL_ROOT);
	}

	public GameObject InstantiateCarRigidBody()
	{
		return load_and_instantiate<Rigidbody>(RES_PATH_CAR_RIGID_BODY);
	}

	public void InstantiateInGameOverlays(Transform parent_xform)
	{
		load_and_instantiate_child<Transform>(RES_PATH_IN_GAME_OVERLAYS, parent_xform);
	}

	//update the internal state to load the sky boxes passed
	//WARNING: Yikes, this will nuke all the skyboxes, and load the ones asked for.
	// Doesn't leave any skyboxes untouched in the vector.
	public IEnumerator TimeOfDayToggleLoadRaceSkyboxSet(int[] sky_indices)
	{
		//This is the skyboxes we actually want in memory...
		bool[] skyboxes_to_load = new bool[m_loaded_skyboxes.Length];

		//Defaults are all false/unloaded...
		for (int i = 0; i < sky_indices.Length; ++i) {
			// Each index must lie in 0..TOTAL_SKYBOXES-1, or the array write throws.
			skyboxes_to_load[ sky_indices[i] ] = true;
		}

		//unload first, to lower heap need before load
		bool should_gc_assets = false;
		// Clears unwanted skyboxes and keeps wanted ones that are already loaded. Example: with 1
		// and 3 loaded and 3 and 5 asked for, slot 1 is cleared, 3 stays, and 5 is loaded below.
		for (int i =0; i < skyboxes_to_load.Length; ++i)
		{
			if (skyboxes_to_load[i] && m_loaded_skyboxes[i] == null)
				continue; // No files stored, but we want it, do nothing.
			else if (!skyboxes_to_load[i] && m_loaded_skyboxes[i] != null) {
				// Files stored, but we don't want it, unload it.
				m_loaded_skyboxes[i] = null;
				should_gc_assets = true;
			}
			//lists already match
		}

		if (should_gc_assets)
		{
			// Clearing the array reference only leaves the prefab unused; this unload frees it
			// before new skyboxes load, which keeps peak memory lower.
			AsyncOperation unload = Resources.UnloadUnusedAssets();
			while (!unload.isDone) { yield return null; }
		}

		//then load new things
		for (int sky_idx = 0; sky_idx < skyboxes_to_load.Length; ++sky_idx)
		{
			// Example: sky_idx 5 loads PhysicsPrefabs/RaceSkyBox5.
			if (skyboxes_to_load[sky_idx] && m_loaded_skyboxes[sky_idx] == null)
			{
				string sky_box_name = get_sky_package_name(sky_idx);
				ResourceRequest req = Resources.LoadAsync<Transform>(PATH_PREFIX + sky_box_name);
				while (!req.isDone) { yield return null; }
				m_loaded_skyboxes[sky_idx] = (Transform) req.asset;
			}
		}
	}
	
	public GameObject InstantiateRaceSkyBox(Transform parent_xform, int sky_idx)
	{
		// The slot must hold a skybox loaded by the last skybox-set call.
		m_skybox_idx = sky_idx;

		Transform sky_prefab = m_loaded_skyboxes[sky_idx];
		GameObject g = instantiate_child(sky_prefab, parent_xform);
		// Every instance gets the same name, without the index.
		g.name = RES_PATH_RACE_SKY_BOX;
		DORNEMEXProviderManager.GetGlobal().GetPhysXProvider().OverrideParticles();

		return g;
	}

	public int GetSkyboxIdx()
	{
		return m_skybox_idx;
	}

	public RaceCameraPackage InstantiateRaceCameraPackage()
	{
		// Loads synchronously from Resources on each call instead of using the dictionary entry
		// loaded at startup.
		GameObject g = Object.Instantiate(Resources.Load<GameObject>(PATH_PREFIX + get_camera_package_name())).gameObject;
		g.name = RES_PATH_RACE_CAMERA_PACKAGE;
		RaceCameraPackage rcp = g.GetComponent<RaceCameraPackage>();

		return rcp;
	}

	public static GameObject InstantiateBlackScreen()
	{
		// Static so the relayer can call it. The relayer reaches its pre-awake step only after
		// restriction lifts, which, with this warehouse registered, is after loading has finished.
		return load_and_instantiate<Transform>(RES_PATH_BLACK_SCREEN);
	}

	public static DORNEMEXTrainingLine InstantiateTrainingLine(Transform parent_xform)
	{
		return load_and_instantiate_child<DORNEMEXTrainingLine>(RES_PATH_TRAINING_LINE, parent_xform).GetComponent<DORNEMEXTrainingLine>();
	}

	public DORNEMEXTireSmokeController InstantiateTireSmokeController(Transform parent_xform)
	{
		GameObject g = load_and_instantiate_child<DORNEMEXTireSmokeController>(get_tire_smoke_name(), parent_xform);
		return g.GetComponent<DORNEMEXTireSmokeController>();
	}

	public DORNEMEXGrassThrowerController InstantiateGrassThrowerController(Transform parent_xform)
	{
		GameObject g = load_and_instantiate_child<DORNEMEXGrassThrowerController>(get_grass_thrower_name(), parent_xform);
		return g.GetComponent<DORNEMEXGrassThrowerController>();
	}

	public DORNEMEXWallScrapeController InstantiateWallScrapeController()
	{
		GameObject g = load_and_instantiate<DORNEMEXWallScrapeController>(RES_PATH_WALL_SCRAPE_CONTROLLER);
		return g.GetComponent<DORNEMEXWallScrapeController>();
	}

	public DORNEMEXGhostDataRecorder InstantiateGhostDataRecorder(Transform parent_xform)
	{
		GameObject g = load_and_instantiate_child<DORNEMEXGhostDataRecorder>(RES_PATH_GHOST_DATA_RECORDER, parent_xform);
		return g.GetComponent<DORNEMEXGhostDataRecorder>();
	}

	public DORNEMEXPitboxController InstantiatePitBoxController(IPitboxGraphicalObjectCreator goc, IPitStallProvider psp, Transform parent_xform)
	{
		GameObject g = load_and_instantiate_child<DORNEMEXPitboxController>(RES_PATH_PITBOX_CONTROLLER, parent_xform);

		DORNEMEXPitboxController pc = g.GetComponent<DORNEMEXPitboxController>();
		// Init runs right after instantiation, before the controller is returned.
		pc.Init(goc, psp);

		return pc;
	}

	public void CreateVariousRuntimeSupportObjects(Transform parent_xform)
	{
		 load_and_instantiate_child<DORNEMEXCollisionSparkController>(RES_PATH_COLLISION_SPARK_CONTROLLER, parent_xform);
		 load_and_instantiate_child<DORNEMEXCollisionDebrisController>(RES_PATH_COLLISION_DEBRIS_CONTROLLER, parent_xform);
		 load_and_instantiate_child<DORNEMEXCrowdNoise>(RES_PATH_CROWD_NOISE, parent_xform);
	}

	public static DORNEMEXPhysicsPrefabWarehouse GetGlobal()
	{
		// Asserts when no warehouse is alive, that is, before Awake or after OnDestroy.
		DORNEMEXDebug.Assert(g_global != null);
		return g_global;
	}

	bool IMGIRaceMessageRelayRestrictor.MessagesAreAllowed()
	{
		// Allows relayed messages only once load_resources has finished.
		return is_sane();
	}
}
