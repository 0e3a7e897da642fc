/*
 * Holds one shared set of race options and race-day objects, and turns them into the physics
 * engine's game options. Create or MaybeCreateFakeOptionsHub installs the global instance, and the
 * setters then write into a FriendlyGameOptions record. InitRaceDay builds the track rating
 * controller from the league, the track settings and the player's results. MakePhysicsGameOptions
 * needs that controller, so InitRaceDay must run first. CleanUpRaceDay drops the controller and
 * restores default options, while the league, scenario, stage setup and event info are kept.
 */
using UnityEngine;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;


public class DORNEMEXOptionsHub
{
    /// <summary>
    /// Set by Create, which replaces any existing instance, or by MaybeCreateFakeOptionsHub, which
    /// only fills it when empty. Destroy clears it.
    /// </summary>
    private static DORNEMEXOptionsHub g_global = null;

    /// <summary>
    /// Setters write here. The constructor and CleanUpRaceDay replace it with a fresh default
    /// record, so options set before a clean-up are lost.
    /// </summary>
    private FriendlyGameOptions m_go;
    /// <summary>
    /// Null until InitRaceDay runs, and null again after CleanUpRaceDay.
    /// </summary>
    private DORNEMEXTrackRatingController m_track_rating_controller;
    private DORNEMEXForcedTrackRatingManager m_forced_track_rating_manager;
    private DORNEMEX.Game.RaceResultsHandler m_race_results_handler;
    private IEventInfo m_event_info;
    /// <summary>
    /// When true, SetRaceLaps stores 1 lap whatever count it is given.
    /// </summary>
    private bool m_is_single_lap_race;
    private string m_driving_backwards_rule;
    private DORNEMEXScenario m_scenario;
    private DORNEMEX.LeagueType m_league;
    private PhysType.StageConfiguration m_stage_cfg;

    /// Game options.
    private class FriendlyGameOptions
    {
	    public PhysType.QualifyType qualify_type;
        public int race_laps;
        public PhysType.GhostCarType ghost_type;

	    public PhysType.DamageMode damage_mode;
	    public PhysType.BreakdownMode breakdown_mode;
	    public PhysType.Rules rules;
	    public PhysType.AIPackSpread ai_pack_spread;
        public PhysType.AITireWear ai_tire_wear;
        public PhysType.AIFuelConsumption ai_fuel_consumption;
        public PhysType.PlayerTireWear player_tire_wear;
        public PhysType.PlayerTireWearGripFalloff player_tire_wear_grip_falloff;
        public PhysType.DraftInfluenceFactor draft_influence_factor;
        /// <summary>
        /// A multiplier of 1 to 4, taken from SetWearFactor.
        /// </summary>
        public float physics_wear_factor;

        public bool is_practice_enabled;

        /// <summary>
        /// When true, make_game_options adds the flag that disables the speed memory effect.
        /// </summary>
        public bool is_mp_trn;

        /// Initialize to default values.
        public FriendlyGameOptions()
        {
            // These are the values every reset_game_options call restores.
            qualify_type = PhysType.QualifyType.QT_CLASSIC_2002_STYLE;
            race_laps		= 10;
            ghost_type		= PhysType.GhostCarType.GC_NONE;
            damage_mode		= PhysType.DamageMode.DMG_OFF;
            breakdown_mode		= PhysType.BreakdownMode.BKDN_OFF;
            rules			= PhysType.Rules.FLAGS_NONE;
            ai_pack_spread = PhysType.AIPackSpread.AIPS_NORMAL;
            physics_wear_factor = 1f;

            is_practice_enabled = true;

            is_mp_trn = false;
            ai_tire_wear = PhysType.AITireWear.ATW_NORMAL;
            ai_fuel_consumption = PhysType.AIFuelConsumption.AFC_NORMAL;
            player_tire_wear = PhysType.PlayerTireWear.PTW_NORMAL;
            player_tire_wear_grip_falloff = PhysType.PlayerTireWearGripFalloff.PTG_NORMAL;
            draft_influence_factor = PhysType.DraftInfluenceFactor.DIF_NORMAL;
        }
    };

    /// <summary>
    /// Private, so instances come only from Create or MaybeCreateFakeOptionsHub. It starts with
    /// default options, a new results handler and forced rating manager, the CUP league and an
    /// empty stage setup.
    /// </summary>
    private DORNEMEXOptionsHub(IEventInfo default_event_info)
    {
        reset_game_options();
	    m_scenario = null;
	    m_driving_backwards_rule = string.Empty;
	    m_is_single_lap_race = false;
        m_race_results_handler = new DORNEMEX.Game.RaceResultsHandler();
        m_forced_track_rating_manager = new DORNEMEXForcedTrackRatingManager();
        m_event_info = default_event_info;
        m_league = DORNEMEX.LeagueType.CUP;
        m_stage_cfg = PhysType.StageConfiguration.CreateEmpty();
    }

    public static int GetMaxRacingCars(DORNEMEX.LeagueType lt)
    {
        // General max. Total field may be larger due to spotters and pace car etc.
        switch(lt) {
        case DORNEMEX.LeagueType.CUP:    return 40;
        case DORNEMEX.LeagueType.XFINITY:return 38;
        case DORNEMEX.LeagueType.TRUCK:  return 32;
        case DORNEMEX.LeagueType.DIRT:   return 24;
        default:
            // A league not listed here gets the same limit as CUP.
            return 40;
        }
    }

    /// <summary>
    /// Copies each friendly option into a new physics struct. AI strength, custom strength, field
    /// type and start order come from the caller. Overtaking intention is always on and mandatory
    /// pitting is always off.
    /// </summary>
    private static PhysType.GameOptions make_game_options(FriendlyGameOptions go, PhysType.AIStrength ais, int ai_custom_strength, PhysType.FieldType ft, bool start_race_in_car_list_order)
    {
	    PhysType.GameOptions o = new PhysType.GameOptions();

        o.qualify_type = go.qualify_type;
        o.damage_mode = go.damage_mode;
        o.breakdown_mode = go.breakdown_mode;
        o.rules = go.rules;
        o.field_type = ft;
        o.race_laps = go.race_laps;
        o.ghost_type = go.ghost_type;
        o.ai_strength = ais;
        o.ai_custom_strength = ai_custom_strength;
        o.ai_pack_spread = go.ai_pack_spread;
        o.ai_tire_wear = go.ai_tire_wear;
        o.ai_fuel_consumption = go.ai_fuel_consumption;
        o.player_tire_wear = go.player_tire_wear;
        o.player_tire_wear_grip_falloff = go.player_tire_wear_grip_falloff;
        o.draft_influence_factor = go.draft_influence_factor;
        o.physics_wear_factor = go.physics_wear_factor;

        o.flags = (int)PhysType.GameOption.GO_AI_INTENTION_OVERTAKING;

        // For example, a multiplayer tournament ends up with overtaking intention plus the
        // speed-memory-disable flag.
        if(go.is_mp_trn)
            o.flags |= (int)PhysType.GameOption.GO_DISABLE_PLAYER_AND_AMBIENT_SPEED_MEMORY_EFFECT;

        o.start_race_in_carlist_order = start_race_in_car_list_order;

        o.mandatory_pitting = false;

	    return o;
    }

    private void reset_game_options()
    {
        // A new object, not a field-by-field reset, so no earlier setting survives.
        m_go = new FriendlyGameOptions() { };
    }

    private static bool should_test_stages()
    { return false; }

    private static bool should_start_in_first_place()
    { return false; }

    private static bool should_start_in_car_list_order()
    {
        // True in a network game or when the policy forces a consistent start.
        // should_start_in_first_place returns false, so it adds nothing.
        return IsMultiplayer()
                || should_start_in_first_place()
                || DORNEMEX.Policy.ForceConsistentStart();
    }

    /// Delegation calls.
    public bool IsPracticeEnabled() {
        return m_go.is_practice_enabled;
    }

    public void SetPracticeEnabled(bool b) {
        m_go.is_practice_enabled = b;
    }

    public void SetMPTournament(bool is_mp_trn) {
        m_go.is_mp_trn = is_mp_trn;
    }

    public void SetWearFactor(DORNEMEX.TrackSettingsConfig.WearFactorType t)
    {
        // WEAR_3X gives 3.0. An unlisted type leaves the previous factor unchanged.
        switch(t) {
        case DORNEMEX.TrackSettingsConfig.WearFactorType.WEAR_1X:
            m_go.physics_wear_factor = 1.0f;
            break;
        case DORNEMEX.TrackSettingsConfig.WearFactorType.WEAR_2X:
            m_go.physics_wear_factor = 2.0f;
            break;
        case DORNEMEX.TrackSettingsConfig.WearFactorType.WEAR_3X:
            m_go.physics_wear_factor = 3.0f;
            break;
        case DORNEMEX.TrackSettingsConfig.WearFactorType.WEAR_4X:
            m_go.physics_wear_factor = 4.0f;
            break;
        default:
            break;
        }
    }

    public void SetRules(PhysType.Rules r) {
         m_go.rules = r;
    }

    public PhysType.QualifyType GetQualifyType()
    { return m_go.qualify_type; }


    public void SetQualifyType(PhysType.QualifyType q) {
        m_go.qualify_type = q;
    }

    public void SetLeague(DORNEMEX.LeagueType l) {
        m_league = l;
    }

    public DORNEMEX.LeagueType GetLeague() {
        return m_league;
    }

    public void SetDamageMode(PhysType.DamageMode d) {
        m_go.damage_mode = d;
    }

    public void SetPlayerTireWear(PhysType.PlayerTireWear tw) {
        m_go.player_tire_wear = tw;
    }

    public void SetPlayerTireWearGripFalloff(PhysType.PlayerTireWearGripFalloff g) {
        m_go.player_tire_wear_grip_falloff = g;
    }

    public void SetDraftInfluenceFactor(PhysType.DraftInfluenceFactor d) {
        m_go.draft_influence_factor = d;
    }

    public void SetMiscellaneousAIOptions(PhysType.AIPackSpread ps, PhysType.AIFuelConsumption fc, PhysType.AITireWear tw) {
        m_go.ai_pack_spread = ps;
        m_go.ai_fuel_consumption = fc;
        m_go.ai_tire_wear = tw;
    }

    public void SetRaceResultsHandler(DORNEMEX.Game.RaceResultsHandler race_results_handler) {
        m_race_results_handler = race_results_handler;
    }

    public DORNEMEX.Game.RaceResultsHandler GetRaceResultsHandler() {
        return m_race_results_handler;
    }

    public IEventInfo GetEventInfo() {
        return m_event_info;
    }

    public void SetStageConfiguration(PhysType.StageConfiguration cfg)
    {
        // should_test_stages returns false, so cfg is stored as given. The other branch builds a
        // three-stage setup with end laps 0 and 1.
        if(should_test_stages()) {
            PhysType.StageConfiguration n = PhysType.StageConfiguration.CreateEmpty();
            n.stage_cnt = 3;
            n.end_lap[0] = 0;
            n.end_lap[1] = 1;
            m_stage_cfg = n;
            return;
        }

        m_stage_cfg = cfg;
    }

    public PhysType.StageConfiguration GetStageConfiguration() {
        return m_stage_cfg;
    }

    public void SetRaceLaps(int laps) {
        // Zero or negative counts fail the assert. The single-lap flag wins over the given value,
        // so 50 becomes 1 when it is set.
        DORNEMEXDebug.Assert((laps > 0));

	    if(m_is_single_lap_race)
		    m_go.race_laps = 1;
        else if(should_test_stages())
            m_go.race_laps = 3;
	    else m_go.race_laps = laps;
    }

    public string GetDrivingBackwardsRule() {
        return m_driving_backwards_rule;
    }

    public void SetDrivingBackwardsRule(string s) {
        m_driving_backwards_rule = s;
    }

    public DORNEMEXScenario GetScenario()
    { return m_scenario; }

    public void SetScenario(DORNEMEXScenario sc) {
        m_scenario = sc;
        // Choosing a scenario also switches the rules to black flags only. A later SetRules call
        // overrides this.
        SetRules(PhysType.Rules.FLAGS_BLACK_ONLY);
    }

    /// Global things.
    public static bool IsMultiplayer() {
        // A network game is detected solely by a net game model being present.
        return (DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel() != null);
    }

    public static bool GlobalObjectExists()
    { return g_global != null; }

    public static DORNEMEXOptionsHub GetGlobal()
    { return g_global; }

    /// For the multiplayer editor, we may want to create an options hub without
    /// any of the other elements being ready.
    public static void MaybeCreateFakeOptionsHub(IEventInfo e)
    {
        // A no-op once a hub exists, so repeated calls are harmless. A null event info falls back
        // to the default track project's event info.
        if(g_global == null) {
            if(e == null) { e = DORNEMEX.GameState.GSProxy.GetDefaultTrackProjectEventInfo(); }
            g_global = new DORNEMEXOptionsHub(e);
        }
    }

    public static void Create(IEventInfo e)
    {
        // The previous instance, if any, is dropped without its Destroy being called.
        g_global = new DORNEMEXOptionsHub(e);
    }

    public void Destroy()
    {
        // After this, GetRaceResultsHandler returns null.
        m_race_results_handler = null;
        g_global = null;
    }

    /// Potentially useful group of delegating calls

    public void CleanUpRaceDay()
    {
        // Only the rating controller and the options record are reset. League, scenario, stage
        // configuration and event info stay as they were.
        m_track_rating_controller = null;
        this.reset_game_options();
    }

    public DORNEMEXTrackRatingController GetTrackRatingController()
    { return m_track_rating_controller; }

    public DORNEMEXForcedTrackRatingManager GetForcedTrackRatingManager()
    {
        return m_forced_track_rating_manager;
    }

    public void InitRaceDay(string trackname)
    {
        int[] empty_events = new int[0];
        var ts_cfg = DORNEMEX.GameState.GSProxy.gameState.GetTrackSettingsData();
        // The AI factor falls back to AUTO when no track settings data exists.
        DORNEMEX.TrackSettingsConfig.AIFactorType ai_factor = (ts_cfg != null) ? (ts_cfg.aiFactor) : DORNEMEX.TrackSettingsConfig.AIFactorType.AUTO;
        int personal_best_rating = m_race_results_handler.GetPlayerResult().TrackRating;
        bool is_super = m_event_info.track.trackType == DORNEMEX.TrackData.TrackType.SUPERSPEEDWAY;
        // The controller receives an empty event list, the league, the player's best track rating
        // for this event, and whether the track is a superspeedway.
        m_track_rating_controller = new DORNEMEXTrackRatingController(m_league, empty_events, ai_factor, personal_best_rating, is_super);
    }

    public PhysType.GameOptions MakePhysicsGameOptions()
    {
	    PhysType.FieldType ft = IsMultiplayer() ? PhysType.FieldType.FIELD_NETWORK : PhysType.FieldType.FIELD_PLAYER;
        // Requires InitRaceDay since construction or the last CleanUpRaceDay, because the
        // controller is null otherwise.
        int effective_rating = m_track_rating_controller.GetEffectiveRating();

        // AI strength is always custom, set to the controller's effective rating.
        PhysType.GameOptions go = make_game_options(m_go,
                                    PhysType.AIStrength.AI_CUSTOM, effective_rating,
                                    ft, should_start_in_car_list_order());

	    return go;
    }
};
