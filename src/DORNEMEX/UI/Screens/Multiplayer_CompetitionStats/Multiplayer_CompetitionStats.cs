/*
 * Displays multiplayer competition stats: a ten-row global leaderboard, a list of past
 * competitions, rank counts and series logos. All behaviour is driven by messages registered in
 * mach_init. The first "UpdateLeaderboard" builds the leaderboard rows with ids "00" to "09", and
 * later calls rewrite those rows in place, padding missing entries with numbered placeholder rows.
 * "ActivateUserBoard" moves input focus between the leaderboard and the past competition list.
 * "GetSelectedUser" returns the platform user id stored on the selected leaderboard row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using TMPro;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using UnityEngine;
using DORNEMEX.Utility;
using DORNEMEX.Types;
using WebAPI.Responses;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Multiplayer_CompetitionStats
{
	public class Multiplayer_CompetitionStats : AMachScreen
	{
		#region Constants
		private const string ANIM_TRANSITION_ON = "TransitionOn";
		private const string ANIM_TRANSITION_OFF = "TransitionOff";
		private const bool IS_SKIPPABLE = false;
		private const bool IS_LOOPING = false;
		/// <summary>
		/// Once built, the leaderboard always has exactly this many rows; entries past the tenth
		/// are ignored.
		/// </summary>
		private const int LEADERBOARD_MAX_ENTRIES = 10;
		#endregion
		#region Serializable Members
		[SerializeField] private TextMeshProUGUI m_a_rank_count;
		[SerializeField] private TextMeshProUGUI m_b_rank_count;
		[SerializeField] private TextMeshProUGUI m_c_rank_count;
		[SerializeField] private GameObject m_no_competition_display;
		[SerializeField] private TextMeshProUGUI m_no_competition_text;
		[SerializeField] private UnityEngine.UI.Image m_leaderboard_title_image;
		[SerializeField] private GameObject m_leaderboard_loading;
		[SerializeField] private MachGlobalLeaderboardVerticalMenuController m_leaderboard_controller;
		[SerializeField] private PreviousCompetitionVerticalMenuController m_past_competition_controller;
		[SerializeField] private GameObject m_past_competition_darkener;
		[SerializeField] private MUI_ButtonPrompt m_accept_button;
		[SerializeField] private MUI_ButtonPrompt m_switch_states_button;
		[SerializeField] private UnityEngine.UI.Image[] m_series_images;
		[SerializeField] private Animator m_anim; 
		#endregion
		#region Member Data
		/// <summary>
		/// Allocated at field initialization so update_leaderboards can test Count on its first
		/// call.
		/// </summary>
		private List<MachMultiplayerGlobalLeaderboardRowDataElement> m_data_list = new List<MachMultiplayerGlobalLeaderboardRowDataElement>();
		#endregion
		
		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down_users);
			m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up_users);
			// "ScrollUp" and "ScrollDown" move the past competition window, while "SelectUp" and
			// "SelectDown" move the leaderboard selection.
			m_msg_handler_registry.RegisterImmediateAction("ScrollDown", select_down_competitions);
			m_msg_handler_registry.RegisterImmediateAction("ScrollUp", select_up_competitions);
			m_msg_handler_registry.RegisterImmediateAction<TournamentClass>("SetLeaderboardImage", set_leaderboard_title);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplaySelectUserButton", display_switch_button);
			m_msg_handler_registry.RegisterImmediateAction<List<int>>("SetRankCounts", set_rank_counts);
			m_msg_handler_registry.RegisterImmediateAction<Sprite>("UpdateSeriesIcon", set_series_logos);
			m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateUserBoard", switch_to_user_controller);
			m_msg_handler_registry.RegisterImmediateAction<List<LeaderboardEntryInfo>>("UpdateLeaderboard", update_leaderboards);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayLeaderboard", show_leaderboard);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayLeaderboardLoading", show_leaderboard_loading);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetWaitingDisplayText", set_waiting_display_text);
			m_msg_handler_registry.RegisterImmediateAction<List<TRNPastEvent>>("InitializePastCompetitions", initialize_past_competitions);
			m_msg_handler_registry.RegisterRequest<string>("GetSelectedUser", get_selected_user);
		}

		protected override IEnumerator mach_transition_on()
		{
			// The base transition finishes first, then the animator state plays without looping
			// and cannot be skipped.
			yield return base.mach_transition_on();
			DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, IS_LOOPING);
			yield return m_anim_system.PlayTransition(transition_on, IS_SKIPPABLE);
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return base.mach_transition_off();
			DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, IS_LOOPING);
			yield return m_anim_system.PlayTransition(transition_off, IS_SKIPPABLE);
		}

		#region Functions
		/// <summary>
		/// Every series image gets the same sprite.
		/// </summary>
		private void set_series_logos(Sprite series_sprite)
		{
			for(int i = 0; i < m_series_images.Length; i++)
			{
				this.m_series_images[i].sprite = series_sprite;
			}
		}

		private void set_rank_counts(List<int> rank_list)
		{
			// Needs at least three values, in the order A, B, C; for example [2, 0, 5] shows "x2",
			// "x0" and "x5".
			m_a_rank_count.text = "x" + rank_list[0].ToString();
			m_b_rank_count.text = "x" + rank_list[1].ToString();
			m_c_rank_count.text = "x" + rank_list[2].ToString();
		}

		private void switch_to_user_controller(bool activate_users)
		{
			// Exactly one of the two controllers is enabled, and the accept prompt and the
			// darkener over past competitions appear only while the leaderboard is active.
			m_leaderboard_controller.SetEnabled(activate_users);
			m_accept_button.gameObject.SetActive(activate_users);

			m_past_competition_controller.SetEnabled(!activate_users);
			m_past_competition_darkener.SetActive(activate_users);
		}

		private void display_switch_button(bool show)
		{
			m_switch_states_button.gameObject.SetActive(show);
		}
		#endregion
		#region Action Handlers
		private void select_up_users()
		{
			m_leaderboard_controller.SelectUp();
		}

		private void select_down_users()
		{
			m_leaderboard_controller.SelectDown();
		}

		private void set_leaderboard_title(TournamentClass rs_class)
		{
			m_leaderboard_title_image.sprite = MultiplayerUtil.RetrieveMultiplayerCompetitionClassLogo(rs_class);
			// Hides the title image when no logo is found for the class.
			m_leaderboard_title_image.gameObject.SetActive(m_leaderboard_title_image.sprite != null);
		}

		private string convert_int_to_data_id(int i)
		{
			// Two-digit, zero-padded row id, for example 3 gives "03" and 12 gives "12";
			// initialize and update use it to address the same rows.
			return i.ToString("00");
		}

		private MachMultiplayerGlobalLeaderboardRowDataElement make_lap_leaderboard_data_element(LeaderboardEntry entry, int row, int pos)
		{
			// The row id comes from the list index, but the shown position comes from the entry,
			// so gaps in positions are displayed as given.
			var ret = new MachMultiplayerGlobalLeaderboardRowDataElement(pos, entry.display_name, entry.is_verified_user, VSUtil.FormatRaceTime(entry.val), convert_int_to_data_id(row));
			ret.SetPayload(entry.platform_user_id);
			return ret;
		}

		private MachMultiplayerGlobalLeaderboardRowDataElement make_leaderboard_data_element(int row)
		{
			// Placeholder row that shows only its number, with an empty-string payload.
			var ret = new MachMultiplayerGlobalLeaderboardRowDataElement(row, convert_int_to_data_id(row));
			ret.SetPayload(string.Empty);
			return ret;
		}

		private void initialize_leaderboards(List<LeaderboardEntryInfo> entry_info_list)
		{
			if(m_data_list == null)
			{
				m_data_list = new List<MachMultiplayerGlobalLeaderboardRowDataElement>();
			}
			var num_valid_entries = 0;
			// A null list is treated as empty; for example 4 entries give 4 real rows followed by
			// 6 placeholders.
			for (int i = 0; entry_info_list != null && i < LEADERBOARD_MAX_ENTRIES && i < entry_info_list.Count; ++i)
			{
				num_valid_entries += 1;
				m_data_list.Add(make_lap_leaderboard_data_element(entry_info_list[i].entryInfo, i, entry_info_list[i].position));
			}

			for (int i = num_valid_entries; i < LEADERBOARD_MAX_ENTRIES; ++i)
			{
				m_data_list.Add(make_leaderboard_data_element(i));
			}

			//Just to be safe, make the first entry selectable
			if(!((DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable)m_data_list[0]).IsSelectable())
			{
				// The first row's id is passed below as the default selection, so it is forced
				// selectable even when it is a placeholder.
				m_data_list[0].SetSelectable(true);
			}
			m_leaderboard_controller.Initialize(m_data_list, m_data_list[0].GetId(), m_anim_system);
		}

		private void update_leaderboards(List<LeaderboardEntryInfo> entry_info_list)
		{
			// The rows are created on the first call, and the loops below then update the new rows
			// as on any later call.
			if(m_data_list.Count < 1)
			{
				initialize_leaderboards(entry_info_list);
			}
			var num_valid_entries = 0;
			// Real entries overwrite their rows in place, become selectable and take the entry's
			// user id as payload, which get_selected_user returns.
			for(int i = 0; entry_info_list != null && i < entry_info_list.Count && i < LEADERBOARD_MAX_ENTRIES; ++i)
			{
				num_valid_entries += 1;
				m_data_list[i].UpdateData(entry_info_list[i].position, entry_info_list[i].entryInfo.display_name, entry_info_list[i].entryInfo.is_verified_user, VSUtil.FormatRaceTime(entry_info_list[i].entryInfo.val));
				m_data_list[i].SetSelectable(true);
				m_data_list[i].SetPayload(entry_info_list[i].entryInfo.platform_user_id);
				m_leaderboard_controller.UpdateDataElement(convert_int_to_data_id(i), m_data_list[i]);
			}

			// Remaining rows go back to placeholders and become unselectable, except row 0, which
			// stays selectable so the list keeps a selectable row when there are no entries.
			for(int i = num_valid_entries; i < LEADERBOARD_MAX_ENTRIES; ++i)
			{
				m_data_list[i].UpdateData(i);
				m_data_list[i].SetSelectable(false);
				if(i == 0)
				{
					m_data_list[i].SetSelectable(true);
				}
				m_leaderboard_controller.UpdateDataElement(convert_int_to_data_id(i), m_data_list[i]);
			}
			// Recomputed after the selectability changes above, so navigation limits match the
			// current rows.
			m_leaderboard_controller.UpdateControllerSelectableEdges();
		}

		private string get_selected_user()
		{
			return m_leaderboard_controller.GetSelectedPayload<string>();
		}

		private void show_leaderboard(bool show)
		{
			// The no-competition panel and the leaderboard are shown as opposites.
			m_no_competition_display.SetActive(!show);
			m_leaderboard_controller.gameObject.SetActive(show);
		}

		private void show_leaderboard_loading(bool show)
		{
			// The no-competition panel is shared by the loading state, so loading shows the panel
			// and its loading object together.
			m_no_competition_display.SetActive(show);
			m_leaderboard_loading.SetActive(show);
		}

		private void set_waiting_display_text(string text)
		{
			m_no_competition_text.text = text;
		}

		//These represent actions called from an input trigger, like the other buttons, so the names mirror each other
		private void select_up_competitions()
		{
			m_past_competition_controller.ShiftWindowUp();
		}

		private void select_down_competitions()
		{
			m_past_competition_controller.ShiftWindowDown();
		}

		private PrevCompetitionDataElement make_blank_competition_data_element(int index)
		{
			var ret = new PrevCompetitionDataElement(index);
			return ret;
		}

		private PrevCompetitionDataElement make_competition_data_element(TRNPastEvent past_event)
		{
			// Looks the event up across all leagues; an unknown event gives null, and
			// initialize_past_competitions skips it.
			IEventInfo event_info = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetEventInfoFromAnyLeagueByEventId(past_event.GetEventId());
			if(event_info == null)
			{
				return null;
			}
			// Shown as a single "start - end" range string.
			var past_event_date = past_event.StartDate + " - " + past_event.EndDate; 
			var tempString = "N/A";
			// Events reported as bogus show "N/A" instead of a formatted race time.
			if(!past_event.IsBogus())
			{
				tempString = VSUtil.FormatRaceTime(past_event.RaceTime);
			}
			// Rank is stored zero-based, so a Rank of 0 is shown as 1.
			var ret = new PrevCompetitionDataElement(event_info.track.trackName, past_event_date, MultiplayerUtil.RetrieveMultiplayerCompetitionClassLogo(past_event.RSClass), past_event.Rank + 1, tempString);
			ret.SetPayload(past_event);
			return ret;
		}

		private void initialize_past_competitions(List<TRNPastEvent> past_list)
		{
			List<PrevCompetitionDataElement> data_list = new List<PrevCompetitionDataElement>();
			int listNum = 0;
			// listNum counts only the events that were kept, so the padding loop below starts
			// after them.
			for(int i = 0; i < past_list.Count; ++i)
			{
				var past_comp = make_competition_data_element(past_list[i]);
				if(past_comp == null)
				{
					continue;
				}
				data_list.Add(past_comp);
				listNum += 1;
			}

			// Pads with blank cards up to the visible size; for example 2 kept events and a
			// visible size of 5 add blanks indexed 2, 3 and 4, and nothing is added once the kept
			// events fill the window.
			for(int i = listNum; i < m_past_competition_controller.GetVisibleListSize(); ++i)
			{
				data_list.Add(make_blank_competition_data_element(i));
			}
			// The first card, real or blank, is the default selection.
			m_past_competition_controller.Initialize(data_list, data_list[0].GetId(), m_anim_system);
		}
		#endregion
	}

	/// <summary>
	/// Result type for the competition stats screen, with a public drop_out flag next to the exit
	/// action.
	/// </summary>
	public class Multiplayer_CompetitionStatsReturn : HandlerReturn 
	{
		public Multiplayer_CompetitionStatsReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
		public bool drop_out;
	}
}
