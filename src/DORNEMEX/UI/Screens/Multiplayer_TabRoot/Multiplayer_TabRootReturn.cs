/*
 * Result a tab root handler reports when it exits. It holds the base handler action, which
 * follow-on screen was chosen, and a drop_out flag for errors that bounce to the main menu. A new
 * instance has selection BACK, the first enum member, and drop_out false.
 */
using DORNEMEX.UI.MachUI;
using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.UI.Screens.Multiplayer_TabRoot;

namespace DORNEMEX.UI.Screens.Multiplayer_TabRoot
{
    public class Multiplayer_TabRootReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            BACK,
            DRIVER_SELECTION,
            LOBBY_SELECTION,
            LOBBY_SELECTION_FILTER_CUP_TOURNAMENT,
            LOBBY_SELECTION_FILTER_XFINITY_TOURNAMENT,
            LOBBY_SELECTION_FILTER_TRUCK_TOURNAMENT,
            LOBBY_SELECTION_FILTER_DIRT_TOURNAMENT,
            COMPETITON_STATS,
            LOBBY_VIEWER
        }

        public ReturnValue selection;

        /// When my screen exits, the next screen will be popped off the stack.
        public bool drop_out;

        public Multiplayer_TabRootReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }

}
