/*
 * Lets one player choose a driver persona and a paint scheme, using a screen that owns a
 * horizontal driver menu and a handler that sends it named messages. On transition on, the handler
 * asks the screen to build the menu from the unlocked personas plus a custom player persona,
 * sorted by last name and opened on that player's current driver. After that transition it shows
 * or hides a split-screen "Player N" banner. For any player other than the first, the handler
 * first makes sure that player has a controller, offering an assignment popup if not. It then
 * polls input: left and right move between drivers, the first alternate button cycles paint
 * schemes, accept writes the choice into the game state, and cancel backs out, lowering the
 * tracked player count and, off PC, releasing that player's devices.
 */
using DORNEMEX;  //  PersonaID, Persona
using DORNEMEX.GameState;
using DORNEMEX.Input;
using DORNEMEX.UI;  //  IPersonaList
using DORNEMEX.UI.MachUI;  //  AMachScreen
using DORNEMEX.UI.ElementControllers.MachElementControllers;  //  MachNameDriverIdHorizontalMenuController
using DORNEMEX.UI.Elements.MachElements;  //  MachTwoLineMenuDataElement
using DORNEMEX.UI.Screens.Popups.MachPopup;
using System.Collections;
using System.Collections.Generic;  //  List
using TMPro;  //  TextMeshProUGUI
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_MachDriverSelection
{

    /// <summary>
    /// The B.Info personality instance for this screen.
    /// </summary>
    public class Common_MachDriverSelection : AMachScreen {

        [SerializeField] private MachDriverIdHorizontalMenuController m_driver_menu = null;

        [SerializeField] private GameObject m_split_screen_display = null;
        [SerializeField] private TextMeshProUGUI m_split_screen_title_text = null;

        [SerializeField] private Animator m_animator = null;
        /// <summary>
        /// A separate animator used only for the "Bloop" state played on interaction.
        /// </summary>
        [SerializeField] private Animator m_bloop_animator = null;

        private const string PRESENT_DISPLAY = "PresentPlayer";

        /// <summary>
        /// Passed to the animator wrapper so the present animation plays once instead of looping.
        /// </summary>
        private const bool IS_NOT_LOOPING = false;

        /// <summary>
        /// The full list of personas which can be displayed in the selection screen.
        /// </summary>
        private IPersonaList m_persona_list = null;

        /// <summary>
        /// Causes the B button be animate when it is used to select a driver character.
        /// </summary>
        private IEnumerator bloop()
        {
            m_bloop_animator.Play("Bloop");

            // The coroutine holds its caller for MachStyleSupplier.bloopTime seconds after
            // starting the animation, so anything yielding on OnInteract waits that long.
            yield return new WaitForSeconds(MachStyleSupplier.bloopTime);
        }

        private IEnumerator select_left()
        {
            yield return m_driver_menu.DriverSelectLeft();
        }

        private IEnumerator select_right()
        {
            yield return m_driver_menu.DriverSelectRight();
        }

        /// <summary>
        /// The data element payload contains data which is displayed on the screen
        /// while the identifier parameter (id) is useful for input handling.
        /// </summary>
        /// <returns></returns>
        private IPersona get_selected_payload()
        {
            // Each menu element's payload is the IPersona it was built from, so this returns the
            // persona under the cursor.
            return m_driver_menu.GetSelectedPayload<IPersona>();
        }

        private IEnumerator push_paint_scheme_button()
        {
            yield return m_driver_menu.NextPaintjob();
        }

        private MachTwoLineMenuDataElement make_data_element(string label, string label2, IPersona payload)
        {
            // Convenience overload that builds an element that is enabled, selectable and visible.
            return make_data_element(label, label2, payload, true, true, true);
        }
        private MachTwoLineMenuDataElement make_data_element(
            string label, string label2, IPersona payload, bool is_enabled, bool is_selectable, bool is_visible)
        {
            MachTwoLineMenuDataElement data_element = new MachTwoLineMenuDataElement(label, label2, is_enabled, is_selectable, is_visible);
            data_element.SetPayload(payload);
            return data_element;
        }

        /// <summary>
        /// Initializes the buttons and data elements from the ordered persona list, starting on the player's selected driver.
        /// </summary>
        private IEnumerator create_buttons(int player_idx)
        {
            // A custom player persona is always appended to this list, so it has at least one
            // entry and the index-0 fallback below always finds an element.
            m_persona_list = new SimplePersonaList(get_ordered_persona_list());

            ISelectedDrivers selected_drivers = GSProxy.gameState.GetSelectedDrivers();
            // The player's current choice is looked up by base persona id, so the menu opens on
            // the driver already assigned to this player slot.
            PersonaId search_target = selected_drivers[player_idx].base_persona_id;

            List<MachTwoLineMenuDataElement> menu_data_els = new List<MachTwoLineMenuDataElement>();

            string found_id = string.Empty;

            // One element is added per persona in list order, so menu_data_els[search_compare] is
            // the element just built for data.
            for (int search_compare = 0; search_compare < m_persona_list.Count; ++search_compare)
            {

                IPersona data = m_persona_list[search_compare];

                menu_data_els.Add(make_data_element(
                    data.firstName.ToUpper(),
                    data.lastName.ToUpper(),
                    data));

                if (search_target == data.id)
                {
                    // If several personas share the target id, the last one in sorted order is the
                    // one kept.
                    found_id = menu_data_els[search_compare].GetId();
                }
            }

            // The id search did not return a result, so return 0 index;
            if (found_id == string.Empty)
            {
                // Falls back to the first driver in last-name order when the current choice is not
                // in the unlocked list.
                found_id = menu_data_els[0].GetId();
            }

            yield return m_driver_menu.Initialize(menu_data_els, found_id, m_anim_system);
            adjust_split_screen_title(player_idx);
        }

        /// <summary>
        /// The unlocked personas plus the custom player persona, sorted by last name.
        /// </summary>
        /// <returns></returns>
        private static List<IPersona> get_ordered_persona_list()
        {
            IPersonaList all_personas = GameDataManager.GetLeagueData().personaList;
            // Locked personas are dropped before the custom player persona is added and the list
            // is sorted. The custom entry therefore takes its place by last name rather than
            // sitting at the end.
            List<IPersona> unlocked_list = PersonaUtil.FilterLockedPersonas(all_personas);
            unlocked_list.Add(new CustomPlayerPersona());
            unlocked_list.Sort(Persona.SortByLastName);
            return unlocked_list;
        }

        private void show_split_screen_displays(bool is_visible)
        {
            // The display object is toggled in both cases, but the present animation plays only
            // when the display is being shown.
            m_split_screen_display.SetActive(is_visible);

            if (is_visible)
            {
                DORNEMEXAnimator animator = new DORNEMEXAnimator(m_animator, PRESENT_DISPLAY, IS_NOT_LOOPING);
                m_anim_system.PlayDecoration(animator);
            }
        }

        private void adjust_split_screen_title(int player_number)
        {
            // Player indexes are zero-based, so index 0 shows "Player 1" and index 1 shows "Player
            // 2".
            m_split_screen_title_text.text = "Player " + (player_number + 1).ToString();
        }

        /// <summary>
        /// Register the message handlers.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterAction("OnInteract", bloop);
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterAction<int>("CreateButtons", create_buttons);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowSplitScreen", this.show_split_screen_displays);
            m_msg_handler_registry.RegisterAction("PushPaintSchemeButton", push_paint_scheme_button);
            // These two requests bind m_driver_menu's methods at registration. m_driver_menu must
            // therefore be assigned before mach_init runs, because creating a delegate on a null
            // instance throws.
            m_msg_handler_registry.RegisterRequest<bool>("HasMoreThanOnePaintScheme", m_driver_menu.HasMoreThanOnePaintScheme);
            m_msg_handler_registry.RegisterRequest<CarAppearanceId>("GetSelectedCarAppearance", m_driver_menu.GetSelectedCarAppearance);
            m_msg_handler_registry.RegisterRequest<IPersona>("GetSelectedPayload", get_selected_payload);
        }
    }

    /// <summary>
    /// selection is set to FORWARD only on accept; every other exit leaves it as NONE.
    /// </summary>
    public class Common_MachDriverSelectionReturn : MachUI.HandlerReturn
    {
        public enum ReturnValue
        {
            NONE,
            BACK,
            FORWARD
        }

        public Common_MachDriverSelectionReturn.ReturnValue selection = ReturnValue.NONE;

        public Common_MachDriverSelectionReturn(MachUI.HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Common_MachDriverSelectionHandler : AMachScreenHandler<Common_MachDriverSelectionReturn>
    {
        /// <summary>
        /// Set only by the three-argument constructor. It decides whether ShowSplitScreen reveals
        /// the banner after the menu transitions on.
        /// </summary>
        private bool m_is_split_screen = false;
        /// <summary>
        /// The index of the player making this selection.
        /// </summary>
        private int m_player_idx = 0;

        /// <summary>
        /// This two-argument form always builds a handler that is not in split-screen mode.
        /// </summary>
        public Common_MachDriverSelectionHandler(int player_idx, MachUI.HandlerAction handlerAction) : base(typeof(Common_MachDriverSelection).ToString(), handlerAction)
        {
            m_player_idx = player_idx;
            m_is_split_screen = false;
        }

        public Common_MachDriverSelectionHandler(int player_idx, bool is_split_screen, MachUI.HandlerAction handlerAction) : base(typeof(Common_MachDriverSelection).ToString(), handlerAction)
        {
            m_player_idx = player_idx;
            m_is_split_screen = is_split_screen;
        }

        protected override void mach_init()
        {
        }

        protected override IEnumerator mach_transition_on()
        {
            // The menu is built and initialized before the base transition starts. The
            // split-screen banner is shown or hidden only after that transition returns.
            yield return m_screen.DoAction("CreateButtons", m_player_idx);

            yield return base.mach_transition_on();

            m_screen.DoImmediateAction("ShowSplitScreen", m_is_split_screen);
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            // Player 0 goes straight to input polling; other players go through the controller
            // checks below first.
            if (m_player_idx != 0)
            {
                // When ShouldReturnToScreen reports true for a player other than the first, the
                // handler drops that player, gives focus back to player 0 and exits with HA_EXIT
                // before reading any input.
                if (ApplicationState.ShouldReturnToScreen())
                {
                    clear_out_extra_player();
                    MachUIWindowManager.SetFocusPlayer(0);
                    SetReturnValue(new Common_MachDriverSelectionReturn(HandlerAction.HA_EXIT));
                    yield break;
                }

                IPlayerControls pc = InputSys.Global().GetPlayerControls(m_player_idx);

                if (!pc.HasPrimaryDevice())
                {
                    // A player with no primary device is offered a controller assignment popup for
                    // this slot, and focus moves to this player once the popup closes.
                    MachPopup_ControllerAssignmentHandler popup = new MachPopup_ControllerAssignmentHandler(HandlerAction.HA_PRESENT, m_player_idx);
                    yield return MachUIWindowManager.DoScreen(popup);
                    MachUIWindowManager.SetFocusPlayer(m_player_idx);
                    yield return null; // safety for futures unforseen issues with controller API.

                    // A declined popup ends the screen with HA_CONFIRM without entering the
                    // polling loop, because should_exit is already true.
                    if (!popup.GetReturnValue().accept)
                    {
                        should_exit = true;
                        SetReturnValue(new Common_MachDriverSelectionReturn(HandlerAction.HA_CONFIRM));
                        clear_out_extra_player();
                    }
                }
                else
                {
                    pc.ClearButtonHits();
                    MachUIWindowManager.SetFocusPlayer(m_player_idx);
                    IDisconnectedControllerMonitor controller_watchdog = get_disconnect_controller();
                    // The monitor is told to expect every player up to and including this one; for
                    // example, index 2 sets three players.
                    controller_watchdog.SetNumberPlayers(m_player_idx + 1);
                }
            }

            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    
                    Common_MachDriverSelectionReturn return_value = new Common_MachDriverSelectionReturn(HandlerAction.HA_ACCEPT);
                    return_value.selection = Common_MachDriverSelectionReturn.ReturnValue.FORWARD;

                    SetReturnValue(return_value);

                    // The game state is written using the persona id and car appearance that the
                    // menu currently shows.
                    GSProxy.gameState.GetSelectedDrivers().Set(
                        m_player_idx,
                        m_screen.GetValue<IPersona>("GetSelectedPayload").id,
                        m_screen.GetValue<CarAppearanceId>("GetSelectedCarAppearance"));

                    should_exit = true;

                }
                else if (m_input_state.CANCEL_BTN)
                {
                    // Cancel returns HA_BACK_ALT rather than HA_BACK, and removes this player from
                    // the counted players.
                    SetReturnValue(new Common_MachDriverSelectionReturn(HandlerAction.HA_BACK_ALT));
                    should_exit = true;
                    clear_out_extra_player();
                }
                else if (m_input_state.LEFT)
                {
                    yield return m_screen.DoAction("SelectLeft");
                }
                else if (m_input_state.RIGHT)
                {
                    yield return m_screen.DoAction("SelectRight");
                }
                else if (m_input_state.ALT1_BTN)
                {
                    // The paint scheme action runs only when the current driver has more than one
                    // scheme.
                    if (m_screen.GetValue<bool>("HasMoreThanOnePaintScheme"))
                    {
                        yield return m_screen.DoAction("PushPaintSchemeButton");
                    }
                    else
                    {
                        // If you press alt1 and there is only one skin, just consume the event without obvious feedback.
                        yield return null;
                    }
                }
                else
                {
                    yield return null;
                }
            }

            // Focus returns to player 0 on every path that reaches the end of the loop, including
            // a declined popup. The ShouldReturnToScreen exit sets focus itself before leaving.
            MachUIWindowManager.SetFocusPlayer(0);
        }

        public override Common_MachDriverSelectionReturn GetExitValue()
        {
            return new Common_MachDriverSelectionReturn(HandlerAction.HA_EXIT);
        }

        private void clear_out_extra_player()
        {
            IDisconnectedControllerMonitor controller_watchdog = get_disconnect_controller();
            // Lowers the monitored player count so it no longer includes this player, but never
            // below one. Index 0 and index 1 both give 1, and index 3 gives 3.
            controller_watchdog.SetNumberPlayers(Mathf.Max(1, m_player_idx));

            bool is_pc = PlatformProxy.platformFeatures.GetPlatformType().isPC;
            bool is_not_pc = !is_pc;

            // Devices are released only for players other than the first, and only when the
            // platform is not PC.
            if (m_player_idx != 0 && is_not_pc)
            {
                InputSys.Global().GetPlayerControls(m_player_idx).ClearAssociatedDevices(true);
            }
        }

        private IDisconnectedControllerMonitor get_disconnect_controller()
        {
            IDisconnectedControllerMonitor controller_watchdog = PlatformProxy.platformUserFeatures.GetDisconnectedControllerMonitor();
            return controller_watchdog;
        }
    }
}

namespace DORNEMEX.UI.Screens.Common_MachDriverSelection
{
    /// <summary>
    /// Used to communicate information outward about paint schemes.
    /// </summary>
    public struct DLCPaintSchemeStruct
    {
        /// <summary>
        /// Holds whether to show the paint job, its name, its index and the total count, in the
        /// same order as the constructor parameters.
        /// </summary>
        public bool display_paintjob;
        public string paintjob_name;
        public int paint_job_idx;
        public int paint_job_total;

        public DLCPaintSchemeStruct(bool display_paintjob, string cur_paintjob_name, int cur_paint_job_idx, int total_paint_jobs)
        {
            this.display_paintjob = display_paintjob;
            this.paintjob_name = cur_paintjob_name;
            this.paint_job_idx = cur_paint_job_idx;
            this.paint_job_total = total_paint_jobs;
        }
    }
}
