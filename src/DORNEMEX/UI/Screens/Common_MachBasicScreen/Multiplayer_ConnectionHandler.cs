/*
 * Shows a connecting screen while the net game model authenticates, and reports the outcome
 * through Multiplayer_ConnectionReturn. mach_init sets up the basic screen with a loading icon and
 * no buttons. mach_transition_on sets a not-connected default return, installs the disconnect
 * handler and runs TestAuthentication; it then either marks success and exits or hands errors to
 * report_error. report_error puts the first visible queued error on screen and leaves the handler
 * waiting. mach_update answers Accept or Cancel by bouncing to the main menu or title, showing the
 * next error, or exiting.
 */
using System.Collections;

using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;


namespace DORNEMEX.UI.Screens.Common_MachBasicScreen
{
    public class Multiplayer_ConnectionReturn : HandlerReturn
    {
        public bool connected = false;
        public Multiplayer_ConnectionReturn( HandlerAction action_to_exit ) : base( action_to_exit ) { }
    }

    public class Multiplayer_ConnectionHandler : AMachScreenHandler<Multiplayer_ConnectionReturn>
    {
        /// <summary>
        /// Single return object: it is set as the return value early, so every path reports
        /// connected false unless authentication succeeds.
        /// </summary>
        private Multiplayer_ConnectionReturn retval = new Multiplayer_ConnectionReturn( HandlerAction.HA_UNPRESENT );
        private bool m_should_exit;
        private INetGameModel ngm;
        /// <summary>
        /// Last error read by report_error; it stays set after being consumed, so the bounce checks
        /// in mach_update use the error that was shown.
        /// </summary>
        private INetError m_error;

        public Multiplayer_ConnectionHandler()
                : base( typeof( Common_MachBasicScreen ).ToString(), HandlerAction.HA_PRESENT )
        {
        }

        override protected void mach_init()
        {
            string title = "Connecting to Network";
            string body = "Attempting to connect to the network...";

            m_screen.DoImmediateAction( "SetTitle", title );
            m_screen.DoImmediateAction( "SetBody", body );
            m_screen.DoImmediateAction( "ShowLoadingIcon", true );
            // Null labels hide both buttons while connecting, though mach_update still reads
            // Accept and Cancel input.
            m_screen.DoImmediateAction( "SetCancel", new ButtonParams( null ) );
            m_screen.DoImmediateAction( "SetAccept", new ButtonParams( null ) );
        }

        override protected IEnumerator mach_transition_on()
        {
            // The default return is set before anything can fail, so a missing net model or an
            // error leaves connected false.
            SetReturnValue( retval );
            yield return base.mach_transition_on();

            // ask the platform to let us know if we disconnect
            PlatformProxy.platformFeatures.GetNetworkConnectionManager()
                         .InstallDisconnectHandler( (PlatformNetworkConnectionDisconnectHandler)CommonPlatformUtils.NetworkConnectionDisconnected );

            ngm = GSProxy.gameState.GetNetGameModel(); // also starts the ping thread.
            if( ngm == null )
            {
                // Without a net game model the handler stays on the connecting screen until Accept
                // or Cancel leads mach_update to call Exit.
                yield break;
            }

            yield return ngm.TestAuthentication();
            if( ngm.HasError() )
            {
                yield return report_error( ngm );
            }
            else
            {
                // connected is changed on the object already registered, and that object is then
                // set again.
                retval.connected = true;
                SetReturnValue( retval );
                Exit();
            }
        }

        override protected IEnumerator mach_update()
        {
            // When m_should_exit is already true on entry, the loop body never runs and the
            // handler ends with the return value set earlier.
            while( !m_should_exit )
            {
                if( m_input_state.ACCEPT_BTN ||
                        m_input_state.CANCEL_BTN )
                {
                    // CR 48207 - We need to bail out of this connecting screen under certain conditions.

                    // Test these FIRST, because they take precedence.
                    if( m_error != null && m_error.UserShouldGetBouncedToMainMenu() )
                    {
                        ApplicationState.ReturnToScreen( ApplicationState.ScreenState.MAIN_MENU );
                    }
                    // When both checks hold, both returns are requested, with the title screen
                    // last.
                    if( m_error != null && m_error.UserShouldTryLoggingInAgain() )
                    {
                        ApplicationState.ReturnToScreen( ApplicationState.ScreenState.TITLE );
                    }

                    // Test these LAST, because they are lowest priority. 
                    // Also, simply reporting an error doesn't terminate the connection attempt.
                    if( ngm != null && ngm.HasError() )
                    {
                        yield return report_error( ngm );
                    }
                    else
                    {
                        Exit();
                    }
                }
                yield return null;
            }
        }

        public override Multiplayer_ConnectionReturn GetExitValue()
        {
            return new Multiplayer_ConnectionReturn( HandlerAction.HA_EXIT );
        }

        /// <summary>
        /// Drains the error queue. Invisible errors are consumed silently and the loop goes on. The
        /// first visible error is written to the screen with an Exit button, consumed and marked as
        /// shown, and the coroutine then ends without calling Exit. Only an empty queue reaches
        /// Exit.
        /// </summary>
        private IEnumerator report_error( INetGameModel ngm )
        {
            while( true )
            {
                m_error = ngm.PeekError();
                if( m_error == null )
                {
                    break;
                }
                if( m_error.Type() == NetErrorType.Invisible )
                {
                    ngm.ConsumeError();
                }
                else
                {
                    string title = MultiplayerErrorHelper.GetDialogTitle( m_error );
                    string body = m_error.Message();

                    // Update my own text
                    m_screen.DoImmediateAction( "SetTitle", title );
                    m_screen.DoImmediateAction( "SetBody", body );
                    // Only the accept button is relabelled; the cancel button stays hidden from
                    // mach_init.
                    m_screen.DoImmediateAction( "SetAccept", new ButtonParams( "Exit" ) );
                    ngm.ConsumeError();
                    ngm.NotifyErrorDialogHasBeenShown();
                    yield break;
                }
            }
            Exit();
        }

        /// <summary>
        /// Only raises the flag; the loop in mach_update ends when it next tests it.
        /// </summary>
        private void Exit()
        {
            m_should_exit = true;
        }
    }
}
