/*
 * Drives the championship season home screen. mach_init reads the current championship state,
 * picks or repairs the selected car appearance, and pushes season display and schedule data to the
 * screen. It also decides m_showing_popout_bar, which later gates both the pop-out bar transitions
 * and whether accepting a race is possible. The transitions apply the chosen car appearance and
 * show or hide that bar. mach_update polls input once per frame until a branch sets a return value
 * and m_should_exit. mach_init must run before mach_transition_on, which indexes
 * m_car_appearances.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Championship_MachSeasonHome
{
    public class Championship_MachSeasonHomeHandler : AMachScreenHandler<Championship_MachSeasonHomeReturn>
    {
        /// <summary>
        /// Events of the live season, filled only when m_selected_season_id is null;
        /// find_event_index searches it.
        /// </summary>
        private List<SeasonEvent> m_event_list;
        /// <summary>
        /// Index of the next event to race; after a finished season it is moved one past the last
        /// event.
        /// </summary>
        private int m_current_race_index;
        /// <summary>
        /// When non-null, the schedule comes from this season's info instead of live progress, and
        /// was_event_already_raced reports no event as raced.
        /// </summary>
        private SeasonId m_selected_season_id;
        private bool m_should_exit;
        private List<CarAppearanceId> m_car_appearances;
        /// <summary>
        /// Position in m_car_appearances of the car shown; the bumper handling wraps it so it stays
        /// within the list.
        /// </summary>
        private int m_car_appearance_idx;

        /// <summary>
        /// True only while the live season is unfinished; it controls the pop-out bar and whether
        /// ACCEPT or START can start a race.
        /// </summary>
        private bool m_showing_popout_bar = false;

        /// <summary>
        /// The base receives the screen type's name to locate the screen and HA_PRESENT as its
        /// entry action.
        /// </summary>
        public Championship_MachSeasonHomeHandler() : base(
            typeof(Championship_MachSeasonHome).ToString(),
            HandlerAction.HA_PRESENT)
        {;}

        /// <summary>
        /// Opts this screen out of the screen history system.
        /// </summary>
        protected override bool m_uses_screen_history_system => false;

        protected override void mach_init()
        {
            ChampionshipState cs = GSProxy.gameState.GetChampionship().GetCurrentChampionshipState();

            // ----- retrieving appearances
            {
                m_car_appearances = CarAppearanceManager.GetCarAppearancesForPersona(cs.GetBasePersonaId());
                // FindIndex yields -1 when the championship's stored appearance is not among the
                // persona's appearances.
                m_car_appearance_idx = m_car_appearances.FindIndex(x => x == cs.GetCarAppearanceId());
                // With one appearance or none there is nothing to cycle, so the paintjob button is
                // hidden; the bumper branch in mach_update also requires more than one.
                if (m_car_appearances.Count <= 1)
                {
                    m_screen.DoImmediateAction("HidePaintjobButton");
                }
                // Repairs an unknown stored appearance by falling back to index 0 and writing it
                // back to the championship state; this needs a non-empty appearance list.
                if (m_car_appearance_idx < 0)
                { // if invalid, defaults to the first indexed appearance of the current persona
                    m_car_appearance_idx = 0;
                    cs.SetCarAppearanceId(m_car_appearances[m_car_appearance_idx]);
                }
            }

            // ----- loading season info
            {
                // Bundles live season progress, both view models and the player's persona for the
                // screen's season display.
                SeasonDisplayParams season_input_params = new SeasonDisplayParams
                (
                    get_season_progress(),
                    get_season_progress_view_model(),
                    get_season_progress_player_view_model(),
                    LeagueManager.Instance.GetPersonaFromAnyLeagueByPersonaId(cs.GetBasePersonaId())
                );
                m_screen.DoImmediateAction("SetSeasonDisplay", season_input_params);
            }

            {
                ISeasonInfo season_info = null;
                ISeasonProgress seasonProgress = null;
                ISeasonProgressPlayerViewModel seasonProgressPlayerViewModel = null;

                // Without a selected season the live progress supplies the schedule, event list
                // and current race index.
                if (m_selected_season_id == null)
                {
                    seasonProgress = GSProxy.gameState.GetSeasonProgress();
                    seasonProgressPlayerViewModel = GSProxy.gameState.GetSeasonProgressPlayerViewModel();
                    season_info = seasonProgress.GetSeasonInfo();

                    m_event_list = season_info.seasonEventList;
                    m_current_race_index = SeasonProgressUtil.GetValidCurrentEventIndex();
                    //update current race to go to list
                    if (GSProxy.gameState.GetSeasonProgress().IsSeasonFinished())
                    {
                        // Example: a finished ten-event season where the valid index is 9 becomes
                        // 10, so was_event_already_raced counts the last event (9) as raced.
                        m_current_race_index++;
                    }
                }
                else
                {
                    // Only the season info is loaded here; seasonProgress and the player view
                    // model stay null and reach the screen as null.
                    season_info = SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(m_selected_season_id);
                }

                SeasonScheduleParams input_params = new SeasonScheduleParams
                (
                    season_info,
                    seasonProgress,
                    seasonProgressPlayerViewModel
                );

                m_screen.DoImmediateAction("SetSelectedSeason", input_params);

                // This reads the live season even when a different season is selected.
                m_showing_popout_bar = !GSProxy.gameState.GetSeasonProgress().IsSeasonFinished();
                m_screen.DoImmediateAction("ShowCompetitionButton",
                    m_showing_popout_bar && CompetitionMode.IsCompetitionButtonAllowed());
            }
        }

        protected override IEnumerator mach_transition_on()
        {
            {
                // The car appearance is applied before the base transition so the car on screen
                // already matches when the screen appears.
                yield return UICar.SetCarAppearance(m_car_appearances[m_car_appearance_idx]);
                yield return base.mach_transition_on();
            }
            if (m_showing_popout_bar)
            {
                // The pop-out bar slides in only after the screen's own transition has finished.
                yield return m_screen.DoAction("ShowPopOutBar", true);
            }
        }

        protected override IEnumerator mach_transition_off()
        {
            if(m_showing_popout_bar)
            {
                // Mirrors the transition on: the bar is hidden before the base transition off
                // runs.
                yield return m_screen.DoAction("ShowPopOutBar", false);
            }
            yield return base.mach_transition_off();
        }

        protected override IEnumerator mach_update()
        {
            // One pass per frame; each exit branch sets a return value and m_should_exit, ending
            // the loop after the trailing yield.
            while (!m_should_exit)
            {
                // LEFT and RIGHT are separate if statements outside the else-if chain, so a
                // selection move and one of the later branches can both act in the same frame.
                if (m_input_state.LEFT)
                {
                    ClearInput();
                    m_screen.DoImmediateAction("SelectLeft");
                }
                if (m_input_state.RIGHT)
                {
                    ClearInput();
                    m_screen.DoImmediateAction("SelectRight");
                }
                // While ACCEPT or START is held the chain stops here, and nothing happens when the
                // pop-out bar is hidden, that is, when the season is finished.
                if (m_input_state.ACCEPT_BTN || m_input_state.START)
                {
                    if (m_showing_popout_bar)
                    {
                        // START alone only proceeds through the Competition Mode popup; when
                        // Competition Mode is not allowed, pressing START does nothing.
                        bool proceed = m_input_state.ACCEPT_BTN;

                        // if "Start" is pressed and Competition Mode is allowed
                        if(m_input_state.START && CompetitionMode.IsCompetitionButtonAllowed())
                        {
                            ClearInput();
                            MachPopupHandler popup = new MachPopupHandler
                            (
                                HandlerAction.HA_ACCEPT,
                                "Race in Competition Mode?",
                                "Competition Mode is designed to create a specific experience " +
                                    "for the most skilled players. Many of your settings will be " +
                                    "overridden to present you with the ultimate challenge.\n\n" +
                                    "Are you sure you want to race in Competition Mode?",
                                "Race",
                                "Cancel",
                                true
                            );
                            yield return MachUIWindowManager.DoScreen(popup);
                            // The popup's answer replaces the default, so cancelling it leaves the
                            // screen running.
                            proceed = popup.retval.Accepted();
                        }

                        if(proceed)
                        {
                            // ACCEPT gives a normal race with animation; the START path gives a
                            // competition race with HA_ACCEPT_NO_ANIM.
                            var handlerAction = m_input_state.ACCEPT_BTN ?
                                HandlerAction.HA_ACCEPT :
                                HandlerAction.HA_ACCEPT_NO_ANIM;

                            var return_value
                                = new Championship_MachSeasonHomeReturn(handlerAction)
                                {
                                    selection = m_input_state.ACCEPT_BTN ?
                                        Championship_MachSeasonHomeReturn.ReturnValue.RACE :
                                        Championship_MachSeasonHomeReturn.ReturnValue.COMP_RACE
                                };
                            SetReturnValue(return_value);

                            // Exits without playing the transition off and without waiting for the
                            // next screen.
                            m_screen.SetSkipTransitionOff(true);
                            m_should_exit = true;
                            m_trans_off_waits_for_next_screen = false;
                        }
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();
                    Championship_MachSeasonHomeReturn return_value = new Championship_MachSeasonHomeReturn(HandlerAction.HA_BACK);

                    ISeasonProgress seasonProgress = get_season_progress();
                    // A finished season can only return to career home, so starting a new season
                    // is not offered from here.
                    if (seasonProgress.IsSeasonFinished())
                    {
                        // Only allowed to exit to CareerHome, do not allow to start new season
                        return_value.selection = Championship_MachSeasonHomeReturn.ReturnValue.CAREER_HOME;
                    }
                    else
                    {
                        return_value.selection = Championship_MachSeasonHomeReturn.ReturnValue.BACK;
                    }

                    SetReturnValue(return_value);
                    m_should_exit = true;
                }
                else if (m_input_state.ALT2_BTN)
                {
                    DORNEMEXAudio.PlayUISound(UISound.Action);
                    // The standings interaction animation plays before the handler exits, and the
                    // highlighted race index is passed on to the standings screen.
                    yield return m_screen.DoAction("OnInteractStandings");
                    Championship_MachSeasonHomeReturn return_value
                        = new Championship_MachSeasonHomeReturn(HandlerAction.HA_CONFIRM);
                    return_value.selection = Championship_MachSeasonHomeReturn.ReturnValue.STANDINGS;
                    return_value.trackCurrentlyHighlighted = m_screen.GetValue<int>("GetSelectedRaceIdx");
                    SetReturnValue(return_value);
                    m_should_exit = true;
                }
                else if ((m_input_state.LEFT_BUMPER || m_input_state.RIGHT_BUMPER) && m_car_appearances.Count > 1)
                {
                    var cs = GSProxy.gameState.GetChampionship().GetCurrentChampionshipState();

                    if (m_input_state.RIGHT_BUMPER)
                    {
                        m_car_appearance_idx++;
                        // Example with three appearances: index 2 plus 1 gives 3, and 3 % 3 wraps
                        // to 0; from 0 the left branch wraps to 2.
                        m_car_appearance_idx %= m_car_appearances.Count;
                    }
                    else
                    {
                        m_car_appearance_idx--;
                        if (m_car_appearance_idx < 0)
                        {
                            m_car_appearance_idx = m_car_appearances.Count - 1;
                        }
                    }

                    // The choice is stored in the championship state first, then the sound plays
                    // and the car model is updated.
                    cs.SetCarAppearanceId(m_car_appearances[m_car_appearance_idx]);
                    play_sound(HandlerAction.HA_OPTION);
                    yield return UICar.SetCarAppearance(m_car_appearances[m_car_appearance_idx]);
                }
                else if (m_input_state.ALT1_BTN)
                {
                    Championship_MachSeasonHomeReturn return_value
                        = new Championship_MachSeasonHomeReturn(HandlerAction.HA_OPTION);
                    return_value.selection = Championship_MachSeasonHomeReturn.ReturnValue.OPTIONS;
                    SetReturnValue(return_value);
                    m_should_exit = true;
                }
                yield return null;
            }
            yield break;
        }

        /// <summary>
        /// Returns HA_EXIT with no selection set.
        /// </summary>
        public override Championship_MachSeasonHomeReturn GetExitValue()
        {
            Championship_MachSeasonHomeReturn return_value = new Championship_MachSeasonHomeReturn(HandlerAction.HA_EXIT);
            return return_value;
        }

        /// <summary>
        /// Reads the live season progress from the game state on every call, with no caching.
        /// </summary>
        private ISeasonProgress get_season_progress()
        {
            ISeasonProgress season_progress = GSProxy.gameState.GetSeasonProgress();
            return season_progress;
        }

        private ISeasonProgressViewModel get_season_progress_view_model()
        {
            ISeasonProgressViewModel season_progress_view_model = GSProxy.gameState.GetSeasonProgressViewModel();
            return season_progress_view_model;
        }

        private ISeasonProgressPlayerViewModel get_season_progress_player_view_model()
        {
            ISeasonProgressPlayerViewModel season_progress_player_view_model = GSProxy.gameState.GetSeasonProgressPlayerViewModel();
            return season_progress_player_view_model;
        }

        /// <summary>
        /// Raced means the event lies before the current race index. An event missing from the list
        /// gives -1, which counts as raced whenever the current index is 0 or more.
        /// </summary>
        private bool was_event_already_raced(EventId event_id)
        {
            if (m_selected_season_id != null)
            {
                return false;
            }
            return m_current_race_index > find_event_index(event_id);
        }

        /// <summary>
        /// Linear search by event id; returns -1 when no event matches.
        /// </summary>
        private int find_event_index(EventId event_id)
        {
            for (int i = 0; i < m_event_list.Count; i++)
            {
                if (event_id == m_event_list[i].eventInfo.id)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// Data passed to the screen's SetSeasonDisplay action; the constructor stores each argument in
    /// the matching field.
    /// </summary>
    public struct SeasonDisplayParams
    {
        public ISeasonProgress seasonProgress;
        public ISeasonProgressViewModel seasonProgressViewModel;
        public ISeasonProgressPlayerViewModel seasonProgressPlayerViewModel;
        public IPersona playerPersona;

        public SeasonDisplayParams(
            ISeasonProgress season_progress,
            ISeasonProgressViewModel season_progress_view_model,
            ISeasonProgressPlayerViewModel season_progress_player_view_model,
            IPersona player_persona)
        {
            seasonProgress = season_progress;
            seasonProgressPlayerViewModel = season_progress_player_view_model;
            seasonProgressViewModel = season_progress_view_model;
            playerPersona = player_persona;
        }
    }
}
