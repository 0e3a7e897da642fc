using DORNEMEX.Globals;
using DORNEMEX.Input;
using DORNEMEX.Types;
using System.Collections;
using DORNEMEX.Utility;
using System.Collections.Generic;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;


namespace DORNEMEX.UI.MachUI
{
    /// <summary>
    /// This will eventually be the UI window manager, but for now it just helps demonstrate paths in the new framework :)
    /// </summary>
    public class MachUIWindowManager : Singleton<MachUIWindowManager>
    {
        private Stack<IMachScreenHandler> m_screen_handler_stack;
        private List<IMachScreenHandler> m_ready_for_trans_off_handlers;
        private List<IMachScreenHandler> m_trans_off_handlers;

        private MachUIScreenLibrary m_screen_library;
        private int m_focus_player;

        private GameObject m_screen_attach_override;

        public MachUIWindowManager()
        {
            m_screen_handler_stack = new Stack<IMachScreenHandler>();
            m_trans_off_handlers = new List<IMachScreenHandler>();
            m_ready_for_trans_off_handlers = new List<IMachScreenHandler>();
            m_screen_library = new MachUIScreenLibrary();
            m_focus_player = 0;
            // Subscribes for the singleton's whole lifetime, and it never unsubscribes.
            MessageRelay.Instance.e_OnUpdate += notify_update;
        }

        private void notify_update()
        {
            // at some point we might actually want to send input to all the IMachScreenHandlers
            // all the time just to make sure we don't forget to do it, but for now we can be
            // more efficient because we know that the current screen is the only one that will be
            // using input
            MachUIInputState ui_input_state = query_ui_input_state();
            // Only the top of the stack gets input, so screens below it, including screens that
            // are transitioning off, never see button presses.
            if (m_screen_handler_stack.Count > 0)
            {
                IMachScreenHandler sh = m_screen_handler_stack.Peek();
                sh.NotifyInput(ui_input_state);
            }

            // check to see if any of the trans-off handlers are cleaned
            // up completely and we can destroy them
            for (int i = m_trans_off_handlers.Count - 1; i >= 0; i--)
            {
                if (m_trans_off_handlers[i].IsReadyForDestruction())
                {
                    IMachScreenHandler sh = m_trans_off_handlers[i];
                    m_trans_off_handlers.RemoveAt(i);
                    m_screen_library.CheckInScreen(sh);
                }
            }
        }

        /// <summary>
        /// Get a query into the current state of the UI input for the focus player, so that
        /// the input logic is all in one place.
        /// </summary>
        private MachUIInputState query_ui_input_state()
        {
            MachUIInputState ret = new MachUIInputState();

            IPlayerControls player_controls = InputSys.Global().GetPlayerControls(m_focus_player);

            ret.ACCEPT_BTN = player_controls.ButtonHit(GameDigitalControlType.UI_ACCEPT);
            ret.CANCEL_BTN = player_controls.ButtonHit(GameDigitalControlType.UI_CANCEL);
            ret.ALT1_BTN = player_controls.ButtonHit(GameDigitalControlType.UI_ALT_1);
            ret.ALT2_BTN = player_controls.ButtonHit(GameDigitalControlType.UI_ALT_2);
            ret.ANIMATION_SKIP_BTN = player_controls.ButtonHit(GameDigitalControlType.UI_SKIP_ANIMATION);
            ret.RIGHT_BUMPER = player_controls.ButtonHit(GameDigitalControlType.UI_NEXT_PAGE);
            ret.LEFT_BUMPER = player_controls.ButtonHit(GameDigitalControlType.UI_PREV_PAGE);
            ret.UP = player_controls.ButtonHit(GameDigitalControlType.UI_UP);
            ret.DOWN = player_controls.ButtonHit(GameDigitalControlType.UI_DOWN);
            ret.RIGHT = player_controls.ButtonHit(GameDigitalControlType.UI_RIGHT);
            ret.LEFT = player_controls.ButtonHit(GameDigitalControlType.UI_LEFT);
            ret.START = player_controls.ButtonHit(GameDigitalControlType.UI_START);


            // Player 0 can always cancel. For example, when the focus player is 2 and player 0
            // presses cancel, CANCEL_BTN is true.
            if(m_focus_player != 0)
            {
                // if the primary player hit cancel we want to consider the focus player as having done so
                IPlayerControls primary_player_controls = InputSys.Global().GetPlayerControls(0);
                if(primary_player_controls.ButtonHit(GameDigitalControlType.UI_CANCEL))
                {
                    ret.CANCEL_BTN = true;
                }
            }


            return ret;
        }

        /// <summary>
        /// Moves each ready handler into the trans-off list and starts its TransitionOff. Only
        /// handlers that say they block are waited on, in reverse order of when they were added. A
        /// handler is destroyed later by notify_update once it reports it is ready for destruction.
        /// </summary>
        static IEnumerator start_transition_offs()
        {
            for (int i = Instance.m_ready_for_trans_off_handlers.Count - 1; i >= 0; i--)
            {
                IMachScreenHandler h = Instance.m_ready_for_trans_off_handlers[i];

                Instance.m_trans_off_handlers.Add(h);
                // Remove by reference, not by index, because the list can change while this waits
                // on a blocking transition.
                Instance.m_ready_for_trans_off_handlers.Remove(h);

                Coroutine crt_transition_off = DORNEMEXCoroutine.StartCoroutine(h.TransitionOff());

                if (h.ShouldBlockOnTransitionOff())
                {
                    yield return crt_transition_off;
                }
            }
        }

        /// <summary>
        /// Load a screen as a sub-screen without pushing it on the screen stack, parenting it
        /// under the given object, and start its transition on.
        /// </summary>
        public static IEnumerator LoadSubScreen(IMachScreenHandler screen_handler, GameObject attach_screen_here)
        {
            // The override must be set before the check-out starts, because RegisterScreen reads
            // it while the scene loads and then clears it.
            Instance.m_screen_attach_override = attach_screen_here;

            var check_out = new ProductiveCoroutine<IMachScreen>(Instance.m_screen_library.CheckOutScreen(screen_handler));

            yield return check_out;
            IMachScreen screen = check_out.Value();


            screen_handler.Init(screen);

            GameObject screen_base = screen.GetGameObject();
            
            // this was needed to allow the screens whose Init's are ONLY their transition on to be
            // made visible (they call ShowUIFast which does nothing currently if the canvas_group
            // alpha is 0 which it is right out of the prefab)
            CanvasGroup m_canvas_group = screen_base.GetComponent<CanvasGroup>();
            // Throws if the screen root has no CanvasGroup.
            m_canvas_group.alpha = 1.0f;

            // Started without waiting, so the caller continues while the screen transitions on.
            // The screen is never pushed, so it gets no input.
            DORNEMEXCoroutine.StartCoroutine(screen_handler.TransitionOn());
        }

        /// <summary>
        /// Destroys the screen right away and unloads its scene, with no transition off.
        /// </summary>
        public static void UnloadSubScreen(IMachScreenHandler screen_handler)
        {
            Instance.m_screen_library.CheckInScreen(screen_handler);
        }

        /// <summary>
        /// Runs one screen from start to finish: check-out, init, tabs, transition on, and its
        /// Update loop. It returns after the screen is popped and queued for transition off.
        /// </summary>
        public static IEnumerator DoScreen(IMachScreenHandler screen_handler, IEnumerator extra_work = null)
        {
            bool top_screen_was_interruptible = false;
            if (Instance.m_screen_handler_stack.Count > 0)
            {
                // we need to preserve the interruptible state of the stack until we get back to this screen
                // and the new top screen takes over

                top_screen_was_interruptible = Instance.m_screen_handler_stack.Peek().IsInterruptible();
                // The screen below must not be interrupted while this one is active. Its previous
                // state is put back after this screen pops.
                Instance.m_screen_handler_stack.Peek().SetInterruptible(false);
            }

            // The handler is pushed before the load, so for the whole load the handler on top of
            // the stack is one whose screen is not loaded yet.
            Instance.m_screen_handler_stack.Push(screen_handler);

            var check_out = new ProductiveCoroutine<IMachScreen>(Instance.m_screen_library.CheckOutScreen(screen_handler));

            yield return check_out;
            IMachScreen screen = check_out.Value();
            
            screen_handler.Init(screen);

            // Starts the transition off for any screens that don't wait for a new screen
            yield return start_transition_offs();

            if (!screen.IsPopup())
            {
                // Must not be a popup if we're resetting the screen history
                // This is due to setting the tab mode being under the if statement below
                UIScreenHistory.Instance.SetTabMode(screen_handler.HasChildScreens());
            }
            // The selected tab is read before LoadChildScreens so it can be put back after child
            // screens may have changed it.
            string selected_tab = UIScreenHistory.Instance.SelectionStorageTabGetSelected();
            yield return screen_handler.LoadChildScreens();
            if (screen_handler.HasChildScreens())
            {
                UIScreenHistory.Instance.SelectionStorageTabSetSelected(selected_tab);
            }
            screen_handler.CreateTabs();
            if (extra_work != null)
            {
                yield return DORNEMEXCoroutine.StartCoroutine(extra_work);
            }
            yield return screen_handler.TransitionOn();
            // Blocks until the screen finishes its own update loop.
            yield return screen_handler.Update();

            UIScreenHistory.Instance.LeavingScreen();

            Instance.m_screen_handler_stack.Pop();
            if (Instance.m_screen_handler_stack.Count > 0)
            {
                Instance.m_screen_handler_stack.Peek().SetInterruptible(top_screen_was_interruptible);
            }

            // now that we're done with this screen we need to teardown the trans-on
            Instance.m_ready_for_trans_off_handlers.Add(screen_handler);
            // Screens that wait stay in the ready list until the next DoScreen or
            // StartTransitionOffs.
            if (!screen_handler.TransOffWaitsForNextScreen())
            {
                yield return start_transition_offs();
            }
        }

        public static void RegisterScreen(IMachScreen screen)
        {
            // The override is used for exactly one registration and then cleared, so later screens
            // get their normal parent.
            Instance.m_screen_library.NotifyScreenLoaded(screen, Instance.m_screen_attach_override);
            Instance.m_screen_attach_override = null;
        }

        public static void SetUIAttachPoint(IUIAttachPoint ui_attach_point)
        {
            Instance.m_screen_library.SetUIAttachPoint(ui_attach_point);
        }

        public static void StartTransitionOffs()
        {
            DORNEMEXCoroutine.StartCoroutine(start_transition_offs());
        }

        /// <summary>
        /// Indicate whether any trans-off screens are still active, probably more a debugging thing
        /// than any real need, but we should have better communication between screen handlers about
        /// when they're fully completed and ready to move on
        /// </summary>
        public static bool TransitionOffsAreActive()
        {
            return Instance.m_trans_off_handlers.Count > 0;
        }

        public static void SetFocusPlayer(int player_idx)
        {
            Instance.m_focus_player = player_idx;
        }
    }
}
