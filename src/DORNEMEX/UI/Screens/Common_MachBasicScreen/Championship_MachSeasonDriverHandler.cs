/*
 * Asks whether the default driver should drive a championship season, reusing the basic screen. On
 * transition on, it looks up the season by id for the title and the first selected driver's
 * persona for the body, then fills the screen's text and buttons. mach_update waits for Accept
 * (Continue) or Cancel (Change Driver) and returns accept true with HA_ACCEPT, or accept false
 * with HA_BACK.
 */
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using System.Collections;


namespace DORNEMEX.UI.Screens.Common_MachBasicScreen
{
    public class Championship_MachSeasonDriverReturn : HandlerReturn
    {
        /// <summary>
        /// True only for the Continue choice; the HA_EXIT value from GetExitValue leaves it false.
        /// </summary>
        public bool accept;
        public Championship_MachSeasonDriverReturn( HandlerAction action_to_exit ) : base( action_to_exit ) { }
    }

    public class Championship_MachSeasonDriverHandler : AMachScreenHandler<Championship_MachSeasonDriverReturn>
    {
        private SeasonId m_season_id;

        private bool m_should_exit;

        public Championship_MachSeasonDriverHandler( SeasonId season_id ) : base( typeof( Common_MachBasicScreen ).ToString(), HandlerAction.HA_PRESENT )
        {
            m_season_id = season_id;
        }

        override protected IEnumerator mach_transition_on()
        {
            IGameDataProvider league = GSProxy.gameState.GetGameDataProvider();
            ISeasonList sl = league.championshipSeasonList;
            ISeasonInfo season_info = sl.GetById( m_season_id );

            // For a season named "Spring" this gives "SPRING SEASON DRIVER".
            string title = season_info.seasonName.ToUpper() + " SEASON DRIVER";

            IPersona base_persona = Common_MachBasicUtil.GetDefaultDriver();

            string body = "Would you like " + base_persona.driverName + " to be your\ndriver for this season?";

            m_screen.DoImmediateAction( "SetTitle", title );
            m_screen.DoImmediateAction( "SetBody", body );
            // Non-null labels make both buttons visible through the ButtonParams constructor.
            m_screen.DoImmediateAction( "SetCancel", new ButtonParams("Change Driver") );
            m_screen.DoImmediateAction( "SetAccept", new ButtonParams("Continue") );

            yield return base.mach_transition_on();
        }

        override protected IEnumerator mach_update()
        {
            while( !m_should_exit )
            {
                if( m_input_state.ACCEPT_BTN )
                {
                    // Input is cleared before the return value is set and the loop ends.
                    ClearInput();
                    Championship_MachSeasonDriverReturn return_value = new Championship_MachSeasonDriverReturn( HandlerAction.HA_ACCEPT );
                    return_value.accept = true;
                    SetReturnValue( return_value );
                    m_should_exit = true;
                }
                else if( m_input_state.CANCEL_BTN )
                {
                    ClearInput();
                    Championship_MachSeasonDriverReturn return_value = new Championship_MachSeasonDriverReturn( HandlerAction.HA_BACK );
                    return_value.accept = false;
                    SetReturnValue( return_value );
                    m_should_exit = true;
                }
                else
                {
                    // The loop yields a frame only while no button is pressed; a press ends it in
                    // the same pass.
                    yield return null;
                }
            }
        }

        public override Championship_MachSeasonDriverReturn GetExitValue()
        {
            return new Championship_MachSeasonDriverReturn( HandlerAction.HA_EXIT );
        }
    }
}
