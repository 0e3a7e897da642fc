/*
 * Reusable yes/no prompt for the basic screen. The handler stores a title, a body and two button
 * labels, pushes them to the screen on transition on, then waits for Accept or Cancel.
 * ButtonParams carries a label together with its visibility, so passing null for a label hides
 * that button.
 */
using DORNEMEX.UI.MachUI;
using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_MachBasicScreen
{
    public class Common_MachBasicScreenReturn : HandlerReturn
    {
        /// <summary>
        /// True only when Accept ended the prompt.
        /// </summary>
        public bool accept = false;
        public Common_MachBasicScreenReturn( HandlerAction action_to_exit ) : base( action_to_exit ) { }
    }

    public struct ButtonParams
    {
        public string text;
        public bool is_visible;
        /// <summary>
        /// Null text gives an empty, hidden button; any other string, even an empty one, is shown.
        /// </summary>
        public ButtonParams( string _text )
        {
            if( _text != null )
            {
                text = _text;
                is_visible = true;
            }
            else
            {
                text = System.String.Empty;
                is_visible = false;
            }
        }
    }

    public class Common_MachBasicScreenHandler : AMachScreenHandler<Common_MachBasicScreenReturn>
    {
        private string m_title = System.String.Empty;
        private string m_body = System.String.Empty;
        private string m_cancel_text;
        private string m_accept_text;

        private bool m_should_exit;

        /// <summary>
        /// back_text labels the cancel button; null for either label hides that button.
        /// </summary>
        public Common_MachBasicScreenHandler(
                string title,
                string body,
                string back_text,
                string accept_text ) : base( typeof( Common_MachBasicScreen ).ToString(), HandlerAction.HA_PRESENT )
        {
            m_title = title;
            m_body = body;
            m_cancel_text = back_text;
            m_accept_text = accept_text;
        }

        override protected IEnumerator mach_transition_on()
        {
            m_screen.DoImmediateAction( "SetTitle", m_title );
            m_screen.DoImmediateAction( "SetBody", m_body );

            // Labels become ButtonParams here, so visibility follows the null rule in its
            // constructor.
            m_screen.DoImmediateAction( "SetCancel", new ButtonParams( m_cancel_text ) );
            m_screen.DoImmediateAction( "SetAccept", new ButtonParams( m_accept_text ) );

            yield return base.mach_transition_on();
        }

        override protected IEnumerator mach_update()
        {
            while( !m_should_exit )
            {
                // Accept and Cancel both clear input and end the loop after one press; Accept wins
                // if both are down in the same pass.
                if( m_input_state.ACCEPT_BTN )
                {
                    ClearInput();
                    Common_MachBasicScreenReturn return_value = new Common_MachBasicScreenReturn( HandlerAction.HA_ACCEPT );
                    return_value.accept = true;
                    SetReturnValue( return_value );
                    m_should_exit = true;
                }
                else if( m_input_state.CANCEL_BTN )
                {
                    ClearInput();
                    Common_MachBasicScreenReturn return_value = new Common_MachBasicScreenReturn( HandlerAction.HA_BACK );
                    return_value.accept = false;
                    SetReturnValue( return_value );
                    m_should_exit = true;
                }
                else
                {
                    // Yields a frame only while neither button is pressed.
                    yield return null;
                }
            }
        }

        /// <summary>
        /// This HA_EXIT value leaves accept false.
        /// </summary>
        public override Common_MachBasicScreenReturn GetExitValue()
        {
            return new Common_MachBasicScreenReturn( HandlerAction.HA_EXIT );
        }
    }
}
