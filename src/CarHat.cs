/*
 * Draws a screen-space label, or hat, over one car showing its driver's last name, race place, an
 * optional playoff bar and rival, friend, hot and cold icons. DoHatForCar is called with a car
 * index or -1. It hides the hat when the car-hat setting is OFF, when the command line asks to
 * hide spectator UI, or when there is no car now and none before. In FADE mode a change of car
 * runs a coroutine that fades the old car's hat out and the new one in; otherwise alpha follows
 * the camera distance. In ON_OFF mode the hat is fully opaque. All alpha changes go through
 * set_hat_alpha, which keeps each element's own RGB.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.Utility;


public class CarHat : MonoBehaviour {
    public enum MODE {
        FADE,
        ON_OFF
    };


    /// <summary>
    /// Snapshot built by generate_hat_data and applied by update_hat; screen_pos is already scaled
    /// from camera pixels to screen pixels.
    /// </summary>
    private struct HatData {
        public string               name;
        public bool                 is_verified_player;
        public int                  race_pos;
        public Vector3              screen_pos;
        public float                distance_alpha;

        public bool     in_playoffs;

        public bool     is_rival;
        public bool     is_friend;
        public bool     is_hot;
        public bool     is_cold;
    }


    private const bool  ENABLE_CAR_HATS = true;

    [SerializeField] private MODE           m_mode;
    [SerializeField] private Image          m_hat_arrow;
    [SerializeField] private Image          m_pos_rect;
    [SerializeField] private Image          m_driver_rect;

    [SerializeField] private Image          m_playoff_bar_rect;
    [SerializeField] private GameObject     m_playoff_bar;
    [SerializeField] private TextMeshProUGUI m_playoff_text;

    [SerializeField] private TextMeshProUGUI    m_driver_name_text;
    [SerializeField] private TextMeshProUGUI    m_driver_pos_text;

    [SerializeField] private GameObject     m_icon_container;
    [SerializeField] private GameObject     m_icon_rival;
    [SerializeField] private GameObject     m_icon_friend;
    [SerializeField] private GameObject     m_icon_hot;
    [SerializeField] private GameObject     m_icon_cold;

    /// <summary>
    /// Depth at which distance_alpha reaches 0. Both this bound and view_pos.z are multiplied by s,
    /// so the screen scale cancels out.
    /// </summary>
    private const float     VISIBLE_DISTANCE_MAX = 50.0f;
    private const float     FADE_DURATION = 0.5f;

    /// <summary>
    /// -1 means no car was shown last; DoHatForCar compares against it to detect a change of car.
    /// </summary>
    private int             m_last_car_idx = -1;

    private RectTransform   m_hat_xform;
    /// <summary>
    /// Colours cached in Awake; set_hat_alpha replaces only their alpha, so RGB is kept across
    /// fades, and m_hat_arrow_color.a doubles as the hat's current alpha.
    /// </summary>
    private Color           m_hat_arrow_color;
    private Color           m_pos_rect_color;
    private Color           m_driver_rect_color;
    private Color           m_driver_name_color;
    private Color           m_driver_pos_color;
    private Color           m_playoff_color;
    private Color           m_playoff_text_color;
    private CanvasGroup     m_icon_container_canvas_group;

    /// <summary>
    /// While true, DoHatForCar returns at once in FADE mode, so a car change requested mid-fade is
    /// picked up only on the first call after the fade ends.
    /// </summary>
    private bool            m_is_doing_switch_fade;
    private IEnumerator     switch_fade_coroutine;



    public MODE         GetMode() {
        return m_mode;
    }


    /// <summary>
    /// Stops any running fade and forgets the last car, so the next car fades in from zero alpha
    /// instead of fading out a previous one.
    /// </summary>
    public void         ResetHat() {
        if (switch_fade_coroutine != null) {
            StopCoroutine(switch_fade_coroutine);
            switch_fade_coroutine = null;
        }

        m_last_car_idx          = -1;
        set_hat_alpha(0.0f);
        m_is_doing_switch_fade  = false;
    }

    public void         DoHatForCar(int car_idx) {
        // Hidden only when there is no car now and none was shown before. A car going away (-1
        // after a real index) still falls through, so its hat can fade out.
        bool    hide = car_idx == -1 && m_last_car_idx == -1;
        bool    hide_for_screenshot = DORNEMEX.PlatformProxy.platformFeatures.GetCommandLineParams().ShouldHideSpectatorUI();

        DORNEMEX.GameState.Settings.CarHatSetting hat_option = GSProxy.playerState.GetSettingsData().carHats;

        var disable_for_tut_mini = false;
        bool off = disable_for_tut_mini || hat_option == DORNEMEX.GameState.Settings.CarHatSetting.OFF;

        if (hide || off || hide_for_screenshot) {
            hide_hat();
            return;
        }


        if (m_mode == MODE.FADE) {
            if (m_is_doing_switch_fade) {
                return;
            }

            if (car_idx >= 0) {
                if (car_idx != m_last_car_idx) {
                    // For a first car (last is -1), both arguments equal car_idx, so the coroutine
                    // skips the fade-out and only fades in.
                    switch_fade_coroutine = hat_switch_fade((m_last_car_idx != -1) ? m_last_car_idx : car_idx, car_idx);
                    StartCoroutine(switch_fade_coroutine);
                }
                else {
                    update_hat(car_idx);
                }
            }
            else if (m_last_car_idx != -1) {
               // Car lost: fade the last car's hat out with nothing to fade in.
               switch_fade_coroutine = hat_switch_fade(m_last_car_idx, -1);
               StartCoroutine(switch_fade_coroutine);
            }
           
            // Reached only when no fade was running, and it also records -1 when the car goes
            // away.
            m_last_car_idx  = car_idx;
        }
        else {
            // ON_OFF forces full alpha, and update_hat leaves alpha alone in this mode.
            // m_last_car_idx stays -1 here, so a -1 car index is always hidden above.
            set_hat_alpha(1.0f);
            update_hat(car_idx);
        }
    }


    private void    Awake() {
        m_hat_xform                 = GetComponent<RectTransform>();
        m_hat_arrow_color           = m_hat_arrow.color;
        m_pos_rect_color            = m_pos_rect.color;
        m_driver_rect_color         = m_driver_rect.color;
        m_driver_name_color         = m_driver_name_text.color;
        m_driver_pos_color          = m_driver_pos_text.color;
        // The playoff bar colour comes from the current league, read once here and reused by every
        // set_hat_alpha call.
        m_playoff_color             = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueColor;
        m_playoff_text_color        = m_playoff_text.color;
        m_icon_container_canvas_group = m_icon_container.GetComponent<CanvasGroup>();

        var ss = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        // The bracket name is set only here; without season progress it is empty.
        m_playoff_text.text         = ss.HasSeasonProgress() ? ss.GetCurrentBracketDisplayName() : string.Empty;

        set_hat_alpha(0.0f);
    }
    private void    set_hat_info(string name, int race_pos, bool is_verified_player) {
        m_driver_name_text.SetText(name, is_verified_player);
        m_driver_name_text.text = name;
        m_driver_pos_text.text  = StringUtil.MakeOrdinalString(race_pos);
    }
    /// <summary>
    /// Writes alpha to every hat element, with the icons handled through their CanvasGroup.
    /// </summary>
    private void    set_hat_alpha(float alpha) {
        m_hat_arrow_color.a         = alpha;
        m_hat_arrow.color           = m_hat_arrow_color;
        m_pos_rect_color.a          = alpha;
        m_pos_rect.color            = m_pos_rect_color;
        m_driver_rect_color.a       = alpha;
        m_driver_rect.color         = m_driver_rect_color;
        m_driver_name_color.a       = alpha;
        m_driver_name_text.color    = m_driver_name_color;
        m_driver_pos_color.a        = alpha;
        m_driver_pos_text.color     = m_driver_pos_color;
        m_playoff_color.a           = alpha;
        m_playoff_bar_rect.color    = m_playoff_color;
        m_playoff_text_color.a      = alpha;
        m_playoff_text.color        = m_playoff_text_color;
        m_icon_container_canvas_group.alpha = alpha;
    }
    private void    set_hat_pos(Vector3 pos) {
        // Fetched again here if Awake has not set it yet.
        if (m_hat_xform == null) {
            m_hat_xform = GetComponent<RectTransform>();
        }

        m_hat_xform.position = pos;
    }
    private void    set_hat_styles(HatData hd) {
        m_playoff_bar.SetActive(hd.in_playoffs);

        DORNEMEX.GameState.Settings.CarHatSetting hat_option = GSProxy.playerState.GetSettingsData().carHats;

        // Icons show only under the FULL setting; the container is hidden when no icon applies.
        if (hat_option == DORNEMEX.GameState.Settings.CarHatSetting.FULL) {
            m_icon_rival.SetActive(hd.is_rival);
            m_icon_friend.SetActive(hd.is_friend);
            m_icon_hot.SetActive(hd.is_hot);
            m_icon_cold.SetActive(hd.is_cold);

            m_icon_container.SetActive(hd.is_friend || hd.is_rival || hd.is_hot || hd.is_cold);
        } 
        else {
            m_icon_rival.SetActive(false);
            m_icon_friend.SetActive(false);
            m_icon_hot.SetActive(false);
            m_icon_cold.SetActive(false);

            m_icon_container.SetActive(false);
        }
    }
    private void    hide_hat() {
        set_hat_alpha(0.0f);
    }


    private HatData generate_hat_data(Camera cam, int car_idx) {
        HatData hd = new HatData();

        var persona_id              = get_persona_id_for_car_idx(car_idx);
        var prsn                    = (DORNEMEX.GameState.GSProxy.gameState
                                                         .GetGameDataProvider()
                                                         .personaList
                                                         .GetById(persona_id));

        hd.name                     = prsn.lastName;
        hd.is_verified_player       = prsn.isVerifiedPlayer;
        var participant_id          = get_participant_id_for_car_idx(car_idx);
        var ss                      = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        var is_in_playoffs          = ss.HasSeasonProgress() 
                                   && ss.IsParticipantInPlayoffs(participant_id)
                                   && ss.IsPlayerInChase();
        hd.in_playoffs              = is_in_playoffs;

        // s rescales camera pixel coordinates to full-screen ones; for example, a 960-pixel-wide
        // camera on a 1920-wide screen gives 2.0.
        float           s = (float)Screen.width/(float)cam.pixelWidth;
        DORNEMEXPhysXProvider gm = DORNEMEXPhysXProvider.GetGlobal();
        Vector3         pos = gm.GetRigidBody(car_idx).transform.position;
        Vector3         view_pos = cam.WorldToScreenPoint(pos) * s;


        // Behind the camera (negative z) the hat is invisible. Otherwise alpha is 1 at depth 5 or
        // closer and 0 at 50 or beyond; at depth 27.5 it is 0.5.
        float dist_alpha    = (view_pos.z >= 0.0f) ? Mathf.InverseLerp(VISIBLE_DISTANCE_MAX*s, 5.0f*s, view_pos.z) : 0.0f;

        hd.distance_alpha   = dist_alpha;

        // Runs from 0 at depth 200 up to 1 at the camera, and is 1 behind it.
        float hat_offset_t  = (view_pos.z >= 0.0f) ? Mathf.InverseLerp(200*s, 0*s, view_pos.z) : 1.0f;

        bool is_playback = DORNEMEXReplayController.GetGlobal().IsPlaybackMode();

        // World-space lift above the car, largest for far cars: from 10 down to 1.125, or from 4
        // down to 1.5 in replay playback. For example, depth 100 outside playback gives t 0.5 and
        // a lift of 5.5625.
        float hat_offset    = is_playback ? Mathf.Lerp(4.0f, 1.5f, hat_offset_t) : Mathf.Lerp(10.0f, 1.125f, hat_offset_t);

        pos.y += hat_offset;

        // Projected again after the lift, so the hat sits above the car on screen.
        view_pos            = cam.WorldToScreenPoint(pos) * s;
        hd.screen_pos       = view_pos;

        var packet          = gm.GetCarPacket(car_idx);
        hd.race_pos         = packet.place;


        hd.is_rival         = false;
        hd.is_friend        = false;
        hd.is_hot           = false;
        hd.is_cold          = false;

        {
            var career_progress = DORNEMEX.GameState.GSProxy.gameState.GetCareerProgress();
            // Rival and friend flags stay false when there is no career progress.
            if (career_progress != null) {
                hd.is_rival     = career_progress.IsRival(persona_id);
                hd.is_friend    = career_progress.IsFriend(persona_id);
            }

            var story_manager       = DORNEMEX.Types.BaseSingleton<DORNEMEX.RaceStoryManager>.Instance;
            hd.is_hot               = story_manager.CarHasEffect(car_idx, DORNEMEX.RaceStoryEffect.FAST_CAR);
            hd.is_cold              = story_manager.CarHasEffect(car_idx, DORNEMEX.RaceStoryEffect.SLOW_CAR);
        }


        return hd;
    }
    /// <summary>
    /// Does nothing without camera 0. In FADE mode alpha is reset to distance_alpha here, which the
    /// fade coroutine then overrides within the same frame.
    /// </summary>
    private void    update_hat(int car_idx) {
        Camera          cam = BaseMonoSingleton<RaceCameras.RaceCameraPackage, RaceCameras.RaceCameraPackage>.Instance.GetCamera(0);

        if (cam != null) {
            HatData hd = generate_hat_data(cam, car_idx);

            set_hat_styles(hd);
            set_hat_info(hd.name, hd.race_pos, hd.is_verified_player);
            set_hat_pos(hd.screen_pos);

            if (m_mode == MODE.FADE) {
                set_hat_alpha(hd.distance_alpha);
            }
        }
    }

    /// <summary>
    /// Fades cur_car's hat from its current alpha to 0 over FADE_DURATION, then fades next_car's
    /// hat in from 0. A next_car of -1 gives only the fade-out, and equal cars give only the
    /// fade-in.
    /// </summary>
    private IEnumerator hat_switch_fade(int cur_car, int next_car) {
        m_is_doing_switch_fade      = true;

        if (cur_car != next_car) {
            float   start_alpha = m_hat_arrow_color.a;

            for (float t=0.0f; t<=FADE_DURATION; t+=Time.deltaTime) {
                // update_hat resets alpha to the car's distance alpha, so when that is 0 (behind
                // the camera or beyond range) the fade-out ends early.
                update_hat(cur_car);

                if (m_hat_arrow_color.a <= 0.0f) { break; }

                float   alpha_t = Mathf.InverseLerp(0.0f, FADE_DURATION, t);
                float   alpha   = Mathf.Lerp(start_alpha, 0.0f, alpha_t);

                set_hat_alpha(alpha);
                yield return null;
            }
        }

        // Forces zero alpha even when the loop stopped before t reached FADE_DURATION.
        set_hat_alpha(0.0f);

        if (next_car != -1) {
            float   start_alpha = 0.0f;

            for (float t=0.0f; t<=FADE_DURATION; t+=Time.deltaTime) {
                update_hat(next_car);

                // The target is the distance alpha just set by update_hat, so the fade-in climbs
                // from 0 toward the car's current visibility as it moves.
                float   dest_alpha = m_hat_arrow_color.a;
                float   alpha_t = Mathf.InverseLerp(0.0f, FADE_DURATION, t);
                float   alpha   = Mathf.Lerp(start_alpha, dest_alpha, alpha_t);

                if (alpha > dest_alpha) {
                    alpha = dest_alpha;
                }

                set_hat_alpha(alpha);
                yield return null;
            }
        }

        m_is_doing_switch_fade = false;
    }


    private static PersonaId    get_persona_id_for_car_idx(int car_idx) {
        return CarList.GetGlobal()[car_idx].passport.persona_id;
    }
    private static ParticipantId get_participant_id_for_car_idx(int car_idx) {
        return CarList.GetGlobal()[car_idx].passport.participant_id;
    }
}
