/*
 * Screen view that shows each championship save slot as one element of a horizontal list and keeps
 * the accept prompt's text in step with the selected slot. mach_init builds the list from the game
 * state and registers named messages. The handler then drives the screen only through those names:
 * move left or right, rebuild one slot's element, show or hide the delete prompt, play the
 * interact animation, or read the selected slot. Each element's payload is its slot index, and
 * that index is the key used for every save data lookup here.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;
using System.Collections.Generic;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Championship_MachChampionshipSelection
{
	public class Championship_MachChampionshipSelection : AMachScreen
	{
		[SerializeField] MachChampionshipHorizontalListController	m_list_controller;

		[SerializeField] MUI_ButtonPrompt 			m_delete_button;
		[SerializeField] MUI_ButtonPrompt 			m_accept_button;

		[SerializeField] GameObject[]				m_visual_els;

		/// <summary>
		/// The prompt depends on whether the selected slot holds saved data, so it is refreshed
		/// after every selection change and after the list is first built.
		/// </summary>
		void update_A_button() {
			IChampionship cs = DORNEMEX.GameState.GSProxy.gameState.GetChampionship();
			bool data_exists = cs.SaveContainsDataForChampionship(get_selected_payload());
			m_accept_button.SetButtonPromptText(data_exists ? "CONTINUE SEASON  >" : "START NEW SEASON  >");
		}

		void select_left() {
			m_list_controller.SelectLeft();
			update_A_button();
		}

		void select_right() {
			m_list_controller.SelectRight();
			update_A_button();
		}

		IEnumerator on_interact() {
			yield return m_list_controller.Interact();
		}

		/// <summary>
		/// Rebuilds one slot's element from the current save state, for example after its season
		/// was deleted. The id comes from the same builder, so the existing element with that id is
		/// the one replaced.
		/// </summary>
		IEnumerator reset_button(int season_slot_idx) {
			MachChampionshipListDataElement el = make_season_data_element(season_slot_idx);
			m_list_controller.UpdateDataElement(el.GetId(), el);
			yield break;
		}

		/// <summary>
		/// The payload is the int slot index stored by make_data_element.
		/// </summary>
		int get_selected_payload() {
			return m_list_controller.GetSelectedPayload<int>();
		}

		IEnumerator show_delete_button(bool is_visible) {
			m_delete_button.gameObject.SetActive(is_visible);
			yield break;
		}

		/// <summary>
		/// The element id is the payload as text, so slot 2 gets id "2". That keeps ids unique per
		/// slot and lets reset_button find the element again.
		/// </summary>
		MachChampionshipListDataElement make_data_element(string title, int place, int race_count, int race_total,
															Sprite logo, Sprite background, int payload) {
			MachChampionshipListDataElement el = new MachChampionshipListDataElement(title, false, place, race_count, 
																						race_total, logo, background, payload.ToString());
			el.SetPayload(payload);
			return el;
		}

		/// <summary>
		/// A slot with saved data shows its season name, logo, background, place and race progress.
		/// An empty slot gets a blank element with zeros and null sprites, but it still carries its
		/// slot index so it can be selected.
		/// </summary>
		MachChampionshipListDataElement make_season_data_element(int season_slot_idx) {
			IChampionship cs = DORNEMEX.GameState.GSProxy.gameState.GetChampionship();
			ChampionshipPeekStats peek_data = cs.PeekAtChampionshipStats(season_slot_idx);
			ISeasonInfo season_info = peek_data.seasonInfo;
			if (cs.SaveContainsDataForChampionship(season_slot_idx)) {
				// currentPlace is shifted by one for display, so a stored 0 is shown as place 1.
				return make_data_element(season_info.seasonName, peek_data.currentPlace + 1,
											peek_data.currentEvent, peek_data.eventCount,
											season_info.seasonLogo, get_season_background_image(season_info.leagueType),
											season_slot_idx);
			} else {
				return make_data_element(string.Empty, 0, 0, 0, null, null, season_slot_idx);
			}
		}

		/// <summary>
		/// Picks the list element background for a league. MAX and any value not listed fall back
		/// to the cup background.
		/// </summary>
		Sprite get_season_background_image(LeagueType series){
			switch (series) {
			case LeagueType.CUP:
				return MachStyleSupplier.cupBackgroundImage;
			case LeagueType.XFINITY:
				return MachStyleSupplier.xfinityBackgroundImage;
			case LeagueType.TRUCK:
				return MachStyleSupplier.truckBackgroundImage;
			case LeagueType.DIRT:
				return MachStyleSupplier.dirtBackgroundImage;
			case LeagueType.MAX:
			default:
				return MachStyleSupplier.cupBackgroundImage;
			}
		}

		/// <summary>
		/// One element is built per entry in the default season slot list, so list index i is also
		/// slot index i.
		/// </summary>
		List<MachChampionshipListDataElement> create_data_list() {
			List<MachChampionshipListDataElement> list_data = new List<MachChampionshipListDataElement>();
			for(int i=0; i < DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().championshipDefaultSeasonSlotList.Count; i++) {
				list_data.Add(make_season_data_element(i));
			}

			return list_data;
		}

		void initialize_list_controller() {
			List<MachChampionshipListDataElement> list_data = create_data_list();
			// The first slot is selected at start. This needs the slot list to hold at least one
			// entry, or the indexing throws.
			string initial_el_id = list_data[0].GetId();
			m_list_controller.Initialize(list_data, m_visual_els, initial_el_id, m_anim_system);
			update_A_button();
		}

		/// <summary>
		/// The list must exist before the messages are registered, because the handler may send
		/// SelectLeft or GetSelectedPayload at any time after init.
		/// </summary>
		protected override void mach_init() {
			initialize_list_controller();
			m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterAction<int>("ResetButton", reset_button);
			m_msg_handler_registry.RegisterAction<bool>("ShowDeleteButton", show_delete_button);
			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
			m_msg_handler_registry.RegisterRequest<int>("GetSelectedPayload", get_selected_payload);
		}

		protected override IEnumerator mach_transition_on() {
			yield return m_list_controller.TransitionOn();
		}

		protected override IEnumerator mach_transition_off() {
			yield return m_list_controller.TransitionOff();
		}
	}
}
