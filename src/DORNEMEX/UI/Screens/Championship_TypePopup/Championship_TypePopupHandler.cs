/*
 * Presents the season-type popup outside the screen-history system. It first sends the league and
 * starting season to the screen as one Championship_TypeInit payload, then polls input once per
 * frame. Up and down move the selection. Cancel returns BACK with HA_BACK, and accept returns
 * SEASON_SELECTED with the chosen SeasonId and HA_ACCEPT.
 */
using System.Collections;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Championship_TypePopup
{
	public class Championship_TypePopupReturn : HandlerReturn
	{
		public enum ReturnValue
		{
			BACK,
			SEASON_SELECTED
		}

		public ReturnValue selection;

		/// <summary>
		/// This is only set on accept; BACK and exit results leave it at its default value.
		/// </summary>
		public SeasonId season_selection;

		public Championship_TypePopupReturn(HandlerAction action_to_exit)
			: base(action_to_exit)
		{
		}
	}

	/// <summary>
	/// Bundles the league filter and the preselected season into the single argument that the
	/// screen's "SetSeasonCards" action takes.
	/// </summary>
	public class Championship_TypeInit
	{
		public LeagueType league_selection;

		public SeasonId season_selection;

		public Championship_TypeInit(LeagueType league, SeasonId season)
		{
			league_selection = league;
			season_selection = season;
		}
	}

	public class Championship_TypePopupHandler : AMachScreenHandler<Championship_TypePopupReturn>
	{
		private SeasonId m_starting_season;

		private LeagueType m_league_type;

		protected override bool m_uses_screen_history_system => false;

		public Championship_TypePopupHandler(LeagueType league, SeasonId starting_season)
			: base(typeof(Championship_TypePopup).ToString(), HandlerAction.HA_PRESENT)
		{
			m_league_type = league;
			m_starting_season = starting_season;
		}

		protected override IEnumerator mach_transition_on()
		{
			// The menu and track panel are built before the base transition, so they are filled
			// when the popup appears.
			yield return m_screen.DoAction("SetSeasonCards", new Championship_TypeInit(m_league_type, m_starting_season));
			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_update()
		{
			bool should_exit = false;
			while (!should_exit)
			{
				// The else-if chain handles at most one input per frame, with priority up, down,
				// cancel, accept.
				if (m_input_state.UP)
				{
					m_screen.DoImmediateAction("SelectUp");
				}
				else if (m_input_state.DOWN)
				{
					m_screen.DoImmediateAction("SelectDown");
				}
				else if (m_input_state.CANCEL_BTN)
				{
					Championship_TypePopupReturn back_val = new Championship_TypePopupReturn(HandlerAction.HA_BACK);
					back_val.selection = Championship_TypePopupReturn.ReturnValue.BACK;
					SetReturnValue(back_val);
					should_exit = true;
				}
				else if (m_input_state.ACCEPT_BTN)
				{
					Championship_TypePopupReturn accept_val = new Championship_TypePopupReturn(HandlerAction.HA_ACCEPT);
					accept_val.selection = Championship_TypePopupReturn.ReturnValue.SEASON_SELECTED;
					// The SeasonId payload of the highlighted menu entry at the moment accept is
					// pressed.
					accept_val.season_selection = m_screen.GetValue<SeasonId>("GetSelectedPayload");
					SetReturnValue(accept_val);
					should_exit = true;
				}
				yield return null;
			}
		}

		/// <summary>
		/// selection keeps its enum default, BACK.
		/// </summary>
		public override Championship_TypePopupReturn GetExitValue()
		{
			return new Championship_TypePopupReturn(HandlerAction.HA_EXIT);
		}
	}
}
