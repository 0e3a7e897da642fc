/*
 * Runs the multiplayer tab root. It loads the home, esports and leaderboards screens as tabs, then
 * each frame routes input between the tab bar and the current subscreen until one of them picks an
 * exit. Child loading fills m_sub_screens and sends them to the screen, and create_tabs builds the
 * tabs; until then the subscreens get no input. mach_update waits for the subscreens' network
 * traffic to finish. It then loops: it announces found tournaments once, reports network errors,
 * handles cancel and bumpers, and checks every subscreen's return value. On exit it fades the
 * screen and unloads the subscreens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Multiplayer_Home;
using DORNEMEX.UI.Screens.Multiplayer_Leaderboards;
using DORNEMEX.UI.Screens.Multiplayer_ESports;
using DORNEMEX.Utility;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;

namespace DORNEMEX.UI.Screens.Multiplayer_TabRoot
{
    public class Multiplayer_TabRootHandler : AMachScreenHandler<Multiplayer_TabRootReturn>
    {
        /// <summary>
        /// Filled as Home, ESports, Leaderboards; sub_screen_handle_input scans in this order.
        /// </summary>
        private List<IMachScreenHandler> m_sub_screens = new List<IMachScreenHandler>();

        /// <summary>
        /// Kept apart from the results exit_screen builds. It starts as HA_ERROR and becomes the
        /// return value only after an error bounce.
        /// </summary>
        private Multiplayer_TabRootReturn m_return_value = new Multiplayer_TabRootReturn(HandlerAction.HA_ERROR);

        private bool m_previous_ignore_screen_history_setting;
        private bool m_tabs_were_created;

        private Multiplayer_HomeHandler m_home_handler;
        private Multiplayer_ESportsHandler m_esports_handler;
        /// <summary>
        /// Latches after the first nonzero tournament count, so the home screen is told only once.
        /// </summary>
        private bool m_has_found_tournaments = false;
        private bool m_should_exit;

        Experience setting_cur;

        private bool should_show_input_selection_screen()
        {
            return PlatformProxy.platformFeatures.GetPlatformType().isPC;
        }

        /// <summary>
        /// Returns false only on PS4 and true on every other platform.
        /// </summary>
        private bool should_enable_visual_options()
        {
            if (PlatformProxy.platformFeatures.GetPlatformType().platform == PlatformType.Platform.PS4)
            {
                return false;
            }
            return true;
        }

        public Multiplayer_TabRootHandler() : base(typeof(Multiplayer_TabRoot).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        //Called by ChildLoadingCoroutine -- Possible here to synchronously load child screens for a Screen Handler.  Used for tab screens.
        protected override bool has_child_screens()
        {
            return true;
        }

        //Called by ChildLoadingCoroutine -- Synchronously loads child screens for a Screen Handler.  Used for tab screens.
        protected override IEnumerator load_child_screens()
        {
            // The home and esports handlers are kept as fields because mach_update calls them
            // directly for the tournament notice.
            m_home_handler = new Multiplayer_HomeHandler();
            m_sub_screens.Add(m_home_handler);
            m_esports_handler = new Multiplayer_ESportsHandler();
            m_sub_screens.Add(m_esports_handler);
            m_sub_screens.Add(new Multiplayer_LeaderboardsHandler());
            yield return m_screen.DoAction("LoadSubScreens", m_sub_screens);
        }

        //Called by each child loading coroutine -- Create new tabs
        protected override void create_tabs()
        {
            // The flag is set after the tabs exist. Every input path that forwards to subscreens
            // checks it.
            m_screen.DoImmediateAction("CreateTabs");
            m_tabs_were_created = true;
            m_screen.DoImmediateAction("ActivateCurrentSubscreen");
        }

        protected override void mach_init()
        {
            // Input cannot interrupt this handler until mach_update has seen the subscreens finish
            // their network work.
            m_interruptible = false;
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            m_should_exit = false;

            // Waits while any subscreen is still on the network before enabling interruption and
            // reading input.
            while (m_screen.GetValue<bool>("ScreensDoingNetCommunications"))
            {
                yield return null;
            }

            m_interruptible = true;

            while (!m_should_exit)
            {
                // Called every frame; m_esports_handler is set in load_child_screens, so that must
                // have run first.
                var tourney_count = m_esports_handler.TournamentCount();

                if(!m_has_found_tournaments && tourney_count > 0)
                {
                    m_home_handler.ShowTournamentsAvailable(tourney_count);
                    m_has_found_tournaments = true;
                }

                INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
                if (ngm != null && ngm.HasError())
                {
                    // Only a bounce to the main menu sets m_should_exit here; for other errors the
                    // frame goes on with input as usual.
                    yield return handle_mp_errors(ngm);
                    if (m_should_exit)
                    {
                        break;
                    }
                }

                // While a subscreen popup is up, all input goes to the subscreen, and the root
                // handles neither bumpers nor cancel. Subscreen return values are not checked that
                // frame.
                if (m_screen.GetValue<bool>("SubscreenPopupIsUp"))
                {
                    if (m_tabs_were_created)
                    {
                        m_screen.DoImmediateAction("UpdateSubScreen", m_input_state);
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    // With tabs built, cancel leaves only when no subscreen is on the network and
                    // the current one allows quitting; before tabs exist it always leaves.
                    bool drop_me = false;
                    if (m_tabs_were_created)
                    {
                        if (!m_screen.GetValue<bool>("ScreensDoingNetCommunications") && m_screen.GetValue<bool>("CurrentScreenCanQuit"))
                        {
                            drop_me = true;
                        }
                    }
                    else
                    {
                        drop_me = true;
                    }

                    if (drop_me)
                    {
                        ClearInput();
                        m_should_exit = exit_screen(HandlerAction.HA_BACK, Multiplayer_TabRootReturn.ReturnValue.BACK);
                    }
                    else
                    {
                        // A refused cancel is passed to the subscreen as ordinary input.
                        m_should_exit = sub_screen_handle_input();
                    }
                }
                else if (m_input_state.RIGHT_BUMPER)
                {
                    // Tab switching is blocked while any subscreen is on the network, and the
                    // press is then dropped.
                    if (!m_screen.GetValue<bool>("ScreensDoingNetCommunications"))
                    {
                        m_screen.DoImmediateAction("RightBumper");
                    }
                }
                else if (m_input_state.LEFT_BUMPER)
                {
                    if (!m_screen.GetValue<bool>("ScreensDoingNetCommunications"))
                    {
                        m_screen.DoImmediateAction("LeftBumper");
                    }
                }
                else
                {
                    m_should_exit = sub_screen_handle_input();
                }

                // Refreshes the button bar on every frame that does not break out after an error,
                // including the frame that sets m_should_exit.
                m_screen.DoImmediateAction("UpdateButtonBar");
                yield return null;
            }

            //decoration screen animates out
            m_screen.DoImmediateAction("FadeScreenOut");
            // UnloadScreens is awaited before the update coroutine ends.
            yield return m_screen.DoAction("UnloadScreens");
        }

        /// <summary>
        /// Forwards this frame's input to the current subscreen, then scans every subscreen, not
        /// just the current one, for a chosen selection. It skips subscreens whose handler type
        /// differs, null results, BACK and any unlisted value. Once a match sets bExit nothing
        /// resets it. A later match overwrites the return value, so the last matching subscreen in
        /// list order wins.
        /// </summary>
        private bool sub_screen_handle_input()
        {
            bool bExit = false;
            if (m_tabs_were_created)
            {
                m_screen.DoImmediateAction("UpdateSubScreen", m_input_state);
                for (int i = 0; i < m_sub_screens.Count; ++i)
                {
                    var sub_screen = m_sub_screens[i] as AMachScreenHandler<Multiplayer_TabRootReturn>;
                    if (sub_screen != null)
                    {
                        if (sub_screen.GetReturnValue() != null)
                        {
                            switch (sub_screen.GetReturnValue().selection)
                            {
                                case Multiplayer_TabRootReturn.ReturnValue.DRIVER_SELECTION:
                                    bExit = exit_screen(HandlerAction.HA_CONFIRM, Multiplayer_TabRootReturn.ReturnValue.DRIVER_SELECTION);
                                    break;
                                case Multiplayer_TabRootReturn.ReturnValue.COMPETITON_STATS:
                                    bExit = exit_screen(HandlerAction.HA_CONFIRM, Multiplayer_TabRootReturn.ReturnValue.COMPETITON_STATS);
                                    break;
                                case Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION: 
                                case Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_CUP_TOURNAMENT:
                                case Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_XFINITY_TOURNAMENT:
                                case Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_TRUCK_TOURNAMENT:
                                case Multiplayer_TabRootReturn.ReturnValue.LOBBY_SELECTION_FILTER_DIRT_TOURNAMENT:
                                    // Plain lobby selection and the four tournament filters pass
                                    // the subscreen's own selection through unchanged.
                                    bExit = exit_screen(HandlerAction.HA_CONFIRM, sub_screen.GetReturnValue().selection);
                                    break;
                                case Multiplayer_TabRootReturn.ReturnValue.LOBBY_VIEWER:
                                    bExit = exit_screen(HandlerAction.HA_CONFIRM, Multiplayer_TabRootReturn.ReturnValue.LOBBY_VIEWER);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                }
            }
            return bExit;
        }


        public override Multiplayer_TabRootReturn GetExitValue()
        {
            return new Multiplayer_TabRootReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Always returns true; callers store that in m_should_exit or bExit.
        /// </summary>
        private bool exit_screen(HandlerAction action_to_exit, Multiplayer_TabRootReturn.ReturnValue return_value)
        {
            Multiplayer_TabRootReturn return_val = new Multiplayer_TabRootReturn(action_to_exit);
            return_val.selection = return_value;
            SetReturnValue(return_val);
            return true;
        }

        /// <summary>
        /// On a bounce to the main menu, the shared m_return_value with drop_out set becomes the
        /// result and the loop ends; otherwise nothing changes.
        /// </summary>
        private IEnumerator handle_mp_errors(INetGameModel ngm)
        {
            yield return MultiplayerErrorHelper.ReportErrors(ngm, catch_bounce_error);

            if (m_return_value.drop_out)
            {
                SetReturnValue(m_return_value);
                m_should_exit = true;
            }
        }

        /// <summary>
        /// Passed to ReportErrors, which calls it before each error's popup.
        /// </summary>
        private void catch_bounce_error(INetError e)
        {
            if (e.UserShouldGetBouncedToMainMenu())
            {
                m_return_value.drop_out = true;
            }
        }

    }
}
