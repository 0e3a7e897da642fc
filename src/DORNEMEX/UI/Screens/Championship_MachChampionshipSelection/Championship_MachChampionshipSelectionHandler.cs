/*
 * Drives the championship slot selection screen. A loop reads input each frame and either returns
 * a result or leads the player through creating a season with two popups: first the series, then
 * the race count. m_create_season_state says which popup to open next. While that flow is active,
 * a screen darkener keyed by season_darkener stays pushed, and both ways out of the flow inside
 * the loop pop it again. The handler reaches the screen only through its registered message names.
 * Constructing it with a season id resumes the flow at the race count popup.
 */
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;
using System.Collections;
using DORNEMEX.Utility;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Championship_SeriesSelectionPopup;
using DORNEMEX.UI.Screens.Championship_TypePopup;

namespace DORNEMEX.UI.Screens.Championship_MachChampionshipSelection
{
	public class Championship_MachChampionshipSelectionHandler : AMachScreenHandler<Championship_MachChampionshipSelectionReturn> 
	{
		enum CreateSeasonState
		{
			NOT_ACTIVE,
			SELECT_SERIES,
			SELECT_RACE_COUNT
		}

		/// <summary>
		/// Key shared by every push and pop of the darkener, so each pop removes the one this
		/// handler pushed.
		/// </summary>
		const string season_darkener = "CREATE_SEASON_DARKNER";
		CreateSeasonState m_create_season_state;
		SeasonId m_selected_season_type;
		/// <summary>
		/// MAX is the starting value passed to the series popup when no series has been chosen yet.
		/// </summary>
		LeagueType m_selected_series_type = LeagueType.MAX;

		public Championship_MachChampionshipSelectionHandler(SeasonId returning_season_id)
			: base(typeof(Championship_MachChampionshipSelection).ToString(), HandlerAction.HA_PRESENT)
		{
			// Without a season id, the screen opens in plain slot selection.
			if(returning_season_id == null)
			{
				m_selected_season_type = null;
				m_create_season_state = CreateSeasonState.NOT_ACTIVE;
			} else	//user is create a season type for a new or existing season
			{
				// Coming back with a season id re-enters the creation flow, so the darkener is
				// pushed here to match the pop done when that flow ends.
				MUI_ScreenDarkener screen_darkener = UI_Attach.Instance.GetScreenDarkenerAttachPoint().GetComponent<MUI_ScreenDarkener>();
				screen_darkener.PushDarkener(season_darkener, false);

				m_selected_season_type = returning_season_id;
				if(returning_season_id != null) {
					ISeasonInfo seasonInfo = SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(returning_season_id);
					m_selected_series_type = seasonInfo.leagueType;
				}
				m_create_season_state = CreateSeasonState.SELECT_RACE_COUNT;
			}
		}

		/// <summary>
		/// Sets the delete prompt for the initially selected slot before the screen animates on.
		/// </summary>
		protected override IEnumerator mach_transition_on()	{
			yield return set_delete_button_visibility();
			yield return base.mach_transition_on();
		}

		/// <summary>
		/// Each pass re-reads the championship state and the input flags. Popup states are handled
		/// before any input, so no button press is acted on while creation is in progress. When
		/// nothing applies, the loop waits one frame.
		/// </summary>
		protected override IEnumerator mach_update() {
			bool should_exit = false;
			while (!should_exit) {
				IChampionship cs = get_championship_state();
				
				if (m_create_season_state == CreateSeasonState.SELECT_SERIES) {
					Championship_SeriesSelectionPopupHandler selectASeriesHandler = new Championship_SeriesSelectionPopupHandler(m_selected_series_type);
					
					yield return MachUIWindowManager.DoScreen(selectASeriesHandler);
					
					// Choosing a series moves on to the race count popup. Backing out ends
					// creation and returns to slot selection.
					if(selectASeriesHandler.GetReturnValue().selection == Championship_SeriesSelectionPopupReturn.ReturnValue.SEASON_SELECTED) {
						m_selected_series_type = selectASeriesHandler.GetReturnValue().league_selection;
						m_create_season_state = CreateSeasonState.SELECT_RACE_COUNT;
					} else {
						//un-darken, we must have back out of the type selection
						m_create_season_state = CreateSeasonState.NOT_ACTIVE;
						MUI_ScreenDarkener screen_darkener = UI_Attach.Instance.GetScreenDarkenerAttachPoint().GetComponent<MUI_ScreenDarkener>();
						screen_darkener.PopDarkener(season_darkener);
					}
				} else if (m_create_season_state == CreateSeasonState.SELECT_RACE_COUNT) {
					Championship_TypePopupHandler selectATypeHandler = new Championship_TypePopupHandler(m_selected_series_type, m_selected_season_type);
					
					yield return MachUIWindowManager.DoScreen(selectATypeHandler);
					// The confirmed result has nextScreen CREATE, and selectedSeasonId is finally
					// taken from the race count popup's season choice.
					if(selectATypeHandler.GetReturnValue().selection == Championship_TypePopupReturn.ReturnValue.SEASON_SELECTED) {
						Championship_MachChampionshipSelectionReturn retval = new Championship_MachChampionshipSelectionReturn(HandlerAction.HA_CONFIRM);
						retval.selection = m_screen.GetValue<int>("GetSelectedPayload");
						retval.selectedSeasonId = cs.PeekAtChampionshipStats(retval.selection).seasonInfo.id;
						retval.nextScreen = Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.CREATE;
						retval.selectedSeasonId = selectATypeHandler.GetReturnValue().season_selection;
						SetReturnValue(retval);
						should_exit = true;
						m_create_season_state = CreateSeasonState.NOT_ACTIVE;
						MUI_ScreenDarkener screen_darkener = UI_Attach.Instance.GetScreenDarkenerAttachPoint().GetComponent<MUI_ScreenDarkener>();
						screen_darkener.PopDarkener(season_darkener);
					} else {
						//it means we came from an existing season type, go to SELECT_SERIES with the season type already loaded
						if (m_selected_season_type != null) {
							ISeasonInfo seasonInfo = SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(m_selected_season_type);
							m_selected_series_type = seasonInfo.leagueType;
						}
						
						//user is going back to SELECT_SERIES
						m_create_season_state = CreateSeasonState.SELECT_SERIES;
					}
				}  else if (m_input_state.ACCEPT_BTN) {
					// Input is cleared before acting, since the flags are read again on the next
					// pass of the loop.
					ClearInput();
					Championship_MachChampionshipSelectionReturn retval = new Championship_MachChampionshipSelectionReturn(HandlerAction.HA_ACCEPT);
					retval.selection = m_screen.GetValue<int>("GetSelectedPayload");
					retval.selectedSeasonId = cs.PeekAtChampionshipStats(retval.selection).seasonInfo.id;
					// A slot with saved data exits to continue that season. An empty slot plays
					// the interact animation, darkens the screen and starts creation at series
					// selection.
					if (cs.SaveContainsDataForChampionship(retval.selection)) {
						retval.nextScreen = Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.CONTINUE;
						SetReturnValue(retval);
						should_exit = true;
					} else {
						DORNEMEXAudio.PlayUISound(UISound.Action);
						yield return m_screen.DoAction("OnInteract");
						MUI_ScreenDarkener screen_darkener = UI_Attach.Instance.GetScreenDarkenerAttachPoint().GetComponent<MUI_ScreenDarkener>();
						screen_darkener.PushDarkener(season_darkener, false);
						m_create_season_state = CreateSeasonState.SELECT_SERIES;
					}

				} else if (m_input_state.CANCEL_BTN) {
					ClearInput();
					Championship_MachChampionshipSelectionReturn retval = new Championship_MachChampionshipSelectionReturn(HandlerAction.HA_BACK);
					retval.nextScreen = Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.EXIT;
					SetReturnValue(retval);
					should_exit = true;

				} else if (m_input_state.LEFT) {
					ClearInput();
					m_screen.DoImmediateAction("SelectLeft");
					yield return set_delete_button_visibility();

				} else if (m_input_state.RIGHT) {
					ClearInput();
					m_screen.DoImmediateAction("SelectRight");
					yield return set_delete_button_visibility();

				} else if (m_input_state.ALT2_BTN) {
					ClearInput();
					// Delete is offered only for a slot with saved data, and only after the player
					// accepts the confirmation popup.
					int season_slot_idx = m_screen.GetValue<int>("GetSelectedPayload");
					if (cs.SaveContainsDataForChampionship(season_slot_idx)) {
						ISeasonInfo season_info = cs.PeekAtChampionshipStats(season_slot_idx).seasonInfo;

						MachPopupHandler popup = new MachPopupHandler(HandlerAction.HA_OPTION, 
																"Delete " + season_info.seasonName + " Season",
																"Are you sure you want to\ndelete the " + season_info.seasonName + " season?",
																"Accept", "Cancel", true);
						DORNEMEXAudio.PlayUISound(UISound.Warning);
						yield return MachUIWindowManager.DoScreen(popup);
						if (popup.retval.Accepted()) {
							// The deletion is saved first, then the slot's list element is rebuilt
							// and the delete prompt is hidden, since the slot is now empty.
							yield return clear_save_game(season_slot_idx);
							yield return m_screen.DoAction("ResetButton", season_slot_idx);	//update the list element
							yield return set_delete_button_visibility();
						}
					}

				} else {
					yield return null;
				}
			}
		}

		/// <summary>
		/// Result used when the handler is exited from outside its loop: HA_EXIT, heading to EXIT.
		/// </summary>
		public override Championship_MachChampionshipSelectionReturn GetExitValue() {
			Championship_MachChampionshipSelectionReturn retval = new Championship_MachChampionshipSelectionReturn(HandlerAction.HA_EXIT);
			retval.nextScreen = Championship_MachChampionshipSelectionReturn.NEXT_SCREEN.EXIT;
			return retval;
		}

		IChampionship get_championship_state() {
			IChampionship cs = GSProxy.gameState.GetChampionship();
			return cs;
		}

		/// <summary>
		/// Deletes the slot's championship data, then waits for the memory card save to finish, so
		/// the change is written before the list is updated.
		/// </summary>
		IEnumerator clear_save_game(int season_slot_idx) {
			GSProxy.gameState.GetChampionship().DeleteChampionship(season_slot_idx);
			yield return MemCardSystem.Save();
		}

		/// <summary>
		/// Shows the delete prompt only when the selected slot holds saved data.
		/// </summary>
		IEnumerator set_delete_button_visibility() {
			IChampionship cs = get_championship_state();
			bool slot_has_data = cs.SaveContainsDataForChampionship(m_screen.GetValue<int>("GetSelectedPayload"));
			yield return m_screen.DoAction("ShowDeleteButton", slot_has_data);
		}
	}
}
