using System.Collections;
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.GameState;

namespace DORNEMEX.CarManager {
    /// <summary>
    /// Persistent singleton holding one CarLoader per league plus shared tire and pace car loaders.
    /// Loaders, cockpits and tire tables are all indexed by the LeagueType value, so that enum's
    /// order must match them.
    /// </summary>
    public class CarManager : MonoPersistentSingleton<CarManager> {
        // Manual placement of tires for old assets.
        private static Vector3[] CupTirePositions = new Vector3[] {
            new Vector3(-0.77f, -0.05f, 1.397f),
            new Vector3(0.77f, -0.05f, 1.397f),
            new Vector3(-0.77f, -0.05f, -1.397f),
            new Vector3(0.77f, -0.05f, -1.397f),
        };
        private static Vector3[] XfinityTirePositions = new Vector3[] {
            new Vector3(-0.74f, -0.05f, 1.397f),
            new Vector3(0.74f, -0.05f, 1.397f),
            new Vector3(-0.74f, -0.05f, -1.397f),
            new Vector3(0.74f, -0.05f, -1.397f),
        };
        private static Vector3[] TruckTirePositions = new Vector3[] {
            new Vector3(-0.74f, -0.05f, 1.43f),
            new Vector3(0.74f, -0.05f, 1.43f),
            new Vector3(-0.74f, -0.05f, -1.43f),
            new Vector3(0.74f, -0.05f, -1.43f),
        };
        private static Vector3[] DirtTirePositions = new Vector3[] {
            new Vector3(-0.74f, -0.05f, 1.33f),
            new Vector3(0.74f, -0.05f, 1.33f),
            new Vector3(-0.79f, -0.05f, -1.33f),
            new Vector3(0.75f, -0.05f, -1.33f),
        };
        // rotation for the tires.
        // "glass" of tire is facing outwards as it should.
        private static Vector3[] TireRotations = new Vector3[] {
            new Vector3(0, 0, 0),
            new Vector3(0, 180, 0),
            new Vector3(0, 0, 0),
            new Vector3(0, 180, 0),
        };
        // Tire placements used for Pit Stop cars.
        private static Vector3[] OldTirePositions = new Vector3[] {
            new Vector3(-0.7905f, 0.0f, 1.397f),
            new Vector3(0.7905f, 0.0f, 1.397f),
            new Vector3(-0.7905f, 0.0f, -1.397f),
            new Vector3(0.7905f, 0.0f, -1.397f),
        };
       
        // These help to specify how we create the Car config that we want.
        public enum UICarConfig {
            PitStop,        // Used in PitStop
            VictorySequence,// Used in VictorySequence
            UI,             // Used for the Paint Booth and Driver Selection.
            TrackGarage,    // Used for Garage on the selected Track.
        }
        
        // Per-League Cockpit that is used in game.
        // All Cockpits for every League has an array index based
        // on the values in the LeagueType enum.
        //
        // There is always 1 cockpit per league.
        // It is not per-car based.
        [SerializeField] private GameObject[]       m_cockpits;
 
        // Reference to an instance of a CSDNB.
        // The renderer for this object is used by the sim to setup & set the custom driver name
        // of the player's driver.
        [SerializeField] CustomDriverNameBuilder m_drivername_builder;

        // Custom Dashboard to override the default one in the player cockpit.
        private GameObject                          m_dashboard;

        // Loads a league of cars, including meshes, prefabs, materials, paints, etc...
        private CarLoader[]                 m_car_loader;

        // Loads & Unloads all Tires for the whole game.
        private TireLoader                  m_tire_loader;

        // Loads & Unloads the Pacecar
        private PacecarLoader               m_pacecar_loader;

        // returns a short string for the given game year.
        // The string is a 4 digit, numeric string that identifies year in DB asset naming.
        // in the event the provided year is an  unexpected year INVALID_YEAR is returned instead.
        static string get_game_year_string( GameYearManager.GameYear y ) {
            switch(y) {
              case GameYearManager.GameYear.PRESENT: {
                  return "2017";
              }
              case GameYearManager.GameYear.FUTURE: {
                  return "2018";
              }
            }
            // Any year other than PRESENT or FUTURE gives this marker string.
            return "INVALID_YEAR";
        }

        static string get_current_game_year_string( ) {
           GameYearManager.GameYear year = LazySingleton<GameYearManager>.Instance.GetCurrentYear();
           return get_game_year_string( year );
        }

       static ICarGraphicalObjectCreator make_car_goc() {
         return new CarGraphicalObjectCreator();
       }

       protected void Start() {
         // setup the car data factory that bridges the gap with svcs/data 
         DORNEMEXProviderManager.make_car_goc = make_car_goc;
       }

        // Are all car, tire & pacecar loaders done loading?
        public static bool IsReady() {
            for( int i =0; i < Instance.m_car_loader.Length; i++ ) {
                if( Instance.m_car_loader[i].IsLoaded() == false ) {
                    return false;
                }
            }
            return Instance.m_tire_loader.isDoneLoading() && Instance.m_pacecar_loader.isDoneLoading();
        }

        public static GameObject CreateSimCar( CarAppearanceId id, int idx ) {
            GameObject result = Instance.create_sim_car( id, idx );
            return result;
        }

        // This creates a UI Car based on the provided CarModel and LeagueType.
        // This function uses the 'UICarConfig.PitStop' config.
        public static CarInstanceUI CreateUICarForPitStop( CarModel model, LeagueType league ) {
            CarInstanceUI result = Instance.create_ui_car(model, league, UICarConfig.PitStop);
           return result;
        }

        // Used in VictorySequence at finish line
        public static CarInstanceUI CreateUICarForVictorySequence( CarModel model, LeagueType league ) {
            CarInstanceUI car_instance_ui = Instance.create_ui_car(model, league, UICarConfig.VictorySequence);
            return car_instance_ui;
        }

        public static CarInstanceUI CreateUICar( CarModel model, LeagueType league ) {
            CarInstanceUI result = Instance.create_ui_car(model, league, UICarConfig.UI);
            return result;
        }

        public static CarInstanceUI CreateUICarForTrackGarage( CarModel model, LeagueType league ) {
            CarInstanceUI result = Instance.create_ui_car(model, league, UICarConfig.TrackGarage);
            return result;
        }

        // Instantiates a Tire GO based on the provided CarAppearanceId & idx.
        public static GameObject CreateTireUsingCarAppearance( CarAppearanceId id, int tire_idx ) {
            GameObject result = Instance.m_tire_loader.MakeUITireUsingCarAppearance( id, tire_idx );
            return result;
        }
        
        // Instantiates a Cockpit GO based on the provided ICarAppearance.
        public static GameObject CreateCockpit( ICarAppearance appearance ) {
           LeagueType  league = appearance.league;
           GameObject  cockpit = GameObject.Instantiate( Instance.get_cockpit(league) );
           
           // A dashboard loaded by LoadDash is copied under the cockpit. Without one, the cockpit
           // keeps its built-in dashboard.
           if( Instance.m_dashboard != null ) {
             GameObject dash = GameObject.Instantiate( Instance.m_dashboard );
             dash.transform.SetParent( cockpit.transform );
           }

           return cockpit;
        }

        // Gets the wheel instance data for the provided CarAppearanceId & wheel index.
        public static WheelInstanceData GetWheelInstanceDataUsingCarAppearance( CarAppearanceId id, int wheel_idx ) {
            WheelInstanceData result = Instance.m_tire_loader.GetWheelInstanceData( id, wheel_idx );
            return result;
        }

        // Gets the Tire Loader.
        public static TireLoader GetTireLoader() {
            return Instance.m_tire_loader;
        }

        // Gets the Material used for the Rim based on the Rim's enum name.
        public static Material GetRimPaintjob( TireLoader.RIM_MAT_NAMES name ) {
            return Instance.m_tire_loader.GetRimMat(name);
        }

        // Gets the Correct Material for the Rim based on the provided ICarAppearance.
        public static Material GetRimPaintjob( ICarAppearance appearance ) {
            return Instance.m_tire_loader.GetRimMatUsingCarAppearance(appearance);
        }

        // Unloads all leagues + their assets if the league isn't being used for the current race.
        // (i.e. Unload XFINITY - in a cup race)
        public static void UnloadUnusedLeaguesForRace() {
            LeagueType     cur_league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            for( int i = 0; i < Instance.m_car_loader.Length; i++ ) {
                // Relies on the loader index equaling the LeagueType value, as set in
                // create_league_loaders.
                if( i == (int)cur_league ) { continue; }
                Instance.m_car_loader[i].UnloadAssets();
            }
        }

        // Loads the current league's dashboard asset for the given car model.
        //
        // Asset loading has been converted over to DORNEMEX's asset bundle format.
        //
        // The asset bundle is unloaded when we are done with the loading process.
        public static IEnumerator LoadDash( CarModel m ) {
            string      dash_bundle_name = "dash.rab";
            yield return AssetBundleManager.LoadBundleAsync( dash_bundle_name );

            LeagueType  cur_league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            string      lp_string = LeagueUtil.GetResourceId( cur_league );
            // Model numbers are 1-based and zero-padded. A model value of 0 gives "01", so the
            // asset name becomes "<resource id>_Dash_01".
            string      m_string = string.Format( "0{0}", (int)(m)+1 );
            string      dash = string.Format( "{0}_Dash_{1}", lp_string, m_string );

            AssetBundleRequest ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>( dash_bundle_name, dash );
            yield return ab_req;
            Instance.m_dashboard = (GameObject)ab_req.asset;

            // The dashboard object is already held in m_dashboard, so the bundle is not kept open
            // after the request finishes.
            AssetBundleManager.UnloadBundle( dash_bundle_name );
        }

        // Unloads the loaded league's dashboard asset.
        public static void UnloadDash() {
            if( Instance.m_dashboard != null ) {
                // m_dashboard is the asset from the bundle, not a scene instance, so destroying it
                // needs allowDestroyingAssets. Cockpits hold Instantiate copies of it.
                GameObject.DestroyImmediate( Instance.m_dashboard, true );
                Instance.m_dashboard = null;
            }
        }

        // Loads the assets of every league that isn't loaded yet.
        public static IEnumerator ReloadAllLeaguesForFrontEnd() {
            yield return Instance.load_league_assets();
        }

        /// <summary>
        /// Loaders are replaced before loading, so every league reloads from scratch. The returned
        /// enumerator does nothing until the caller runs it as a coroutine or yields it.
        /// </summary>
        public static IEnumerator  ResetLoaders() {
            Instance.destroy_league_loaders();
            Instance.create_league_loaders();
            return Instance.load_league_assets();
        }

        protected override void Awake() {
            base.Awake();

            // Create every leagues CarLoader.
            create_league_loaders();

            m_tire_loader = new TireLoader();
            m_pacecar_loader = new PacecarLoader();

            // These three loads run as separate coroutines. IsReady reports true only when all of
            // them have finished.
            StartCoroutine( load_league_assets());
            StartCoroutine( m_tire_loader.LoadAssets() );
            StartCoroutine( m_pacecar_loader.LoadAssets() );
        }

        protected override void OnDestroy() {
            for( int i = 0; i < m_car_loader.Length; i++ ) {
                m_car_loader[i].UnloadAssets();
            }
            base.OnDestroy();
        }

        
        /// <summary>
        /// Passed by ref so the array slot itself is nulled. Assets are unloaded only if they were
        /// loaded.
        /// </summary>
        static void safe_destroy_loader( ref CarLoader c ) {
            if( c != null ) {
                if( c.IsLoaded() ) {
                    c.UnloadAssets();
                } 
                c = null;
            }
        }

        void destroy_league_loaders() {
            for( int i = 0; i < m_car_loader.Length; i++ ) {
                safe_destroy_loader( ref m_car_loader[i] );
            }
        }

        void create_league_loaders( ) {
            // The loader at index i is named after the LeagueType with value i, lowercased (CUP
            // gives "cup"). The count stays at 4 to match the four leagues handled below.
            int league_count = 4;
            m_car_loader = new CarLoader[league_count];

            for( int i = 0; i < league_count;  i++ ) {
                string league_name = ((LeagueType)i).ToString().ToLower();
                m_car_loader[i] = new CarLoader( league_name );
            }
        }

        /// <summary>
        /// Leagues load one after another. Already loaded ones are skipped, so this only restores
        /// leagues dropped by UnloadUnusedLeaguesForRace.
        /// </summary>
        IEnumerator load_league_assets( ) {
            for( int i = 0; i < m_car_loader.Length; i++ ) {
                if( m_car_loader[i].IsLoaded() == false ) {
                    yield return m_car_loader[i].LoadAssets();
                }
            }
        }

        static bool should_move_car_body_down( UICarConfig cfg ) {
            return cfg == UICarConfig.UI || cfg == UICarConfig.TrackGarage;
        }

        static bool always_create_custom_name( UICarConfig cfg ) {
            return cfg == UICarConfig.UI;
        }

        static Vector3[] get_tire_positions_for_league( LeagueType league ) {
            switch (league) {
                case LeagueType.CUP:
                    return CupTirePositions;
                case LeagueType.XFINITY:
                    return XfinityTirePositions;
                case LeagueType.TRUCK:
                    return TruckTirePositions;
                case LeagueType.DIRT:
                    return DirtTirePositions;
            }
            // Any league not listed here gives null.
            return null;
        }

        /// <summary>
        /// Element-wise copy, so changes to the result never reach the static source array.
        /// </summary>
        static Vector3[] clone_v3d_array( Vector3[] src ) {
            Vector3[] result = new Vector3[src.Length];
            for( int i = 0; i < src.Length; ++i ) {   
                result[i] = src[i];
            }
            return result;
        }

        static Vector3[] get_tire_positions( UICarConfig cfg, LeagueType league ) {
            switch( cfg ) {
            case UICarConfig.PitStop:
                // Pit stop cars use one table for every league. It is returned uncloned, and
                // create_ui_car only reads it.
                return OldTirePositions;
            case UICarConfig.VictorySequence: {
                // Clone before zeroing y so the shared static tables keep -0.05 for the other
                // configs. For Cup, (-0.77, -0.05, 1.397) becomes (-0.77, 0, 1.397).
                var new_arr = clone_v3d_array( get_tire_positions_for_league( league ) );
                for( int t = 0; t < new_arr.Length;  ++t ){
                    new_arr[t].y = 0.0f;
                }
                return new_arr;
            }

            default:
                return get_tire_positions_for_league( league );
            }
        }

        // Does the current game state use custom names?
        //
        // This will help us determine if we should attach the CSDNB
        // when we construct the car.
        static bool current_game_state_uses_custom_names() {
            var gs_policy = GSProxy.gameState.GetGameStatePolicy();
            return gs_policy.useCustomNamePlate;
        }

        GameObject attach_custom_name( GameObject body, LeagueType league, CarModel model ) {
            return m_drivername_builder.CreateAndPositionCustomCarName( body.transform, league, model );
        }

        // Creates a Car GO + CarInstanceUI component based on the provided UICarConfig.
        CarInstanceUI create_ui_car ( CarModel model, LeagueType league, UICarConfig cfg ) {
            CarLoader    loader = get_loader( league );
            GameObject   body = loader.MakeShell( model, false );
            CarInstanceUI car_instance_ui = body.AddComponent<CarInstanceUI>();
            GameObject  driver_name_go = null;

            // UI cars always get a name plate. The other configs get one only when the game state
            // policy enables it.
            if( always_create_custom_name( cfg ) || current_game_state_uses_custom_names() ) {
                driver_name_go = attach_custom_name( body, league, model );
            }

            // move the car down a bit because we are on the ground rather than under it.
            if( should_move_car_body_down(cfg) ) {
                // Requires the shell to contain an LODGroup in its children.
                GameObject lod_go = body.GetComponentInChildren<LODGroup>().gameObject;

                // move these guys down a bit for created UICars that use the CarInstanceUI Object.
                var down_1 = new Vector3( 0, -0.1f, 0 );
                // This sets the position outright rather than adding an offset, so any earlier
                // local position of the LOD object is replaced by (0, -0.1, 0).
                lod_go.transform.localPosition = down_1;

                if( driver_name_go != null ) {
                    driver_name_go.transform.localPosition = down_1;
                }
            }

            Vector3[] tire_positions = get_tire_positions( cfg, league );
            // Always four tires. Index i selects the same corner in tire_positions and
            // TireRotations, so m_tires needs at least four slots.
            for( int i = 0; i < 4; i++ ) {
                car_instance_ui.m_tires[i] = m_tire_loader.MakeUITire( league, i );
                car_instance_ui.m_tires[i].transform.SetParent( body.transform );
                car_instance_ui.m_tires[i].transform.localPosition = tire_positions[i];
                // Applied after parenting and positioning. The turn is added in local space on top
                // of whatever rotation MakeUITire gave the tire.
                car_instance_ui.m_tires[i].transform.Rotate(TireRotations[i]);
                car_instance_ui.m_tires[i].gameObject.layer = LayerMask.NameToLayer("WheelTireGfxPrefab");
            }

           return car_instance_ui;
        }

        GameObject create_sim_car (CarAppearanceId id, int idx ) {
            ICarAppearance appearance = CarAppearanceManager.GetCarAppearance(id);
            // CarModel.MAX marks the pace car. It gets the pace car shell with no CarInstance,
            // paint job, index or name plate.
            if (appearance.model == CarModel.MAX) {
                return m_pacecar_loader.MakeShell();
            }

            CarLoader   loader = get_loader( appearance.league );
            // Sim cars follow the track's mirrored pit boxes. UI cars always pass false.
            GameObject  body = loader.MakeShell( appearance.model, DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.mirrorPitBoxes );
            CarInstance car_instance = body.AddComponent<CarInstance>();
            car_instance.SetPaintjob( appearance );
            car_instance.SetIndex( idx );

            // Only the player's car gets a name plate, and only when the game state policy allows
            // it. The renderer is passed on only if the builder returned an object.
            if( CarList.GetGlobal()[idx].IsPlayerCar() && current_game_state_uses_custom_names() ) {
                GameObject csdnb = attach_custom_name( body, appearance.league, appearance.model );
                if( csdnb != null ) {
                    MeshRenderer r = csdnb.GetComponentInChildren<MeshRenderer>();
                    car_instance.SetCustomDriverNameRenderer( r );
                }
            }

            return body;
        }

        // gets a car loader by its associated league.
        // leagues are table'd in a 1to1 manner.
        // a car_loader can be removed when not in use.
        CarLoader get_loader( LeagueType ltype ) {
            // The enum value is used directly as the array index. A loader whose assets are
            // unloaded stays in its slot.
            int league_i = (int)ltype;
            return m_car_loader[league_i];
        }

        // gets the cockpit by its associated league.
        // leagues are table'd in a 1 to 1 manner.
        GameObject get_cockpit( LeagueType ltype ) {
            int league_i = (int)ltype;
            return m_cockpits[league_i];
        }

        /// <summary>
        /// Only these three models count as racing cars. The pace car marker MAX and any other
        /// model are rejected.
        /// </summary>
        public static bool IsValidRacingCarModel( CarModel cm ) {
            return cm == CarModel.FORD || cm == CarModel.CHEVY || cm == CarModel.TOYOTA;
        }

    }
}
