/*
 * Holds the tweet, agent state, league and team name for an agent screen.
 */
namespace DORNEMEX.UI.Screens.Career_Agent
{
	public class Career_AgentParams
	{
		public TweetDisplayInfo tweet;
		public Career_AgentHandler.AgentState agentState;
		public LeagueType league;
		public string team_name;
	}
}
