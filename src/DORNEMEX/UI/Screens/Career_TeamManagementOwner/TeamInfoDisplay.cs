/*
 * Team, sponsor and manufacturer logos plus per-race payout, for display.
 */
using UnityEngine;

namespace DORNEMEX.UI.Screens.Career_TeamManagementOwner {
    public struct TeamInfoDisplay {
        public Sprite teamLogo;
        public Sprite sponsorLogo;
        public Sprite manufacturerLogo;
        public int payoutPerRace;
    }
}
