/*
 * Runs the date-of-birth entry screen. On transition on, it asks the screen to build its day list,
 * then polls input once per frame until accept or cancel. Up and down go to the screen as
 * immediate actions. Left and right are awaited as screen actions, and each is followed by another
 * SetDayList. Accept reads year, month and day from the screen through GetValue and packs them
 * with ACCEPT into an Options_AgeVerificationReturn, which becomes the handler's return value.
 * Cancel packs CANCEL with zeros.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Options_AgeVerification
{
    public class Options_AgeVerificationReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            ACCEPT,
            CANCEL,
            NONE
        }

        /// <summary>
        /// Which button ended the screen; callers read the date fields only when this is ACCEPT.
        /// </summary>
        public ReturnValue selection;

        /// <summary>
        /// Date parts read from the screen on accept; all three are 0 after cancel.
        /// </summary>
        public int month;
        public int day;
        public int year;

        public Options_AgeVerificationReturn( HandlerAction action_to_exit ) : base( action_to_exit )
        {
        }
    }

    public class Options_AgeVerificationHandler : AMachScreenHandler<Options_AgeVerificationReturn>
    {
        public Options_AgeVerificationHandler() : base( typeof( Options_AgeVerification ).ToString(), HandlerAction.HA_PRESENT )
        {

        }

        protected override IEnumerator mach_transition_on()
        {
            // Runs SetDayList and waits for it to finish before the base transition starts.
            yield return m_screen.DoAction( "SetDayList" );
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            while( !should_exit )
            {
                if( m_input_state.ACCEPT_BTN )
                {
                    ClearInput();
                    should_exit = exit_screen( HandlerAction.HA_CONFIRM,
                                               Options_AgeVerificationReturn.ReturnValue.ACCEPT,
                                               m_screen.GetValue<int>( "GetYear" ),
                                               m_screen.GetValue<int>( "GetMonth" ),
                                               m_screen.GetValue<int>( "GetDay" ) );
                }
                else if( m_input_state.CANCEL_BTN )
                {
                    ClearInput();
                    should_exit = exit_screen( HandlerAction.HA_CONFIRM, Options_AgeVerificationReturn.ReturnValue.CANCEL, 0, 0, 0 );
                }
                else if( m_input_state.UP )
                {
                    m_screen.DoImmediateAction( "SelectUp" );
                }
                else if( m_input_state.DOWN )
                {
                    m_screen.DoImmediateAction( "SelectDown" );
                }
                else if( m_input_state.RIGHT )
                {
                    // Horizontal moves are awaited, then SetDayList runs again (the same action
                    // used at transition on), so the day list follows the new selection.
                    yield return m_screen.DoAction( "SelectRight" );
                    yield return m_screen.DoAction("SetDayList");
                }
                else if( m_input_state.LEFT )
                {
                    yield return m_screen.DoAction( "SelectLeft" );
                    yield return m_screen.DoAction( "SetDayList" );
                }
                // Yields once per frame so each pass sees new input; exit_screen always returns
                // true, so the loop ends right after accept or cancel.
                yield return null;
            }

            yield break;
        }

        public override Options_AgeVerificationReturn GetExitValue()
        {
            return new Options_AgeVerificationReturn( HandlerAction.HA_EXIT );
        }

        /// <summary>
        /// Builds the return object and registers it with SetReturnValue, returning true so the
        /// caller can assign the result straight to its exit flag. Parameters are ordered year,
        /// month, day, which is the order the accept branch passes them.
        /// </summary>
        private bool exit_screen( HandlerAction action_to_exit, Options_AgeVerificationReturn.ReturnValue return_value, int year, int month, int day )
        {
            Options_AgeVerificationReturn ret = new Options_AgeVerificationReturn( action_to_exit );
            ret.selection = return_value;
            ret.year = year;
            ret.month = month;
            ret.day = day;
            SetReturnValue( ret );
            return true;
        }
    }
}
