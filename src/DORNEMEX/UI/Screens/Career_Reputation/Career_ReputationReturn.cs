/*
 * Handler return type for the reputation screen, carrying only the exit action.
 */
namespace DORNEMEX.UI.Screens.Career_Reputation
{
    using MachUI;

    public class Career_ReputationReturn : HandlerReturn
    {
        public Career_ReputationReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }
}
