/*
 * Lists the seasons of one league in a vertical popup menu and shows which tracks the highlighted
 * season includes. "SetSeasonCards" receives the league and the season to preselect. It filters
 * the championship season list to that league, sets the league logo, and fills the menu. Every
 * selection move calls update_tracks_included, which refills the fixed track slots from the newly
 * selected season, so the track panel always matches the highlighted entry.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Championship_TypePopup
{
	public class Championship_TypePopup : AMachScreen
	{
		[SerializeField]
		private PopupVerticalMenuController_N19 m_season_list;

		[SerializeField]
		private PopupMenuButton_N19 m_button_prefab;

		[SerializeField]
		private Transform m_button_attach_point;

		[SerializeField]
		private Image m_series_logo;

		[SerializeField]
		private TrackPlaceListItem[] m_track_list_items;

		/// <summary>
		/// The track panel is refreshed after the list moves, because it reads the list's new
		/// selection.
		/// </summary>
		private void select_up()
		{
			m_season_list.SelectUp();
			update_tracks_included();
		}

		private void select_down()
		{
			m_season_list.SelectDown();
			update_tracks_included();
		}

		private IEnumerator on_interact()
		{
			yield return m_season_list.Interact();
		}

		/// <summary>
		/// The new button is parented under the attach point and its local position and scale are
		/// reset, so it takes on the layout of the attach point.
		/// </summary>
		private PopupMenuButton_N19 instantiate_vertical_button()
		{
			PopupMenuButton_N19 button = Object.Instantiate(m_button_prefab);
			button.transform.SetParent(m_button_attach_point);
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one;
			return button;
		}

		private PopupMenuDataElement_N19 make_data_element(ISeasonInfo si)
		{
			PopupMenuDataElement_N19 data_element = new PopupMenuDataElement_N19(si.seasonName);
			data_element.SetPayload(si.id);
			return data_element;
		}

		/// <summary>
		/// Example: the seasons are A (cup), B (truck) and C (cup), the league is cup, and the
		/// preselected season is C. The elements become [A, C] and starting_element_id becomes 1,
		/// because current_id counts only matching seasons.
		/// </summary>
		private IEnumerator init_seasons(Championship_TypeInit season_series_selected)
		{
			List<PopupMenuDataElement_N19> series_data_elements = new List<PopupMenuDataElement_N19>();
			ISeasonList seasons = GSProxy.gameState.GetGameDataProvider().championshipSeasonList;
			List<PopupMenuButton_N19> attached_buttons = new List<PopupMenuButton_N19>();
			bool first = false;
			int starting_element_id = -1;
			int current_id = 0;
			foreach (ISeasonInfo season in seasons)
			{
				if (season.leagueType != season_series_selected.league_selection)
				{
					continue;
				}
				// Buttons are capped at the list's visible size, while every matching season still
				// gets a data element.
				if (attached_buttons.Count < m_season_list.GetVisibleListSize())
				{
					attached_buttons.Add(instantiate_vertical_button());
				}
				series_data_elements.Add(make_data_element(season));
				if (season.id == season_series_selected.season_selection)
				{
					starting_element_id = current_id;
				}
				// Only the first matching season sets the logo.
				if (!first)
				{
					first = true;
					m_series_logo.sprite = season.seasonLogo;
				}
				current_id++;
			}
			// If the preselected season is not among the matches, the first season is used. This
			// requires at least one season of the league, or index 0 does not exist.
			string init_element_id = ((starting_element_id == -1) ? series_data_elements[0].GetId() : series_data_elements[starting_element_id].GetId());
			m_season_list.Initialize(series_data_elements, attached_buttons, init_element_id, m_anim_system);
			// The track panel is filled here for the initial selection, since no select_up or
			// select_down call has happened yet.
			update_tracks_included();
			yield break;
		}

		private SeasonId get_selected_payload()
		{
			return m_season_list.GetSelectedPayload<SeasonId>();
		}

		/// <summary>
		/// Fills every track slot from the selected season. Slots beyond the season's event count
		/// keep their number but use the "not filled" color and get an empty track name. Example: 3
		/// events and 5 slots leaves slots "4" and "5" empty.
		/// </summary>
		private void update_tracks_included()
		{
			SeasonId selection = get_selected_payload();
			ISeasonInfo season = SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(selection);
			for (int i = 0; i < m_track_list_items.Length; i++)
			{
				if (i < season.seasonEventList.Count)
				{
					// An event counts as a chase race when the bracket its seasonBracketIdx points
					// to has isChase set. This choice switches both the number color and the
					// track-name color.
					bool isSeasonChase = season.seasonBracketList[season.seasonEventList[i].seasonBracketIdx].isChase;
					m_track_list_items[i].place_text.text = (i + 1).ToString();
					m_track_list_items[i].place_text.color = (isSeasonChase ? MachStyleSupplier.championshipChaseTrackListNumberFilled : MachStyleSupplier.championshipTrackListNumberFilled);
					m_track_list_items[i].track_text.text = season.seasonEventList[i].eventInfo.track.trackName;
					m_track_list_items[i].track_text.color = (isSeasonChase ? MachStyleSupplier.championshipChaseTrackListTrackName : MachStyleSupplier.championshipTrackListTrackName);
				}
				else
				{
					m_track_list_items[i].place_text.text = (i + 1).ToString();
					m_track_list_items[i].place_text.color = MachStyleSupplier.championshipTrackListNumberNotfilled;
					m_track_list_items[i].track_text.text = string.Empty;
				}
			}
		}

		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterAction<Championship_TypeInit>("SetSeasonCards", init_seasons);
			m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
			m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
			m_msg_handler_registry.RegisterRequest("GetSelectedPayload", get_selected_payload);
		}
	}
}
