/*
 * Runs one player's pit-stop crew animation from the moment Init starts the update coroutine until
 * the physics pit-stop status returns to Inactive or a stop is requested. PitAnimController asks
 * PitAnimFactory for a tires-and-fuel animation, or for a repair animation when no tasks animation
 * can be made, and it switches to the repair animation when the status reaches DamageRepair or
 * Penalty. PitAnimFactory loads prefabs and mirrored animator controllers from an asset bundle in
 * Start, then builds instances with the player's uniform, car and tires attached.
 * DamageOnlyAnimInstance is a minimal animation instance whose only behaviour is pausing its
 * animators and destroying itself on Terminate.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.CarManager;
using DORNEMEX.TrackSupport;
using DORNEMEX.Utility;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Utility.Coroutines;
using RaceCameras;
using Overlay;
using System.Collections.Generic;

namespace PitAnim {
	public class PitAnimController : IPauseListener {

		/// <summary>
		/// Subscribes to the pause controller and two game master events that clean_up later
		/// removes, then starts the coroutine that owns the rest of the controller's lifetime.
		/// </summary>
		public void Init(int player_idx, GameObject anim_attach, Vector3 pit_stall_location) {
			m_player_idx = player_idx;
			m_anim_attach = anim_attach;
			m_pit_location = pit_stall_location;
			DORNEMEXPauseController.GetGlobal().Register(this);
			DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
			gm.RestartNewRaceModeEvent += restart_new_race_mode;
			gm.CautionSkipped += caution_skipped;
			DORNEMEXCoroutine.StartCoroutine(update());
		}

		/// <summary>
		/// Stays true until tasks_anim_over or clean_up clears m_task_anim.
		/// </summary>
		public bool IsPlayingTasksAnimation() {
			return m_task_anim != null;
		}

		/// <summary>
		/// Set only at the very end of clean_up, so a true value means both animations are
		/// terminated and every subscription has been released.
		/// </summary>
		public bool IsFinished() { 
			return m_is_finished;
		}

		/// <summary>
		/// Only clears the flag; the loop in update sees it on its next step, exits, and runs
		/// clean_up.
		/// </summary>
		public void Terminate() {
			m_should_update = false;
		}

		void IPauseListener.NotifyPauseStatus(bool pause) {
			if (m_task_anim != null) m_task_anim.NotifyPause(pause);
			if (m_damage_anim != null) m_damage_anim.NotifyPause(pause);
		}
			
		/// <summary>
		/// Reads the player's requested pit tasks once, starts the first animation, then polls the
		/// physics pit-stop status every frame.
		/// </summary>
		IEnumerator update() {

			var ptp = DORNEMEXProviderManager.GetGlobal().GetPitTasksProvider();

			NHostData.PitTasks tasks;
			ptp.Get(out tasks, m_player_idx);

			// The tasks animation fails to start when the viewport uses a camera override or when
			// neither tires nor fuel were requested, and in both cases the repair animation starts
			// at once instead.
			if (!start_pit_task_animation(tasks.tires, tasks.fuel)) {
				start_damage_animation();
			}

			// Starting from Inactive means a first reading of Inactive triggers nothing; the stop
			// only happens after the status has changed to something else and then back.
			PhysType.PitStopStatus status = PhysType.PitStopStatus.Inactive;

			debug_log("START!");
			debug_log("Tasks: TIRES[" + tasks.tires + "] FUEL[" + tasks.fuel + "] DAMAGE[" + tasks.damage + "]");

			while (m_should_update) {

				DORNEMEXGameMaster mgm = DORNEMEXGameMaster.TryGlobal();

				// In spectator mode, or once the game master is gone, nothing is polled and the
				// loop ends only through Terminate, a race restart or a skipped caution.
				if (mgm != null && !mgm.IsSpectatorMode()) {
					PhysType.LCarPitStopStatus ps_status;
					PhysDLL.LMPhysicsGetPitStopStatus(out ps_status, mgm.GetPlayerCar(m_player_idx));

					// Only transitions are handled, so a status that stays in PitTasks adjusts the
					// animation speed once per entry rather than every frame.
					if (ps_status.status != status) {
						status = ps_status.status;
						handle_status_change(ps_status);
					}
				}

				yield return null;

			}

			// Reached whichever path cleared m_should_update, so teardown happens in exactly one
			// place.
			clean_up();

			debug_log("FINISHED!");

			yield break;

		}

		void handle_status_change(PhysType.LCarPitStopStatus ps_status) {

			// Ignores status changes that arrive after a stop was requested.
			if (!m_should_update) {
				return;
			}

			var status = ps_status.status;
			debug_log("Status: " + status);

			switch (status) {
				case PhysType.PitStopStatus.PitTasks:
					maybe_adjust_task_anim_speed(ps_status);
					break;
				case PhysType.PitStopStatus.DamageRepair:
				case PhysType.PitStopStatus.Penalty:
					maybe_play_damage_animation();
					break;
				case PhysType.PitStopStatus.Inactive:
					m_should_update = false;
					break;
				default:
					break;
			}
		}

		void maybe_adjust_task_anim_speed(PhysType.LCarPitStopStatus ps_status) {
			if (m_task_anim != null) {
				m_task_anim.AdjustSpeed(ps_status, m_task_anim_start_time);
			}
		}

		/// <summary>
		/// If a repair animation already exists nothing happens; while the tasks animation is still
		/// playing the repair one is deferred through the flag and started by tasks_anim_over.
		/// </summary>
		void maybe_play_damage_animation() {
			if (m_damage_anim != null) return;
			if (m_task_anim == null) {
				start_damage_animation();
			}
			else {
				m_should_play_damage_anim_after_pit_tasks = true;
			}
		}

		/// <summary>
		/// Called by the tasks animation once it ends; the tasks instance is terminated before any
		/// deferred repair animation starts, so the two never play together.
		/// </summary>
		void tasks_anim_over() {
			debug_log("PitTasks animation finished!");
			m_task_anim.Terminate();
			m_task_anim = null;
			if (m_should_play_damage_anim_after_pit_tasks) {
				start_damage_animation();
			}
		}

		//make sure everything is terminated when this thing suddenly ends. we dont want any leaks or repeating copies.
		void clean_up() {
			if (m_task_anim != null) {
				m_task_anim.Terminate();
				m_task_anim = null;
			}
			if (m_damage_anim != null) {
				m_damage_anim.Terminate();
				m_damage_anim = null;
			}
			// TryGlobal with null checks lets teardown finish even when the pause controller or
			// game master has already been destroyed.
			DORNEMEXPauseController pc = DORNEMEXPauseController.TryGlobal();
			if (pc != null) pc.Unregister(this);
			DORNEMEXGameMaster gm = DORNEMEXGameMaster.TryGlobal();
			if (gm != null) {
				gm.RestartNewRaceModeEvent -= restart_new_race_mode;
				gm.CautionSkipped -= caution_skipped;
			}
			m_is_finished = true;
		}

		/// <summary>
		/// Returns false without creating anything when the default viewport for this player has a
		/// camera override or the factory returns null.
		/// </summary>
		bool start_pit_task_animation(NHostData.PitTires tires, NHostData.PitFuel fuel) {
			int viewport = OverlayHelper.GetDefaultViewportForPlayer(m_player_idx);
			if (RaceCameraPackage.Instance.IsUsingOverride(viewport)) {
				return false;
			}
			var anim_go = PitAnimFactory.Instance.FabricateAnimation(tires, fuel, m_player_idx);
			if (anim_go == null) {
				return false;
			}
			var attach_point = m_anim_attach;
			anim_go.transform.SetParent(attach_point.transform);

			// On tracks with mirrored pit boxes the animation is moved to a fixed local offset;
			// otherwise it sits at the attach object's origin.
			if (DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.mirrorPitBoxes) {
				anim_go.transform.localPosition = new Vector3(0.63f, 0.01f, 0.06f);
			}
			else {
				anim_go.transform.localPosition = Vector3.zero;
			}
				anim_go.transform.localRotation = Quaternion.identity;
			m_task_anim = anim_go.GetComponent<IPitAnimInstance>();
			// This time is kept so AdjustSpeed can later compare the animation's progress with the
			// physics pit-stop timing.
			m_task_anim_start_time = Time.time;
			m_task_anim.Init(m_player_idx);
			m_task_anim.RegisterAnimOverCallback(tasks_anim_over);

			debug_log("Start pit tasks animation!");

			return true;
		}

		void start_damage_animation() {
			// Guard against creating a second repair animation.
			if (m_damage_anim != null) return;
			// The value passed here is the player index, which the factory uses to index player
			// data.
			var anim_go = PitAnimFactory.Instance.FabricateRepairAnimation(m_player_idx);
			anim_go.transform.SetParent(m_anim_attach.transform);
			// World position is set to the stall after parenting, then after the identity local
			// rotation the object moves 1.5 units along its forward, which is the attach object's
			// forward.
			anim_go.transform.position = m_pit_location;
			anim_go.transform.localRotation = Quaternion.identity;
			anim_go.transform.position += anim_go.transform.forward * 1.5f;
			m_damage_anim = anim_go.GetComponent<IPitAnimInstance>();
			m_damage_anim.Init(m_player_idx);

			debug_log("Start damage animation!");
		}

		//In case of /race command, we don't want to keep stuff left from previous session.
		void restart_new_race_mode(PhysType.RaceMode rm) {
			m_should_update = false;
		}
		/// <summary>
		/// A skipped caution ends the pit animation the same way a race restart does.
		/// </summary>
		void caution_skipped() {
			m_should_update = false;
		}

		void debug_log(string log) {
		}
		int m_player_idx;
		Vector3 m_pit_location;
		GameObject m_anim_attach;
		bool m_should_update = true;
		IPitAnimInstance m_task_anim;
		IPitAnimInstance m_damage_anim;
		float m_task_anim_start_time;
		/// <summary>
		/// Set when DamageRepair or Penalty arrives while the tasks animation is still running.
		/// </summary>
		bool m_should_play_damage_anim_after_pit_tasks = false;
		bool m_is_finished = false;

	}

	//Provides pit stop animation prefab and materials
	public class PitAnimFactory : DORNEMEX.Types.MonoSingleton<PitAnimFactory> {

		/// <summary>
		/// Becomes true only when load_assets has finished; before that the prefab dictionary is
		/// incomplete and m_player_infos is null.
		/// </summary>
		public bool IsReady() {
			return m_is_ready;
		}

		public GameObject FabricateAnimation(NHostData.PitTires tires, NHostData.PitFuel fuel, int player_idx) {
			return create_animation(tires, fuel, player_idx);
		}

		/// <summary>
		/// Instantiates the repair prefab, applies the uniform texture when the appearance has one,
		/// adds DamageOnlyAnimInstance, and flips the X scale on mirrored tracks.
		/// </summary>
		public GameObject FabricateRepairAnimation(int player_idx) {

			NHostData.PitTasks tasks_requests;
			DORNEMEXProviderManager.GetGlobal().GetPitTasksProvider().Get(out tasks_requests, player_idx);

			GameObject anim_obj = Instantiate(m_damage_anim_prefab, Vector3.zero, Quaternion.identity);
			var tex_swapper = anim_obj.AddComponent<TextureSwapper>();
			Texture uniform_tex = m_player_infos[player_idx].Appearance.uniform;
			if (uniform_tex != null) {
				tex_swapper.SetTexture("pitcrew_Body", uniform_tex);
			}
			anim_obj.AddComponent<DamageOnlyAnimInstance>();
			if (m_mirror) {
				anim_obj.transform.localScale = new Vector3(-1, 1, 1);
			}

			return anim_obj;

		}

		/// <summary>
		/// The mirror setting is read from the track before asset loading starts, so
		/// create_animation and set_anim_mirrored can rely on it.
		/// </summary>
		void Start() {
			ITrackInfo track = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track;
			m_mirror = track.mirrorPitBoxes;
			StartCoroutine(load_assets());
		}

		protected override void OnDestroy() {
			m_anim_prefabs.Clear();
			m_anim_prefabs = null;
			m_player_infos = null;
			base.OnDestroy();
		}
		
		/// <summary>
		/// Builds the prefab key from a tire prefix and a fuel suffix; for example PIT_TIRES_FOUR
		/// with PIT_FUEL_SPLASH gives "4Tire_splash", and a request with neither tires nor fuel
		/// returns null before any lookup.
		/// </summary>
		GameObject create_animation(NHostData.PitTires tires, NHostData.PitFuel fuel, int player_idx) {

			var pinfo = m_player_infos[player_idx];

			if (tires == NHostData.PitTires.PIT_TIRES_NONE && fuel == NHostData.PitFuel.PIT_FUEL_NONE) {
				return null;
			}

			string anim_tires = null;

			switch (tires) {
				case NHostData.PitTires.PIT_TIRES_FOUR:
					anim_tires = "4Tire_";
					break;
				case NHostData.PitTires.PIT_TIRES_TWO_RIGHT:
					anim_tires = "2TireR_";
					break;
				case NHostData.PitTires.PIT_TIRES_TWO_LEFT:
					anim_tires = "2TireR_"; //no left pit stop animation
					break;
				case NHostData.PitTires.PIT_TIRES_NONE:
					anim_tires = "0Tire_";
					break;
				default:
					break;
			}

			PhysType.LCarComponentStatus cstatus;
			PhysDLL.LMPhysicsGetCarComponentStatus(out cstatus, DORNEMEXGameMaster.GetGlobal().GetPlayerCar(player_idx));

			string anim_fuel = "noFuel";
			if (fuel != NHostData.PitFuel.PIT_FUEL_NONE) {
				var chassis = DORNEMEXProviderManager.GetGlobal().GetDefaultChassis();
				// The capacity is multiplied by 3.79, the liters in a US gallon, and the product
				// is used as the tank size for the ratio below.
				float max_liters = chassis.fuel_capacity * 3.79f; //no, God prohibited it to be a sane value..
				// Splash is chosen when the tank is at least 60% full or the request is a splash
				// or half can; with a capacity of 20 the limit is 75.8, so 50 units of fuel gives
				// 0.66 and picks splash.
				bool has_splash = cstatus.fuel / max_liters >= 0.6f || fuel == NHostData.PitFuel.PIT_FUEL_SPLASH || fuel == NHostData.PitFuel.PIT_FUEL_HALF_CAN;
				anim_fuel = has_splash ? "splash" : "fullFuel";
			}

			string anim_name = anim_tires + anim_fuel;

			var anim_prefab = m_anim_prefabs[anim_name];

			GameObject anim_obj = Instantiate(anim_prefab, Vector3.zero, Quaternion.identity);

			var tex_swapper = anim_obj.AddComponent<TextureSwapper>();
			Texture uniform_tex = m_player_infos[player_idx].Appearance.uniform;
			if (uniform_tex != null) {
				tex_swapper.SetTexture("pitcrew_Body", uniform_tex);
			}

			if (m_mirror) {
				set_anim_mirrored(anim_obj, tires);
			}

			var snap = anim_obj.GetComponent<PitAnimSnapProvider>();
			attach_car_and_tires(pinfo, snap);

			// Every direct child of the new animation is returned inactive.
			for (int i = 0; i < anim_obj.transform.childCount; i++) {
				var child = anim_obj.transform.GetChild(i).gameObject;
				child.SetActive(false);
			}

			var instance = anim_obj.GetComponent<PitAnimInstance>();
			return instance.gameObject;

		}
		
		#region Resource loading

		/// <summary>
		/// Loads every asset one after another from a single bundle while a loading indicator is
		/// shown, and unloads the bundle once all assets are retrieved.
		/// </summary>
		IEnumerator load_assets() {

			const string BUNDLE_NAME = "pitanim.rab";
			const string PREFAB_POSTFIX = "_Pitstop_Prefab";
			const string PREFAB_TRUCK_POSTFIX = "_Pitstop_Truck_Prefab";
			const string PREFAB_DAMAGE_REPAIR = "DamageRepair_Full_Prefab";
			const string MIRROR_0T_ANIM_CONTROLLER_NAME = "Cam_PitSeq_Watkins_0T_controller";
			const string MIRROR_2T_ANIM_CONTROLLER_NAME = "Cam_PitSeq_NH3_2T_WatkinsGlen";
			const string MIRROR_4T_ANIM_CONTROLLER_NAME = "Cam_PitSeq_NH3_4T_WatkinsGlen";

			DORNEMEX.Globals.LoadingIndicator.PushLoad("PitAnimation");

			yield return AssetBundleManager.LoadBundleAsync(BUNDLE_NAME);

			m_player_infos = get_player_infos();

			ILeagueInfo leagueinfo = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo();

			AssetBundleRequest ab_req = null;

			for (int i = 0; i < ANIM_NAMES.Length; i++) {
				// Truck leagues use the truck prefab names, yet the dictionary is keyed by the
				// bare name, so create_animation finds the same keys for every league; for example
				// "4Tire_splash" loads "4Tire_splash_Pitstop_Prefab".
				string anim_name = ANIM_NAMES[i] + (leagueinfo.leagueType == DORNEMEX.LeagueType.TRUCK ? PREFAB_TRUCK_POSTFIX : PREFAB_POSTFIX);
				ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>(BUNDLE_NAME, anim_name);
				yield return ab_req;
				GameObject anim = (GameObject)ab_req.asset;
				m_anim_prefabs.Add(ANIM_NAMES[i], anim);
			}

			// A null entry for the no-tires, no-fuel key.
			m_anim_prefabs.Add("0Tire_noFuel", null);

			ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>(BUNDLE_NAME, PREFAB_DAMAGE_REPAIR);
			yield return ab_req;
			m_damage_anim_prefab = (GameObject)ab_req.asset;

			ab_req = AssetBundleManager.GetAssetFromBundleAsync<RuntimeAnimatorController>(BUNDLE_NAME, MIRROR_0T_ANIM_CONTROLLER_NAME);
			yield return ab_req;
			m_mirror_0T_anim_controller = (RuntimeAnimatorController)ab_req.asset;

			ab_req = AssetBundleManager.GetAssetFromBundleAsync<RuntimeAnimatorController>(BUNDLE_NAME, MIRROR_4T_ANIM_CONTROLLER_NAME);
			yield return ab_req;
			m_mirror_4T_anim_controller = (RuntimeAnimatorController)ab_req.asset;

			ab_req = AssetBundleManager.GetAssetFromBundleAsync<RuntimeAnimatorController>(BUNDLE_NAME, MIRROR_2T_ANIM_CONTROLLER_NAME);
			yield return ab_req;
			m_mirror_2T_anim_controller = (RuntimeAnimatorController)ab_req.asset;

			AssetBundleManager.UnloadBundle(BUNDLE_NAME);

			DORNEMEX.Globals.LoadingIndicator.PopLoad("PitAnimation");

			m_is_ready = true;
		}

		#endregion

		/// <summary>
		/// Only player cars are collected; CarIdx is the car's position in the car list, which
		/// attach_car_and_tires uses to find the live physics car.
		/// </summary>
		PlayerInfo[] get_player_infos() {
			var infos = new List<PlayerInfo>();
			var ctx = CarList.GetGlobal();
			for (int i = 0; i < ctx.Count(); i++) {
				var el = ctx[i];
				if (!el.IsPlayerCar()) continue;
				var appearance = DORNEMEX.CarAppearanceManager.GetCarAppearance(el.passport.appearance_id);
				int player_idx = ((PlayerCarEntry)el).player_idx;
				infos.Add(new PlayerInfo(player_idx, i, appearance));
			}

			return infos.ToArray();

		}

		/// <summary>
		/// Children whose names start with "Cam_" get the mirrored animator controller for the tire
		/// count, and every other child is flipped by a negative X scale.
		/// </summary>
		void set_anim_mirrored(GameObject anim, NHostData.PitTires tires) {
			for (int i = 0; i < anim.transform.childCount; i++) {
				GameObject child = anim.transform.GetChild(i).gameObject;
				if (child.name.StartsWith("Cam_")) {
					var animator = child.GetComponent<Animator>();
					switch (tires) {
						case NHostData.PitTires.PIT_TIRES_NONE:
							animator.runtimeAnimatorController = m_mirror_0T_anim_controller;
							break;
						case NHostData.PitTires.PIT_TIRES_TWO_RIGHT:
						case NHostData.PitTires.PIT_TIRES_TWO_LEFT:
							animator.runtimeAnimatorController = m_mirror_2T_anim_controller;
							break;
						case NHostData.PitTires.PIT_TIRES_FOUR:
							animator.runtimeAnimatorController = m_mirror_4T_anim_controller;
							break;
						default:
							break;
					}
				}
				else {
					child.transform.localScale = new Vector3(-1, 1, 1);
				}
			}
		}

		/// <summary>
		/// Builds a UI car from the player's appearance at the car snap point, and copies blend
		/// values from the player's live car when both cars have a CarBlender, inactive ones
		/// included.
		/// </summary>
		void attach_car_and_tires(PlayerInfo pinfo, PitAnimSnapProvider snap_pvdr) {

			var car_snap = snap_pvdr.GetCarSnap();
			var appearance = pinfo.Appearance;
			DORNEMEX.CarManager.CarModel model = appearance.model;
			CarInstanceUI car = DORNEMEX.CarManager.CarManager.CreateUICarForPitStop(model, appearance.league);
			car.SetPaintjob(pinfo.Appearance);
			car.transform.SetParent(car_snap);
			car.transform.localPosition = Vector3.zero;
			car.transform.localRotation = Quaternion.identity;

			var car_object = DORNEMEXPhysXProvider.GetGlobal().GetCarGameObject(pinfo.CarIdx);
			CarInstancePlayer player_car_instance = car_object.GetComponentInChildren<CarInstancePlayer>();

			CarBlender appearance_blender = car.gameObject.GetComponentInChildren<CarBlender>(true);
			CarBlender player_car_blender = player_car_instance.gameObject.GetComponentInChildren<CarBlender>(true);

			if(player_car_blender != null && appearance_blender != null) {
				appearance_blender.CopyBlendsFrom(player_car_blender);
			}
			
			attach_tires(appearance, snap_pvdr, car);

		}

		/// <summary>
		/// Indices 0 to 3 reuse the fake car's own tires as old tires, and 4 to 7 create new tires;
		/// the location is i % 4, so i = 5 is a new tire at location 1, and snaps that are missing
		/// are skipped.
		/// </summary>
		void attach_tires(ICarAppearance appearance, PitAnimSnapProvider snap_pvdr, CarInstanceUI fake_car) {
			for (int i = 0; i < TIRE_MAX; i++) {
				PitAnimSnapProvider.TireLocation loc = (PitAnimSnapProvider.TireLocation)(i % 4);
				bool old_tire = i < 4;
				PitAnimSnapProvider.TireSnapType type = old_tire ? PitAnimSnapProvider.TireSnapType.Old : PitAnimSnapProvider.TireSnapType.New;
				var snap = snap_pvdr.GetTireSnap(type, loc);
				if (snap == null) continue;
				GameObject tire = old_tire
					? fake_car.m_tires[i].gameObject
					: DORNEMEX.CarManager.CarManager.CreateTireUsingCarAppearance(appearance.id, 0);
				tire.transform.SetParent(snap);
				tire.transform.localPosition = Vector3.zero;
				if (m_mirror) {
					// Mirrored pit boxes turn each tire 180 degrees about Y.
					tire.transform.localRotation = Quaternion.Euler(new Vector3(0, 180.0f, 0));
				}
				else {
					tire.transform.localRotation = Quaternion.identity;
				}
			}
		}

		struct PlayerInfo {
			public int PlayerIdx;
			public int CarIdx;
			public ICarAppearance Appearance;

			public PlayerInfo(int pidx, int cidx, ICarAppearance appearance) {
				PlayerIdx = pidx; CarIdx = cidx; Appearance = appearance;
			}
		}

		/// <summary>
		/// Dictionary keys for every prefab loaded from the bundle; the eight entries match
		/// ANIMATION_CNT.
		/// </summary>
		static readonly string[] ANIM_NAMES = {
			"0Tire_fullFuel",
			"0Tire_splash",
			"2TireR_fullFuel",
			"2TireR_noFuel",
			"2TireR_splash",
			"4Tire_fullFuel",
			"4Tire_noFuel",
			"4Tire_splash"
		};

		GameObject m_damage_anim_prefab;
		PlayerInfo[] m_player_infos;
		const int ANIMATION_CNT = 8;
		const int TIRE_MAX = 8;

		RuntimeAnimatorController m_mirror_0T_anim_controller;
		RuntimeAnimatorController m_mirror_2T_anim_controller;
		RuntimeAnimatorController m_mirror_4T_anim_controller;
		Dictionary<string, GameObject> m_anim_prefabs = new Dictionary<string, GameObject>(ANIMATION_CNT);
		bool m_is_ready = false;
		bool m_mirror;

	}

	/// <summary>
	/// Repair animation instance that ignores speed adjustment and never calls an end callback, so
	/// it stays alive until terminated.
	/// </summary>
	public class DamageOnlyAnimInstance : MonoBehaviour, IPitAnimInstance {

		void IPitAnimInstance.Init(int player_idx) {}

		void IPitAnimInstance.AdjustSpeed(PhysType.LCarPitStopStatus ps_status, float start_time) { }

		void IPitAnimInstance.RegisterAnimOverCallback(System.Action anim_over){}

		/// <summary>
		/// m_is_alive is cleared in OnDestroy, so terminating an already destroyed instance does
		/// nothing.
		/// </summary>
		void IPitAnimInstance.Terminate() {
			if(m_is_alive) Destroy(gameObject);
		}

		/// <summary>
		/// Pausing disables every child Animator and resuming enables them again.
		/// </summary>
		void IPitAnimInstance.NotifyPause(bool pause) {
			var animators = GetComponentsInChildren<Animator>();
			foreach(var anim in animators) {
				anim.enabled = !pause;
			}
		}

		void OnDestroy() {
			m_is_alive = false;
		}

		bool m_is_alive = true;

	}

} //namespace PitAnim
