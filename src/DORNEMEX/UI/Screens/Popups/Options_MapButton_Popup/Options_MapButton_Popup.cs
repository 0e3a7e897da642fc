/*
 * Guides the player through mapping a digital button on a PC virtual controller. Init sets
 * HA_ACCEPT as the return value and shows a prompt naming the action to bind, with only the cancel
 * button visible. The update then yields to the virtual controller's AddDigitalMapping, so capture
 * starts at once with no confirmation step. The update ends early if the platform features are not
 * PC features or no virtual controller exists for that player.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using DORNEMEX.Input;
using DORNEMEX.Platform.PC;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.Options_MapButton_Popup
{
    public class Options_MapButton_Popup : AMachScreen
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

    public class Options_MapButton_PopupReturn : HandlerReturn
    {
        public bool accept = false;

        public Options_MapButton_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Options_MapButton_PopupHandler : AMachScreenHandler<Options_MapButton_PopupReturn>
    {
        readonly ControllerDigitalControlType m_control;
        readonly int m_player_idx;

        public Options_MapButton_PopupHandler(HandlerAction action_to_enter, ControllerDigitalControlType c, int player_idx) :
            base(typeof(Options_MapButton_Popup).ToString(), action_to_enter)
        {
            m_control = c;
            m_player_idx = player_idx;
        }

        protected override void mach_init()
        {
            // Setting HA_ACCEPT before base initialization means a mapping that completes normally
            // reports accept.
            var ret = new Options_MapButton_PopupReturn(HandlerAction.HA_ACCEPT);
            SetReturnValue(ret);

            base.mach_init();

            // The prompt names the action being bound, taken from the input system's name for
            // m_control.
            var button_name = InputSys.Global().GetDigitalControlName(m_control);
            var body = string.Format("Press the button you want to use for {0}.\n\nPress Escape to cancel.", button_name);
            m_screen.DoImmediateAction<string>("SetBodyText", body);
            m_screen.DoImmediateAction<bool>("DisplayAcceptButton", false);
            m_screen.DoImmediateAction<bool>("DisplayCancelButton", true);
        }

        protected override IEnumerator mach_update()
        {
            // A null cast means the platform is not the PC one, and the popup ends without
            // mapping.
            var ipc = PlatformProxy.platformFeatures as IPCPlatformFeatures;
            if (ipc == null)
                yield break;

            var vcon = ipc.GetPCControllerManager().GetVirtualController(m_player_idx);
            if (vcon == null)
                yield break;

            // Yields the mapping coroutine, so the popup stays open until AddDigitalMapping
            // completes.
            yield return vcon.AddDigitalMapping(m_control);
        }

        /// <summary>
        /// Exit value carries HA_EXIT with accept left false.
        /// </summary>
        public override Options_MapButton_PopupReturn GetExitValue()
        {
            return new Options_MapButton_PopupReturn(HandlerAction.HA_EXIT);
        }
    }
}
