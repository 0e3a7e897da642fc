/*
 * Static helpers for platform events. A dropped network connection sets the NETWORK error state
 * and sends the application back to the main menu. Invitation acceptance depends on the streaming
 * install: CanAcceptInvitation reports INSTALL_IN_PROGRESS until the install is complete.
 * DisplayInvitationAcceptanceError turns that value into a message shown by the platform message
 * dialog, which the caller yields on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.Platform;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using DORNEMEX.Input;

namespace DORNEMEX
{
    public static class CommonPlatformUtils
    {
        public enum InvitationAcceptanceErrorType
        {
            NONE,
            INSTALL_IN_PROGRESS
        }

        public static void NetworkConnectionDisconnected()
        {
            ApplicationState.SetErrorState(ApplicationState.ErrorState.NETWORK);
            ApplicationState.ReturnToScreen(ApplicationState.ScreenState.MAIN_MENU);
        }

        public static InvitationAcceptanceErrorType CanAcceptInvitation()
        {
            if (!PlatformProxy.platformFeatures.GetStreamingInstall().IsInstallComplete())
            {
                return InvitationAcceptanceErrorType.INSTALL_IN_PROGRESS;
            }
            else
            {
                return InvitationAcceptanceErrorType.NONE;
            }
        }

        public static IEnumerator DisplayInvitationAcceptanceError(InvitationAcceptanceErrorType t)
        {
            IPlatformMessageDialog msg_dlg = PlatformProxy.platformFeatures.GetMessageDialog();
            // For NONE, or any value without a case below, the message stays empty and the dialog
            // is still shown with it.
            string msg = String.Empty;

            switch (t)
            {
            case InvitationAcceptanceErrorType.INSTALL_IN_PROGRESS:
                msg = String.Format("{0} is still installing. Please try again when the game is fully installed.", Application.productName);
                break;
            }

            yield return msg_dlg.DisplayMessage(msg);
        }
    }
}
