/*
 * Loads an additive scene from an asset bundle that holds a celebration set with a camera, lights,
 * trophy stands and named locator objects, and exposes static calls to show, hide, place, rotate
 * and dress that set. Start registers the instance as a race-message restrictor and runs the
 * loading coroutine. The coroutine loads the bundle and scene, finds the exported objects by name
 * through AssetBundleObjectImporter, picks the trophy stand for the current league and hides the
 * set. Callers parent cars, drivers and trophies to locators with SnapToLocator and remove them
 * with ClearLocators. Show and Hide swap the race camera for the scene camera through
 * RaceCameraPackage.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using RaceCameras;

namespace DORNEMEX.VictorySequenceManager
{
    using VSM = BaseMonoSingleton<VictorySequenceManager, VictorySequenceManager>;
    public class VictorySequenceManager : DORNEMEX.Types.MonoSingleton<VictorySequenceManager>, TrackSupport.IMGIRaceMessageRelayRestrictor
    {
        public enum VSLocatorType
        {
            VSL_DRIVER,
            VSL_STAR_DRIVER,
            VSL_CAR,
            VSL_TROPHY_ON_STAND,
            VSL_TROPHY_ON_GROUND,
        }

        #region Member Variables

        #region Private Variables
        /// <summary>
        /// Set only by the loading coroutine; IsSane and the restrictor interface both report it.
        /// </summary>
        private bool m_is_loaded = false;
        /// <summary>
        /// Tracks whether the race camera is currently overridden, so BeginOverrideCamera and
        /// EndOverrideCamera are each called only once per show or hide transition.
        /// </summary>
        private bool m_is_visible = false;

        /// <summary>
        /// While false, every reflection-probe branch in this class is skipped and
        /// m_victory_sequence_probe stays null.
        /// </summary>
        private const bool USE_SCENE_REFLECTION_PROBE = false;

        private GameObject m_victory_sequence_root = null;
        private GameObject m_camera = null;
        private GameObject m_night_lights = null;
        private GameObject m_locator_driver = null;
        private GameObject m_locator_star_driver = null;
        private GameObject m_locator_car = null;
        private GameObject m_trophy_stand = null;
        private GameObject m_locator_trophy_on_stand = null;
        private GameObject m_locator_trophy_on_ground = null;
        private GameObject m_prerace_objects = null;
        private ReflectionProbe m_victory_sequence_probe = null;
        #endregion

        #region Constants

        /// <summary>
        /// The names below are looked up as they stand by get_object and must match the exported
        /// object names in the loaded scene.
        /// </summary>
        private const string SCENE_BUNDLE = "victorysequence.sab";
        private const string SCENE_NAME = "VictorySequence_Concept_06_EXPORT";

        private const string VICTORY_SEQUENCE_ROOT_NAME = "VictorySequence_Concept02";
        private const string VICTORY_SEQUENCE_REFLECTION_PROBE_NAME = "Reflection_Probe";
        private const string VICTORY_SEQUENCE_NIGHT_LIGHTS_NAME = "Lights";
        private const string VICTORY_SEQUENCE_TROPHY_STAND_CUP = "Cup_TrophyStand";   // When these are used change using inspector
        private const string VICTORY_SEQUENCE_TROPHY_STAND_XFINITY = "Xfinity_TrophyStand";// When these are used change using inspector
        private const string VICTORY_SEQUENCE_TROPHY_STAND_TRUCK = "Truck_TrophyStand"; // When these are used change using inspector
		private const string VICTORY_SEQUENCE_TROPHY_STAND_Dirt = "Dirt_TrophyStand"; // When these are used change using inspector
        private const string VICTORY_SEQUENCE_CAMERA_NAME = "Camera_VictorySequence";
        private const string VICTORY_SEQUENCE_CONTAINER_NAME = "VictorySequence";
        private const string VICTORY_SEQUENCE_CREW_NAME = "Mechanic_01";
        private const string VICTORY_SEQUENCE_CREW_UNIFORM_MAT = "L_Body";
        private const string VICTORY_SEQUENCE_CREW_HAT_MAT = "Pitcrew_Cap";

        private const string PRERACE_OBJECTS = "PreRaceObjects";
        private const string MONSTER_GIRL = "MonsterEnergyGirl";
        private const string EXTRA_MECHANIC = "Mechanic_Extra";

        private const string LOCATOR_DRIVER_NAME = "DUMMY_Driver";
        private const string LOCATOR_STAR_DRIVER_NAME = "DUMMY_StarDriver";
        private const string LOCATOR_CAR_NAME = "DUMMY_Car";
        private const string LOCATOR_TROPHY_ON_STAND_NAME = "DUMMY_Trophy";
        private const string LOCATOR_TROPHY_ON_GROUND_NAME = "DUMMY_Trophy_NoStand";

        /// <summary>
        /// Both intensities are 1, so switching between day and night changes only the lights, even
        /// when the probe is in use.
        /// </summary>
        private const float  REFLECTION_PROBE_INTENSITY_DAY   = 1f;
        private const float  REFLECTION_PROBE_INTENSITY_NIGHT = 1f;
        #endregion
        #endregion

        #region MonoBehaviour Functions
        /// <summary>
        /// Unity runs Start as a coroutine because it returns IEnumerator. Registration comes
        /// first, so the restrictor is in place, and reports false, for the whole load.
        /// </summary>
        IEnumerator Start()
        {
            TrackSupport.DORNEMEXRaceMessageRelayer.TryAddRestrictor(this);

            yield return load_victory_sequence_asset_bundle();
        }
        #endregion

        #region Utility Functions

        /// <summary>
        /// Destroys the loaded scene root and drops every cached handle so none refers to a
        /// destroyed object, then destroys the singleton's own GameObject before the base cleanup.
        /// </summary>
        protected override void OnDestroy()
        {
            if (VSM.Instance.m_victory_sequence_root != null)
            {
                Destroy(VSM.Instance.m_victory_sequence_root);
            }
            VSM.Instance.m_victory_sequence_probe = null;
            VSM.Instance.m_victory_sequence_root = null;
            VSM.Instance.m_camera = null;
            VSM.Instance.m_trophy_stand = null;
            VSM.Instance.m_night_lights = null;
            VSM.Instance.m_locator_driver = null;
            VSM.Instance.m_locator_star_driver = null;
            VSM.Instance.m_locator_car = null;
            VSM.Instance.m_locator_trophy_on_stand = null;
            VSM.Instance.m_locator_trophy_on_ground = null;
            Destroy(VSM.Instance.gameObject);
            base.OnDestroy();
        }
        #region Load/Unload
        private static bool use_scene_reflection_probe()
        {
            return USE_SCENE_REFLECTION_PROBE;
        }

        /// <summary>
        /// Order matters here. The bundle is loaded before the scene, and the scene before the
        /// importer looks up exported objects. Handles are cached before
        /// show_victory_sequence(false) uses the root and camera.
        /// </summary>
        private IEnumerator load_victory_sequence_asset_bundle()
        {
            // Pushed here and popped near the end with the same label, so the indicator stays up
            // through every yield of the load.
            LoadingIndicator.PushLoad("Victory Sequence Loader");

            if (DORNEMEX.Utility.AssetBundles.AssetBundleManager.IsVerboseToLog())
            {
                Debug.DORNEMEXLog.Log("LoadVictorySequenceAssetBundle: {0}", SCENE_BUNDLE);
            }

            yield return DORNEMEX.Utility.AssetBundles.AssetBundleManager.LoadBundleAsync(SCENE_BUNDLE);

            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SCENE_NAME, UnityEngine.SceneManagement.LoadSceneMode.Additive);

            yield return null; //Wait a cycle to be sure any 'PopOut' on exported GameObj at 'Awake' are finished.

            // No yield occurs between here and the handle caching below, so no other script can
            // see the flag true before the handles exist.
            m_is_loaded = true;

            // The scene is already loaded at this point, so the bundle is released before any
            // objects are looked up.
            DORNEMEX.Utility.AssetBundles.AssetBundleManager.UnloadBundle(SCENE_BUNDLE);

            // Only run when an importer instance exists; get_object reads from the same importer.
            if (DORNEMEX.Utility.AssetBundles.AssetBundleObjectImporter.isInstantiated)
            {
                DORNEMEX.Utility.AssetBundles.AssetBundleObjectImporter.Instance.FindExportedObjs();
            }

            init_object_handles();
            show_victory_sequence(false);

            if( use_scene_reflection_probe() )
            {
            }

			LoadingIndicator.PopLoad("Victory Sequence Loader");
			// Waits for unreferenced assets to be freed after the bundle release. The loader label
			// has already been popped before this wait.
			yield return Resources.UnloadUnusedAssets();
        }
        #endregion

        /// <summary>
        /// Reuses an existing AudioListener or adds one, then makes sure it is enabled.
        /// init_object_handles deactivates the camera object right after this call.
        /// </summary>
        static void add_audio_listener_to_camera (GameObject cam)
        {
            var al =cam.GetComponent<AudioListener>();
            if( al == null )
                al=cam.AddComponent<AudioListener>();
            al.enabled=true;
        }

        /// <summary>
        /// Trophy stands are configured first because that step sets m_trophy_stand; the rest are
        /// plain name lookups.
        /// </summary>
        void init_object_handles()
        {
            configure_trophy_stands_and_other_stuff();

            m_camera = get_object(VICTORY_SEQUENCE_CAMERA_NAME);
            m_victory_sequence_root = get_object(VICTORY_SEQUENCE_ROOT_NAME);
            m_night_lights = get_object(VICTORY_SEQUENCE_NIGHT_LIGHTS_NAME);
            m_prerace_objects = get_object(PRERACE_OBJECTS);

            m_locator_car = get_object(LOCATOR_CAR_NAME);
            m_locator_driver = get_object(LOCATOR_DRIVER_NAME);
            m_locator_star_driver = get_object(LOCATOR_STAR_DRIVER_NAME);
            m_locator_trophy_on_ground = get_object(LOCATOR_TROPHY_ON_GROUND_NAME);
            m_locator_trophy_on_stand = get_object(LOCATOR_TROPHY_ON_STAND_NAME);
            add_audio_listener_to_camera (m_camera);
            // The scene camera starts inactive and the root active; the
            // show_victory_sequence(false) call that follows loading then hides the root again.
            m_camera.SetActive(false);
            m_victory_sequence_root.SetActive(true);

            if( use_scene_reflection_probe() )
            {
                var probe_gameObj = get_object(VICTORY_SEQUENCE_REFLECTION_PROBE_NAME);
                m_victory_sequence_probe = probe_gameObj.GetComponent<ReflectionProbe>();
            }
        }

        /// <summary>
        /// Reads the same flag as IsSane; the restrictor interface uses it.
        /// </summary>
        bool is_sane()
        {
            return m_is_loaded;
        }

        static GameObject get_object(string name)
        {
            // True run-time function to get exported objects of the victory sequence
            var go = DORNEMEX.Utility.AssetBundles.AssetBundleObjectImporter.GetObject<GameObject>(name);

            return go;
        }

        private void configure_trophy_stands_and_other_stuff()
        {
            // For the current league, deactivates the other three stands, caches the matching
            // stand in m_trophy_stand and toggles two extra figures: one is shown only for CUP and
            // the other only for the remaining leagues. Example: for TRUCK, the CUP, XFINITY and
            // Dirt stands and the CUP-only figure are deactivated, and the extra mechanic is
            // activated.
            switch (DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType)
            {
                case LeagueType.CUP:
                    get_object(VICTORY_SEQUENCE_TROPHY_STAND_XFINITY).SetActive(false);
                    get_object(VICTORY_SEQUENCE_TROPHY_STAND_TRUCK).SetActive(false);
                    get_object(VICTORY_SEQUENCE_TROPHY_STAND_Dirt).SetActive(false);
                    m_trophy_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_CUP);
                    get_object(MONSTER_GIRL).SetActive(true);
                    get_object(EXTRA_MECHANIC).SetActive(false);
                    break;
                case LeagueType.XFINITY:
                    get_object(VICTORY_SEQUENCE_TROPHY_STAND_CUP).SetActive(false );
                    get_object(VICTORY_SEQUENCE_TROPHY_STAND_TRUCK).SetActive(false);
                    get_object(VICTORY_SEQUENCE_TROPHY_STAND_Dirt).SetActive(false);
                    m_trophy_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_XFINITY);
                    get_object(MONSTER_GIRL).SetActive(false);
                    get_object(EXTRA_MECHANIC).SetActive(true);
                    break;
                case LeagueType.TRUCK:
                    get_object(VICTORY_SEQUENCE_TROPHY_STAND_CUP).SetActive(false );
                    get_object(VICTORY_SEQUENCE_TROPHY_STAND_XFINITY).SetActive(false);
                    get_object(VICTORY_SEQUENCE_TROPHY_STAND_Dirt).SetActive(false);
                    m_trophy_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_TRUCK);
                    get_object(MONSTER_GIRL).SetActive(false);
                    get_object(EXTRA_MECHANIC).SetActive(true);
                    break;
                case LeagueType.DIRT:
                    get_object(VICTORY_SEQUENCE_TROPHY_STAND_CUP).SetActive(false );
                    get_object(VICTORY_SEQUENCE_TROPHY_STAND_XFINITY).SetActive(false);
                    get_object(VICTORY_SEQUENCE_TROPHY_STAND_TRUCK).SetActive(false);
                    m_trophy_stand = get_object(VICTORY_SEQUENCE_TROPHY_STAND_Dirt);
                    get_object(MONSTER_GIRL).SetActive(false);
                    get_object(EXTRA_MECHANIC).SetActive(true);
                    break;
                default:
                	break;
            }
            m_trophy_stand.SetActive(true);
        }

        /// <summary>
        /// Toggles the root, the probe and the camera together. The camera override follows
        /// m_is_visible transitions: calling Show twice begins the override once, and the hide
        /// right after loading finds m_is_visible false and skips EndOverrideCamera.
        /// </summary>
        void show_victory_sequence(bool is_active)
        {
            m_victory_sequence_root.SetActive(is_active);

            if (use_scene_reflection_probe())
            {
                m_victory_sequence_probe.gameObject.SetActive(is_active);
            }

            // Slot 0 of the race camera package holds the scene camera while the set is visible.
            var package = BaseMonoSingleton<RaceCameraPackage, RaceCameraPackage>.Instance;
            var raceCam = m_camera.GetComponent<Camera>();
            if( is_active)
            {
                if( !m_is_visible)
                    package.BeginOverrideCamera(0,raceCam);
                m_is_visible = true;
            }
            else
            {
                if( m_is_visible )
                    package.EndOverrideCamera(0,raceCam);
                m_is_visible=false;
            }

            m_camera.SetActive(is_active);
        }
        #endregion

        #region External APIs
        /// <summary>
        /// The other static calls read handles that are set in the same frame this turns true.
        /// </summary>
        public static bool IsSane()
        {
            return BaseMonoSingleton<VictorySequenceManager, VictorySequenceManager>.Instance.m_is_loaded;
        }

        public static void Hide()
        {
            BaseMonoSingleton<VictorySequenceManager, VictorySequenceManager>.Instance.show_victory_sequence(false);
        }

        public static void Show()
        {
            BaseMonoSingleton<VictorySequenceManager, VictorySequenceManager>.Instance.show_victory_sequence(true);
        }

        public static GameObject GetPreraceObjects()
        {
            return BaseMonoSingleton<VictorySequenceManager, VictorySequenceManager>.Instance.m_prerace_objects;
        }

        /// <summary>
        /// Night mode toggles only the lights object; the probe intensity also changes when the
        /// probe is in use, though both constants are 1.
        /// </summary>
        public static void SetActiveNight(bool is_active)
        {
            VSM.Instance.m_night_lights.SetActive(is_active);

            if (use_scene_reflection_probe())
            {
                VSM.Instance.m_victory_sequence_probe.intensity = is_active ? REFLECTION_PROBE_INTENSITY_NIGHT : REFLECTION_PROBE_INTENSITY_DAY;
            }
        }

        /// <summary>
        /// Destroys every child of all five locators. Unity defers Destroy to the end of the frame,
        /// so childCount and the GetChild indices stay stable throughout the loop.
        /// </summary>
        public static void ClearLocators()
        {
            Action<VSLocatorType> destroyLocObj = (VSLocatorType l) =>
            {
                var snapTransform = VSM.Instance.get_snap_transform(l);
                for( int i = 0, length = snapTransform.childCount; i < length; ++i )
                {
                    Destroy( snapTransform.GetChild(i).gameObject );
                }
            };

            destroyLocObj(VSLocatorType.VSL_CAR);
            destroyLocObj(VSLocatorType.VSL_DRIVER);
            destroyLocObj(VSLocatorType.VSL_STAR_DRIVER);
            destroyLocObj(VSLocatorType.VSL_TROPHY_ON_GROUND);
            destroyLocObj(VSLocatorType.VSL_TROPHY_ON_STAND);
        }

        /// <summary>
        /// Maps each locator type to the transform of its cached locator; a value not listed
        /// returns null.
        /// </summary>
        private Transform get_snap_transform(VSLocatorType l)
        {
            switch (l)
            {
                case VSLocatorType.VSL_CAR:
                    return m_locator_car.transform;
                case VSLocatorType.VSL_DRIVER:
                    return m_locator_driver.transform;
                case VSLocatorType.VSL_STAR_DRIVER:
                    return m_locator_star_driver.transform;
                case VSLocatorType.VSL_TROPHY_ON_GROUND:
                    return m_locator_trophy_on_ground.transform;
                case VSLocatorType.VSL_TROPHY_ON_STAND:
                    return m_locator_trophy_on_stand.transform;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Reparents without keeping the world position, then zeroes local position and rotation.
        /// The object sits exactly on the locator and replaces any previous parent.
        /// </summary>
        public static void SnapToLocator (VSLocatorType locator_type, GameObject obj_to_be_snapped)
        {
            Transform locator_t = VSM.Instance.get_snap_transform(locator_type);

            obj_to_be_snapped.transform.SetParent(locator_t, false);
            obj_to_be_snapped.transform.localPosition = Vector3.zero;
            obj_to_be_snapped.transform.localRotation = Quaternion.identity;
        }

        public static void SetPosition(Vector3 pos)
        {
            // Moves the whole set through its root transform.
            VSM.Instance.m_victory_sequence_root.transform.position = pos;

            if (use_scene_reflection_probe())
            {
                // Must reset the reflection probe after a move or else it will not have any visible effect on the scene.
                VSM.Instance.m_victory_sequence_probe.gameObject.SetActive(false);
                VSM.Instance.m_victory_sequence_probe.gameObject.SetActive(true);
            }
        }

        public static void SetLookAt(Vector3 look_at_pos)
        {
            // LookRotation treats the argument as a forward direction, not as a point: for
            // example, (0,0,1) faces the set along world +Z wherever the set is placed.
            VSM.Instance.m_victory_sequence_root.transform.rotation = Quaternion.LookRotation(look_at_pos);
        }

        /// <summary>
        /// Transform.Rotate defaults to local space, so the axis is relative to the set's current
        /// orientation. The angle is in degrees and adds to any earlier rotation.
        /// </summary>
        public static void Rotate(Vector3 axis, float angle)
        {
            VSM.Instance.m_victory_sequence_root.transform.Rotate(axis, angle);
        }

        /// <summary>
        /// Replaces the rotation outright, unlike Rotate, which accumulates.
        /// </summary>
        public static void SetEulerAngles(Vector3 euler_angles)
        {
            VSM.Instance.m_victory_sequence_root.transform.transform.eulerAngles = euler_angles;
        }

        /// <summary>
        /// Acts on the stand chosen for the league at load time.
        /// </summary>
        public static void SetStandActive(bool active)
        {
            VSM.Instance.m_trophy_stand.SetActive(active);
        }

        /// <summary>
        /// Does nothing when the appearance has no uniform. Otherwise it looks up the container
        /// under the root. Each direct child whose name contains the crew name gets the same
        /// texture on its body and cap materials, and a TextureSwapper is added first if the child
        /// lacks one.
        /// </summary>
        public static void UpdateCrewUniforms(ICarAppearance ap)
        {
            var crew_uniform = ap.uniform;
            if (crew_uniform != null)
            {
                var root_t = VSM.Instance.m_victory_sequence_root.transform;
                var container_t = VSM.Instance.m_victory_sequence_root.transform.Find(VICTORY_SEQUENCE_CONTAINER_NAME);

                for (int i = 0; i < container_t.childCount; i++)
                {
                    var child_t = container_t.GetChild(i);
                    if (child_t.name.Contains(VICTORY_SEQUENCE_CREW_NAME))
                    {
                        var swapper = child_t.gameObject.GetComponent<DORNEMEX.Utility.TextureSwapper>();
                        if (swapper == null)
                        {
                            swapper = child_t.gameObject.AddComponent<DORNEMEX.Utility.TextureSwapper>();
                        }
                        swapper.SetTexture(VICTORY_SEQUENCE_CREW_UNIFORM_MAT, crew_uniform);
                        swapper.SetTexture(VICTORY_SEQUENCE_CREW_HAT_MAT,     crew_uniform);
                    }
                }
            }
        }

        /// <summary>
        /// Ends immediately when the probe is disabled. Otherwise waits one frame, starts a probe
        /// render, then yields every frame until that render id reports finished.
        /// </summary>
        public static IEnumerator RefreshReflectionProbe()
        {
            if (!use_scene_reflection_probe())
            {
                yield break;
            }

            yield return null;
            int render_id =  VSM.Instance.m_victory_sequence_probe.RenderProbe();

            while (!VSM.Instance.m_victory_sequence_probe.IsFinishedRendering(render_id))
            {
                yield return null;
            }
        }

        #endregion

        #region IMGIRaceMessageRelayRestrictor
        /// <summary>
        /// Reports false for the whole load and true once loading has finished.
        /// </summary>
        bool TrackSupport.IMGIRaceMessageRelayRestrictor.MessagesAreAllowed()
        { 
            return is_sane(); 
        }
        #endregion
    }
}
