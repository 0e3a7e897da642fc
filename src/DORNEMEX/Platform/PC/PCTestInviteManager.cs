/*
 * Simulates invitations and parties for testing. The Fake methods set flags that the interface
 * getters report, while the interface itself reports that it is disabled. A fake invitation first
 * checks whether it can be accepted now; if not, it shows the error through a coroutine, and
 * otherwise it returns to the main menu, as FakeHavingAParty does.
 */
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Globals;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.Platform.PC
{
    public class PCTestInviteManager : IPlatformInviteManager
    {
        private bool m_has_invitation = false;
        private bool m_has_party = false;
        private string m_session_id = null;
        
        private void return_to_main_menu()
        {
            var screen_state = ApplicationState.GetScreenState();

            // Navigates only when already on or beyond the main menu; from any other screen it
            // leaves the screen alone.
            if (screen_state == ApplicationState.ScreenState.MAIN_MENU ||
                screen_state == ApplicationState.ScreenState.BEYOND_MAIN_MENU)
            {
                ApplicationState.ReturnToScreen(ApplicationState.ScreenState.MAIN_MENU);
            }
        }

        #region Testing interface
        public void FakeReceiveInvitation() {
            // Fake loading session Id
            m_has_invitation = true;
            m_session_id = "TestSessionId";

            CommonPlatformUtils.InvitationAcceptanceErrorType acceptErrorType = CommonPlatformUtils.CanAcceptInvitation();
            if (acceptErrorType != CommonPlatformUtils.InvitationAcceptanceErrorType.NONE)
            {
                DORNEMEXCoroutine.StartCoroutine(CommonPlatformUtils.DisplayInvitationAcceptanceError(acceptErrorType));
                // The invitation flag and session ID stay set even when an error is shown.
                return;
            }
            return_to_main_menu();
        }
        public void FakeHavingAParty() {
            m_has_party = true;
            return_to_main_menu();
        }
        #endregion

        bool IPlatformInviteManager.IsEnabled() { return false; }

        bool IPlatformInviteManager.HasInvitation() { return m_has_invitation; }
        string IPlatformInviteManager.GetInvitedSessionId() { return m_session_id; }
        string IPlatformInviteManager.GetInvitationId() { return string.Empty; }
        /// <summary>
        /// Clears only the flag; the session ID keeps its last value.
        /// </summary>
        void IPlatformInviteManager.ClearInvitation() { m_has_invitation = false; }

        bool IPlatformInviteManager.HasParty() { return m_has_party; }
        string[] IPlatformInviteManager.GetPartyInviteeIds() {
            // A fixed list, returned whether or not a party has been set.
            return new string[] { "smoochy", "penguin" };
        }
        void IPlatformInviteManager.ClearParty() { m_has_party = false;  }

        void IPlatformInviteManager.AddInvitation(string session_id)
        {
            // Sets the state without the acceptance check or menu navigation that
            // FakeReceiveInvitation performs.
            m_has_invitation = true;
            m_session_id = session_id;
        }
    }
}
