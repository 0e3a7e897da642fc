using DORNEMEX.Types;
using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Career_ContractCommitment
{
    /// <summary>
    /// Result of the contract screen; the team fields are filled only when moving forward on
    /// accept.
    /// </summary>
    public class Career_ContractCommitmentReturn : HandlerReturn {
        public enum ReturnValue {
            NONE,        // Nothing - Do Not Change Screen.
            BACK,         // Back - Go Back to The Previous Screen.
            FORWARD,      // Forward - Go To The Next Screen.
            REPLACE       // Replace - Go To The Same Screen as The Current but with Updated Data.
        }

        public ReturnValue selection;

        public ITeamDisplay selectedTeam;
        /// <summary>
        /// available_team_display_idx is the chosen contract's position in the list that was
        /// offered.
        /// </summary>
        public TeamJoinParams selectedTeamJoinParams;
        public CarAppearanceId selectedCarAppearance;

        public Career_ContractCommitmentReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {

        }
    }
}
