/*
 * Stages the victory-lane trophy scene and runs its intro and exit. Static helpers use season
 * standings and race results to decide whether a season or event trophy was won, and which player
 * and car it belongs to. SetUpVictorySequence places the trophy, crew, car and driver at the
 * sequence locators. Update steps a flag-driven state machine: transition on waits INIT_WAIT_TIME,
 * shows the header message, fires the present animation and completes when the animator is back in
 * Idle. Transition off begins after PleaseStartTransitionOff. Callers poll TransitionOnComplete
 * and TransitionOffComplete.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.AudioSystem;
using DORNEMEX.TrophyManager;
using DORNEMEX.CharacterManager;
using DORNEMEX.VictorySequenceManager;
using System.Collections;


public class VSTrophy : MonoBehaviour
{
    const bool IS_ANIMATED = false;

    // layers
    const int TROPHY_LAYER          = 31;
    /// <summary>
    /// Layers given to the car's objects in init_car, chosen by whether the name contains Shadow,
    /// Tire or neither.
    /// </summary>
    const int CAR_GFX_LAYER         = 29; // Display Only - Body
    const int WHEEL_TIRE_GFX_LAYER  = 28; // Display Only - Tires
    const int CAR_SHADOW_LAYER      = 27;

    // camera
    const int ANIM_BASE_LAYER = 0;

    /// <summary>
    /// Not reset by init, so the sequence rotation is applied only by the first init_sequence of
    /// this instance; later runs only move the position.
    /// </summary>
    bool m_is_first_time = true;

    // animation
    const float INIT_WAIT_TIME = 0.5f;


    const float DOF_CHANGE_TIME = 0f; // Controlled by timeline animation

    const string TROPHY_LAYER_MASK_NAME = "Character";

    const string ANIM_TRIG_ON_PRESENT = "OnPresent";
    const string ANIM_STATE_IDLE = "Idle";

    // messages
    const string MESSAGE_SEASON_CHAMP = "Season Champion";
    const string MESSAGE_EVENT_WINNER = "Congratulations!";


    const string TIRE_NAME_STR = "Tire";
    const string CAR_SHADOW_NAME_STR = "Shadow";

    const string VICTORY_CREW_UNIFORM_MAT_NAME = "TeamBody_switch";
    /// <summary>
    /// Material whose texture init_driver swaps for the winner's uniform.
    /// </summary>
    const string VICTORY_DRIVER_UNIFORM_MAT_NAME = "L_Body";

    // Night time stuff
    const LightType LIGHT_TYPE = LightType.Point;

    // Set positions/rotations for Vegas
    const float SKYDOME_ROTATION_VEGAS = 105.0f;
    const float SKYDOME_HOUR_VEGAS = 16.6f;
    const float SKYBOX_DAY_DURATION = 0f; // controlled by timeline animation



    // internal
 
    GameObject m_header;
    TMPro.TextMeshProUGUI m_message_text;
    Animator m_animator;
    /// <summary>
    /// Step flags for the two transitions; init clears them all on each enable.
    /// </summary>
    bool m_probe_refreshed;
    bool m_congrats_present_started;
    bool m_transition_on_complete;
    bool m_trophy_unpresent_started;
    bool m_dof_removal_started;
    bool m_transition_off_complete;
    bool m_anim_started;
    /// <summary>
    /// Timer shared by both transitions; each phase zeroes it before counting.
    /// </summary>
    float m_time_passed;
    GameObject m_trophy;
    Quaternion m_init_skydome_rotation;
    float m_init_skydome_hour;

    /// <summary>
    /// True only when season progress exists, the season is finished and the player's bracket
    /// position is 0. With null progress the standing is never queried.
    /// </summary>
    static bool is_season_trophy()
    {
        var season = DORNEMEX.GameState.GSProxy.gameState.GetSeasonProgress();
        var status = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        return (season != null) ? (status.IsSeasonFinished() && status.GetPlayerBracketPos() == 0) : false;
    }

    /// <summary>
    /// Returns the first player, in index order, whose car has result position 0. Failing that, it
    /// returns player 0 when a finished season has them at bracket position 0, and -1 otherwise.
    /// Example: with two players and player 1's car placed 0, it returns 1.
    /// </summary>
    static int get_winning_player_idx()
    {
        var results = DORNEMEXOptionsHub.GetGlobal().GetRaceResultsHandler();
        var GM = DORNEMEXGameMaster.GetGlobal();
        var cars = CarList.GetGlobal();

        // the only way results will have a winner is if the race gets to 100% completion
        for (int p = 0; p < GM.GetPlayerCount(); ++p)
        {
            if (results.GetResultByParticipantId(cars[GM.GetPlayerCar(p)].passport.participant_id).pos == 0)
            {
                return p;
            }
        }


        var status = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        if (status.HasSeasonProgress() && status.GetPlayerBracketPos() == 0 && status.IsSeasonFinished())
        {
            return 0;
        }

        return -1;
    }

    static bool has_any_player_won_event_trophy()
    {
        int pcnt = DORNEMEXGameMaster.GetGlobal().GetPlayerCount();
        int win_idx = get_winning_player_idx();

        {
            var c = CarList.GetGlobal();
            bool p1_won = (win_idx == 0);
            bool p2_won = false;
            // The pcnt > 1 test short-circuits before player two's car number is looked up.
            bool are_both_star = (pcnt > 1) && DORNEMEX.CharacterManager.CharacterLoader.isStarDriver(c[c.GetPlayerCarNumber(0)].persona) && DORNEMEX.CharacterManager.CharacterLoader.isStarDriver(c[c.GetPlayerCarNumber(1)].persona);

            if (p1_won && p2_won && are_both_star)
            {
                return false;
            }
        }

        // An event trophy counts as won whenever a winner index was found, including the season
        // fallback.
        return (win_idx >= 0);
    }

    static TrophyType get_trophy_type()
    {
        // A season trophy takes precedence over an event trophy; TT_INVALID means neither applies.
        return (is_season_trophy()) ? TrophyType.TT_SEASON_TROPHY :
               has_any_player_won_event_trophy() ? TrophyType.TT_EVENT_TROPHY :
               TrophyType.TT_INVALID;
    }

    /// <summary>
    /// Picks the car whose appearance dresses the scene: player 0's for a season trophy, the
    /// winner's for an event trophy, and car 0 otherwise.
    /// </summary>
    static int get_victory_sequence_subject_car()
    {
        var global = DORNEMEXGameMaster.GetGlobal();
        switch (get_trophy_type())
        {
            case TrophyType.TT_SEASON_TROPHY: return global.GetPlayerCar(0);
            case TrophyType.TT_EVENT_TROPHY: return global.GetPlayerCar(get_winning_player_idx());
            default: return 0;
        }
    }

    static ISeasonInfo get_season_info()
    {
        var status = DORNEMEX.GameState.GSProxy.gameState.GetSeasonProgress();
        return (status != null) ? status.GetSeasonInfo() : null;
    }


    void init_trophy()
    {
        m_trophy = TrophyManager.GetTrophy( get_trophy_type(), IS_ANIMATED);

        var trophy_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().trophy;
        // When the event hides the stand, the stand is switched off and the trophy snaps to the
        // ground locator instead.
        var loc_type = trophy_info.hideStand ? VictorySequenceManager.VSLocatorType.VSL_TROPHY_ON_GROUND : VictorySequenceManager.VSLocatorType.VSL_TROPHY_ON_STAND;
        if( trophy_info.hideStand )
            VictorySequenceManager.SetStandActive(false);
        VictorySequenceManager.SnapToLocator(loc_type, m_trophy);
    }


    IEnumerator init_sequence()
    {
        var event_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
        var victory_info = event_info.victoryLaneInfo;
        // With no victory lane info, the sequence is neither placed nor shown, and the trophy
        // stays inactive.
        if (victory_info == null) { yield break; }

        VictorySequenceManager.SetPosition(victory_info.victorySequencePos);
        if (m_is_first_time == true)
        {
            VictorySequenceManager.SetEulerAngles(victory_info.victorySequenceRotation);
            m_is_first_time = false;
        }
        VictorySequenceManager.Show();
        VictorySequenceManager.SetActiveNight(should_use_night_lights(event_info.timeOfDay));

        var tod = TimeOfDayToggle.GetGlobal();
        tod.OverrideSunRotationForVictorySequence(victory_info.sunRotation);

        // Activated before the reflection probe refresh below. That refresh is pumped one MoveNext
        // per frame inside this coroutine until it ends.
        m_trophy.SetActive(true);

        var ref_probe = VictorySequenceManager.RefreshReflectionProbe();
        while (ref_probe.MoveNext())
            yield return null;
    }

    static void init_crew(ICarAppearance appearance)
    {
        VictorySequenceManager.UpdateCrewUniforms(appearance);
    }

    static void init_driver(ICarAppearance appearance)
    {

        var driver = CharacterManager.CreateCharacter(CharacterType.CT_VICTORY, get_winning_player_idx());
        var driver_locator_type = VictorySequenceManager.VSLocatorType.VSL_DRIVER;
        VictorySequenceManager.SnapToLocator(driver_locator_type, driver.GetGameObject());

        var tex = appearance.uniform;
        if (tex != null)
        {
            var driver_go = driver.GetGameObject();

            var tex_swapper = driver_go.GetComponent<DORNEMEX.Utility.TextureSwapper>();
            if( tex_swapper == null )
            {
                tex_swapper = driver_go.AddComponent<DORNEMEX.Utility.TextureSwapper>();
            }

            tex_swapper.SetTexture(VICTORY_DRIVER_UNIFORM_MAT_NAME, tex);
        }
    }

    static void init_car(ICarAppearance appearance)
    {
        var model = appearance.model;
        var car = DORNEMEX.CarManager.CarManager.CreateUICarForVictorySequence(model, appearance.league);
        car.SetPaintjob(appearance);
        VictorySequenceManager.SnapToLocator(VictorySequenceManager.VSLocatorType.VSL_CAR, car.gameObject);

        // GetComponentsInChildren returns the root and each active descendant. Shadow is tested
        // first, so an object named Tire_Shadow lands on 27, Tire_FL on 28 and anything else on
        // 29.
        var transforms = car.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++)
        {
            if (transforms[i].name.Contains(CAR_SHADOW_NAME_STR))
            {
                transforms[i].gameObject.layer = CAR_SHADOW_LAYER;
            }
            else if (transforms[i].name.Contains(TIRE_NAME_STR))
            {
                transforms[i].gameObject.layer = WHEEL_TIRE_GFX_LAYER;
            }
            else
            {
                transforms[i].gameObject.layer = CAR_GFX_LAYER;
            }
        }
    }

    void init()
    {
        m_time_passed = 0.0f;
        m_probe_refreshed = false;
        m_congrats_present_started = false;
        m_anim_started = false;
        m_transition_on_complete = false;
        m_trophy_unpresent_started = false;
        m_dof_removal_started = false;
        m_transition_off_complete = false;
        // The header stays hidden until the initial wait in transition_on_update ends.
        m_header.SetActive(false);
    }


    static bool should_use_night_lights(DORNEMEX.EventData.TimeOfDay tod)
    {
        return (tod == DORNEMEX.EventData.TimeOfDay.NIGHT);
    }

    void transition_on_update()
    {
        // this is required only *once* to pick up m_trophy :v)
        if (m_probe_refreshed == false)
        {
            VictorySequenceManager.RefreshReflectionProbe();
            m_time_passed = 0.0f;
            m_probe_refreshed = true;
        }

        // initial wait time, then present congrats
        if (m_probe_refreshed && m_congrats_present_started == false)
        {
            m_time_passed += Time.deltaTime;
            // At 60 frames per second, the 0.5 second wait ends after about 30 frames.
            if (m_time_passed >= INIT_WAIT_TIME)
            {
                m_time_passed = 0.0f;
                m_congrats_present_started = true;
                m_header.SetActive(true);

                if (is_season_trophy())
                {
                    m_message_text.text = MESSAGE_SEASON_CHAMP;
                }
                else
                {
                    m_message_text.text = MESSAGE_EVENT_WINNER;
                }
                m_animator.SetTrigger(ANIM_TRIG_ON_PRESENT);
                Overlay.OverlayHelper.PlaySound(UISound.PresentBig);
                // Returns so that the animator state is first checked on a later frame, after the
                // trigger has had an animator update.
                return;
            }
        }

        // present congrats, then start trophy transition
        if (m_congrats_present_started && m_transition_on_complete == false)
        {
            // Completion is detected as leaving Idle on base layer 0 and then returning to it. An
            // animator that never leaves a state named Idle keeps transition on from completing.
            if (m_animator.GetCurrentAnimatorStateInfo(ANIM_BASE_LAYER).IsName(ANIM_STATE_IDLE) == false)
            {
                m_anim_started = true;
            }

            if (m_anim_started == true)
            {
                if (m_animator.GetCurrentAnimatorStateInfo(ANIM_BASE_LAYER).IsName(ANIM_STATE_IDLE) == true)
                {
                    m_transition_on_complete = true;
                }
            }
        }
    }

    void transition_off_update()
    {
        if (m_trophy_unpresent_started == true && m_dof_removal_started == false)
        {
            m_time_passed = 0.0f;
            m_header.SetActive(false);
            m_dof_removal_started = true;
        }

        if (m_dof_removal_started == true && m_transition_off_complete == false)
        {
            m_time_passed += Time.deltaTime;
            // DOF_CHANGE_TIME is 0, so any frame's delta passes, and transition off completes in
            // the same call that hid the header.
            if (m_time_passed >= DOF_CHANGE_TIME)
            {
                m_time_passed = 0.0f;
                m_transition_off_complete = true;
            }
        }
    }

    // INTERFACE

    public bool TransitionOnComplete()
    {
        return m_transition_on_complete;
    }

    public bool TransitionOffComplete()
    {
        return m_transition_off_complete;
    }

    public static bool PlayerGotTrophy()
    {
        // Track project mode never reports a trophy, whatever the results.
        if (Overlay.OverlayHelper.IsTrackProject())
        {
            return false;
        }

        return is_season_trophy() || has_any_player_won_event_trophy();
    }

    public void PleaseStartTransitionOff()
    {
        // Seen by Update, which then runs transition_off_update each frame until it completes.
        m_trophy_unpresent_started = true;
    }

    public IEnumerator SetUpVictorySequence()
    {
        VictorySequenceManager.ClearLocators();

        // init trophy immediately, since there's no concern about the appearance of the trophy
        init_trophy();

        // car appearances need to be fixed before we create any objects dependent on them
        int subject_car = get_victory_sequence_subject_car();
        // With TT_INVALID the subject is car 0, so car 0's appearance is used.
        CarList car_list = CarList.GetGlobal();

        ICarAppearance appearance = DORNEMEX.CarAppearanceManager.GetCarAppearance(car_list[subject_car].passport.appearance_id);
        init_crew(appearance);

        init_car(appearance);

        // the reflection probe is refreshed while the sequence is set up
        IEnumerator init_seq = init_sequence();
        while (init_seq.MoveNext())
            yield return null;

        // The driver is created last, after the sequence has been placed and shown.
        init_driver(appearance);
    }


    // UNITY

    void Awake()
    {
        // A descendant named Header is required: the search returns null when none exists, and
        // .gameObject on null throws.
        m_header = VSUtil.FindChildComponent<Transform>(gameObject, "Header").gameObject;
        m_message_text = VSUtil.FindChildComponent<TMPro.TextMeshProUGUI>(gameObject, "MessageText");
        m_animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        init();
        DORNEMEXEngineSoundController.MuteAllEngines(true);
    }

    void OnDisable()
    {
        // Destroys the trophy made by init_trophy and hides the scene, then unmutes engines to
        // match OnEnable.
        Object.Destroy(m_trophy);
        VictorySequenceManager.Hide();
        DORNEMEXEngineSoundController.MuteAllEngines(false);
    }

    void Update()
    {
        // Transition on runs each frame until complete. Transition off runs only once requested,
        // until complete, so both can run in one frame if off is requested early.
        if (m_transition_on_complete == false)
        {
            transition_on_update();
        }

        if (m_trophy_unpresent_started == true && m_transition_off_complete == false)
        {
            transition_off_update();
        }
    }
}
