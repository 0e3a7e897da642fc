/*
 * Return value of the future-plans screen, carrying only the exit action that is passed to
 * HandlerReturn.
 */
using DORNEMEX.Utility;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Career_FuturePlans
{
    public class Career_FuturePlansReturn : HandlerReturn
    {
        public Career_FuturePlansReturn(HandlerAction action_to_exit) : base(action_to_exit)
        { }
    }
}
