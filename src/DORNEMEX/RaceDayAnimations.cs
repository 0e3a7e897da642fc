/*
 * Builds a separate race-day garage scene at the player's pit stall. Start additively loads a
 * garage rig and one light group for each time-of-day the event needs, and sets m_done_loading,
 * which MessagesAreAllowed reports to the race message relayer. ActivateAnim must come after that
 * loading because it instantiates m_garage_rig_prefab. It places the rig, adds a driver, pre-race
 * objects and the player's car, and overrides the viewport camera with the light group's camera.
 * SetSkyIndex can be called before or after activation, and DeactivateAnim tears down everything
 * ActivateAnim built. The car is drawn by hand on every relayed update through do_update instead
 * of by its own renderers.
 */
using DORNEMEX;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using DORNEMEX.CarManager;
using DORNEMEX.CharacterManager;
using NHostData;
using DORNEMEX.TrackSupport;
using DORNEMEX.Utility;
using DORNEMEX.Types;
using DORNEMEX.VictorySequenceManager;

namespace DORNEMEX {
	public class RaceDayAnimations : MonoSingleton<RaceDayAnimations>, IMGIRaceMessageRelayRestrictor {

		/// <summary>
		/// The viewport whose camera is overridden and whose default player's car is shown.
		/// </summary>
		const int VIEWPORT_IDX = 0;
		/// <summary>
		/// Size of the light prefab array, indexed by garage time-of-day index;
		/// sky_idx_to_garage_tod_idx only returns 0, 3 or 5, so every index fits.
		/// </summary>
		const int MAX_LIGHT_GROUPS = 10;
		const string COMMON_SCENE_NAME = "TrackGarage_Resources_Common";
		/// <summary>
		/// Filled with "Dirt_" or an empty string and the garage time-of-day index, so a dirt
		/// league at index 3 gives "TrackGarage_Dirt_Resources_TOD3".
		/// </summary>
		const string LIGHT_SCENE_NAME_TEMPLATE = "TrackGarage_{0}Resources_TOD{1}";
		/// <summary>
		/// Same shape as the scene template, used by update_tod to find the light group child under
		/// the instantiated rig.
		/// </summary>
		const string LIGHT_PREFAB_NAME_TEMPLATE = "TrackGarage_{0}Cam_Lights_TOD{1}";
		/// <summary>
		/// Material name that TextureSwapper retargets when the uniform texture is applied.
		/// </summary>
		const string UNIFORM_MAT_NAME = "L_Body";

		/// <summary>
		/// Only set at the end of Start, after every prefab has been loaded.
		/// </summary>
		bool m_done_loading = false;
		GameObject m_garage_rig_prefab;
		int m_garage_layer;
		int m_garage_no_sunlight_layer;
		/// <summary>
		/// Last value from SetSkyIndex; update_tod maps it to a garage time-of-day index.
		/// </summary>
		int m_sky_index;

		/// <summary>
		/// Non-null exactly between ActivateAnim and DeactivateAnim, and both methods use it as
		/// their guard.
		/// </summary>
		GameObject m_garage_rig;
		GameObject m_current_light_group;
		Camera m_camera;
		CarInstanceUI m_car_instance;
		CarBlender m_car_blender;
		CarBlender.CarPropertyBlockHandler m_car_lod0_pbh;
		/// <summary>
		/// Null means do_update has nothing to draw and returns at once.
		/// </summary>
		SubmeshRenderer[] m_car_renderers;

		/// <summary>
		/// Written to _RimWeight on the car's property block every update.
		/// </summary>
		[SerializeField] float m_rim_emission_weight = 0.1f;
		/// <summary>
		/// ActivateAnim picks a setup index from 1 to this value inclusive.
		/// </summary>
		[SerializeField] int m_locator_setups = 3;



		protected override void Awake() {
			base.Awake();

			// Uses the same test that gates Start, so a restrictor is only registered when Start
			// will go on to load and set m_done_loading.
			if (may_need_to_activate()) {
				DORNEMEXRaceMessageRelayer.TryAddRestrictor(this);
			}

			//these two need to exist to make this whole thing worth even doing
			m_garage_layer = LayerMask.NameToLayer("TrackGarage");
			m_garage_no_sunlight_layer = LayerMask.NameToLayer("TrackGarage_NoSunlight");
		}

		/// <summary>
		/// Unity runs an IEnumerator Start as a coroutine, so each scene load below completes
		/// before the next one begins.
		/// </summary>
		IEnumerator Start() {
			if (!may_need_to_activate()) {
				yield break;
			}

			IEventInfo current_event = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
			int practice_sky = current_event.practiceSkyIdx;
			int qualify_sky = current_event.qualifySkyIdx;
			// The race sky comes from TimeOfDayToggle, while the practice and qualifying skies
			// come from the event info.
			int race_sky = TimeOfDayToggle.GetRaceDayRaceSkyIndex();

			// Iterator methods cannot take out or ref parameters, so the loaded object is handed
			// back through this delegate.
			SetResult set_garage_rig_prefab = (GameObject obj) => { m_garage_rig_prefab = obj; };
			yield return load_prefab_from_scene(set_garage_rig_prefab, gameObject, COMMON_SCENE_NAME);

			//pre-load lights stuff, note sky to tod is by the rules hardcoded in the assets
			GameObject[] light_group_prefabs = new GameObject[MAX_LIGHT_GROUPS];
			// The prefabs are parented under the rig prefab, so instantiating the rig later copies
			// them too; the array only stops the same scene from loading twice. For example, skies
			// 1, 2 and 4 map to indices 0, 0 and 3, which means two loads.
			yield return load_light_prefab_if_needed(light_group_prefabs, m_garage_rig_prefab, practice_sky);
			yield return load_light_prefab_if_needed(light_group_prefabs, m_garage_rig_prefab, qualify_sky);
			yield return load_light_prefab_if_needed(light_group_prefabs, m_garage_rig_prefab, race_sky);

			m_done_loading = true;
		}

		/// <summary>
		/// False in splitscreen or in a track project, where the garage is never set up.
		/// </summary>
		static bool may_need_to_activate() {
			return (!Overlay.OverlayHelper.IsSplitscreen()) && (!Overlay.OverlayHelper.IsTrackProject());
		}

		/// <summary>
		/// Sky 3 or 4 maps to 3, sky 5 or 6 maps to 5, and every other value, including
		/// out-of-range ones, maps to 0.
		/// </summary>
		static int sky_idx_to_garage_tod_idx(int sky_idx) {
			switch (sky_idx) {
				case 0: return 0;
				case 1: return 0;
				case 2: return 0;
				case 3: return 3;
				case 4: return 3;
				case 5: return 5;
				case 6: return 5;
				case 7: return 0;
				case 8: return 0;
				case 9: return 0;
				default: return 0;
			}
		}

		static IEnumerator load_light_prefab_if_needed(GameObject[] light_groups, GameObject parent, int sky_idx) {
			int garage_tod_idx = sky_idx_to_garage_tod_idx(sky_idx);
			// This slot was already filled by an earlier sky that maps to the same time-of-day
			// index.
			if (light_groups[garage_tod_idx] != null) {
				yield break;
			}

			string dirt_str = (DORNEMEXOptionsHub.GetGlobal().GetLeague() == LeagueType.DIRT) ? "Dirt_" : string.Empty;
			string scene_name = string.Format(LIGHT_SCENE_NAME_TEMPLATE, dirt_str, garage_tod_idx);
			GameObject light_group = null;
			SetResult set_light_group = (GameObject obj) => { light_group = obj; };
			yield return load_prefab_from_scene(set_light_group, parent, scene_name);

			light_groups[garage_tod_idx] = light_group;
		}

		/// <summary>
		/// Loads the scene additively and takes its first root object. It moves that object into
		/// the parent's scene before unloading, because unloading a scene destroys the objects
		/// still in it. The object is left inactive under the parent so it serves only as a
		/// template.
		/// </summary>
		static IEnumerator load_prefab_from_scene(SetResult output, GameObject parent, string scene_name) {
			yield return SceneManager.LoadSceneAsync(scene_name, LoadSceneMode.Additive);
			Scene loaded_scene = SceneManager.GetSceneByName(scene_name);
			Scene parent_scene = parent.scene;
			GameObject[] roots = loaded_scene.GetRootGameObjects();
			GameObject result = roots[0];
			SceneManager.MoveGameObjectToScene(result, parent_scene);
			result.transform.SetParent(parent.transform);
			result.SetActive(false);
			output(result);

			yield return SceneManager.UnloadSceneAsync(loaded_scene);

			//unity docs say calling unload unloads assets that are in there, but don't seem to have any way
			//  of actually cleaning up the leftover scene management stuff, and don't state  that it does...
		}

		/// <summary>
		/// Depth-first walk with an explicit stack instead of recursion. The caller passes the
		/// stack so it can be reused, and it is cleared first so any leftover contents don't
		/// matter.
		/// </summary>
		static void set_layer_recursively(GameObject obj, int layer, List<GameObject> stack) {
			stack.Clear();
			stack.Add(obj);

			while (stack.Count > 0) {
				GameObject cur = stack[stack.Count - 1];
				stack.RemoveAt(stack.Count - 1);

				cur.layer = layer;
				Transform xform = cur.transform;

				for (int j = 0; j < xform.childCount; j++) {
					Transform child_xform = xform.GetChild(j);
					stack.Add(child_xform.gameObject);
				}
			}
		}

		/// <summary>
		/// Each child of the pre-race object root is cloned onto the first locator child that has
		/// the same name. Children without a matching locator are skipped, and the break stops a
		/// single child from being cloned onto several locators.
		/// </summary>
		static void create_objects_from_loaded_prerace_objects(Transform locator_root, int layer, Texture uniform) {
			//loaded prerace object names should match the locator names as per the setups
			List<GameObject> stack = new List<GameObject>();
			var obj = VictorySequenceManager.VictorySequenceManager.GetPreraceObjects();
			Transform obj_xform = obj.transform;

			for (int i = 0; i < obj_xform.childCount; ++i) {
				GameObject child = obj_xform.GetChild(i).gameObject;

				for (int j = 0; j < locator_root.childCount; ++j) {
					Transform other_xform = locator_root.GetChild(j);
					GameObject other = other_xform.gameObject;
					if (child.name != other.name) {
						continue;
					}

					GameObject new_obj = Instantiate(child);
					set_layer_recursively(new_obj, layer, stack);
					// Passing false keeps the clone's local transform, so it sits relative to the
					// locator.
					new_obj.transform.SetParent(other_xform, false);
					apply_uniform(new_obj, uniform);
					new_obj.SetActive(true);
					break;
				}
			}
		}

		/// <summary>
		/// get_group_name("Driver_Locator", true, 2) gives "Driver_Locator_Dirt2"; the dirt marker
		/// here is a suffix, unlike the "Dirt_" prefix used in the light templates.
		/// </summary>
		static string get_group_name(string base_str, bool dirt, int idx) {
			string dirt_str = (dirt) ? "_Dirt" : string.Empty;
			return string.Format("{0}{1}{2}", base_str, dirt_str, idx);
		}

		static void disable_lod(CarBlender blender, CarLOD lod) {
			var pbh = blender.GetCarPropertyBlockHandler(lod);
			pbh.renderer.enabled = false;
		}

		//OnPostRender is already overloaded for the DORNEMEX camera shit...
		void do_update() {
			if (m_car_renderers == null) { return; }

			m_car_blender.SetCarProperties(m_car_lod0_pbh);
			m_car_lod0_pbh.pblock.SetFloat("_RimWeight", m_rim_emission_weight);
			for (int i = 0; i < m_car_renderers.Length; i++) {
				m_car_renderers[i].Draw(m_camera);
			}
		}

		/// <summary>
		/// Looks up the light group for the current sky under the instantiated rig. If found, it
		/// releases the old camera override, swaps which group is active, takes that group's camera
		/// (including an inactive one), configures it and overrides the viewport with it. If no
		/// group matches, the previous group and camera stay in use.
		/// </summary>
		void update_tod() {
			int garage_tod_idx = sky_idx_to_garage_tod_idx(m_sky_index);

			string dirt_str = (DORNEMEXOptionsHub.GetGlobal().GetLeague() == LeagueType.DIRT) ? "Dirt_" : string.Empty;
			string light_group_name = string.Format(LIGHT_PREFAB_NAME_TEMPLATE, dirt_str, garage_tod_idx);
			Transform light_group_xform = m_garage_rig.transform.Find(light_group_name);
			if (light_group_xform != null) {
				if (m_camera != null) {
					// Ending the old override first means only one garage camera is registered
					// with the viewport at a time.
					RaceCameras.RaceCameraPackage.Instance.EndOverrideCamera(VIEWPORT_IDX, m_camera);
				}

				//maybe want these to be instantiated at load time instead
				if (m_current_light_group != null) {
					m_current_light_group.SetActive(false);
				}

				m_current_light_group = light_group_xform.gameObject;
				m_current_light_group.SetActive(true);

				m_camera = m_current_light_group.GetComponentInChildren<Camera>(true);

				//set these here since we don't necessarily get to reset them in deactivate
				m_camera.cullingMask = (1 << m_garage_layer) | (1 << m_garage_no_sunlight_layer);
				m_camera.clearFlags = CameraClearFlags.SolidColor;
				m_camera.backgroundColor = Color.black;

				//also leave this FOV alone, the sub-cameras inherit it, and the corner pins should be locked down to whatever it is in child space
				RaceCameras.RaceCameraPackage.Instance.BeginOverrideCamera(VIEWPORT_IDX, m_camera);

				//don't render the live environment in addition to the garage...
				NativeCamera nat_camera = m_camera.GetComponent<NativeCamera>();
				if (nat_camera != null) {
					nat_camera.enabled = false;
				}

			} else {
				// maybe this is a thing that can happen for some reason?
				// this way of activating seems lazy anyway...
				// currently if we don't have a matching prefab for the tod value, we just leave
				// it as is from the previous vslot
			}
		}

		/// <summary>
		/// Reads the uniform texture from player 0's car appearance through its passport's
		/// appearance id.
		/// </summary>
		static Texture get_uniform() {
			DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
			int my_car_id = gm.GetPlayerCar(0);

			//actual spin down struct usage, although we have no reason to believe we have access to the car prize after the race
			// its hot in performance terms, but whatever.
			CarEntry ce = CarList.GetGlobal()[my_car_id];
			var appearance = CarAppearanceManager.GetCarAppearance(ce.passport.appearance_id);

			return appearance.uniform;
		}

		/// <summary>
		/// A null uniform leaves the object untouched; otherwise an existing TextureSwapper is
		/// reused rather than a second one being added.
		/// </summary>
		static void apply_uniform(GameObject obj, Texture uniform) {
			if (uniform != null) {
				TextureSwapper ts = obj.GetComponent<TextureSwapper>();
				if (ts == null) {
					ts = obj.AddComponent<TextureSwapper>();
				}
				ts.SetTexture(UNIFORM_MAT_NAME, uniform);
			}
		}

		/// <summary>
		/// Creates a CT_ANIM character, keeps its local transform under the locator, applies the
		/// uniform and moves the whole hierarchy to the garage layer.
		/// </summary>
		void setup_driver(Transform parent_xform, Texture uniform) {
			var char_inst = CharacterManager.CharacterManager.CreateCharacter(CharacterType.CT_ANIM, 0);
			GameObject obj = char_inst.GetGameObject();
			Transform xform = obj.transform;
			xform.SetParent(parent_xform, false);
			apply_uniform(obj, uniform);
			//this might get overridden by the animation it takes affect...?
			set_layer_recursively(obj, m_garage_layer, new List<GameObject>());
		}


		/// <summary>
		/// The index is always stored; when the rig does not exist yet, ActivateAnim's own
		/// update_tod call applies it later.
		/// </summary>
		public void SetSkyIndex(int sky_idx) { //is the next sky index
			m_sky_index = sky_idx;
			if (m_garage_rig != null) {
				//only need to update if the gameobject has been instantiated, otherwise just set the index
				update_tod();
			}
		}

		/// <summary>
		/// Does nothing while a rig already exists, so repeated calls never build a second garage.
		/// </summary>
		public void ActivateAnim() {
			if (m_garage_rig == null) { //Will only ever be null at app purge, don't need to reset

				//instantiate the garage rig prefab
				m_garage_rig = Instantiate(m_garage_rig_prefab, transform);
				m_garage_rig.SetActive(true);
				Transform garage_root_xform = m_garage_rig.transform;

				//keep visibility on the correct prefab
				update_tod();

				DORNEMEXRaceMessageRelayer.Instance.e_OnUpdate += do_update;
				TimeOfDayToggle.GetGlobal().RaceDayOverrideLights(true);

				//pick a rando
				int setup_idx = Random.Range(1, m_locator_setups + 1); //min is inclusive, max is NOT PS

				bool dirt = DORNEMEXOptionsHub.GetGlobal().GetLeague() == LeagueType.DIRT;
				// Without dirt and with setup 2, these become "Animated_Objects2" and
				// "Driver_Locator2".
				string garage_objects = get_group_name("Animated_Objects", dirt, setup_idx);
				string locator_objects = get_group_name("Driver_Locator", dirt, setup_idx);

                Transform garage_objects_xform = garage_root_xform.Find(garage_objects);
                // The car is parented directly to Car_Locator, and the driver locator is searched
                // among that locator's children.
                Transform garage_locator_xform = garage_root_xform.Find("Car_Locator");

                //retrieve uniform texture
                var uni_tex = get_uniform();

                //setup driver on drivers locator
                Transform driver_locator_xform = garage_locator_xform.Find(locator_objects);
                if (driver_locator_xform != null) {
                    setup_driver(driver_locator_xform, uni_tex);
                }

				//instantiate any pre-race objects found and stick them on their respective locators
				create_objects_from_loaded_prerace_objects(garage_objects_xform, m_garage_layer, uni_tex);

				//instantiate my_car from my_provider touching DORNEMEX stuff
				DORNEMEXProviderManager pm = DORNEMEXProviderManager.GetGlobal();
				IPitStallProvider psp = pm.GetPitStallProvider();
				ITerrainProvider tp = pm.GetTerrainProvider();
				CarList cl = CarList.GetGlobal();
				// The car shown here belongs to the viewport's default player, and the stall
				// lookup below uses the same car.
				int viewport = Overlay.OverlayHelper.GetDefaultPlayerForViewport(VIEWPORT_IDX);
				DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
				int my_car = gm.GetPlayerCar(viewport);
				var appearance_id = cl[my_car].passport.appearance_id; //no ce, because I don't trust it to retain pjid stuff
				var appearance = CarAppearanceManager.GetCarAppearance(appearance_id);
				m_car_instance = CarManager.CarManager.CreateUICarForTrackGarage(appearance.model, appearance.league);
				m_car_instance.SetPaintjob(appearance);
				GameObject obj = m_car_instance.gameObject;
				// Moves the car to the garage layer so the garage camera's culling mask includes
				// it.
				set_layer_recursively(obj, m_garage_layer, new List<GameObject>());
				m_car_instance.transform.SetParent(garage_locator_xform, false);

				//get the car blender out
				m_car_blender = m_car_instance.gameObject.GetComponentInChildren<CarBlender>();

				//get lod0 pbh for rendering
				m_car_lod0_pbh = m_car_blender.GetCarPropertyBlockHandler(CarLOD.LOD0);

				//get renderers for all submeshes, for lod0, and put them on the right layer
				m_car_renderers = SubmeshRenderer.GetRendererForEachSubmesh(m_car_lod0_pbh.renderer.gameObject);
				// Lower-casing the name makes the glass and spoiler prefixes match regardless of
				// case. Every renderer shares the LOD0 block, so do_update's single refresh
				// reaches them all.
				for (int i = 0; i < m_car_renderers.Length; ++i) {
					string mat_name = m_car_renderers[i].material.name.ToLower();
					if (mat_name.StartsWith("glass") || mat_name.StartsWith("spoiler")) {
						m_car_renderers[i].layer = m_garage_no_sunlight_layer;
					}

					m_car_renderers[i].property_block = m_car_lod0_pbh.pblock;
				}

				//turn off all LODs
				disable_lod(m_car_blender, CarLOD.LOD0);
				disable_lod(m_car_blender, CarLOD.LOD1);
				disable_lod(m_car_blender, CarLOD.LOD2);

				//get my stall
				//Car stall for the viewport's player, need viewport :(
				int stall_idx = psp.GetStallForCar(my_car);

				//position myself above track next to my stall
				CalmeNo.Point2D stall_loc, stall_or;
				psp.GetStallLocOr(out stall_loc, out stall_or, stall_idx);
				// The stall's 2D y coordinate is used as world z, and the resulting terrain height
				// becomes the rig's y.
				TerrainHeightQuery query = new TerrainHeightQuery()
				{
					x = stall_loc.x,
					z = stall_loc.y,
					flags = 2,
					cur_cookie = tp.GetInvalidCookie()
				};
				TerrainHeightResult result;
				tp.PerformQuery(out result, query);
				garage_root_xform.position = new Vector3(stall_loc.x, result.height, stall_loc.y);

				// Raceday shadow settings stay on until DeactivateAnim switches them off.
				MonoLazySingleton<DORNEMEXShadowQualitySettings>.Instance.UseRacedaySettings(true);
			}
		}

		/// <summary>
		/// Reverses ActivateAnim and clears every reference, so a later ActivateAnim builds a fresh
		/// garage.
		/// </summary>
		public void DeactivateAnim() {
			if (m_garage_rig != null) { //Will only ever be null at app purge, don't need to reset
				// Unsubscribes first so do_update never runs against the destroyed car.
				MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnUpdate -= do_update;

				//take down the camera, which negative implosion...
				RaceCameras.RaceCameraPackage.Instance.EndOverrideCamera(VIEWPORT_IDX, m_camera);
				//and we have to kill off the actual garage...
				Destroy(m_garage_rig);
				m_garage_rig = null;
				//and all the stuff we got from it...
				m_current_light_group = null;
				m_camera = null;
				m_car_instance = null;
				m_car_blender = null;
				m_car_lod0_pbh = null;
				m_car_renderers = null;
				MonoLazySingleton<DORNEMEXShadowQualitySettings>.Instance.UseRacedaySettings(false);

				TimeOfDayToggle.GetGlobal().RaceDayOverrideLights(false);
			}
		}

		/// <summary>
		/// False until Start has finished loading every prefab.
		/// </summary>
		bool IMGIRaceMessageRelayRestrictor.MessagesAreAllowed() {
			return m_done_loading;
		}


		/// <summary>
		/// Callback that coroutines use to return the object they loaded.
		/// </summary>
		delegate void SetResult(GameObject result);
	}
}
