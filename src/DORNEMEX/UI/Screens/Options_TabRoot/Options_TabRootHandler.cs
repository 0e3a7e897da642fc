/*
 * Builds and runs the tabbed options menu. The set and order of tabs depend on where the menu was
 * opened from and on the platform. load_child_screens creates the sub-screen handlers, hands them
 * to the screen, and links the first tab, as the difficulty reporter, to every tab that listens
 * for difficulty changes. mach_update forwards input to the current tab each frame. When the
 * reported experience changes on the first tab, it pushes the new value to all listeners. On exit
 * it may prompt to save or discard, then fades and unloads the sub-screens.
 */
using System.Collections.Generic;
using System.Collections;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Options_ControllerMapping;
using DORNEMEX.UI.Screens.Options_ControllerSettings;
using DORNEMEX.UI.Screens.Options_DrivingSettings;
using DORNEMEX.UI.Screens.Options_MachAdjustSettings;
using DORNEMEX.UI.Screens.Options_MachLegal;
using DORNEMEX.UI.Screens.Options_MachSoundSettings;
using DORNEMEX.UI.Screens.Options_MachVisualSettings;
using DORNEMEX.UI.Screens.Options_MachVisualSettingsPC;
using DORNEMEX.UI.Screens.Options_AgeVerificationQuestion;

using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;

namespace DORNEMEX.UI.Screens.Options_TabRoot
{
    /// <summary>
    /// Result passed back to the caller; selection is set to EXIT by every exit path here.
    /// </summary>
    public class Options_TabRootReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            EXIT,
            NONE
        }

        public ReturnValue selection;

        public Options_TabRootReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Options_TabRootHandler : AMachScreenHandler<Options_TabRootReturn>
    {
        ScreenSource m_screen_source;
        List<IMachScreenHandler> m_sub_screens = new List<IMachScreenHandler>();
        IDifficultyReporter m_diff_reporter;
        List<IDifficultyListener> m_diff_listeners = new List<IDifficultyListener>();

        private Experience setting_cur;

        public Options_TabRootHandler(ScreenSource screenSource) : base(typeof(Options_TabRoot).ToString(), HandlerAction.HA_PRESENT)
        {
            m_screen_source = screenSource;
            // The accept button also closes the menu only when opened from the service record or
            // career intro, the same sources that get only two tabs.
            m_allow_accept_button_to_quit = (m_screen_source == ScreenSource.SERVICE_RECORD || 
                                            m_screen_source == ScreenSource.CAREER_INTRO);
        }

        bool should_show_input_selection_screen()
        {
            return PlatformProxy.platformFeatures.GetPlatformType().isPC;
        }

        /// <summary>
        /// Visual options are hidden only on a PS4 that is not enhanced; every other platform shows
        /// them.
        /// </summary>
        bool should_enable_visual_options()
        {
            PlatformType platform_type = PlatformProxy.platformFeatures.GetPlatformType();
            if (platform_type.platform == PlatformType.Platform.PS4 && !platform_type.isEnhanced)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Corners are shown for the console visual tab on every platform except PS4.
        /// </summary>
        bool current_platform_needs_corners ()
        {
            PlatformType platform_type = PlatformProxy.platformFeatures.GetPlatformType();
            if (platform_type.platform == PlatformType.Platform.PS4)
                return false;
            else
                return true;
        }

        protected override bool has_child_screens()
        {
            return true;
        }

        bool m_previous_ignore_screen_history_setting;

        /// <summary>
        /// Tab order matters: the adjust-settings handler must be added first, because index 0 is
        /// cast to IDifficultyReporter below. For example, from OPTIONS on PC the tabs are adjust,
        /// driving, local controller, remote controller, controller mapping, PC visual, sound, age
        /// verification (only without a platform age gate) and legal. From SERVICE_RECORD or
        /// CAREER_INTRO they are just adjust and driving.
        /// </summary>
        protected override IEnumerator load_child_screens()
        {
            bool is_from_main_menu = (m_screen_source == ScreenSource.OPTIONS);
            bool should_only_have_two_tabs = (m_screen_source == ScreenSource.SERVICE_RECORD ||
                                            m_screen_source == ScreenSource.CAREER_INTRO);

            m_sub_screens.Add(new Options_MachAdjustSettingsHandler(m_screen_source, false, SettingsScreenContext.TABBED_INTERFACE, HandlerAction.HA_PRESENT));
            m_sub_screens.Add(new Options_DrivingSettingsHandler());
            if (!should_only_have_two_tabs)
            {
                m_sub_screens.Add(new Options_ControllerSettingsHandler(IPlayer.LOCAL_PLAYER));
            }

            // A remote-player controller tab appears always from OPTIONS, and from RACE only when
            // the quick race has more than one player.
            if (m_screen_source == ScreenSource.OPTIONS)
            {
                m_sub_screens.Add(new Options_ControllerSettingsHandler(IPlayer.REMOTE_PLAYER));
            }
            else if (m_screen_source == ScreenSource.RACE)
            {
                IQuickRace quick_race = GSProxy.gameState.GetQuickRace();

                if (quick_race.GetPlayerCount() > 1)
                {
                    m_sub_screens.Add(new Options_ControllerSettingsHandler(IPlayer.REMOTE_PLAYER));
                }
            }

            if (is_from_main_menu && should_show_input_selection_screen())
            {
                m_sub_screens.Add(new Options_ControllerMappingHandler());
            }

            if (!should_only_have_two_tabs && should_enable_visual_options())
            {
                if (PlatformProxy.platformFeatures.GetPlatformType().isPC == true)
                {
                    m_sub_screens.Add(new Options_MachVisualSettingsPCHandler());
                }
                else
                {
                    if (current_platform_needs_corners())
                        m_tab_idx_needs_corners = m_sub_screens.Count;
                    m_sub_screens.Add(new Options_MachVisualSettingsHandler());
                }
            }

            if (!should_only_have_two_tabs)
            {
                m_sub_screens.Add(new Options_MachSoundSettingsHandler());
            }

            if (is_from_main_menu)
            {
                if (!PlatformProxy.platformUserFeatures.GetAgeGate().PlatformHasAgeGate())
                {
                    m_sub_screens.Add(new Options_AgeVerificationQuestionHandler());
                }

                m_sub_screens.Add(new Options_MachLegalHandler());
            }

            yield return m_screen.DoAction("LoadSubScreens", m_sub_screens);

            int ADJUST_SETTINGS_PAGE_IDX = 0;
            // If the first tab does not implement IDifficultyReporter, this is null and
            // GetExperience below fails.
            m_diff_reporter = m_sub_screens[ADJUST_SETTINGS_PAGE_IDX] as IDifficultyReporter;

            // Cleared first so reloading does not register the same listeners twice. Any tab,
            // including the reporter, is added if it implements IDifficultyListener.
            m_diff_listeners.Clear();
            for (int i = 0; i < m_sub_screens.Count; i++)
            {
                IDifficultyListener listener = m_sub_screens[i] as IDifficultyListener;
                if (listener != null)
                {
                    m_diff_listeners.Add(listener);
                }

            }
            // Starting value compared each frame in mach_update to detect a change.
            setting_cur = m_diff_reporter.GetExperience();
        }

        bool m_tabs_were_created = false;
        protected override void create_tabs()
        {
            m_screen.DoImmediateAction("CreateTabs");
            // Set before activation. mach_update sends UpdateSubScreen only after this flag is
            // true.
            m_tabs_were_created = true;
            m_screen.DoImmediateAction("ActivateCurrentSubscreen");
        }

        /// <summary>
        /// Stays -100 unless load_child_screens finds a tab that needs corners, so corners are only
        /// turned on once it holds a real tab index.
        /// </summary>
        int m_tab_idx_needs_corners = -100;
        bool m_showing_corners = false;

        protected override void mach_init()
        {
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        bool m_allow_accept_button_to_quit = false;

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                // While a sub-screen popup is open, input goes only to the sub-screen. Cancel,
                // bumpers and difficulty checks are skipped.
                if (m_screen.GetValue<bool>("SubscreenPopupIsUp") == true)
                {
                    if (m_tabs_were_created)
                    {
                        m_screen.DoImmediateAction("UpdateSubScreen", m_input_state);
                    }
                }
                else
                {
                    if (m_input_state.CANCEL_BTN || (m_allow_accept_button_to_quit && m_input_state.ACCEPT_BTN))
                    {
                        // Read before ClearInput wipes the input state, so the exit action can
                        // reflect which button closed the menu.
                        bool quit_with_accept = m_allow_accept_button_to_quit && m_input_state.ACCEPT_BTN;
                        ClearInput();

						if(m_screen.GetValue<bool>("ChangesWereMade") == true)
						{
                            // Three outcomes: accepted saves and exits, canceled stays in the
                            // menu, and any other result discards changes and exits.
                            MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT);
                            yield return MachUIWindowManager.DoScreen(popupHandler);

                            if (popupHandler.GetReturnValue().Accepted())
                            {
                                yield return m_screen.DoAction("SaveChanges", true);
                                should_exit = exit_screen(HandlerAction.HA_CONFIRM, Options_TabRootReturn.ReturnValue.EXIT);
                            }
                            else if (popupHandler.GetReturnValue().Canceled())
							{
                                should_exit = false;
							}
							else
							{
                                yield return m_screen.DoAction("CancelChanges", true);
                                should_exit = exit_screen(HandlerAction.HA_CONFIRM, Options_TabRootReturn.ReturnValue.EXIT);
							}
						}
						else
						{
                            should_exit = exit_screen(quit_with_accept ? HandlerAction.HA_ACCEPT : HandlerAction.HA_BACK, Options_TabRootReturn.ReturnValue.EXIT);
						}
					}
                    else if (m_input_state.RIGHT_BUMPER)
                    {
                        m_screen.DoImmediateAction("RightBumper");
                    }
                    else if (m_input_state.LEFT_BUMPER)
                    {
                        m_screen.DoImmediateAction("LeftBumper");
                    }
                    else if (m_tabs_were_created)
                    {
                        m_screen.DoImmediateAction("UpdateSubScreen", m_input_state);
                        int ADJUST_SETTINGS_PAGE_IDX = 0;

                        // Difficulty is only checked while the adjust tab (index 0) is selected.
                        // Listeners hear once per change, not every frame.
                        if (m_screen.GetValue<int>("GetSelectedTab") == ADJUST_SETTINGS_PAGE_IDX)
                        {
                            if (setting_cur != m_diff_reporter.GetExperience())
                            {
                                setting_cur = m_diff_reporter.GetExperience();
                                for (int i = 0; i < m_diff_listeners.Count; i++)
                                {
                                    m_diff_listeners[i].UpdateExperience(setting_cur);
                                }
                            }
                        }
                    }
                }

                m_screen.DoImmediateAction("UpdateButtonBar");

                // Evaluated every frame, but TurnOnCorners is sent only when the wanted state
                // differs from the one last sent.
                bool currently_need_to_show_corners = (m_screen.GetValue<int>("GetSelectedTab") == m_tab_idx_needs_corners);
                if (currently_need_to_show_corners != m_showing_corners)
                {
                    m_showing_corners = currently_need_to_show_corners;
                    m_screen.DoImmediateAction("TurnOnCorners", m_showing_corners);
                }

                yield return null;
            }

            // The fade is started without waiting, then sub-screen unloading is awaited.
            m_screen.DoImmediateAction("FadeScreenOut");
            yield return m_screen.DoAction("UnloadScreens");
        }


        #region Exit methods
        public override Options_TabRootReturn GetExitValue()
        {
            return new Options_TabRootReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Always returns true so callers can assign it straight to should_exit.
        /// </summary>
        bool exit_screen(HandlerAction action_to_exit, Options_TabRootReturn.ReturnValue return_value)
        {
            var retVal = new Options_TabRootReturn(action_to_exit);
            retVal.selection = return_value;
            SetReturnValue(retVal);
            return true;
        }
        #endregion
    }
}
