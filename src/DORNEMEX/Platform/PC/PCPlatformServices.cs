using System.Collections;
using UnityEngine;

namespace DORNEMEX.Platform.PC
{
    /// <summary>
    /// The PC has no system overlay that takes the game over, so it never asks for a pause.
    /// </summary>
    public class PCPlatformState : IPlatformState
    {
        bool IPlatformState.ShouldPause()
        {
            return false;
        }
    }

    /// <summary>
    /// A PC install is complete before the game can start.
    /// </summary>
    public class PCPlatformStreamingInstall : IPlatformStreamingInstall
    {
        bool IPlatformStreamingInstall.IsInstallComplete()
        {
            return true;
        }
    }

    /// <summary>
    /// The PC has no system message box; the message goes to the log and stays current until
    /// cancelled or replaced.
    /// </summary>
    public class PCPlatformMessageDialog : IPlatformMessageDialog
    {
        private string m_message;

        public string GetCurrentMessage()
        {
            return m_message;
        }

        IEnumerator IPlatformMessageDialog.DisplayMessage(string msg)
        {
            m_message = msg;
            UnityEngine.Debug.Log("Platform message: " + msg);
            yield break;
        }

        void IPlatformMessageDialog.CancelMessage()
        {
            m_message = null;
        }
    }

    /// <summary>
    /// Keeps the last totals sent, as the platform's stats service would.
    /// </summary>
    public class PCPlatformStats : IPlatformStats
    {
        public int races { get; private set; }
        public int wins { get; private set; }
        public float miles { get; private set; }

        void IPlatformStats.UpdateStats(int races, int wins, float miles)
        {
            this.races = races;
            this.wins = wins;
            this.miles = miles;
        }
    }

    /// <summary>
    /// Keeps the presence line a friends list would show.
    /// </summary>
    public class PCPlatformPresenceFeatures : IPlatformPresenceFeatures
    {
        private string m_presence = string.Empty;

        public string GetPresence()
        {
            return m_presence;
        }

        void IPlatformPresenceFeatures.SetUsersPresenceToInMenus(bool isPlayerActiveInGame)
        {
            m_presence = isPlayerActiveInGame ? "In menus" : "Idle";
        }

        void IPlatformPresenceFeatures.SetUsersPresenceToRacing(ITrackInfo track)
        {
            m_presence = "Racing at " + track.trackName;
        }
    }

    /// <summary>
    /// The PC build has no platform profile viewer or invite dialog; both requests are logged.
    /// </summary>
    public class PCPlatformPlayerTools : IPlatformPlayerTools
    {
        void IPlatformPlayerTools.ViewPlayerInfo(string platform_user_id)
        {
            UnityEngine.Debug.Log("No platform profile view on PC for user " + platform_user_id);
        }

        IEnumerator IPlatformPlayerTools.ProduceInviteDialog(string platform_session_id)
        {
            UnityEngine.Debug.Log("No platform invite dialog on PC for session " + platform_session_id);
            yield break;
        }
    }

    /// <summary>
    /// The PC has no platform privileges (no account tiers or parental limits), so every check
    /// grants.
    /// </summary>
    public class PCPlatformPrivilegeChecker : IPlatformPrivilegeChecker
    {
        private bool m_has_privilege;

        IEnumerator IPlatformPrivilegeChecker.CheckPrivilege(PlatformPrivilegeTypes type)
        {
            m_has_privilege = true;
            yield break;
        }

        bool IPlatformPrivilegeChecker.HasPrivilege()
        {
            return m_has_privilege;
        }
    }

    /// <summary>
    /// The PC platform has no age gate, so the game asks the player itself; the platform never
    /// vouches for the age.
    /// </summary>
    public class PCPlatformAgeGate : IPlatformAgeGate
    {
        IEnumerator IPlatformAgeGate.UserBegin()
        {
            yield break;
        }

        bool IPlatformAgeGate.PlatformHasAgeGate()
        {
            return false;
        }

        bool IPlatformAgeGate.PlayerAgeIsVerified()
        {
            return false;
        }
    }

    /// <summary>
    /// On PC vsync is the player's display setting (applied with the race cameras), so entering
    /// or leaving a track leaves it as the player chose.
    /// </summary>
    public class PCVsyncPolicy : IPlatformVsyncPolicy
    {
        void IPlatformVsyncPolicy.NotifyEnterTrack()
        {
        }

        void IPlatformVsyncPolicy.NotifyLeaveTrack()
        {
        }
    }
}
