/*
 * Drives the online e-sports menu screen. On init it registers named message handlers so that
 * outside logic can push state into the view: button texts, the pro league panel, the tournament
 * list and competition info. The same handlers also run the scroll and pop-out animations as
 * coroutines. Scrolling is split into two messages: ScrollUp or ScrollDown moves the tournament
 * menu's selection and hides the info panel, then ScrollUpDone or ScrollDownDone brings it back;
 * both halves compare the current and previous selected IDs, so nothing animates when the
 * selection did not change. The competition panel is rebuilt from a CompetitionDisplayInfo by
 * switching on its event state and toggling sub-panels, and screen transitions run the base
 * transition before this screen's own animator clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DORNEMEX.GameState;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// class for the main Online menu, handles transitioning too and from sub menus
namespace DORNEMEX.UI.Screens.Multiplayer_ESports
{
    /// <summary>
    /// Screen whose behaviour is reached only through the handlers registered in mach_init;
    /// m_msg_handler_registry and m_anim_system are used here but come from AMachScreen.
    /// </summary>
    public class Multiplayer_ESports : AMachScreen
    {
        #region Editor End Exposed Members

        /// <summary>
        /// Toggled by the DisplayResumeDisplay message.
        /// </summary>
        [SerializeField] private GameObject m_resume_text = null;

        /// <summary>
        /// Competition sub-panels that set_competition_display switches on and off by event state;
        /// the waiting display is turned off by every UpdateCompetitionDisplay message, including a
        /// null one.
        /// </summary>
        [SerializeField] private GameObject m_competition_waiting_display = null;
        [SerializeField] private GameObject m_competiton_inactive_display = null;
        [SerializeField] private GameObject m_competition_next_countdown_display = null;
        [SerializeField] private GameObject m_competiton_active_display = null;
        [SerializeField] private GameObject m_event_display = null;
        [SerializeField] private GameObject m_competition_round_inbetween_display = null;
        [SerializeField] private GameObject m_competition_round_active_display = null;
        [SerializeField] private GameObject m_competition_round_countdown_box = null;
        /// <summary>
        /// Exactly one of this and the participant display is shown, chosen by comparing the
        /// player's class with TournamentClass.Invalid.
        /// </summary>
        [SerializeField] private GameObject m_competition_nonparticipant_display = null;
        [SerializeField] private GameObject m_competition_participant_display = null;

        [SerializeField] private Image m_competition_series_logo = null;
        [SerializeField] private Image m_competition_event_logo = null;
        [SerializeField] private Image m_competition_rank_class_images = null;
        [SerializeField] private Image m_alert_icon = null;
        /// <summary>
        /// Each entry is tinted with the online mode colour once in mach_init, so the array must be
        /// assigned before init runs.
        /// </summary>
        [SerializeField] private Image[] m_accent_backgrounds = null;

        [SerializeField] private TextMeshProUGUI m_competition_next_countdown_text = null;
        [SerializeField] private TextMeshProUGUI m_competition_track_name = null;
        [SerializeField] private TextMeshProUGUI m_competition_round_title = null;
        [SerializeField] private TextMeshProUGUI m_competition_round_countdown = null;
        [SerializeField] private TextMeshProUGUI m_competition_nonparticipant_text = null;
        [SerializeField] private TextMeshProUGUI m_competition_rank_title = null;
        [SerializeField] private TextMeshProUGUI m_competition_rank_text = null;
        [SerializeField] private TextMeshProUGUI m_competition_personal_racetime = null;
        /// <summary>
        /// Visible only for a participant whose rank is at least 0 and whose bracket size is above
        /// 0.
        /// </summary>
        [SerializeField] private TournamentPositionDisplay m_tournament_position_display = null;

        /// <summary>
        /// Exactly one of the active and inactive tags is visible, as set by
        /// activate_pro_league_display.
        /// </summary>
        [SerializeField] private GameObject m_proleague_active_tag = null;
        [SerializeField] private GameObject m_proleague_inactive_tag = null;

        [SerializeField] private TextMeshProUGUI m_proleague_title = null;
        [SerializeField] private TextMeshProUGUI m_proleague_track_text = null;
        [SerializeField] private TextMeshProUGUI m_proleague_inactive_text = null;

        [SerializeField] private GameObject m_proleague_button_background = null;
        [SerializeField] private MUI_ButtonPrompt m_proleague_button = null;

   

        [SerializeField] private MUI_ButtonPrompt m_back_button = null;
        [SerializeField] private MUI_ButtonPrompt m_accept_button = null;
        /// <summary>
        /// Driven by the ShowPopOutBar and OnInteract messages.
        /// </summary>
        [SerializeField] private ButtonPromptPopOutBar m_button_prompt_pop_out_bar = null;

        /// <summary>
        /// Holds the tournament list and the selection; the selected ID that scrolling compares is
        /// read back from it.
        /// </summary>
        [SerializeField] private TournamentSelectVerticalMenuController
            m_tournament_select_menu = null;

        /// <summary>
        /// m_anim plays the whole-screen TransitionOn and TransitionOff clips, while m_info_anim
        /// plays the info panel clips during scrolling.
        /// </summary>
        [SerializeField] private Animator m_anim = null; // for transitioning sections
        [SerializeField] private Animator m_info_anim = null; // for transitioning sections

        /// <summary>
        /// Overwritten with a fixed title in mach_init.
        /// </summary>
        [SerializeField] private TextMeshProUGUI m_competition_title = null;

        #endregion

        #region Animation State Variables

        #region Transition States

        // Transition animations

        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";
        #endregion

        /// <summary>
        /// Info panel clips work in pairs: a downward scroll leaves to the top and comes back from
        /// the bottom, and an upward scroll does the opposite.
        /// </summary>
        private const string ANIM_INFO_APPEAR_TOP = "AppearFromTop";
        private const string ANIM_INFO_APPEAR_BOTTOM = "AppearFromBottom";
        private const string ANIM_INFO_DISAPPEAR_TOP = "DisappearToTop";
        private const string ANIM_INFO_DISAPPEAR_BOTTOM = "DisappearToBottom";

        #region Anim Settings

        /// <summary>
        /// Passed as the skippable flag to every PlayTransition call in this class.
        /// </summary>
        private const bool IS_SKIPPABLE = false;
        private const bool IS_LOOPING = false;

        #endregion

        #endregion

        #region Logic

        /// <summary>
        /// Set by the scroll coroutines from the menu's selection; read by the Done coroutines
        /// together with previous_selected_tournament to decide whether to animate.
        /// </summary>
        string currently_selected_tournament = string.Empty;

        /// <summary>
        /// Holds the selection from before the last scroll step; it equals the current one when the
        /// menu's selection did not change.
        /// </summary>
        string previous_selected_tournament = string.Empty;

        #region Scroll Animations

        /// <summary>
        /// Saves the old ID, moves the menu down, reads the new ID and plays the disappear-to-top
        /// clip only if the ID changed, waiting for it to end. It must run before scroll_down_done,
        /// which relies on the two fields it leaves behind.
        /// </summary>
        IEnumerator scroll_down()
        {
            previous_selected_tournament = currently_selected_tournament;
            m_tournament_select_menu.SelectDown();
            currently_selected_tournament = get_selected_tournament();       
            if (currently_selected_tournament != previous_selected_tournament)
            {
                var transition_on = new DORNEMEXAnimator(m_info_anim, ANIM_INFO_DISAPPEAR_TOP, IS_LOOPING);
                yield return m_anim_system.PlayTransition(transition_on, IS_SKIPPABLE);
            }
        }

        /// <summary>
        /// Mirror of scroll_down: it moves up and plays the disappear-to-bottom clip only if the
        /// selected ID changed.
        /// </summary>
        IEnumerator scroll_up()
        {
            previous_selected_tournament = currently_selected_tournament;
            m_tournament_select_menu.SelectUp();
            currently_selected_tournament = get_selected_tournament();

            if (currently_selected_tournament != previous_selected_tournament)
            {
                var transition_on = new DORNEMEXAnimator(m_info_anim, ANIM_INFO_DISAPPEAR_BOTTOM, false);
                yield return m_anim_system.PlayTransition(transition_on, IS_SKIPPABLE);
            }
        }

        /// <summary>
        /// Second half of a downward scroll, which brings the panel back from the bottom. If the
        /// selection did not change, nothing was hidden, so nothing is shown either.
        /// </summary>
        IEnumerator scroll_down_done()
        {
            if (currently_selected_tournament != previous_selected_tournament)
            {
                var transition_on = new DORNEMEXAnimator(m_info_anim, ANIM_INFO_APPEAR_BOTTOM, false);
                yield return m_anim_system.PlayTransition(transition_on, IS_SKIPPABLE);
            }
        }

        /// <summary>
        /// Second half of an upward scroll, which brings the panel back from the top under the same
        /// changed-ID check.
        /// </summary>
        IEnumerator scroll_up_done()
        {
            if (currently_selected_tournament != previous_selected_tournament)
            {
                var transition_on = new DORNEMEXAnimator(m_info_anim, ANIM_INFO_APPEAR_TOP, false);
                yield return m_anim_system.PlayTransition(transition_on, IS_SKIPPABLE);
            }
        }

        #endregion

        #region MVU Methods

        /// <summary>
        /// These small setters are registered as immediate message handlers in mach_init.
        /// </summary>
        private void set_accept_text(string title)
        {
            m_accept_button.SetButtonPromptText(title);
        }

        private void set_back_text(string title)
        {
            m_back_button.SetButtonPromptText(title);
        }

        private void display_resume_text(bool display)
        {
            m_resume_text.SetActive(display);
        }

        /// <summary>
        /// When active, the active tag, the button's image and text, and the button background are
        /// shown; when inactive, the inactive tag and the inactive explanation text are shown
        /// instead.
        /// </summary>
        private void activate_pro_league_display(bool active)
        {
            m_proleague_active_tag.SetActive(active);
            m_proleague_inactive_tag.SetActive(!active);
            m_proleague_inactive_text.gameObject.SetActive(!active);
            m_proleague_button.ShowImageAndText(active);
            m_proleague_button_background.SetActive(active);
        }

        private void set_pro_league_button_prompt(string text)
        {
            m_proleague_button.SetButtonPromptText(text);
        }

        private void set_pro_league_title(string text)
        {
            m_proleague_title.text = text;
        }

        private void set_pro_league_tracktext(string text)
        {
            m_proleague_track_text.text = text;
        }

        private void set_pro_league_inactive_text(string text)
        {
            m_proleague_inactive_text.text = text;
        }

        /// <summary>
        /// Builds a leaderboard row whose value is a formatted lap time. pos is zero-based, so pos
        /// 4 gives row number 5 and data ID 04. The payload is the entry's platform user ID.
        /// </summary>
        private MachMultiplayerGlobalLeaderboardRowDataElement make_lap_leaderboard_data_element(
            WebAPI.Responses.LeaderboardEntry entry, int pos)
        {
            var data_element = new MachMultiplayerGlobalLeaderboardRowDataElement(pos + 1,
                entry.display_name,
                entry.is_verified_user,
                VSUtil.FormatLapTime(entry.val),
                convert_int_to_data_id(pos));
            data_element.SetPayload(entry.platform_user_id);
            return data_element;
        }

        /// <summary>
        /// Same row layout, but the value is shown as a whole count: val is floored, so 12.9
        /// displays as 12.
        /// </summary>
        private MachMultiplayerGlobalLeaderboardRowDataElement make_count_leaderboard_data_element(
            WebAPI.Responses.LeaderboardEntry entry, int pos)
        {
            var count = Mathf.FloorToInt(entry.val);

            var data_element = new MachMultiplayerGlobalLeaderboardRowDataElement(pos + 1,
                entry.display_name,
                entry.is_verified_user,
                count.ToString(),
                convert_int_to_data_id(pos));
            data_element.SetPayload(entry.platform_user_id);
            return data_element;
        }

        /// <summary>
        /// Row with only a rank and an ID and an empty payload, for a position that has no entry.
        /// </summary>
        private MachMultiplayerGlobalLeaderboardRowDataElement make_leaderboard_data_element(int pos)
        {
            var data_element =
                new MachMultiplayerGlobalLeaderboardRowDataElement(pos + 1, convert_int_to_data_id(pos));
            data_element.SetPayload(string.Empty);
            return data_element;
        }

        /// <summary>
        /// Applies the online mode colour to every accent background.
        /// </summary>
        private void init_mode_color()
        {
            for (var i = 0; i < m_accent_backgrounds.Length; ++i)
            {
                m_accent_backgrounds[i].color = MachStyleSupplier.modeColorOnline;
            }
        }

        #endregion

        #region MachScreen Overrides

        /// <summary>
        /// Runs the base init first, then registers handlers. Synchronous setters go in as
        /// immediate actions, coroutines go in through RegisterAction, and get_selected_tournament
        /// is exposed as a string request.
        /// </summary>
        protected override void mach_init()
        {
            base.mach_init();

            #region MsgHandler Registration

            m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayResumeDisplay", display_resume_text);
            m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetSelectedSeriesLogo", set_selected_series_logo);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetAcceptButtonText", set_accept_text);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetBackButtonText", set_back_text);
            m_msg_handler_registry.RegisterImmediateAction<CompetitionDisplayInfo>("UpdateCompetitionDisplay",
                set_competition_display);
            // The scroll messages come in pairs, a scroll message followed by its Done message,
            // because each Done handler reads the fields its scroll handler set.
            m_msg_handler_registry.RegisterAction("ScrollUp", scroll_up);
            m_msg_handler_registry.RegisterAction("ScrollUpDone", scroll_up_done);
            m_msg_handler_registry.RegisterAction("ScrollDown", scroll_down);
            m_msg_handler_registry.RegisterAction("ScrollDownDone", scroll_down_done);
            m_msg_handler_registry.RegisterAction<bool>("ShowPopOutBar", show_button_pop_out_bar);
            m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
            m_msg_handler_registry.RegisterImmediateAction<List<TournamentSelectDataElement>>("UpdateButtons",
                update_buttons);
            m_msg_handler_registry.RegisterRequest<string>("GetSelectedTournament", get_selected_tournament);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateProLeagueDisplay",
                activate_pro_league_display);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetProLeagueButtonPrompt",
                set_pro_league_button_prompt);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetProLeagueTitle",
                set_pro_league_title);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetProLeagueTrackText",
                set_pro_league_tracktext);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetProLeagueInactiveText",
                set_pro_league_inactive_text);
            

            #endregion
            
            // Fixed title text, set once at init.
            m_competition_title.text = "Current World Challenge";

            init_mode_color();
        }

        /// <summary>
        /// Forwards the interact message to the pop-out bar and waits for its coroutine to finish.
        /// </summary>
        IEnumerator on_interact()
        {
            yield return m_button_prompt_pop_out_bar.OnInteract();
        }

        /// <summary>
        /// true shows the prompt bar and false hides it; either way the handler waits for the bar's
        /// animation.
        /// </summary>
        IEnumerator show_button_pop_out_bar(bool show)
        {
            if (show)
                yield return m_button_prompt_pop_out_bar.Anim_ShowButtonPromptBar();
            else
                yield return m_button_prompt_pop_out_bar.Anim_HideButtonPromptBar();
        }

        /// <summary>
        /// The base transition runs to completion before this screen's TransitionOn clip starts.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();

            var t_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, IS_LOOPING);
            yield return m_anim_system.PlayTransition(t_on, IS_SKIPPABLE);
        }

        /// <summary>
        /// The base transition-off finishes first, and then the TransitionOff clip plays.
        /// </summary>
        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();

            var t_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, IS_LOOPING);
            yield return m_anim_system.PlayTransition(t_off, IS_SKIPPABLE);
        }

        /// <summary>
        /// Pads to at least two digits, so 3 becomes 03 while 12 and 123 stay unchanged.
        /// </summary>
        private static string convert_int_to_data_id(int i)
        {
            return i.ToString("00");
        }

        /// <summary>
        /// Looks the event up across all leagues and hides the whole event display when nothing is
        /// found. Logo and track name are updated only on a hit, so a failed lookup leaves the
        /// earlier values in the hidden objects.
        /// </summary>
        private void set_competition_event_display(EventId event_id)
        {
            IEventInfo event_display_info = LeagueManager.Instance.GetEventInfoFromAnyLeagueByEventId(event_id);
            m_event_display.SetActive(event_display_info != null);
            if (event_display_info != null)
            {
                m_competition_event_logo.sprite = event_display_info.eventLogo;
                m_competition_track_name.text = event_display_info.track.trackName;
            }
        }

        /// <summary>
        /// In the qualify round, a null or empty countdown shows the in-between panel and any other
        /// countdown shows the active panel. In the final round the active panel is always shown
        /// and only the countdown box depends on the countdown. The countdown text is assigned in
        /// both cases, null included.
        /// </summary>
        private void set_competition_round_countdown_display(bool is_qualify, string countdown)
        {
            if (is_qualify)
            {
                m_competition_round_inbetween_display.SetActive(String.IsNullOrEmpty(countdown));
                m_competition_round_active_display.SetActive(!String.IsNullOrEmpty(countdown));
                m_competition_round_title.text = "Qualify Round";
            }
            else
            {
                m_competition_round_inbetween_display.SetActive(false);
                m_competition_round_active_display.SetActive(true);
                m_competition_round_countdown_box.SetActive(!String.IsNullOrEmpty(countdown));
                m_competition_round_title.text = "Final Round";
            }

            m_competition_round_countdown.text = countdown;
        }

        private void set_competition_player_ranking(TournamentClass rs_class, int rank, int bracket_size,
            double personal_time, float leader_time, float last_time)
        {
            // A class that sorts before Invalid means the player entered this challenge. Any
            // other class shows the non-participant panel instead.
            bool is_participant = rs_class < TournamentClass.Invalid;
            m_competition_participant_display.SetActive(is_participant);
            m_competition_nonparticipant_display.SetActive(!is_participant);
            m_tournament_position_display.gameObject.SetActive(is_participant);

            if (is_participant)
            {
                // A missing class logo hides the class image instead of showing an empty sprite.
                Sprite competition_class_image = MultiplayerUtil.RetrieveMultiplayerCompetitionClassLogo(rs_class);
                m_competition_rank_class_images.gameObject.SetActive((competition_class_image != null));
                m_competition_rank_class_images.sprite = competition_class_image;
                // rank is zero-based, so rank 0 in a bracket of 40 shows the ordinal of 1 followed
                // by a smaller, partly transparent / 40 made with TextMeshPro rich text tags.
                m_competition_rank_text.text = (rank + 1).MakeOrdinalString() + "<alpha=#aa><size=75%> / " +
                                               bracket_size + "</size>";
                m_competition_personal_racetime.text = VSUtil.FormatRaceTime(personal_time);
                // The position bar needs a valid rank and at least one entrant; otherwise it is
                // hidden even for a participant, overriding the visibility set above.
                if (rank >= 0 && bracket_size > 0)
                {
                    m_tournament_position_display.gameObject.SetActive(true);
                    m_tournament_position_display.SetDisplay(competition_class_image, leader_time, last_time, rank,
                        bracket_size);
                }
                else
                {
                    m_tournament_position_display.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A null info shows only the inactive panel. Otherwise the event state picks the panels,
        /// and each active state rebuilds the event, round and ranking parts together with
        /// state-specific texts.
        /// </summary>
        private void set_competition_display(CompetitionDisplayInfo display_info)
        {
            if (display_info != null)
            {
                m_competition_waiting_display.SetActive(false);
                switch (display_info.eventState)
                {
                    // Before the challenge starts or after it ends, the countdown to the next one
                    // is shown when minutesRemaining has text; otherwise the inactive panel is
                    // shown.
                    case WebAPI.Responses.TRNEventState.ES_Init:
                    case WebAPI.Responses.TRNEventState.ES_Complete:
                        m_competiton_active_display.SetActive(false);

                        if (string.IsNullOrEmpty(display_info.minutesRemaining))
                        {
                            m_competiton_inactive_display.SetActive(true);
                            m_competition_next_countdown_display.SetActive(false);
                        }
                        else
                        {
                            m_competiton_inactive_display.SetActive(false);
                            m_competition_next_countdown_display.SetActive(true);
                            m_competition_next_countdown_text.text = display_info.minutesRemaining;
                        }

                        break;
                    // Qualifying is in progress: the countdown uses minutesRemaining, the alert
                    // icon is hidden and the non-participant text invites the player to join.
                    case WebAPI.Responses.TRNEventState.ES_RegularSeason:
                        m_competiton_inactive_display.SetActive(false);
                        m_competition_next_countdown_display.SetActive(false);
                        m_competiton_active_display.SetActive(true);

                        set_competition_event_display(display_info.eventId);
                        set_competition_round_countdown_display(true, display_info.minutesRemaining);
                        set_competition_player_ranking(display_info.rsClass, display_info.rank,
                            display_info.bracketSize,
                            display_info.raceTime, display_info.leaderRaceTime, display_info.lastRaceTime);

                        m_competition_nonparticipant_text.text =
                            "Join a race to enter this World Challenge.";
                        m_alert_icon.gameObject.SetActive(false);
                        m_competition_rank_title.text = "My Current Rank";

                        break;
                    // Qualifying is over but the finals have not started: null is passed as the
                    // countdown, so the in-between panel is shown and the alert marks
                    // non-qualifiers.
                    case WebAPI.Responses.TRNEventState.ES_PostRegularSeason:
                    case WebAPI.Responses.TRNEventState.ES_WaitingForFinalSeason:
                        m_competiton_inactive_display.SetActive(false);
                        m_competition_next_countdown_display.SetActive(false);
                        m_competiton_active_display.SetActive(true);

                        set_competition_event_display(display_info.eventId);
                        set_competition_round_countdown_display(true, null);
                        set_competition_player_ranking(display_info.rsClass, display_info.rank,
                            display_info.bracketSize,
                            display_info.raceTime, display_info.leaderRaceTime, display_info.lastRaceTime);

                        m_competition_nonparticipant_text.text =
                            "Not eligible: You have not posted a qualifying time.";
                        m_alert_icon.gameObject.SetActive(true);
                        m_competition_rank_title.text = "My Qualifying Rank";

                        break;
                    // During and after the finals the final-round layout is used, with the
                    // countdown box shown only while minutesRemaining has text.
                    case WebAPI.Responses.TRNEventState.ES_FinalSeason:
                    case WebAPI.Responses.TRNEventState.ES_PostFinalSeason:
                        m_competiton_inactive_display.SetActive(false);
                        m_competition_next_countdown_display.SetActive(false);
                        m_competiton_active_display.SetActive(true);

                        set_competition_event_display(display_info.eventId);
                        set_competition_round_countdown_display(false, display_info.minutesRemaining);
                        set_competition_player_ranking(display_info.rsClass, display_info.rank,
                            display_info.bracketSize,
                            display_info.raceTime, display_info.leaderRaceTime, display_info.lastRaceTime);

                        m_competition_nonparticipant_text.text =
                            "Not eligible: You have not posted a qualifying time.";
                        m_alert_icon.gameObject.SetActive(true);
                        m_competition_rank_title.text = "My Current Position";

                        break;
                    // An invalid state shows only the inactive panel.
                    case WebAPI.Responses.TRNEventState.ES_Invalid:
                        m_competiton_inactive_display.SetActive(true);
                        m_competition_next_countdown_display.SetActive(false);
                        m_competiton_active_display.SetActive(false);
                        break;
                    // Any other state leaves every panel except the waiting display as it was.
                    default:
                        break;
                }
            }
            else
            {
                m_competition_waiting_display.SetActive(false);
                m_competiton_inactive_display.SetActive(true);
                m_competition_next_countdown_display.SetActive(false);
                m_competiton_active_display.SetActive(false);
            }
        }

        private void set_selected_series_logo(Sprite logo)
        {
            m_competition_series_logo.sprite = logo;
        }

        #endregion

        /// <summary>
        /// Initialises the menu with the list and its first element's ID as the current selection.
        /// The list must hold at least one element, because index 0 is read unconditionally and an
        /// empty list throws.
        /// </summary>
        private void update_buttons(List<TournamentSelectDataElement> list_of_tournaments)
        {
            string current_tournament_id = list_of_tournaments[0].GetId();

            m_tournament_select_menu.Initialize(list_of_tournaments, current_tournament_id, m_anim_system);
        }

        /// <summary>
        /// Returns the menu's current ID; the scroll coroutines use it, and it also answers the
        /// GetSelectedTournament request.
        /// </summary>
        private string get_selected_tournament()
        {
            return m_tournament_select_menu.GetCurrentSelectedID();
        }

        #endregion
    }
}
