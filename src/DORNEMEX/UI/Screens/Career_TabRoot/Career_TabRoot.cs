/*
 * Runs the career tab hub, which is split into a view (Career_TabRoot) and a handler
 * (Career_TabRootHandler) that talk only through registered message names, so each string must
 * match on both sides. The handler builds seven sub-screen handlers and hands them to the view
 * through "LoadSubScreens". It then creates the tabs, decides which tabs are visible, and runs a
 * per-frame input loop. That loop switches tabs or exits with a Career_TabRootReturn based on
 * input and on the return values the sub-screens report. On exit it starts the fade-out, waits for
 * the sub-screens to unload and clears every loading indicator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Globals;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Career_AboutMe;
using DORNEMEX.UI.Screens.Career_Event;
using DORNEMEX.UI.Screens.Career_FuturePlans;
using DORNEMEX.UI.Screens.Career_TeamManagementOwner;
using DORNEMEX.UI.Screens.Career_WorkPlanAssignment;
using DORNEMEX.UI.Screens.Common_SeasonStandings;
using DORNEMEX.Utility; 

namespace DORNEMEX.UI.Screens.Career_TabRoot
{
    /// <summary>
    /// Most messages are forwarded straight to the tab menu controller; only fading, the status bar
    /// and enabling sub-screens are handled here.
    /// </summary>
    public class Career_TabRoot : AMachScreen
    {
        [SerializeField]
        private TabHorizontalMenuController m_tab_menu = null;
        [SerializeField]
        private Mach_CareerStatusDisplay m_career_status = null;
        [SerializeField]
        private Animator m_anim = null;

        /// <summary>
        /// Passed with m_anim to DORNEMEXAnimator, so they must match what that Animator defines.
        /// </summary>
        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";

        protected override void mach_init() {
            m_tab_menu.Initialize(m_anim_system);

            m_msg_handler_registry.RegisterImmediateAction("FadeScreenOut", fade_screen_out);
            m_msg_handler_registry.RegisterAction<List<IMachScreenHandler>>("LoadSubScreens", m_tab_menu.LoadSubScreens);
            m_msg_handler_registry.RegisterImmediateAction("CreateTabs", m_tab_menu.CreateTabs);
            m_msg_handler_registry.RegisterAction("UnloadScreens", m_tab_menu.UnloadScreens);
            m_msg_handler_registry.RegisterAction<bool>("SaveChanges", m_tab_menu.SaveChanges);
            m_msg_handler_registry.RegisterAction<bool>("CancelChanges", m_tab_menu.CancelChanges);
            m_msg_handler_registry.RegisterRequest<bool>("ChangesWereMade", m_tab_menu.ChangesWereMade);
            m_msg_handler_registry.RegisterRequest<bool>("SubscreenPopupIsUp", m_tab_menu.SubscreenPopupIsUp);
            m_msg_handler_registry.RegisterImmediateAction<MachUIInputState>("UpdateSubScreen", m_tab_menu.UpdateSubScreen);
            m_msg_handler_registry.RegisterImmediateAction("RightBumper", m_tab_menu.TabRight);
            m_msg_handler_registry.RegisterImmediateAction("LeftBumper", m_tab_menu.TabLeft);
            m_msg_handler_registry.RegisterImmediateAction("UpdateButtonBar", m_tab_menu.UpdateButtonBar);
            // The handler compares this value to 0 when cancel is pressed to decide between going
            // back to the event tab and leaving the hub.
            m_msg_handler_registry.RegisterRequest<int>("GetSelectedTab", m_tab_menu.GetSelectedPayload<int>);
            m_msg_handler_registry.RegisterImmediateAction("ActivateCurrentSubscreen", m_tab_menu.ActivateCurrentSubScreen);
            m_msg_handler_registry.RegisterImmediateAction<string>("SelectSubScreen", m_tab_menu.SelectSubScreenById);
            m_msg_handler_registry.RegisterImmediateAction<Mach_CareerStatusDisplay.StatusBarDisplayInfo>("InitializeCareerStatusBar", m_career_status.SetData);
            m_msg_handler_registry.RegisterImmediateAction<SubscreenBasicInfo>("EnableSubScreen", enable_sub_screen);
            // The handler polls this name before acting on cancel or bumpers, and the answer comes
            // from the tab menu's ScreensDoingNetCommunications.
            m_msg_handler_registry.RegisterRequest<bool>("ScreensDoingAnimations", m_tab_menu.ScreensDoingNetCommunications);
        }

        /// <summary>
        /// Runs the base transition first, then plays TransitionOn and waits for it, because
        /// PlayTransition is yielded.
        /// </summary>
        protected override IEnumerator mach_transition_on() {
            yield return base.mach_transition_on();

            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, false);
            yield return m_anim_system.PlayTransition(transition_on, false);
		}

        /// <summary>
        /// Plays no animation of its own; the fade-out is started separately by the handler through
        /// "FadeScreenOut" before it unloads the sub-screens.
        /// </summary>
        protected override IEnumerator mach_transition_off() {
            yield return base.mach_transition_off();
        }

        /// <summary>
        /// PlayDecoration is not yielded, so the fade starts and this returns at once, which is
        /// what an immediate action needs.
        /// </summary>
        public void fade_screen_out() {
            DORNEMEXAnimator fade_out_anim = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
            m_anim_system.PlayDecoration(fade_out_anim);
        }

        public Mach_CareerStatusDisplay GetCareerStatusDisplay() {
            return m_career_status;
        }

        /// <summary>
        /// Visibility and selectability come from one flag, so a tab is either shown and selectable
        /// or neither.
        /// </summary>
        private void enable_sub_screen(SubscreenBasicInfo screen_info) {
            m_tab_menu.SetIsVisibleById(screen_info.screenId, screen_info.enable);
            m_tab_menu.SetIsSelectableById(screen_info.screenId, screen_info.enable);
        }
    }

    /// <summary>
    /// Payload for "EnableSubScreen"; screenId should be an id taken from GetScreenId of a loaded
    /// sub-screen.
    /// </summary>
    public struct SubscreenBasicInfo {
        public string screenId;
        public bool enable;

        public SubscreenBasicInfo(string screen_id, bool _enable) {
            screenId = screen_id;
            enable = _enable;
        }
    }
}

//------------------------------------------------------------------------------
// Boring plumbing code
namespace DORNEMEX.UI.Screens.Career_TabRoot
{
    /// <summary>
    /// selection tells the caller which flow to enter next; selection_value is -1 whenever it is
    /// set through the handler's exit_screen.
    /// </summary>
    public class Career_TabRootReturn : HandlerReturn
    {
        /// <summary>
        /// Members number from 0 in order, so EXIT is 0 and NONE is 11, and each alias takes its
        /// target's number; for example, CHASSIS equals NONE and so falls into the handler's NONE
        /// case, and DONT_SAVE is treated exactly like EXIT.
        /// </summary>
        public enum ReturnValue
        {
            EXIT,
            RACE,
            SIM_RACE,
            WORKPLAN,
            TEAM_PICKS,
            POST_SEASON,
            EVENT,
            CHARACTER_CREATOR,
            EMPLOYEE_HIRE,
            PAINTKIT,
            OPTIONS,
            NONE,
            // Names the work plan screen uses for the same exits.
            START_POSTSEASON = POST_SEASON,
            DONT_SAVE = EXIT,
            CHASSIS = NONE
        }
        public ReturnValue selection;
        public int selection_value;

        public Career_TabRootReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }
}
namespace DORNEMEX.UI.Screens.Career_TabRoot
{
    public class Career_TabRootHandler : AMachScreenHandler<Career_TabRootReturn>
    {
        private bool m_previous_ignore_screen_history_setting;

        /// <summary>
        /// Only ABOUT changes the starting tab; any other value starts on the event tab.
        /// </summary>
        private CareerTabStartScreen m_start_screen;
        /// <summary>
        /// Stays false until create_tabs runs; while false, input is not forwarded to sub-screens,
        /// and cancel leaves the hub without checking the selected tab.
        /// </summary>
        private bool m_tabs_were_created = false;

        /// <summary>
        /// Its order is the order passed to "LoadSubScreens", and it is also the order in which
        /// return values are scanned each frame.
        /// </summary>
        private List<IMachScreenHandler> m_sub_screens = new List<IMachScreenHandler>();
        private string m_event_screen_id;
        private string m_workplan_screen_id;
        private string m_team_management_screen_id;
        private string m_team_management_driver_screen_id;
        private string m_contract_screen_id;
        /// <summary>
        /// Kept with its concrete type so the hub can call NotifyShouldShowEmployeeHirePopUp on it.
        /// </summary>
        private Career_TeamManagementOwnerHandler m_team_management_screen;
        private string m_about_screen_id;

        /// <summary>
        /// The screen id comes from the view's type name.
        /// </summary>
        public Career_TabRootHandler(CareerTabStartScreen startScreen) : base(typeof(Career_TabRoot).ToString(), HandlerAction.HA_PRESENT) {
            m_start_screen = startScreen;
        }

        protected override bool has_child_screens() {
            return true;
        }

        /// <summary>
        /// Adds the event, work plan, team owner, team driver, standings, future plans and about
        /// screens in that order, caching ids for the ones the hub later selects or hides. The
        /// standings screen gets the current series and a validated event index, and its id is
        /// never stored, so the hub never selects it in code. The loading indicators are cleared
        /// only after the view has finished loading all sub-screens.
        /// </summary>
        protected override IEnumerator load_child_screens() {
            var event_screen = new Career_EventHandler(HandlerAction.HA_PRESENT);
            m_event_screen_id = ((IMachScreenHandler)event_screen).GetScreenId();
            m_sub_screens.Add(event_screen);

            var workplan_screen = new Career_WorkPlanAssignmentHandler(false, HandlerAction.HA_PRESENT);
            m_workplan_screen_id = ((IMachScreenHandler)workplan_screen).GetScreenId();
            m_sub_screens.Add(workplan_screen);

            var team_management_owner = new Career_TeamManagementOwnerHandler(HandlerAction.HA_PRESENT);
            m_team_management_screen = team_management_owner;
            m_team_management_screen_id = ((IMachScreenHandler)team_management_owner).GetScreenId();
            m_sub_screens.Add(team_management_owner);

            var team_driver = new Career_Team_Driver.Career_Team_DriverHandler();
            m_team_management_driver_screen_id = ((IMachScreenHandler)team_driver).GetScreenId();
            m_sub_screens.Add(team_driver);

            var current_series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            var career_progress = get_career_progress();
            var season_progress = career_progress.GetCurrentSeasonProgress();
            var current_event_index = SeasonProgressUtil.GetValidCurrentEventIndex(season_progress);
            m_sub_screens.Add(new Common_SeasonStandingsHandler(current_series, true, current_event_index));

            var future_plans_screen = new Career_FuturePlansHandler();
            m_contract_screen_id = ((IMachScreenHandler)future_plans_screen).GetScreenId();
            m_sub_screens.Add(future_plans_screen);

            var about_me_screen = new Career_AboutMeHandler();
            m_about_screen_id = ((IMachScreenHandler)about_me_screen).GetScreenId();
            m_sub_screens.Add(about_me_screen);

            yield return m_screen.DoAction<List<IMachScreenHandler>>("LoadSubScreens", m_sub_screens);

            LoadingIndicator.PopAllLoad();
        }

        /// <summary>
        /// Tab visibility and the starting tab are set before the current sub-screen is activated,
        /// so the tab that gets activated is the chosen starting one.
        /// </summary>
        protected override void create_tabs() {
            m_screen.DoImmediateAction("CreateTabs");
            m_tabs_were_created = true;
            
            adjust_subscreens_displayed();
            m_screen.DoImmediateAction("ActivateCurrentSubscreen");
        }

        /// <summary>
        /// Fills the status bar once at init; it is refreshed again only when a sub-screen reports
        /// changes.
        /// </summary>
        protected override void mach_init() {
            update_career_status();
        }

        protected override IEnumerator mach_transition_on() {
            yield return base.mach_transition_on();
        }

        /// <summary>
        /// Waits for busy sub-screens, then loops once per frame until an exit is chosen. Each
        /// frame handles exactly one branch, in this priority: open popup, cancel, right bumper,
        /// left bumper, then normal sub-screen update. After that it refreshes the button bar and
        /// yields.
        /// </summary>
        protected override IEnumerator mach_update() {
            LeagueType last_series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType; //edge case where a team contract doesn't renew
            var should_exit = false;

            while (m_screen.GetValue<bool>("ScreensDoingAnimations")) 
                yield return null;

            while(!should_exit) {
                // While a sub-screen popup is open, all input goes to the sub-screen, so cancel
                // and the bumpers cannot switch tabs or leave the hub.
                if(m_screen.GetValue<bool>("SubscreenPopupIsUp")) {
                    if(m_tabs_were_created) 
                        m_screen.DoImmediateAction<MachUIInputState>("UpdateSubScreen", m_input_state);
                } else if(m_input_state.CANCEL_BTN) {
                    // Cancel is cleared even when the busy check below drops it, so a press made
                    // while sub-screens are busy is lost rather than kept for later.
                    ClearInput();

                    if (!m_screen.GetValue<bool>("ScreensDoingAnimations")) {
                        if (m_tabs_were_created) {
                            int index = m_screen.GetValue<int>("GetSelectedTab");
                            // For example, cancel on tab 2 jumps back to the event screen, while
                            // cancel at index 0 or below leaves with EXIT and HA_BACK.
                            if (index > 0) {
                                m_screen.DoImmediateAction<string>("SelectSubScreen", m_event_screen_id);
                            } else {
                                should_exit = exit_screen(HandlerAction.HA_BACK, Career_TabRootReturn.ReturnValue.EXIT);
                            }
                        } else {
                            should_exit = exit_screen(HandlerAction.HA_BACK, Career_TabRootReturn.ReturnValue.EXIT);
                        }
                    }
                } else if(m_input_state.RIGHT_BUMPER) {
                    // Bumper input is not cleared here, so a press made while busy is ignored
                    // rather than consumed.
                    if (!m_screen.GetValue<bool>("ScreensDoingAnimations")) {
                        m_screen.DoImmediateAction("RightBumper");
                    }
                } else if(m_input_state.LEFT_BUMPER) {
                    if(!m_screen.GetValue<bool>("ScreensDoingAnimations")) {
                        m_screen.DoImmediateAction("LeftBumper");
                    }
                } else if(m_tabs_were_created) {
                    m_screen.DoImmediateAction<MachUIInputState>("UpdateSubScreen", m_input_state);

                    // After changes, the status bar is redrawn. If the league differs from the
                    // last snapshot, tab visibility is recomputed, which also reselects the
                    // starting tab. CancelChanges(false) is then awaited before any return values
                    // are read.
                    if (m_screen.GetValue<bool>("ChangesWereMade")) {
                        update_career_status();

                        if(!LeagueManager.Instance.CurrentLeagueMatches(last_series)) {
                            last_series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
                            adjust_subscreens_displayed();
                        }
                        
                        yield return m_screen.DoAction<bool>("CancelChanges", false);
                    }
					
					// Only handlers whose return type is Career_TabRootReturn survive the cast.
					// Career_Team_DriverHandler uses its own return type, so it is always skipped
					// here.
					for (var i = 0; i < m_sub_screens.Count; ++i) {
                        var screen = m_sub_screens[i] as AMachScreenHandler<Career_TabRootReturn>;

                        if(screen != null && screen.GetReturnValue() != null) {
			                switch(screen.GetReturnValue().selection) {
					            // A sub-screen returning EXIT, or DONT_SAVE, which has the same
					            // value, causes no action in the hub.
					            case Career_TabRootReturn.ReturnValue.EXIT:
						            break;
					            case Career_TabRootReturn.ReturnValue.RACE:
						            should_exit = exit_screen(HandlerAction.HA_CONFIRM, Career_TabRootReturn.ReturnValue.RACE);
                                    m_trans_off_waits_for_next_screen = false; //if we are doing this, we want minimal clicks into events
				            		break;	
                                case Career_TabRootReturn.ReturnValue.SIM_RACE:
						            should_exit = exit_screen(HandlerAction.HA_CONFIRM, Career_TabRootReturn.ReturnValue.SIM_RACE);
				            		break;
                                case Career_TabRootReturn.ReturnValue.WORKPLAN:
                                    m_screen.DoImmediateAction<string>("SelectSubScreen", m_workplan_screen_id);
					            	break;
                                case Career_TabRootReturn.ReturnValue.TEAM_PICKS:
                                    m_screen.DoImmediateAction<string>("SelectSubScreen", m_contract_screen_id);
					            	break;
				                case Career_TabRootReturn.ReturnValue.EVENT:
                                    m_screen.DoImmediateAction<string>("SelectSubScreen", m_event_screen_id);
				            		break;
                                case Career_TabRootReturn.ReturnValue.POST_SEASON:
						            should_exit = exit_screen(HandlerAction.HA_CONFIRM, Career_TabRootReturn.ReturnValue.POST_SEASON);
                                    break;
                                case Career_TabRootReturn.ReturnValue.CHARACTER_CREATOR:
						            // A loading indicator is pushed before leaving for paint kit
						            // or character creation; the PopAllLoad after unloading clears
						            // it along with any others.
						            LoadingIndicator.PushLoad("CareerPaintkitOrCCLoad");
                                    should_exit = exit_screen(HandlerAction.HA_OPTION, Career_TabRootReturn.ReturnValue.CHARACTER_CREATOR);
				            		break;
                                case Career_TabRootReturn.ReturnValue.EMPLOYEE_HIRE:
                                    // The popup is requested before switching tabs, so the team
                                    // management screen already has the request when it is
                                    // selected.
                                    m_team_management_screen.NotifyShouldShowEmployeeHirePopUp();
                                    m_screen.DoImmediateAction<string>("SelectSubScreen", m_team_management_screen_id);
                                    break;
                                case Career_TabRootReturn.ReturnValue.PAINTKIT:
				            		LoadingIndicator.PushLoad("CareerPaintkitOrCCLoad");
                                    should_exit = exit_screen(HandlerAction.HA_OPTION, Career_TabRootReturn.ReturnValue.PAINTKIT);
				            		break;
                                case Career_TabRootReturn.ReturnValue.OPTIONS:
						            should_exit = exit_screen(HandlerAction.HA_OPTION, Career_TabRootReturn.ReturnValue.OPTIONS);
				            		break;
					            case Career_TabRootReturn.ReturnValue.NONE:
					            default:
						            break;
			                }
                        }
                    }
                }

                // Also runs on the frame an exit is chosen, before the loop ends.
                m_screen.DoImmediateAction("UpdateButtonBar");
                yield return null;
            }
            
            // The fade is only started, but the unload is awaited, so all sub-screens are gone
            // before the loading indicators are cleared.
            m_screen.DoImmediateAction("FadeScreenOut");            
            yield return m_screen.DoAction("UnloadScreens");

            LoadingIndicator.PopAllLoad();
        }

        /// <summary>
        /// Leaves selection at its default of 0, which is EXIT, and selection_value at 0.
        /// </summary>
        public override Career_TabRootReturn GetExitValue() {
            return new Career_TabRootReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Always returns true so callers can assign the result straight to should_exit.
        /// </summary>
        private bool exit_screen(HandlerAction action_to_exit, Career_TabRootReturn.ReturnValue return_value, int value = -1) {
	        var hr = new Career_TabRootReturn(action_to_exit);
	        hr.selection = return_value;
	        hr.selection_value = value;
	        SetReturnValue(hr);
	        return true;
        }

        private GameState.ICareerProgress get_career_progress() {
            var career_progress = GameState.GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the joined team is looked up only when the player is
        /// in the current league.
        /// </summary>
        private bool is_owner() {
            var career_progress = get_career_progress();
            var career_player_state = career_progress.GetCareerPlayerState();
            var current_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            return career_player_state.PlayerIsInLeague(current_league)
                && career_player_state.GetJoinedTeamByLeague(current_league).isPlayerOwned;
        }

        /// <summary>
        /// True only when the player's hot-seat league is the current league, not merely when some
        /// hot-seat league exists.
        /// </summary>
        private bool is_hot_seat() 
        {
            var career_player_state = get_career_progress().GetCareerPlayerState();
            var current_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            return career_player_state.PlayerIsInHotSeatLeague() && career_player_state.GetHotSeatLeague() == current_league;
        }

        /// <summary>
        /// When a race result display exists, its starting fan and money counts are shown instead
        /// of the current ones. Momentum is shown as false on the turn it was just gained. For
        /// example, JustGainedMomentum true with HasMomentum true still gives hasMomentum false.
        /// </summary>
        private void update_career_status() {
            var career_progress = get_career_progress();
            var career_player_state = career_progress.GetCareerPlayerState();
            var race_result_display = career_progress.GetRaceResultDisplay();
            
            var data = new Mach_CareerStatusDisplay.StatusBarDisplayInfo() {
                fanCount = (race_result_display != null ? race_result_display.fanStart : career_player_state.GetFans()),
                moneyCount = (race_result_display != null ? race_result_display.moneyStart : career_player_state.GetMoney()),
				hasMomentum = career_player_state.JustGainedMomentum() ? false : career_player_state.HasMomentum(),
                seasonCount = career_progress.GetCurrentSeasonCount()
            };

            m_screen.DoImmediateAction<Mach_CareerStatusDisplay.StatusBarDisplayInfo>("InitializeCareerStatusBar", data);
        }

        /// <summary>
        /// In hot seat, the work plan, team management and team driver tabs are all hidden.
        /// Otherwise an owner sees work plan and team management, and a non-owner sees only the
        /// team driver tab. The other tabs are never changed here.
        /// </summary>
        private void adjust_subscreens_displayed() {
            var is_owner = this.is_owner();
            m_screen.DoImmediateAction<SubscreenBasicInfo>("EnableSubScreen", new SubscreenBasicInfo(m_workplan_screen_id, !is_hot_seat() && is_owner));
            m_screen.DoImmediateAction<SubscreenBasicInfo>("EnableSubScreen", new SubscreenBasicInfo(m_team_management_screen_id, !is_hot_seat() && is_owner));
            m_screen.DoImmediateAction<SubscreenBasicInfo>("EnableSubScreen", new SubscreenBasicInfo(m_team_management_driver_screen_id, !is_hot_seat() && !is_owner));

            var screen_id = m_event_screen_id;
            if (m_start_screen == CareerTabStartScreen.ABOUT) {
                screen_id = m_about_screen_id;
            }
            
            m_screen.DoImmediateAction<string>("SelectSubScreen", screen_id);
        }
    }
}
