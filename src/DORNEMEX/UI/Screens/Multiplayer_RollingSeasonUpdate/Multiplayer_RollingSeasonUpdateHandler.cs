/*
 * Drives the rolling season update screen and decides what it returns. mach_transition_on finds
 * the local user on the net connection and sends the screen its name and participant id. It skips
 * this when there is no model, an error is pending, or there is no connection or local user.
 * mach_update then waits for accept or about two seconds. Pending network errors at either stage
 * are reported through MultiplayerErrorHelper and end the screen. exit() and error handling only
 * set m_should_exit, which ends the update loop.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using TMPro;

namespace DORNEMEX.UI.Screens.Multiplayer_RollingSeasonUpdate
{
    public class Multiplayer_RollingSeasonUpdateHandler : AMachScreenHandler<Multiplayer_RollingSeasonUpdateReturn>
    {



        private bool m_should_exit; //When m_should_exit = true, we jumped to the exit state.
        /// <summary>
        /// Starts as an HA_ERROR result whose disconnected flag is true; it is replaced only on
        /// accept or timeout.
        /// </summary>
        private Multiplayer_RollingSeasonUpdateReturn retVal = new Multiplayer_RollingSeasonUpdateReturn(HandlerAction.HA_ERROR);

        public Multiplayer_RollingSeasonUpdateHandler() : base(typeof(Multiplayer_RollingSeasonUpdate).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override IEnumerator mach_transition_on()
        {
            // Set before any early exit, so the screen reports HA_ERROR if it ends here.
            SetReturnValue(retVal);
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm == null) { exit(); }
            else if (!ngm.HasError()) //break out if error
            {
                INetGameConnection nc = get_connection();
                if (nc == null) { exit(); }
                else
                {
                    //Setup User Name
                    INetUser localUser = MultiplayerUtil.FindLocalUser(nc.GetUsers());
                    if (localUser == null) { exit(); }
                    else
                    {
                        m_screen.DoImmediateAction("SetUserName", new RollingSeason_User_Name(localUser.name, localUser.isVerifiedUser));
                        m_screen.DoImmediateAction("InitializeScreen", localUser.participantId);
                    }
                }
            }

            yield return base.mach_transition_on();

            if (ngm != null && ngm.HasError())
            {
                yield return handle_mp_errors(ngm);
            }
            SetReturnValue(retVal);
        }

        protected override IEnumerator mach_update()
        {
            // Counts down by frame time, so the screen accepts on its own about two seconds after
            // the loop starts, for example some 120 frames at 60 fps.
            float wait_time = 2.0f;
            while (!m_should_exit)
            {
                wait_time -= Time.deltaTime;
                if (m_input_state.ACCEPT_BTN || wait_time <= 0)
                {
                    m_should_exit = true;
                    retVal = new Multiplayer_RollingSeasonUpdateReturn(HandlerAction.HA_ACCEPT);
                    // Only this path reports disconnected false; every other result, including
                    // GetExitValue, keeps the true default.
                    retVal.disconnected = false;
                    SetReturnValue(retVal);
                }

                INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
                if (ngm == null)
                {
                    exit();
                }
                else if (ngm.HasError())
                {
                    yield return handle_mp_errors(ngm);
                }
                else
                {
                    yield return null;
                }
            }
        }

        public override Multiplayer_RollingSeasonUpdateReturn GetExitValue()
        {
            return new Multiplayer_RollingSeasonUpdateReturn(HandlerAction.HA_EXIT);
        }

        private static INetGameConnection get_connection()
        {
            INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
            if (ngm == null) { return null; }
            return ngm.Connection();
        }


        private void exit()
        {
            m_should_exit = true;
        }

        /// <summary>
        /// Always ends the screen afterwards. retVal is resubmitted only when an error asked for a
        /// bounce to the main menu; otherwise the last value set stays.
        /// </summary>
        private IEnumerator handle_mp_errors(INetGameModel ngm)
        {
            yield return MultiplayerErrorHelper.ReportErrors(ngm, catch_bounce_error);
            m_should_exit = true;
            if (retVal.drop_out)
            {
                SetReturnValue(retVal);
            }
        }

        private void catch_bounce_error(INetError e)
        {
            if (e.UserShouldGetBouncedToMainMenu())
            {
                retVal.drop_out = true;
            }
        }


    }
}
