/*
 * Lets the player re-enter a date of birth from an options tab. The screen class only registers
 * ShowButtonPrompt, which shows or hides a serialized prompt object. On accept, the handler opens
 * the date-entry handler; if that returns ACCEPT, it opens a yes/no popup. On yes, it builds a
 * DateTime from the returned parts, stores AgeGate.IsValidAge's answer in the player's settings
 * data and saves through MemCardSystem. m_popup_is_up is true while these child screens run and is
 * reported through subscreen_popup_is_up.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Options_AgeVerification;

namespace DORNEMEX.UI.Screens.Options_AgeVerificationQuestion
{
    public class Options_AgeVerificationQuestion : AMachScreen
    {
        [SerializeField]
        private GameObject m_button_prompt;

        protected override void mach_init()
        {
            // Other handlers toggle the prompt by sending ShowButtonPrompt with a bool.
            m_msg_handler_registry.RegisterImmediateAction<bool>( "ShowButtonPrompt", show_button_prompt );
        }

        private void show_button_prompt( bool show )
        {
            m_button_prompt.SetActive( show );
        }
    }

    public class Options_AgeVerificationQuestionReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            EXIT,
            NONE
        }

        public ReturnValue selection;

        public Options_AgeVerificationQuestionReturn( HandlerAction action_to_exit )
            : base( action_to_exit )
        {
        }
    }

    public class Options_AgeVerificationQuestionHandler : AMachScreenHandler<Options_AgeVerificationQuestionReturn>
    {
        /// <summary>
        /// True from the accept press until both child screens have finished; read only by
        /// subscreen_popup_is_up.
        /// </summary>
        private bool m_popup_is_up;
        public Options_AgeVerificationQuestionHandler() : base(typeof(Options_AgeVerificationQuestion).ToString(),  HandlerAction.HA_PRESENT)
        {

        }

        protected override string get_tab_name()
        {
            return "Age Verification";
        }
        
        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    ClearInput();
                    // Set before the first DoScreen so the flag covers both the date screen and
                    // the popup.
                    m_popup_is_up = true;
                    Options_AgeVerificationHandler handler = new Options_AgeVerificationHandler();
                    // Waits until the date-entry screen exits; its result is then read from this
                    // same handler instance.
                    yield return MachUIWindowManager.DoScreen(handler, null);

                    // Only ACCEPT continues; a cancel carries zeros, which never reach the
                    // DateTime constructor below.
                    if (handler.GetReturnValue().selection == Options_AgeVerificationReturn.ReturnValue.ACCEPT)
                    {
                        MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT, "Change Date of Birth", "Are you sure?", "Yes","No", true);
                        yield return MachUIWindowManager.DoScreen(popupHandler, null);
                        
                        if( popupHandler.GetReturnValue().Accepted() )
                        {
                            // If the settings data is null, the verified flag is left untouched,
                            // but the save below still runs.
                            GameState.Settings.Data settingsData = GameState.GSProxy.playerState.GetSettingsData();

                            if( settingsData != null )
                            {
                                // DateTime throws ArgumentOutOfRangeException when the three parts
                                // do not form a real date, so this relies on the date screen
                                // returning a valid year, month and day.
                                System.DateTime enteredAge = new System.DateTime( handler.GetReturnValue().year, handler.GetReturnValue().month, handler.GetReturnValue().day );

                                // Written on every confirmed change, so an entry that fails the
                                // check sets a previously true flag back to false.
                                settingsData.playerAgeIsVerified = AgeGate.IsValidAge( enteredAge );
                            }

                            yield return Utility.MemCard.MemCardSystem.Save();                            
                        }
                    }
                    // Cleared whether the player accepted, cancelled or answered No.
                    m_popup_is_up = false;
                }
                yield return null;
            }
            yield break;
        }

        protected override bool subscreen_popup_is_up()
        {
            return m_popup_is_up;
        }

        public override Options_AgeVerificationQuestionReturn GetExitValue()
        {
            return new Options_AgeVerificationQuestionReturn( HandlerAction.HA_EXIT );
        }

        private bool exit_screen( HandlerAction action_to_exit, Options_AgeVerificationQuestionReturn.ReturnValue return_value )
        {
            Options_AgeVerificationQuestionReturn ret = new Options_AgeVerificationQuestionReturn( action_to_exit );
            ret.selection = return_value;
            SetReturnValue( ret );
            return true;
        }
    }
}
