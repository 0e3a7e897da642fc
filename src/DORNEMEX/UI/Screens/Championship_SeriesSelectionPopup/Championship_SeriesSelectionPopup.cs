/*
 * Shows the championship leagues as a horizontal row of cards and reports which league is
 * selected. The handler sends "SetSeasonCards" with a league to preselect, which builds one card
 * per league and initializes the list controller. After that, the handler drives the list through
 * the "SelectLeft", "SelectRight", "OnInteract" and "GetSelectedPayload" messages that mach_init
 * registers. Each card carries its LeagueType as payload and uses the league's name as its element
 * id, so a preselection can be matched by name.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Championship_SeriesSelectionPopup
{
	public class Championship_SeriesSelectionPopup : AMachScreen
	{
		[SerializeField]
		private MachChampionshipHorizontalListController m_season_list;

		[SerializeField]
		private GameObject[] m_visual_els;

		private void select_left()
		{
			m_season_list.SelectLeft();
		}

		private void select_right()
		{
			m_season_list.SelectRight();
		}

		private IEnumerator on_interact()
		{
			yield return m_season_list.Interact();
		}

		/// <summary>
		/// The element id is payload.ToString(), for example "TRUCK" for LeagueType.TRUCK.
		/// init_seasons relies on this to find the starting card from a league value alone.
		/// </summary>
		private MachChampionshipListDataElement make_data_element(string title, int place, int race_count, int race_total, Sprite logo, Sprite background, LeagueType payload)
		{
			MachChampionshipListDataElement result = new MachChampionshipListDataElement(title, true, place, race_count, race_total, logo, background, payload.ToString());
			result.SetPayload(payload);
			return result;
		}

		private MachChampionshipListDataElement make_season_data_element(LeagueType league)
		{
			// The card title and logo come from the league manager's info for this league. The
			// card's place and race counts are fixed at zero.
			ILeagueInfo leagueInfo = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league);
			return make_data_element(leagueInfo.shortName, 0, 0, 0, leagueInfo.logo, get_season_background_image(league), league);
		}

		private Sprite get_season_background_image(LeagueType series)
		{
			// Any league without its own case, including MAX, falls back to the cup background,
			// the same image as CUP.
			switch (series)
			{
				default:
					return MachStyleSupplier.cupBackgroundImage;
				case LeagueType.CUP:
					return MachStyleSupplier.cupBackgroundImage;
				case LeagueType.XFINITY:
					return MachStyleSupplier.xfinityBackgroundImage;
				case LeagueType.TRUCK:
					return MachStyleSupplier.truckBackgroundImage;
				case LeagueType.DIRT:
					return MachStyleSupplier.dirtBackgroundImage;
			}
		}

		private IEnumerator init_seasons(LeagueType selected_league)
		{
			List<MachChampionshipListDataElement> series_data_elements = new List<MachChampionshipListDataElement>();
			ISeasonList seasons = GSProxy.gameState.GetGameDataProvider().championshipSeasonList;
			// One card is built for each LeagueType value 0 through 3, in enum order, so the cards
			// always appear in that order.
			for (int i = 0; i < 4; i++)
			{
				series_data_elements.Add(make_season_data_element((LeagueType)i));
			}
			// LeagueType.MAX means nothing is preselected, so the first card (value 0) is chosen.
			// Any other league is matched through its name, which equals the card id set in
			// make_data_element.
			string starting_element_id = ((selected_league == LeagueType.MAX) ? series_data_elements[0].GetId() : selected_league.ToString());
			m_season_list.Initialize(series_data_elements, m_visual_els, starting_element_id, m_anim_system);
			yield break;
		}

		private LeagueType get_selected_payload()
		{
			return m_season_list.GetSelectedPayload<LeagueType>();
		}

		protected override void mach_init()
		{
			// These message names must match the strings the handler passes to DoAction,
			// DoImmediateAction and GetValue.
			m_msg_handler_registry.RegisterAction<LeagueType>("SetSeasonCards", init_seasons);
			m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
			m_msg_handler_registry.RegisterRequest("GetSelectedPayload", get_selected_payload);
		}
	}
}
