/*
 * Drives a modal popup on the MachPopup screen, with a title, a message and up to three buttons. A
 * constructor picks which buttons are shown and sets their labels. mach_init sends that layout as
 * one PopupDisplayParams through the SetDisplay action, then asks the screen how many options it
 * shows. mach_update polls input each frame and moves the selection until accept or cancel builds
 * a MachPopupReturn, hands it to SetReturnValue and ends the loop. ForceCancel lets other code end
 * the popup as if cancel were pressed, and mach_transition_off applies the darkener flag the
 * constructor chose.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.MachPopup
{
    public class MachPopupHandler : AMachScreenHandler<MachPopupReturn>
    {
        /// <summary>
        /// Result built by mach_update; stays null until the popup closes by accept or cancel.
        /// </summary>
        public MachPopupReturn retval = null;

        /// <summary>
        /// Default layout before any constructor body runs: first two buttons shown, third hidden.
        /// Each constructor overrides only the parts it needs.
        /// </summary>
        private PopupButtonState m_option1_state = PopupButtonState.SHOW;
        private PopupButtonState m_option2_state = PopupButtonState.SHOW;
        private PopupButtonState m_option3_state = PopupButtonState.HIDE;

        /// <summary>
        /// Set by ForceCancel and read on the next pass of the mach_update loop; it only closes the
        /// popup when the cancel branch's button condition also holds.
        /// </summary>
        bool m_auto_cancel = false;
        /// <summary>
        /// Set in mach_init when the screen reports exactly one option, so cancel can close a popup
        /// whose third button is hidden.
        /// </summary>
        bool m_allow_back_button_to_leave = false;

        /// <summary>
        /// Default texts, kept as they are for title and message by the first constructor.
        /// </summary>
        string m_title = "Save Changes";
        string m_message = "Would you like to save your changes?";
        string m_option1_text = "Accept";
        string m_option2_text = "Cancel";
        string m_option3_text = "Cancel";

        /// <summary>
        /// Copied into the base's blocking flag on transition off; callers pass false through
        /// is_last_popup when this popup is not the last in a chain.
        /// </summary>
        bool m_close_darkener = true;

        /// <summary>
        /// Save / Don't Save / Cancel prompt: all three buttons shown, default title and message.
        /// </summary>
        public MachPopupHandler(HandlerAction action_to_enter) : base(typeof( DORNEMEX.UI.Screens.Popups.MachPopup.MachPopup ).ToString(), action_to_enter)
        {
            m_option3_state = PopupButtonState.SHOW;
            m_option1_text = "Save";
            m_option2_text = "Don't Save";
            m_option3_text = "Cancel";
        }

        /// <summary>
        /// All three buttons shown with caller text; alternate_accept_text labels the middle
        /// button.
        /// </summary>
        public MachPopupHandler(HandlerAction action_to_enter, string title, string message, string accept_text, string alternate_accept_text, string cancel_text) : base(typeof( DORNEMEX.UI.Screens.Popups.MachPopup.MachPopup ).ToString(), action_to_enter) {

            m_title = title;
            m_message = message;

            m_option3_state = PopupButtonState.SHOW;

            m_option1_text = accept_text;
            m_option2_text = alternate_accept_text;
            m_option3_text = cancel_text;
        }

        /// <summary>
        /// Single-button notice keeping the default Accept label; options 2 and 3 are hidden.
        /// </summary>
        public MachPopupHandler(HandlerAction action_to_enter, string title, string message, bool is_last_popup = true) : base( typeof( DORNEMEX.UI.Screens.Popups.MachPopup.MachPopup ).ToString(), action_to_enter ) {

            m_title = title;
            m_message = message;

            m_option2_state = PopupButtonState.HIDE;

            m_close_darkener = is_last_popup;
        }

        /// <summary>
        /// Like the previous constructor but with a caller label for option 1; option 2's text is
        /// emptied as well as hidden.
        /// </summary>
        public MachPopupHandler(HandlerAction action_to_enter, string title, string message, string accept_text, bool is_last_popup = true) : base( typeof( DORNEMEX.UI.Screens.Popups.MachPopup.MachPopup ).ToString(), action_to_enter ) {

            m_title = title;
            m_message = message;

            m_option1_state = PopupButtonState.SHOW;
            m_option1_text = accept_text;

            m_option2_state = PopupButtonState.HIDE;
            m_option2_text = string.Empty;

            m_close_darkener = is_last_popup;
        }

        /// <summary>
        /// Uses buttons 1 and 3. Passing string.Empty as accept_text hides button 1, so mach_update
        /// ignores ACCEPT and only cancel can close it; a null accept_text does not equal
        /// string.Empty, so button 1 stays shown.
        /// </summary>
        public MachPopupHandler(HandlerAction action_to_enter, string title, string message, string accept_text, string cancel_text, bool is_last_popup = true ) : base( typeof( DORNEMEX.UI.Screens.Popups.MachPopup.MachPopup ).ToString(), action_to_enter ) {

            m_title = title;
            m_message = message;
            
            if( accept_text == string.Empty )
            {
                m_option1_state = PopupButtonState.HIDE;
            }
            else
            {
                m_option1_state = PopupButtonState.SHOW;
            }
            m_option1_text = accept_text;

            m_option2_state = PopupButtonState.HIDE;

            m_option3_state = PopupButtonState.SHOW;
            m_option3_text = cancel_text;

            m_close_darkener = is_last_popup;
        }

        protected override bool m_uses_screen_history_system { get { return false; } }

        public void ForceCancel() { m_auto_cancel = true; }

        protected override void mach_init() {
            PopupDisplayParams param = new PopupDisplayParams(m_title, m_message, m_option1_state, m_option1_text,
                m_option2_state, m_option2_text,m_option3_state, m_option3_text);
            m_screen.DoImmediateAction("SetDisplay", param);

            // Runs after SetDisplay so the screen counts the options that were just set.
            m_allow_back_button_to_leave = m_screen.GetValue<int>("HowManyOptions") == 1;
        }

        protected override IEnumerator mach_update() {
            bool should_exit = false;

            while( !should_exit )
            {
                // Each direction moves the selection one step and waits a frame before input is
                // read again.
                if (m_input_state.UP) {
                    m_screen.DoImmediateAction("SelectUp");
                    yield return null;
                } else if (m_input_state.DOWN) {
                    m_screen.DoImmediateAction("SelectDown");
                    yield return null;
                } else if( m_input_state.ACCEPT_BTN && m_option1_state == PopupButtonState.SHOW )
                {
                    ClearInput();
                    retval = new MachPopupReturn( HandlerAction.HA_ACCEPT );
                    // The option comes from the screen's current selection, so on the three-button
                    // prompt accept returns HA_ACCEPT with whichever button is highlighted.
                    retval.option = m_screen.GetValue<OptionChosen>("GetSelectedOption");
                    // No yield on exit: the loop ends in the same frame the result is set.
                    should_exit = true;
                    SetReturnValue(retval);
                }
                else if ((m_auto_cancel || m_input_state.CANCEL_BTN ) && (m_option3_state == PopupButtonState.SHOW || m_allow_back_button_to_leave))
				{
					ClearInput();
					// Cancel reports OPTION3 with HA_BACK even when button 3 is hidden and the
					// one-option rule allowed the exit.
					retval = new MachPopupReturn(HandlerAction.HA_BACK);
					retval.option = OptionChosen.OPTION3;
					should_exit = true;
					SetReturnValue(retval);
				}
                else
                {
                    yield return null;
                }
            }
        }

        protected override IEnumerator mach_transition_off() {
            // Set before the base transition runs, because the base reads this flag during its
            // transition.
            m_should_block_on_transtion_off = m_close_darkener;
            yield return base.mach_transition_off();
        }

        public override MachPopupReturn GetExitValue()
        {
            // Returns a new HA_EXIT result whose option is left at its default.
            return new MachPopupReturn(HandlerAction.HA_EXIT);
        }
    }

    /// <summary>
    /// Value bundle for the SetDisplay action; the constructor takes title and message, then state
    /// and text for each option in turn.
    /// </summary>
    public struct PopupDisplayParams
    {
        public string titleText;
        public string messageText;

        public PopupButtonState option1State;
        public PopupButtonState option2State;
        public PopupButtonState option3State;

        public string option1Text;
        public string option2Text;
        public string option3Text;

        public PopupDisplayParams(string title_text, string message_text, PopupButtonState option1_state, string option1_text,
            PopupButtonState option2_state, string option2_text, PopupButtonState option3_state, string option3_text) {
            
            this.titleText = title_text;
            this.messageText = message_text;
            
            this.option1State = option1_state;
            this.option2State = option2_state;
            this.option3State = option3_state;
            
            this.option1Text = option1_text;
            this.option2Text = option2_text;
            this.option3Text = option3_text;
        }
    }
}
