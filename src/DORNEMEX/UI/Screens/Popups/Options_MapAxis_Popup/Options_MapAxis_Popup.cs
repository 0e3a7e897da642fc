/*
 * Guides the player through mapping an analog axis on a PC virtual controller. The handler first
 * shows a centring or at-rest prompt with the accept button, and waits until that player presses
 * UI_ACCEPT. It then swaps in instructions specific to the control, shows the cancel button and
 * yields to the virtual controller's AddAnalogMapping coroutine. The return value is set to
 * HA_ACCEPT during init, before anything else happens. The update ends early if the platform
 * features are not PC features or no virtual controller exists for the player.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using DORNEMEX.Input;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Platform.PC;

namespace DORNEMEX.UI.Screens.Popups.Options_MapAxis_Popup
{
    /// <summary>
    /// Exposes title, body text and button visibility as named immediate actions; the handler shown
    /// here uses only the body text and the button toggles.
    /// </summary>
    public class Options_MapAxis_Popup : AMachScreen
    {
        [SerializeField] private TextMeshProUGUI m_header_text;
        [SerializeField] private TextMeshProUGUI m_body_text;

        [SerializeField] private GameObject m_accept_button;
        [SerializeField] private GameObject m_cancel_button;

        private void set_title(string title) { m_header_text.text = title; }
        private void set_body_text(string message) { m_body_text.text = message; }
        private void display_accept_button(bool show) { m_accept_button.SetActive(show); }
        private void display_cancel_button(bool show) { m_cancel_button.SetActive(show); }

        protected override void mach_init()
        {
            base.mach_init();
            m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetBodyText", set_body_text);
            m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayAcceptButton", display_accept_button);
            m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayCancelButton", display_cancel_button);
        }
    }

    public class Options_MapAxis_PopupReturn : HandlerReturn
    {
        public bool accept = false;

        public Options_MapAxis_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Options_MapAxis_PopupHandler : AMachScreenHandler<Options_MapAxis_PopupReturn>
    {
        /// <summary>
        /// The instruction text is computed once in the constructor and shown only after the player
        /// confirms the starting position.
        /// </summary>
        readonly ControllerAnalogControlType m_control;
        readonly int m_player_idx;
        readonly string m_body_text;

        public Options_MapAxis_PopupHandler(HandlerAction action_to_enter, ControllerAnalogControlType c, int player_idx) :
            base(typeof(Options_MapAxis_Popup).ToString(), action_to_enter)
        {
            m_control = c;
            m_player_idx = player_idx;
            m_body_text = get_instruction_text(c);
        }

        /// <summary>
        /// For example, "Steer" gives "Steer all the way left, and then all the way right. Then
        /// return to center." followed by the Escape line.
        /// </summary>
        static string get_std_bidir_instr(string action)
        {
            return string.Format("{0} all the way left, and then all the way right. Then return to center." +
                "\n\nPress Escape to cancel.", action);
        }

        static string get_std_updown_bidir_instr(string action)
        {
            return string.Format("{0} all the way down, and then all the way up. Then return to center." +
                "\n\nPress Escape to cancel.", action);
        }

        /// <summary>
        /// Pedal wording, e.g. "Brake" gives "Depress the Brake completely, then release." followed
        /// by the Escape line.
        /// </summary>
        static string get_std_unidir_instr(string pedal)
        {
            return string.Format("Depress the {0} completely, then release." +
                "\n\nPress Escape to cancel.", pedal);
        }

        /// <summary>
        /// Picks a verb and a direction pattern for each control. LOOK_FWD_BACK has its own
        /// back/forward wording. UI_ZOOM_IN_OUT uses up/down with "Move". Unlisted types get
        /// generic text with no Escape line.
        /// </summary>
        static string get_instruction_text(ControllerAnalogControlType c)
        {
            switch (c)
            {
                case ControllerAnalogControlType.STEERING: return get_std_bidir_instr("Steer");
                case ControllerAnalogControlType.LOOK_LEFT_RIGHT: return get_std_bidir_instr("Look");
                case ControllerAnalogControlType.LOOK_FWD_BACK:
                    return "Look all the way back, and then all the way forward. Then return to center." +
                        "\n\nPress Escape to cancel.";
                case ControllerAnalogControlType.REPLAY_SHUTTLE: return get_std_bidir_instr("Shuttle");

                case ControllerAnalogControlType.UI_LEFTRIGHT: return get_std_bidir_instr("Move");
                case ControllerAnalogControlType.UI_UPDOWN: return get_std_updown_bidir_instr("Move");
                case ControllerAnalogControlType.UI_SCROLL: return get_std_updown_bidir_instr("Scroll");

                case ControllerAnalogControlType.R_TRIGGER: return get_std_unidir_instr("Throttle");
                case ControllerAnalogControlType.L_TRIGGER: return get_std_unidir_instr("Brake");
                case ControllerAnalogControlType.CLUTCH_PEDAL: return get_std_unidir_instr("Clutch");

                case ControllerAnalogControlType.UI_ROTATE_LEFT_RIGHT: return get_std_bidir_instr("Rotate");
                case ControllerAnalogControlType.UI_ZOOM_IN_OUT: return get_std_updown_bidir_instr("Move");

                default: return "Move the control.";
            }
        }

        /// <summary>
        /// Bidirectional controls are asked to centre, while the triggers and clutch are asked to
        /// start unpressed; both variants tell the player to press Accept.
        /// </summary>
        static string get_center_text(ControllerAnalogControlType c)
        {
            switch (c)
            {
                case ControllerAnalogControlType.UI_LEFTRIGHT:
                case ControllerAnalogControlType.UI_UPDOWN:
                case ControllerAnalogControlType.UI_SCROLL:
                case ControllerAnalogControlType.STEERING:
                case ControllerAnalogControlType.LOOK_LEFT_RIGHT:
                case ControllerAnalogControlType.REPLAY_SHUTTLE:
                case ControllerAnalogControlType.LOOK_FWD_BACK:
                case ControllerAnalogControlType.UI_ROTATE_LEFT_RIGHT:
                case ControllerAnalogControlType.UI_ZOOM_IN_OUT:
                    return "Center your control." +
                           "\n\nPress Accept to continue.";
                case ControllerAnalogControlType.R_TRIGGER:
                case ControllerAnalogControlType.L_TRIGGER:
                case ControllerAnalogControlType.CLUTCH_PEDAL:
                    return "Start without pressing the control." +
                        "\n\nPress Accept to continue.";
                default: return "Start at rest.";
            }
        }

        /// <summary>
        /// True only for the two triggers and the clutch pedal, the same group that gets the pedal
        /// wording.
        /// </summary>
        static bool is_unidir_control(ControllerAnalogControlType c)
        {
            switch (c)
            {
                case ControllerAnalogControlType.R_TRIGGER:
                case ControllerAnalogControlType.L_TRIGGER:
                case ControllerAnalogControlType.CLUTCH_PEDAL:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// HA_ACCEPT is set as the return value before base initialization, so finishing the update
        /// normally reports accept. The first phase shows the centring prompt with accept visible
        /// and cancel hidden.
        /// </summary>
        protected override void mach_init()
        {
            var ret = new Options_MapAxis_PopupReturn(HandlerAction.HA_ACCEPT);
            SetReturnValue(ret);

            base.mach_init();

            m_screen.DoImmediateAction<string>("SetBodyText", get_center_text(m_control));
            m_screen.DoImmediateAction<bool>("DisplayAcceptButton", true);
            m_screen.DoImmediateAction<bool>("DisplayCancelButton", false);
        }

        protected override IEnumerator mach_update()
        {
            // A null cast means the platform is not the PC one, and the popup ends without mapping
            // anything.
            var ipc = PlatformProxy.platformFeatures as IPCPlatformFeatures;
            if (ipc == null)
                yield break;

            // Waits frame by frame for this player's UI_ACCEPT, which gives them time to centre or
            // release the control before capture begins.
            while (InputSys.Global().GetPlayerControls(m_player_idx).ButtonHit(GameDigitalControlType.UI_ACCEPT) == false)
            {
                yield return null;
            }

            // Switches to the capture phase: instruction text, cancel shown and accept hidden.
            m_screen.DoImmediateAction<string>("SetBodyText", m_body_text);
            m_screen.DoImmediateAction<bool>("DisplayAcceptButton", false);
            m_screen.DoImmediateAction<bool>("DisplayCancelButton", true);

            var vcon = ipc.GetPCControllerManager().GetVirtualController(m_player_idx);
            if (vcon == null)
                yield break;

            // Yields the mapping coroutine, so the popup stays open until AddAnalogMapping
            // completes.
            yield return vcon.AddAnalogMapping(m_control);
        }

        /// <summary>
        /// Exit value carries HA_EXIT with accept left false.
        /// </summary>
        public override Options_MapAxis_PopupReturn GetExitValue()
        {
            return new Options_MapAxis_PopupReturn(HandlerAction.HA_EXIT);
        }
    }
}
