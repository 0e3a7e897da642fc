/*
 * Carries the exit action plus the agent menu choice made, one of the four ReturnValue options.
 */
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Career_Agent
{
	public class Career_AgentReturn : HandlerReturn
	{
		public ReturnValue returnValue;

		public Career_AgentReturn(HandlerAction action_to_exit)
			: base(action_to_exit)
		{
		}

		public enum ReturnValue
		{
			BACK,
			FORWARD,
			UNAFFORDABLE,
			TEAM_PICKS,
		}
	}
}
