/*
 * Shows a text-input popup as a coroutine and stores the outcome for GetLastResult. ShowKeyboard
 * creates the popup handler and waits on the screen. CancelKeyboard can close the popup early and
 * clears the handler, so the coroutine then stops without overwriting the cancel result. The
 * result ends either as CANCELED with empty text or as ACCEPTED with the typed text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.Platform.PC {

    public class PCPlatformKeyboard : IPlatformKeyboard {
        public PCPlatformKeyboard() {
        }

        IEnumerator IPlatformKeyboard.ShowKeyboard(string title, string description, int max_length) {
            m_result = new PlatformKeyboardResult();
            m_h = new UI.Screens.Popups.PCTextInputPopup.PCTextInputPopupHandler(UI.MachUI.HandlerAction.HA_CONFIRM, title, description, max_length);
            yield return UI.MachUI.MachUIWindowManager.DoScreen(m_h);
            if (m_h == null) {
                // CancelKeyboard already set the result.
                yield break;
            }

            var ret = m_h.GetReturnValue();
            if (ret.canceled) {
                m_result.exit_state = PlatformKeyboardExitState.CANCELED;
                m_result.text = string.Empty;
            } else {
                m_result.exit_state = PlatformKeyboardExitState.ACCEPTED;
                m_result.text = ret.text;
            }

            // Cleared so that a CancelKeyboard after the popup has returned does nothing.
            m_h = null;
        }

        PlatformKeyboardResult IPlatformKeyboard.GetLastResult() {
            return m_result;
        }

        void IPlatformKeyboard.CancelKeyboard() {
            if (m_h != null) {
                m_h.CancelKeyboard();
                m_h = null;
                m_result.exit_state = PlatformKeyboardExitState.CANCELED;
                m_result.text = string.Empty;
            }
        }

        UI.Screens.Popups.PCTextInputPopup.PCTextInputPopupHandler m_h = null;
        PlatformKeyboardResult m_result = new PlatformKeyboardResult();
    }

} // DORNEMEX.Platform.PC
