/*
 * Handles input for the win-jingle screen. It snapshots the selected jingle at init and compares
 * against that snapshot to detect changes. Left, right and preview apply the highlighted jingle at
 * once without saving. Accept with a change asks for confirmation (skipped in the intro), then
 * applies and saves; cancel with a change asks to discard, then restores the original and saves.
 * An exit sets the return value and the loop stops after that pass's frame wait.
 */
using DORNEMEX.Input;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility.MemCard;
using System.Collections;

namespace DORNEMEX.UI.Screens.Common_MachWinJingle
{
    public class Common_MachWinJingleReturn : HandlerReturn
    {
        /// <summary>
        /// selection records which button closed the screen; NONE is never assigned here.
        /// </summary>
        public enum ReturnValue { ACCEPT, BACK, NONE }

        public ReturnValue selection;

        public Common_MachWinJingleReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {

        }
    }
    public class Common_MachWinJingleHandler : AMachScreenHandler<Common_MachWinJingleReturn>
    {
        /// <summary>
        /// Snapshot taken in mach_init; changes_were_made compares the live selection against it.
        /// </summary>
        private string m_original_jingle;
        /// <summary>
        /// When true, accepting a change skips the confirmation popup.
        /// </summary>
        private bool m_in_intro;

        public Common_MachWinJingleHandler(bool in_intro, HandlerAction action_to_enter) : base(typeof(Common_MachWinJingle).ToString(), action_to_enter)
        {
            m_in_intro = in_intro;
        }

        protected override void mach_init()
        {
            m_original_jingle = AudioSystem.DORNEMEXAudio.jinglePlayer.GetSelectedPlayerJingle();
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    // Clears the press so it is not read again after the popup closes.
                    ClearInput();

                    if (changes_were_made())
                    {
                        bool confirm_exit = m_in_intro;
                        if (!confirm_exit)
                        {
                            MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT_NO_ANIM);
                            yield return MachUIWindowManager.DoScreen(popupHandler, null);
                            confirm_exit = popupHandler.GetReturnValue().Accepted();
                        }
                        if (confirm_exit)
                        {
                            string jingle_value = m_screen.GetValue<string>("GetJingle");
                            // exit_screen only records the return value and ends the loop; the
                            // apply and save run before the pass's final yield.
                            should_exit = exit_screen(HandlerAction.HA_CONFIRM, Common_MachWinJingleReturn.ReturnValue.ACCEPT);
                            yield return set_changes(jingle_value, true);
                        }
                    }
                    else
                    {
                        should_exit = exit_screen(HandlerAction.HA_ACCEPT, Common_MachWinJingleReturn.ReturnValue.ACCEPT);

                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();

                    if (changes_were_made())
                    {
                        // Browsing with left and right already applied the jingle, so discarding
                        // has to restore and save the original.
                        MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_BACK_ALT, "Discard Changes", "Are you sure you would like to discard your changes?", "Discard", "Cancel", true);
                        yield return MachUIWindowManager.DoScreen(popupHandler, null);

                        if (popupHandler.GetReturnValue().Accepted())
                        {
                            should_exit = exit_screen(HandlerAction.HA_CONFIRM, Common_MachWinJingleReturn.ReturnValue.BACK);
                            yield return set_changes(m_original_jingle, true);

                        }
                    }
                    else
                    {
                        should_exit = exit_screen(HandlerAction.HA_BACK_ALT, Common_MachWinJingleReturn.ReturnValue.BACK);
                    }
                }
                else if (m_input_state.ALT1_BTN)
                {

                    ClearInput();

                    string jingle_value = m_screen.GetValue<string>("GetJingle");
                    // Previews the highlighted jingle and makes it the selection, but does not
                    // save it.
                    AudioSystem.DORNEMEXAudio.jinglePlayer.Play(jingle_value);
                    yield return set_changes(jingle_value, false);
                }
                else if (m_input_state.RIGHT)
                {
                    ClearInput();

                    // First update the controller for item selected.
                    yield return m_screen.DoAction("SelectRight");

                    // Now find out which item was selected in the item group.
                    string jingle_value = m_screen.GetValue<string>("GetJingle");

                    // Now set the game settings.
                    yield return set_changes(jingle_value, false);
                }
                else if (m_input_state.LEFT)
                {
                    ClearInput();

                    // First update the controller for item selected.
                    yield return m_screen.DoAction("SelectLeft");

                    // Now find out which item was selected in the item group.
                    string jingle_value = m_screen.GetValue<string>("GetJingle");

                    // Now set the game settings.
                    yield return set_changes(jingle_value, false);
                }

                // Waits one frame per pass, including the pass that sets should_exit.
                yield return null;
            }
        }

        public override Common_MachWinJingleReturn GetExitValue()
        {
            Common_MachWinJingleReturn retVal = new Common_MachWinJingleReturn(HandlerAction.HA_EXIT);
            return retVal;
        }

        /// <summary>
        /// Example: the original is "A" and the highlighted jingle is "B", so this returns true and
        /// accept or cancel shows a popup.
        /// </summary>
        protected override bool changes_were_made()
        {
            string jingle = m_screen.GetValue<string>("GetJingle");
            return (jingle != m_original_jingle);
        }

        /// <summary>
        /// Always returns true so each caller can assign the result straight to should_exit.
        /// </summary>
        private bool exit_screen(HandlerAction action_to_exit, Common_MachWinJingleReturn.ReturnValue return_value)
        {
            Common_MachWinJingleReturn retVal = new Common_MachWinJingleReturn(action_to_exit);
            retVal.selection = return_value;
            SetReturnValue(retVal);
            return true;
        }

        /// <summary>
        /// Applies the jingle at once; a memory card save is performed only when save is true.
        /// </summary>
        private IEnumerator set_changes(string jingle_value, bool save)
        {
            AudioSystem.DORNEMEXAudio.jinglePlayer.SetSelectedPlayerJingle(jingle_value);
            
            if (save)
            {
                yield return MemCardSystem.Save();
            }
        }
    }
}
