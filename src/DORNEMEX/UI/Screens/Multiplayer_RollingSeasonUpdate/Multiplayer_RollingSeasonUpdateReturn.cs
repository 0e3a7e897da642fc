using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Multiplayer_RollingSeasonUpdate
{
    public class Multiplayer_RollingSeasonUpdateReturn : HandlerReturn
    {
        /// When my screen exits, the next screen will be popped off the stack.
        public bool drop_out;
        /// <summary>
        /// Defaults to true; only an accept in the handler clears it.
        /// </summary>
        public bool disconnected = true;

        public Multiplayer_RollingSeasonUpdateReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }
}
