/*
 * Builds, wires and tears down the set of provider objects a race session runs on, and drives them
 * from lifecycle events forwarded by DORNEMEXRaceMessageRelayer rather than from Unity's own
 * callbacks. Awake only subscribes the do_* handlers. do_awake then publishes the static global,
 * applies the inspector test options when not running as the game project, constructs the
 * providers, and calls start_phys_dll to register them with CPhysInitializer together with a
 * value-file collection of track physics, AI and skill tables. do_start builds the game options
 * and brackets game-master startup between the PhysX provider's PreEnable and Enable. Update,
 * fixed update and GUI events are forwarded to the providers, and OnDestroy releases them and
 * clears the global.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;

using NHostData;

using DLLBridge;

using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.Pitboxes;
using DORNEMEX.TrackSupport;
using DORNEMEX.GameState;

using GarneVio;

using PhysicsObjects;

public class DORNEMEXProviderManager : MonoBehaviour {
    /// <summary>
    /// Set in do_awake, which asserts no other instance is live, and reset to null in
    /// attempt_destroy; GetGlobal returns null outside that window.
    /// </summary>
    private static DORNEMEXProviderManager g_global;

    // Helper class for controling awake/initialize.
    private CPhysInitializer m_phys_subsys;

    /// <summary>
    /// Created only when m_record_ghostcar is set, so every use checks for null.
    /// </summary>
    private DORNEMEXGhostDataRecorder m_ghostdata_recorder;
    private DORNEMEXOptionsHub m_options_hub;
    private DORNEMEXGameMaster m_gm;
    /// <summary>
    /// Assigned in start_phys_dll; CreateTrackInfoValueTable looks up named track info objects in
    /// it.
    /// </summary>
    private IValueFileObjectCollectionProvider m_vfoc;
    private DiagnosticGFXProvider m_diag_gfx;

    // Storage for provider implementations, etc.
    private CRecordProvider m_record;
    private CEventProvider m_event_p;

    private DORNEMEXCenterlineProvider m_centerline;
    private DORNEMEXGhostDataProvider m_ghostdata;
    private DORNEMEXPitStallProvider m_pitstall;
    private CPitInfoProvider m_pitinfo;
    private CPitTasksProvider m_pittasks;
    private DORNEMEXPhysXProvider m_px;
    private TVCamProvider m_tvcam;
    private GarageSetupManager m_garage_setup_manager;
    private DORNEMEXTerrainProvider m_terrain_provider;

    private PreRaceAnimations m_prerace_animations;
    private RaceIntroCutScene m_race_intro_cutscene;
    private RaceStoryManager m_race_story_manager;

    private TimeWarp m_timewarp;

    /// <summary>
    /// These three are filled during start_phys_dll and exposed through the getters further down.
    /// </summary>
    private Chassis       m_default_chassis;
    private Engine        m_example_engine;
    private GarneVio.Physics m_track_physics_table;

    [Header("Critically Important Information")]
    [SerializeField]
    private string m_trackname;
    [SerializeField]
    private string m_chassisname;
    [SerializeField, Tooltip("If present, used only in dirt league")]
    private string m_dirt_chassisname;

    /// <summary>
    /// The fields under this header are read only when AppRunModeIsGameProject is false.
    /// </summary>
    [Header("Game Options For Testing")]
    [SerializeField]
    private LeagueType m_league;
    [SerializeField]
    private EventInfo m_event;
    /// <summary>
    /// Any nonzero value switches do_start to AI_CUSTOM with this strength and makes
    /// IsForcingHardAI true; the tooltip range is not checked here.
    /// </summary>
    [SerializeField, Tooltip("Set to 85->105, or zero")]
    private int m_custom_ai_strength;
    [SerializeField]
    private PhysType.Rules m_rules;
    [SerializeField]
    private bool m_disable_practice;
    /// <summary>
    /// Applied only when it is not QT_NEW_STYLE or when exactly one local player exists.
    /// </summary>
    [SerializeField, Tooltip("Not available in splitscreen")]
    private PhysType.QualifyType m_qualify_type;
    [SerializeField]
    private bool m_fake_stages;
    [SerializeField]
    private bool m_is_split_screen;
    /// <summary>
    /// Only positive values override the race length, and the overridden length also sizes the fake
    /// stages.
    /// </summary>
    [SerializeField]
    private int m_race_laps;
    [SerializeField, Tooltip("Override default AI Car Count")]
    private bool m_custom_ai_car_count;
    [SerializeField]
    private int m_ai_car_count;
    /// <summary>
    /// Only positive values replace the physics wear factor.
    /// </summary>
    [SerializeField]
    private float m_wear_factor;

    [Header("Developer Tools")]
    [SerializeField]
    public float OverrideFOV;
    [SerializeField]
    private bool m_record_ghostcar;
    [SerializeField]
    private bool m_show_tvcam_info;
    [SerializeField]
    private bool m_test_scenario;
    [SerializeField]
    private bool m_ai_pit_logging;
    [SerializeField]
    private bool m_ai_diagnostics;
    [SerializeField]
    private bool m_ai_enthusiastic_practice;
    [SerializeField]
    private bool m_disable_catchup_mode;
    [SerializeField]
    private bool m_export_player_setup;

    /// <summary>
    /// Created only when ENABLE_FPS_LOG is set, so each use checks for null.
    /// </summary>
    private MillisecondsPerFrameLogger m_mpf_log;

    //Please don't check these in set to true
    static private bool ENABLE_FPS_LOG = false;

    /// <summary>
    /// Flipped by the L key in the editor and mirrored to PhysDLL.
    /// </summary>
    private bool m_player_uses_lite_physics = false;

    private void OnDrawGizmos()
    {
        // m_diag_gfx is created in do_awake, so nothing is drawn before then.
        if( m_diag_gfx != null )
        {
            m_diag_gfx.RenderGizmos();
        }
    }

    /// <summary>
    /// Handler for m_record.NewLapEvent. It passes on only player cars and lap numbers other than
    /// zero, so the ghost recorder and the frame logger see only those laps.
    /// </summary>
    private void notify_new_lap(int car, int lap, float time, int pos)
    {
        bool is_player = m_gm.IsPlayerCar(car);
        if (!is_player)
        {
            return;
        }

        if (lap == 0)
        {
            return;
        }

        if (m_ghostdata_recorder != null)
        {
            m_ghostdata_recorder.NotifyNewPlayerLap();
        }

        if (m_mpf_log != null)
        {
            m_mpf_log.NotifyFinishLap(lap);
        }
    }

    /// <summary>
    /// Both interface methods are empty, so log strings and termination requests handed to this
    /// provider have no effect.
    /// </summary>
    class LogProvider : ILogProvider
    {
        public LogProvider()
        {
        }

        void ILogProvider.AbnormallyTerminate()
        {
        }

        void ILogProvider.LogString(string s)
        {
        }
    }

    /// <summary>
    /// Reads the children of the scene object at PhysDLLData/AIExceptions. Each child with an
    /// AIException component adds an "Exception" entry to a collection named aiexcept.val. Children
    /// without it are skipped, and when the parent object is missing no collection is added at all.
    /// </summary>
    static void add_ai_exceptions(CValueFileObjectCollectionProvider dst)
    {
        GameObject exceptions = GameObject.Find("PhysDLLData/AIExceptions");
        if( exceptions == null )
        {
            // Not present? No big deal
            return;
        }

        CValueFileObjectCollection vfoc = new CValueFileObjectCollection("aiexcept.val");

        for( int i = 0; i < exceptions.transform.childCount; ++i )
        {
            GameObject child = exceptions.transform.GetChild(i).gameObject;
            var child_script = child.GetComponent<AIException>();

            if( child_script == null )
            {
                continue;
            }

            vfoc.AddObject("Exception", child_script.GetBGAIExceptionObject());
        }

        dst.AddCollection(vfoc);
    }

    /// <summary>
    /// Scales the track-tweaked AI values by the player's settings. For example, with bump_force 8,
    /// Low stability gives 2 and doubles the aftershock, while High gives 14.4 and halves it.
    /// Normal leaves both as they are.
    /// </summary>
    private void adjust_ai_settings(GarneVio.AI dst)
    {
        PlayerState   ps            = GSProxy.playerState;
        Settings.Data settings_data = ps.GetSettingsData();

        switch (settings_data.aiStability)
        {
        case PhysType.AIStability.Low:
            dst.bump_force *= 1.0f / 4;
            dst.bump_aftershock *= 2;
            break;
        case PhysType.AIStability.High:
            dst.bump_force *= 1.8f;
            // 1 / 2.0f is float division, so this multiplies by 0.5 rather than by an integer
            // zero.
            dst.bump_aftershock *= 1 / 2.0f;
            break;
        default:
            break;
        }

        switch (settings_data.aiRecovery)
        {
        // Recovery sets the spin factor outright instead of scaling it: 10 for Low, about 3.33 for
        // Normal, about 1.67 for High. Any other value keeps the track's figure.
        case PhysType.AIRecovery.Low:
            dst.bump_aftershock_spin_f = 10.0f;
            break;
        case PhysType.AIRecovery.Normal:
            dst.bump_aftershock_spin_f = 10.0f / 3;
            break;
        case PhysType.AIRecovery.High:
            dst.bump_aftershock_spin_f = 10.0f / 6;
            break;
        }

        // Grid spread is adjusted only when there is no network game model, so network races keep
        // the track's restart spacing.
        bool player_is_networkplayer = GSProxy.gameState.GetNetGameModel() != null;
        if( !player_is_networkplayer )
        {
            switch (settings_data.aiStartingGridSpread)
            {
            case PhysType.AIStartingGridSpread.Low:
                dst.ym_restart_intercar *= 0.5f;
                break;
            case PhysType.AIStartingGridSpread.High:
                dst.ym_restart_intercar *= 1.5f;
                break;
            default: // e.g. AIStartingGridSpread.Normal:
                break;
            }
        }

        PhysType.AIMechanicalFailures ai_mech_failures = settings_data.aiMechanicalFailures;

        // Competition mode overrides the player's mechanical failure setting with Low.
        if( CompetitionMode.IsCompetitionModeEnabled() )
        {
            ai_mech_failures = PhysType.AIMechanicalFailures.Low;
        }

        switch( ai_mech_failures )
        {
        case PhysType.AIMechanicalFailures.None:
            // None replaces hog_f with -1 outright, while Low doubles it and High halves it.
            dst.hog_f = -1;
            break;
        case PhysType.AIMechanicalFailures.Low:
            dst.hog_f *= 2.0f;
            break;
        case PhysType.AIMechanicalFailures.High:
            dst.hog_f *= 1.0f / 2;
            break;
        default:
            break;
        }

        SettingsAddenda.Day1PatchData day1_patch
            = ps.GetSettingsAddenda().GetDay1PatchData();

        // This can only turn draft buddies off. When there is no day-one patch data, the value
        // from the AI file is kept.
        if( day1_patch != null )
        {
            if( day1_patch.enableDraftBuddies == false )
            {
                dst.enable_draftbuddy = false;
            }
        }

    }

    /// <summary>
    /// Starts from default Physics and AI objects, lets the track data tweak them for the current
    /// league, and adds them to dst as track info objects. The physics table is also kept in
    /// m_track_physics_table for GetTrackPhysicsTable.
    /// </summary>
    private void add_track_info_objects(CValueFileObjectCollectionProvider dst, ID2DConvertedTrackData td)
    {
        LeagueType league = DORNEMEXOptionsHub.GetGlobal().GetLeague();
        GarneVio.Physics phys = GarneVio.Physics.MakeDefault();
        td.TweakPhysics(phys, league);

        dst.AddTrackInfoObject("Physics", phys);
        m_track_physics_table = phys;

        // weird, but need an object just to find this out
        IValueFileObjectCollectionProvider vfoc = dst;
        // Reads back a collection from the same provider, which start_phys_dll fills through
        // AddSomeGameObjects before calling this. The 'as' cast leaves m_example_engine null when
        // no Engine matches engine_name, and start_phys_dll falls back on the chassis data in that
        // case.
        IValueFileObjectCollection vfoc_carphys = vfoc.GetObjectCollection("stock.car/physics.val");
        m_example_engine = vfoc_carphys.GetObject(phys.engine_name) as Engine;

        // AI File
        AI ai_file = AI.MakeDefault();
        td.TweakAI(ai_file, league);
        // User settings are applied after the track tweak, so they scale the track-specific
        // values.
        adjust_ai_settings(ai_file);
        dst.AddTrackInfoObject("AI", ai_file);

        // Index i is cast to Skill, so this order must follow Skill's numeric values: 0 goes with
        // AIEasySimCup, 1 with AIMediumSimCup and 2 with AIHardSimCup.
        string[] table_names = { "AIEasySimCup", "AIMediumSimCup", "AIHardSimCup" };

        for (int i = 0; i < table_names.Length; ++i)
        {
            Skill skill = (Skill)i;

            SkillTable table = td.GetSkillTable(skill, league);
            DORNEMEXGhostDataProvider.AdjustSkillTable(table, league);
            dst.AddTrackInfoObject(table_names[i], table);
        }
    }

    public Chassis GetDefaultChassis()
    {
        return m_default_chassis;
    }

    public Engine GetExampleEngine()
    {
        return m_example_engine;
    }

    public GarneVio.Physics GetTrackPhysicsTable()
    {
        return m_track_physics_table;
    }

    private void create_overlaysys(Transform parent)
    {
        GameObject go = new GameObject("OverlaySys");
        go.AddComponent<OverlaySys>();
        go.transform.parent = parent;
    }

    /// <summary>
    /// Looks for a DORNEMEXScenario under this object's parent transform rather than under this
    /// object itself.
    /// </summary>
    private DORNEMEXScenario find_test_scenario()
    {
        return DORNEMEXUtil.GetChildComponent<DORNEMEXScenario>(this.transform.parent);
    }

    ///////////////////////////////////////////////////////////////////////////////////////
    // Public, Static
    /////////////////////////////////////////////////////////////////////////////////////////
    public delegate ICarGraphicalObjectCreator make_car_goc_f();

    public delegate IPitboxGraphicalObjectCreator make_pit_goc_f();

    public static make_car_goc_f make_car_goc = make_placeholder_car_goc;
    public static make_pit_goc_f make_pit_goc = make_placeholder_pit_goc;
    /////////////////////////////////////////////////////////////////////////////////////////
    // Private, Static
    /////////////////////////////////////////////////////////////////////////////////////////
    private static ICarGraphicalObjectCreator make_placeholder_car_goc()
    {
        return new PlaceholderCarGraphicalObjectCreator();
    }

    private static IPitboxGraphicalObjectCreator make_placeholder_pit_goc()
    {
        return new PlaceholderPitboxGraphicalObjectCreator();
    }

    /// <summary>
    /// Parents the new object under this manager, so Unity destroys it together with the manager.
    /// </summary>
    private T fabricate<T>(string name) where T : MonoBehaviour
    {
        GameObject go = new GameObject(name);
        T retval = go.AddComponent<T>();
        go.transform.parent = transform;
        return retval;
    }

    /// <summary>
    /// Sets nothing up itself. The relayer decides when each do_* handler runs, and do_awake must
    /// run before do_start, which uses the hub and providers it creates.
    /// </summary>
    private void Awake()
    {
        DORNEMEXRaceMessageRelayer.Instance.e_OnAwake += do_awake;
        DORNEMEXRaceMessageRelayer.Instance.e_OnStart += do_start;
        DORNEMEXRaceMessageRelayer.Instance.e_OnFixedUpdate += do_fixedUpdate;
        DORNEMEXRaceMessageRelayer.Instance.e_OnGUI += do_onGUI;
        DORNEMEXRaceMessageRelayer.Instance.e_OnUpdate += do_update;
    }

    /// <summary>
    /// Outside the game project, this registers a restrictor whose condition reads the captured
    /// is_done local. That condition turns true only after the app manager has initialized and the
    /// league request has finished.
    /// </summary>
    private IEnumerator Start()
    {
        if (DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() == false)
        {
            bool is_done = false;
            DORNEMEXRaceMessageRelayer.TryAddRestrictor(new GenericMessageRestrictor(() => is_done));

            // Yields one frame at a time until the app manager reports it is initialized.
            while( DORNEMEX.Globals.AppManager.IsInited() == false )
            {
                yield return null;
            }

            if (m_test_scenario)
            {
                DORNEMEXScenario sc = find_test_scenario();

                // Yielding the returned value makes this coroutine wait until the league switch
                // has completed.
                yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(sc.GetLeague());

            }
            else
            {
                yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(m_league);
            }

            is_done = true;
        }
    }

    /// <summary>
    /// Registers the providers created in do_awake with the physics initializer, so it must run
    /// after they exist. It also builds the value-file collection and the pit info provider.
    /// </summary>
    private void start_phys_dll()
    {
        m_phys_subsys = new CPhysInitializer();
        m_phys_subsys.AddItem(gameObject.AddComponent<DORNEMEXConsoleProvider>());
        m_phys_subsys.AddItem(new LogProvider());
        m_phys_subsys.AddItem(m_diag_gfx);
        m_phys_subsys.AddItem(m_centerline);
        m_phys_subsys.AddItem(m_ghostdata);
        m_phys_subsys.AddPitTasksItem(m_pittasks, new DORNEMEXPitPhobProvider());
        m_phys_subsys.AddItem(m_record);
        m_phys_subsys.AddItem(m_event_p);
        m_phys_subsys.AddItem(m_px);
        m_phys_subsys.AddItem(m_tvcam);
        m_phys_subsys.AddItem(new CMGIInputControlProvider());
        m_phys_subsys.AddItem(m_terrain_provider);
        {
            IOptionsProvider opts = new COptionsProvider();
            // The options provider is seeded with the initial options before it is registered.
            TALRILIXOptionsBridge.AddInitialOptions(opts);

            m_phys_subsys.AddItem(opts);
        }

        // The track name must resolve to track data; the assert is the only check here.
        ID2DConvertedTrackData track_data = Finder.GetTrackData(m_trackname);
        DORNEMEXDebug.Assert(track_data != null);
        m_phys_subsys.AddItem(new CarDataProvider(track_data));

        ICarPhysicsData default_chassis_data = DLLGameDataHelper.GetDefaultChassisData(
            m_options_hub.GetLeague(), m_chassisname, m_dirt_chassisname);

        // Collision data comes from the default chassis of the current league, with the dirt
        // chassis name passed for the dirt case.
        m_default_chassis = default_chassis_data.MakeChassis();
        m_px.InitCollisionData(m_default_chassis);

        IEventInfo event_info = m_options_hub.GetEventInfo();

        CValueFileObjectCollectionProvider vfoc = new CValueFileObjectCollectionProvider();
        DLLGameDataHelper.AddSomeGameObjects(vfoc, default_chassis_data,
            event_info.track.driverRankingCategory, event_info.track.highlineCategory);

        // The track objects are added after AddSomeGameObjects, because add_track_info_objects
        // reads back the car physics collection that call populated.
        add_track_info_objects(vfoc, track_data);
        add_ai_exceptions(vfoc);

        m_phys_subsys.AddItem(vfoc);

        // In case we have a different league (without
        // a trackinfo engine object present:
        if( m_example_engine == null )
        {
            m_example_engine = default_chassis_data.MakeEngine();
        }

        m_vfoc = vfoc;

        // Needs the racing car count, so CarList must already be populated, which do_awake does
        // before calling this method.
        m_pitinfo = new CPitInfoProvider(m_centerline, vfoc, CarList.GetGlobal().GetRacingCarCount());
        m_phys_subsys.AddPitInfoItem(m_pitinfo, m_pitstall);

        // The live data inspector is attached only in the editor.
        if( Policy.IsEditor() )
        {
            LivePhysDataInspector lpdi = gameObject.AddComponent<LivePhysDataInspector>();
            lpdi.Init(vfoc);
        }
    }

    private void do_awake()
    {
        DORNEMEXDebug.Assert(g_global == null);
        g_global = this;

        // Runs before GetGlobal so that an options hub exists even when the scene is started
        // directly; m_event is what that hub would be created from.
        DORNEMEXOptionsHub.MaybeCreateFakeOptionsHub(m_event);

        m_options_hub = DORNEMEXOptionsHub.GetGlobal();

        if ( DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() == false )
        {
            fabricate<DORNEMEXRumbleController>("rumble-controller");
            fabricate<DORNEMEXForceFeedbackController>("ff-controller");

            if (m_test_scenario)
            {
                GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHALLENGES);
                DORNEMEXScenario sc = find_test_scenario();

                m_options_hub.SetLeague(sc.GetLeague());
                m_options_hub.SetScenario(sc);

                IScenarioManager sm = GSProxy.gameState.GetScenarioManager();
                sm.PrepareToLaunchScenarioForTesting(sc);

                CarList.GetGlobal().SetParticipants(sm.MakeParticipantList());
            }
            else
            {
                GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
                m_options_hub.SetLeague(m_league);
                // With split screen there are 2 players. If GetMaxRacingCars returned 40, for
                // example, 38 AI cars would be created unless the custom count is enabled.
                int player_count = m_is_split_screen ? 2 : 1;
                int ai_count;
                if (m_custom_ai_car_count)
                    ai_count = m_ai_car_count;
                else
                    ai_count = DORNEMEXOptionsHub.GetMaxRacingCars(m_league) - player_count;
                CarList.GetGlobal().FabricateNewCarList(ai_count, player_count);
                m_options_hub.SetPracticeEnabled(!m_disable_practice);

                if (m_qualify_type != PhysType.QualifyType.QT_NEW_STYLE || CarList.GetGlobal().CountPlayers() == 1)
                    m_options_hub.SetQualifyType(m_qualify_type);
            }
        }

        // These are only constructed here. start_phys_dll registers them, and the NotifyAwake
        // calls below start them.
        m_centerline = new DORNEMEXCenterlineProvider();
        m_px = new DORNEMEXPhysXProvider();
        m_pitstall = new DORNEMEXPitStallProvider();
        m_ghostdata = new DORNEMEXGhostDataProvider();
        m_record = new CRecordProvider();
        m_event_p = new CEventProvider();
        m_diag_gfx = new DiagnosticGFXProvider();
        m_gm = new DORNEMEXGameMaster();
        m_tvcam = new TVCamProvider();
        m_pittasks = new CPitTasksProvider();
        m_terrain_provider = new DORNEMEXTerrainProvider();
        m_prerace_animations = new PreRaceAnimations();
        m_race_intro_cutscene = new RaceIntroCutScene();
        m_race_story_manager = new RaceStoryManager();

        // Must precede start_phys_dll, which reads the event info prepared for this track.
        m_options_hub.InitRaceDay(m_trackname);

        start_phys_dll();

        int local_player_car_count = CarList.GetGlobal().CountPlayers();

        // Fetched after start_phys_dll, which constructs the CarDataProvider.
        CarDataProvider cdp = CarDataProvider.GetGlobal();

        m_garage_setup_manager = new GarageSetupManager(m_options_hub.GetEventInfo().track.id, local_player_car_count, m_options_hub.GetLeague());

        // Each local player's current garage setup is pushed into the car data by player index.
        for (int player = 0; player < local_player_car_count; player++)
        {
            cdp.SetPlayerSetup(player, m_garage_setup_manager.GetCurrentSetupInfo(player).setup);
        }

        m_gm.RestartNewRaceModeEvent += notify_new_race_mode;

        m_record.NewLapEvent += notify_new_lap;

        m_centerline.NotifyAwake();
        m_ghostdata.NotifyAwake();
        // The PhysX provider receives the game master and a car object creator from the current
        // make_car_goc hook.
        m_px.NotifyAwake(m_gm, make_car_goc());
        m_pitstall.NotifyAwake();
        m_pitinfo.NotifyAwake();

        // The runtime root tree used here, and by do_start, is obtained from m_px after its
        // NotifyAwake.
        DORNEMEXPhysicsPrefabWarehouse.GetGlobal().CreateVariousRuntimeSupportObjects(m_px.GetRootRuntimeTree().transform);

        if (m_record_ghostcar)
        {
            m_ghostdata_recorder = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateGhostDataRecorder(m_px.GetRootRuntimeTree().transform);
        }

        if(ENABLE_FPS_LOG)
        {
            m_mpf_log = new MillisecondsPerFrameLogger(m_trackname);
        }
    }

    /// <summary>
    /// Starts from the options hub's game options. Outside the game project, the inspector test
    /// values replace them.
    /// </summary>
    private void do_start()
    {
        PhysType.GameOptions game_options = m_options_hub.MakePhysicsGameOptions();

        if (DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() == false)
        {
            if (m_wear_factor > 0)
                game_options.physics_wear_factor = m_wear_factor;
            if (m_race_laps > 0)
                game_options.race_laps = m_race_laps;

            game_options.rules = m_rules;

            if (m_custom_ai_strength != 0)
            {
                game_options.ai_strength = PhysType.AIStrength.AI_CUSTOM;
                game_options.ai_custom_strength = m_custom_ai_strength;
            }
            if (m_fake_stages)
                m_options_hub.SetStageConfiguration(PhysType.StageConfiguration.CreateBogus(game_options.race_laps));
            // Flag bits are combined with OR; enabling all three options gives flags | 26.
            if (m_ai_pit_logging)
                game_options.flags |= 2;
            if (m_ai_enthusiastic_practice)
                game_options.flags |= 8;

            if (m_disable_catchup_mode)
                game_options.flags |= 16;
        }

        DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateInGameOverlays(m_px.GetRootRuntimeTree().transform);

        create_overlaysys(m_px.GetRootRuntimeTree().transform);

        DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiatePitBoxController(make_pit_goc(), m_pitstall, m_px.GetRootRuntimeTree().transform);

        // The game master is started between PreEnable and Enable on the PhysX provider.
        m_px.PreEnable();
        m_gm.Startup(m_trackname, game_options, m_record, m_options_hub.GetDrivingBackwardsRule());
        m_px.Enable();

        // do_fixedUpdate uses m_timewarp, so it relies on this handler having run first.
        m_timewarp = new TimeWarp();

        if (m_ghostdata_recorder != null)
        {
            // Car index 0 is recorded as the player car.
            m_ghostdata_recorder.SetPlayerCar(m_px.GetRigidBody(0), 0);
        }

        m_race_story_manager.BeginRaceStories();

        DORNEMEXPhysicsPrefabWarehouse.InstantiateTrainingLine(m_px.GetRootRuntimeTree().transform);
    }

    private void do_fixedUpdate()
    {
        m_px.NotifyFixedUpdate();
        m_timewarp.NotifyFixedUpdate();
    }

    /// <summary>
    /// Key presses reach the game master in every run mode; the L and D keys and the on-screen
    /// labels are editor-only.
    /// </summary>
    private void do_onGUI()
    {
        var event_type = Event.current.GetTypeForControl(0);

        if (event_type == EventType.KeyDown)
        {
            m_gm.NotifyKeyEvent();
        }

        if (Policy.IsEditor())
        {
            if (event_type == EventType.KeyDown)
            {
                if (Event.current.keyCode == KeyCode.L)
                {
                    m_player_uses_lite_physics = !m_player_uses_lite_physics;

                    PhysDLL.PlayerCarSetLitePhysics(m_player_uses_lite_physics);
                }
                if (Event.current.keyCode == KeyCode.D)
                {
                    for (int i = 0; i < CarList.GetGlobal().GetRacingCarCount(); ++i)
                    {
                        // Enables the diagnostic component on every racing car; each rigid body is
                        // expected to carry MGIAIDiagnostic.
                        m_px.GetRigidBody(i).GetComponent<MGIAIDiagnostic>().BecomeEnabled();
                    }
                }
            }
            if (m_player_uses_lite_physics)
            {
                // realtimeSinceStartup % 1 alternates the label colour every half second: white in
                // the first half of each second, green in the second.
                GUI.color = Time.realtimeSinceStartup % 1 < 0.5f ? Color.white : Color.green;
                GUI.Label(new Rect(Screen.width / 2, Screen.height / 4, 100, 40), "LITE");
            }

            if (m_show_tvcam_info)
            {
                // Reports whether viewport 0's camera is a TV camera.
                m_tvcam.NotifyOnGUI(m_gm.GetCameraProperties(0).IsTVCamera());
            }
        }
    }

    void do_update()
    {
        m_px.NotifyUpdate();

        m_gm.NotifyUpdate();

        if (m_mpf_log != null)
        {
            m_mpf_log.NotifyUpdate();
        }
    }

    /// <summary>
    /// Subscribed to the game master's race mode restarts, so the frame logger starts over with
    /// each new mode.
    /// </summary>
    private void notify_new_race_mode(PhysType.RaceMode rm)
    {
        if (m_mpf_log != null)
        {
            m_mpf_log.Reset();
        }
    }

    /// <summary>
    /// Destroys the game master, physics initializer and PhysX provider in that order, nulling each
    /// so a second call skips them. Singleton-backed objects are destroyed only while their
    /// singleton is still instantiated.
    /// </summary>
    private void attempt_destroy()
    {
        if (m_gm != null)
        { m_gm.Destroy(); m_gm = null; }

        if (m_phys_subsys != null)
        { m_phys_subsys.Destroy(); m_phys_subsys = null; }

        if (m_px != null)
        { m_px.Destroy(); m_px = null; }

        if (m_options_hub != null)
        {
            m_options_hub.CleanUpRaceDay();
        }

        if (m_prerace_animations != null)
        {
            if (BaseSingleton<PreRaceAnimations>.isInstantiated)
            {
                m_prerace_animations.Destroy();
            }
            m_prerace_animations = null;
        }

        if (m_race_intro_cutscene != null)
        {
            if (BaseSingleton<RaceIntroCutScene>.isInstantiated)
            {
                m_race_intro_cutscene.Destroy();
            }
            m_race_intro_cutscene = null;
        }

        if (m_race_story_manager != null)
        {
            if (BaseSingleton<RaceStoryManager>.isInstantiated)
            {
                m_race_story_manager.EndRaceStories();
                m_race_story_manager.Destroy();
            }
            m_race_story_manager = null;
        }

        g_global = null;
    }

    /// <summary>
    /// Only detaches the lap handler; all other teardown happens in OnDestroy.
    /// </summary>
    public void LeaveTrack()
    {
        m_record.NewLapEvent -= notify_new_lap;
    }

    private void OnDestroy()
    {
        attempt_destroy();
    }

    public static DORNEMEXProviderManager GetGlobal()
    {
        return g_global;
    }

    public Rigidbody GetFocusRigidbody(int viewport)
    {
        // Maps the viewport to the car the game master has in focus, then to that car's rigid
        // body.
        return m_px.GetRigidBody(m_gm.GetFocusCar(viewport));
    }

    public IGhostDataProvider GetGhostDataProvider()
    {
        return m_ghostdata;
    }

    public CRecordProvider GetRecordProvider()
    {
        return m_record;
    }

    public DORNEMEXPhysXProvider GetPhysXProvider()
    {
        return m_px;
    }

    public DORNEMEXGameMaster GetGameMaster()
    {
        return m_gm;
    }

    public DORNEMEXPitStallProvider GetPitStallProvider()
    {
        return m_pitstall;
    }

    public CPitTasksProvider GetPitTasksProvider()
    {
        return m_pittasks;
    }

    public CEventProvider GetEventProvider()
    {
        return m_event_p;
    }

    public IPitInfoProvider GetPitInfoProvider()
    {
        return m_pitinfo;
    }

    public GarageSetupManager GetGarageSetupManager()
    {
        return m_garage_setup_manager;
    }

    public DORNEMEXTerrainProvider GetTerrainProvider()
    {
        return m_terrain_provider;
    }

    public bool IsSoundEnabled()
    {
        return true;
    }

    /// <summary>
    /// Always false in the game project. Otherwise it is true whenever a custom AI strength is set.
    /// </summary>
    public bool IsForcingHardAI()
    {
        if (DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
        {
            return false;
        }
        return m_custom_ai_strength != 0;
    }

    public string GetTrackname()
    {
        return m_trackname;
    }

    public IValueTable CreateTrackInfoValueTable(string name)
    {
        // The name selects an object added in add_track_info_objects, such as "Physics", "AI" or
        // one of the skill table names.
        return new CReflectionValueTable(name, m_vfoc.GetTrackInfoObject(name));
    }

    public bool ShouldEnableAIDiagnostics()
    {
        // Both this method and ShouldExportPlayerSetups require the editor as well as their
        // inspector flag.
        return Policy.IsEditor() && m_ai_diagnostics;
    }

    public bool ShouldExportPlayerSetups()
    {
        return Policy.IsEditor() && m_export_player_setup;
    }

    public Bounds GetCenterlineBounds()
    {
        return m_centerline.GetBounds();
    }
}
