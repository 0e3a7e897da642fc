/*
 * Result object for the controller-mapping screen: the exit action, plus a next_state field whose
 * only member is NONE.
 */
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Options_ControllerMapping
{
    public class Options_ControllerMappingReturn : HandlerReturn
    {
        public enum STATE
        {
            NONE,
        }

        public STATE next_state;

        public Options_ControllerMappingReturn( HandlerAction action_to_exit ) : base( action_to_exit )
        {
        }
    }
}
