/*
 * Shows a read-only view of one team. On transition-on it fetches the team from career progress
 * and sends it to the screen. It then sends a second list holding the player's current relation
 * with each member. Until cancel is pressed the handler only waits; cancel then returns HA_BACK.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;

using DORNEMEX.GameState;

using System.Collections.Generic;

namespace DORNEMEX.UI.Screens.Career_TeamInterest
{
	public class Career_TeamInterestHandler : AMachScreenHandler<Career_TeamInterestReturn>
	{
		TeamId m_team_id;

		public Career_TeamInterestHandler(TeamId desiredTeam)
			: base(typeof(Career_TeamInterest).ToString(), HandlerAction.HA_PRESENT)
		{
			m_team_id = desiredTeam;
		}

		protected override IEnumerator mach_transition_on()
		{
			// This runs before the base transition, so the screen already holds the team data when
			// that transition plays.
			update_team();
			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_update()
		{
			bool m_should_exit = false;
			while (!m_should_exit)
			{
				if (m_input_state.CANCEL_BTN)
				{
					SetReturnValue(new Career_TeamInterestReturn(HandlerAction.HA_BACK));
					m_should_exit = true;
				}
				// Yielding null waits one frame, so cancel is polled once per frame.
				yield return null;
			}
		}
		
		private void update_team()
		{
			var cp = get_career_progress();

			var teamDisplay = cp.GetTeamById(m_team_id);

			m_screen.DoImmediateAction("SetTeamDisplay", teamDisplay);

			//We need to make the list of employee relations to fit with the display Employee Payloads

			var relations = new List<RelationDisplay>();

			for(int i = 0; i < teamDisplay.members.Count; i++)
			{
				// One relation per member, in member order, so index i of the relations pairs with
				// member i; an empty member list sends an empty relation list.
				relations.Add(cp.GetCurrentRelation(teamDisplay.members[i].id));
			}

			m_screen.DoImmediateAction("SetTeamMembers", relations);
		}

		#region Exit value 
		public override Career_TeamInterestReturn GetExitValue()
		{
			// HA_EXIT, as opposed to the HA_BACK that mach_update sets on cancel.
			return new Career_TeamInterestReturn(HandlerAction.HA_EXIT);
		}
		#endregion

		#region Get Career Vars
		private GameState.ICareerProgress get_career_progress()
		{
			GameState.ICareerProgress cp = GameState.GSProxy.gameState.GetCareerProgress();
			return cp;
		}
		private GameState.ICareerPlayerState get_career_player_state()
		{
			GameState.ICareerPlayerState cp_stat = get_career_progress().GetCareerPlayerState();
			return cp_stat;
		}
		#endregion
	}
}
