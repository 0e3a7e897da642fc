/*
 * Turns the queued network errors of a net game model into popup dialogs and then navigation.
 * ReportErrors handles the queue one error at a time. It hands each error to an optional callback
 * and notes whether it asks for a return to the main menu or the title. It shows a popup unless
 * the error is Invisible, and consumes the error once the popup coroutine finishes. GetDialogTitle
 * picks the popup title from the error type.
 */
using System;
using System.Collections;

namespace DORNEMEX.UI.Screens
{

    public static class MultiplayerErrorHelper
    {

        /// <summary>
        /// Maps an error type to a popup title; Invisible and any unlisted type both get the plain
        /// title.
        /// </summary>
        public static string GetDialogTitle(DORNEMEX.GameState.INetError e)
        {
            switch (e.Type())
            {
                case DORNEMEX.GameState.NetErrorType.SomeKindOfError:
                    return "Multiplayer Error";
                case DORNEMEX.GameState.NetErrorType.UserGotBootedFromGameSession:
                    return "Boot Notification";
                case DORNEMEX.GameState.NetErrorType.Invisible:
                    return "Error";
                default:
                    return "Error";
            }
        }


        /// <summary>
        /// Coroutine that callers yield on. A null model ends it at once, with no popups, no
        /// callback and no navigation.
        /// </summary>
        public static IEnumerator ReportErrors(DORNEMEX.GameState.INetGameModel ngm, Action<DORNEMEX.GameState.INetError> notify_f)
        {
            if (ngm == null)
            {
                yield break;
            }
            bool go_back_to_title = false;
            bool go_back_to_mainmenu = false;

            while (true)
            {
                DORNEMEX.GameState.INetError error = ngm.PeekError();
                if (error == null) { break; }
                if (notify_f != null)
                {
                    // The callback sees each error before its popup, so a caller can record flags
                    // such as drop_out first.
                    notify_f(error);
                }
                if (error.UserShouldGetBouncedToMainMenu())
                {
                    go_back_to_mainmenu = true;
                }
                if (error.UserShouldTryLoggingInAgain())
                {
                    go_back_to_title = true;
                }
                if (error.Type() != DORNEMEX.GameState.NetErrorType.Invisible)
                {
                    string title = GetDialogTitle(error);
                    string body = error.Message();
                    Popups.MachPopup.MachPopupHandler popupHandler = new Popups.MachPopup.MachPopupHandler(UI.MachUI.HandlerAction.HA_ERROR, title, body, true);
                    // Waits for the popup to close before the error is consumed.
                    yield return MachUI.MachUIWindowManager.DoScreen(popupHandler, null);
                }
                ngm.ConsumeError();
            }

            // Removes anything HasError still reports once PeekError has returned null.
            while (ngm.HasError())
            {
                ngm.ConsumeError();
            }
            // Called even when no popup was shown, including when the queue was empty.
            ngm.NotifyErrorDialogHasBeenShown();

            if (go_back_to_mainmenu)
            {
                ApplicationState.ReturnToScreen(ApplicationState.ScreenState.MAIN_MENU);
            }
            // When both flags are set, both returns run, main menu first and then title.
            if (go_back_to_title)
            {
                ApplicationState.ReturnToScreen(ApplicationState.ScreenState.TITLE);
            }
        }

    }
}
