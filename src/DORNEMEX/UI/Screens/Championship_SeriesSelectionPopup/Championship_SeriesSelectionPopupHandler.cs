/*
 * Presents the league-selection popup outside the screen-history system. It fills the cards before
 * transitioning on, then polls input once per frame. Left and right move the selection. Cancel
 * returns BACK with HA_BACK, and accept returns SEASON_SELECTED with the chosen league and
 * HA_ACCEPT.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Championship_SeriesSelectionPopup
{
	public class Championship_SeriesSelectionPopupReturn : HandlerReturn
	{
		public enum ReturnValue
		{
			BACK,
			SEASON_SELECTED
		}

		public ReturnValue selection;

		/// <summary>
		/// This is only set when selection is SEASON_SELECTED; a BACK or exit result leaves it at
		/// its default value.
		/// </summary>
		public LeagueType league_selection;

		public Championship_SeriesSelectionPopupReturn(HandlerAction action_to_exit)
			: base(action_to_exit)
		{
		}
	}

	public class Championship_SeriesSelectionPopupHandler : AMachScreenHandler<Championship_SeriesSelectionPopupReturn>
	{
		/// <summary>
		/// MAX is the "no preselection" value that the screen checks for; the constructor always
		/// overwrites it with the caller's league.
		/// </summary>
		private LeagueType m_selected_league_type = LeagueType.MAX;

		protected override bool m_uses_screen_history_system => false;

		public Championship_SeriesSelectionPopupHandler(LeagueType selected_league_type)
			: base(typeof(Championship_SeriesSelectionPopup).ToString(), HandlerAction.HA_PRESENT)
		{
			m_selected_league_type = selected_league_type;
		}

		protected override IEnumerator mach_transition_on()
		{
			// The cards are built before the base transition runs, so the list is already
			// populated when the popup appears.
			yield return m_screen.DoAction("SetSeasonCards", m_selected_league_type);
			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_update()
		{
			bool should_exit = false;
			while (!should_exit)
			{
				// The else-if chain handles at most one input per frame, with priority left,
				// right, cancel, accept.
				if (m_input_state.LEFT)
				{
					m_screen.DoImmediateAction("SelectLeft");
				}
				else if (m_input_state.RIGHT)
				{
					m_screen.DoImmediateAction("SelectRight");
				}
				else if (m_input_state.CANCEL_BTN)
				{
					Championship_SeriesSelectionPopupReturn back_val = new Championship_SeriesSelectionPopupReturn(HandlerAction.HA_BACK);
					back_val.selection = Championship_SeriesSelectionPopupReturn.ReturnValue.BACK;
					SetReturnValue(back_val);
					should_exit = true;
				}
				else if (m_input_state.ACCEPT_BTN)
				{
					Championship_SeriesSelectionPopupReturn accept_val = new Championship_SeriesSelectionPopupReturn(HandlerAction.HA_ACCEPT);
					accept_val.selection = Championship_SeriesSelectionPopupReturn.ReturnValue.SEASON_SELECTED;
					// The chosen league is read from the screen's list at the moment accept is
					// pressed.
					accept_val.league_selection = m_screen.GetValue<LeagueType>("GetSelectedPayload");
					SetReturnValue(accept_val);
					should_exit = true;
				}
				yield return null;
			}
		}

		/// <summary>
		/// selection keeps its enum default, BACK, because BACK is the first member of ReturnValue.
		/// </summary>
		public override Championship_SeriesSelectionPopupReturn GetExitValue()
		{
			return new Championship_SeriesSelectionPopupReturn(HandlerAction.HA_EXIT);
		}
	}
}
