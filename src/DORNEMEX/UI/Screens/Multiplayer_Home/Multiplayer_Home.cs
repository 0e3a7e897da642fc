/*
 * Drives the multiplayer home screen: online stat counters, a seven-row global leaderboard, a
 * personal best line, one vehicle row per league, an esports banner and the button prompts.
 * mach_init binds message names to handlers, so outside code drives the screen by sending named
 * messages rather than calling members; ShowPopOutBar and OnInteract are bound as coroutines, and
 * GetSelectedUser is a request that returns the selected row's payload. Leaderboard rows live in
 * m_data_list, which is built when SetLeaderboards or DisplayWaiting arrives while it is empty;
 * after that the rows are updated in place and pushed to the controller by their two-digit id.
 * Vehicle rows and accent colours are set once during initialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Multiplayer_Home
{
	public class Multiplayer_Home : AMachScreen
	{
		#region -- Cached references
		// -!- These have SerializeField on them to accomodate the prefab.

		#region - Components

		[SerializeField]
		private GameObject m_resume_text;

		[SerializeField]
		private TextMeshProUGUI m_active_racers;

		[SerializeField]
		private TextMeshProUGUI m_active_lobbies_total;

		[SerializeField]
		private TextMeshProUGUI m_total_races_daily;

		[SerializeField]
		private TextMeshProUGUI m_total_races;

		/// <summary>
		/// Each slot's index is cast to LeagueType in initialize_vehicle_display, so slot n shows
		/// the league whose enum value is n.
		/// </summary>
		[SerializeField]
		private MultiplayerVehicleRow[] m_vehicle_displays;

		[SerializeField]
		private MachGlobalLeaderboardVerticalMenuController m_leaderboard_controller;

		[SerializeField]
		private TextMeshProUGUI m_personal_best_display;

		/// <summary>
		/// ActivateLeaderboardDisplay sets every object here active on true and inactive on false.
		/// </summary>
		[SerializeField]
		private GameObject[] m_non_leaderboard_faders;

		/// <summary>
		/// Every image here is tinted with the online mode colour by init_mode_color.
		/// </summary>
		[SerializeField]
		private Image[] m_accent_backgrounds;

		/// <summary>
		/// The ShowPopOutBar and OnInteract coroutines wait on this bar's animations and
		/// interaction.
		/// </summary>
		[SerializeField]
		private ButtonPromptPopOutBar m_button_prompt_pop_out_bar;

		[SerializeField]
		private MUI_ButtonPrompt m_back_button;

		[SerializeField]
		private MUI_ButtonPrompt m_accept_button;

		[SerializeField]
		private MUI_ButtonPrompt m_alt1_button;

		[SerializeField]
		private MUI_ButtonPrompt m_popout_button;

		[SerializeField]
		private TextMeshProUGUI m_esports_banner_title;

		[SerializeField]
		private TextMeshProUGUI m_esports_banner_tag_text;

		[SerializeField]
		private Animator m_esports_banner_anim;

		#endregion

		#region - Animations

		[SerializeField]
		private Animator m_anim;

		/// <summary>
		/// State names played on m_anim by the transition coroutines.
		/// </summary>
		private const string ANIM_TRANSITION_ON = "TransitionOn";
		private const string ANIM_TRANSITION_OFF = "TransitionOff";

		// animation definitions
		private const bool IS_SKIPPABLE = false;
		private const bool IS_LOOPING = false;

		#endregion
		#endregion

		#region -- Local data
		/// <summary>
		/// Empty until the first build, then holds seven rows, where row i has rank i+1 and id
		/// convert_int_to_data_id(i), e.g. "03" for i = 3. The update, waiting and selection code
		/// indexes 0 to 6 directly and relies on that count.
		/// </summary>
		private List<MachMultiplayerGlobalLeaderboardRowDataElement> m_data_list = new List<MachMultiplayerGlobalLeaderboardRowDataElement>();
		#endregion

		#region -- Callbacks

		private void scroll_down()
		{
			m_leaderboard_controller.SelectDown();
		}

		private void scroll_up()
		{
			m_leaderboard_controller.SelectUp();
		}

		private void update_racers(int count)
		{
			// "N0" adds group separators and no decimals, e.g. 12345 becomes "12,345" under an
			// English culture.
			m_active_racers.text = count.ToString("N0");
		}

		private void update_total_lobbies(int count)
		{
			m_active_lobbies_total.text = count.ToString("N0");
		}

		private void update_daily_races(int count)
		{
			m_total_races_daily.text = count.ToString("N0");
		}

		private void update_total_races(int count)
		{
			m_total_races.text = count.ToString("N0");
		}

		private void set_accept_text(string title)
		{
			m_accept_button.SetButtonPromptText(title);
		}

		private void set_back_text(string title)
		{
			m_back_button.SetButtonPromptText(title);
		}

		private void show_alt1_button(bool show)
		{
			m_alt1_button.gameObject.SetActive(show);
		}

		private void show_accept_button(bool show)
		{
			m_accept_button.gameObject.SetActive(show);
		}

		private void set_alt1_button_text(string title)
		{
			m_alt1_button.SetButtonPromptText(title);
		}

		private void set_popout_text(string title)
		{
			m_popout_button.SetButtonPromptText(title);
		}

		private string get_user()
		{
			// Returns the platform_user_id payload of a filled row, or the empty string set on
			// placeholder rows.
			return m_leaderboard_controller.GetSelectedPayload<string>();
		}

		private void display_resume_text(bool display)
		{
			m_resume_text.SetActive(display);
		}

		private void activate_leaderboard_display(bool activate)
		{
			foreach (GameObject fader in m_non_leaderboard_faders)
			{
				fader.SetActive(activate);
			}
		}

		private void enable_leaderboard_controller(bool enable)
		{
			m_leaderboard_controller.SetEnabled(enable);
		}

		#endregion

		#region -- Interact

		private IEnumerator on_interact()
		{
			// The handler finishes only when the pop-out bar's interaction coroutine finishes.
			yield return m_button_prompt_pop_out_bar.OnInteract();
		}

		private IEnumerator show_button_pop_out_bar(bool show)
		{
			if (show)
			{
				yield return m_button_prompt_pop_out_bar.Anim_ShowButtonPromptBar();
			}
			else
			{
				yield return m_button_prompt_pop_out_bar.Anim_HideButtonPromptBar();
			}
		}
		#endregion

		#region -- ESPORTS

		private void update_esports_banner_count(int tournament_count)
		{
			// e.g. 3 gives "3 ACTIVE".
			m_esports_banner_tag_text.text = tournament_count + " ACTIVE";
		}

		private void show_esports_banner(bool show)
		{
			if (show)
			{
				// The banner plays through PlayDecoration and is not awaited, unlike the screen
				// transitions, which go through PlayTransition.
				DORNEMEXAnimator anim = new DORNEMEXAnimator(m_esports_banner_anim, "VisualTransitionOn", false);
				m_anim_system.PlayDecoration(anim);
			}
			else
			{
				DORNEMEXAnimator anim = new DORNEMEXAnimator(m_esports_banner_anim, "VisualTransitionOff", false);
				m_anim_system.PlayDecoration(anim);
			}
		}

		private void set_esports_title(string text)
		{
			m_esports_banner_title.text = text;
		}
		#endregion

		#region -- Stat Screen

		private MachMultiplayerGlobalLeaderboardRowDataElement make_lap_leaderboard_data_element(WebAPI.Responses.LeaderboardEntry entry, int pos)
		{
			// Rank is pos+1 and the value is a formatted lap time; the payload carries the user id
			// for GetSelectedUser.
			MachMultiplayerGlobalLeaderboardRowDataElement r_val = new MachMultiplayerGlobalLeaderboardRowDataElement(
				(pos + 1),
				entry.display_name,
				entry.is_verified_user,
				VSUtil.FormatLapTime(entry.val),
				convert_int_to_data_id(pos)
				);
			r_val.SetPayload<string>(entry.platform_user_id);
			return r_val;
		}

		private MachMultiplayerGlobalLeaderboardRowDataElement make_count_leaderboard_data_element(WebAPI.Responses.LeaderboardEntry entry, int pos)
		{
			// Count boards are floored, so a val of 12.9 shows "12".
			int intval = Mathf.FloorToInt(entry.val);

			MachMultiplayerGlobalLeaderboardRowDataElement r_val = new MachMultiplayerGlobalLeaderboardRowDataElement(
				(pos + 1),
				entry.display_name,
				entry.is_verified_user,
				intval.ToString(),
				convert_int_to_data_id(pos)
				);
			r_val.SetPayload<string>(entry.platform_user_id);
			return r_val;
		}

		private MachMultiplayerGlobalLeaderboardRowDataElement make_leaderboard_data_element(int pos)
		{
			MachMultiplayerGlobalLeaderboardRowDataElement r_val = new MachMultiplayerGlobalLeaderboardRowDataElement((pos + 1), convert_int_to_data_id(pos));
			r_val.SetPayload<string>(string.Empty); // used to designate a selectable element...
			return r_val;
		}

		private void initialize_leaderboards(LeaderboardEntryInfo entry_info)
		{
			// i is declared outside the loop so the placeholder loop carries on from where this
			// one stops; a null entryList skips this loop. E.g. four entries give rows 0 to 3
			// filled and rows 4 to 6 as placeholders, and entries past the seventh are ignored.
			int i = 0;
			for (; entry_info.entryList != null && i < 7 && i < entry_info.entryList.Length; ++i)
			{
				if (entry_info.boardType == LeaderboardSearchParams.LeaderboardType.FASTESTLAP)
				{
					m_data_list.Add(make_lap_leaderboard_data_element(entry_info.entryList[i], i));
				}
				else
				{
					m_data_list.Add(make_count_leaderboard_data_element(entry_info.entryList[i], i));
				}
			}

			// if we have any missing elements that need initing.
			for (; i < 7; ++i)
			{
				m_data_list.Add(make_leaderboard_data_element(i));
			}

			// force the first menu to be 'selectable'.
			if (!((IMachMenuButtonDisplayable)m_data_list[0]).IsSelectable())
			{
				m_data_list[0].SetSelectable(true);
			}

			// have the controller initialize the leaderboard based on the data elements we've initialized...
			// normally I would cran up this to a parent controller that has the local logic and a child controller overrides it...
			// but I don't think it will be used anywhere else.
			m_leaderboard_controller.Initialize(m_data_list, m_data_list[0].GetId(), m_anim_system);
		}

		private void update_leaderboards(LeaderboardEntryInfo entry_info)
		{
			// The first call builds the rows and returns; later calls overwrite the existing seven
			// elements, so the controller keeps the same ids.
			if (m_data_list.Count < 1)
			{
				initialize_leaderboards(entry_info);
				return;
			}

			int i = 0;
			for (; entry_info.entryList != null && i < entry_info.entryList.Length && i < 7; ++i)
			{
				if (entry_info.boardType == LeaderboardSearchParams.LeaderboardType.FASTESTLAP)
				{
					// The board type is checked on each entry: FASTESTLAP shows a lap time, any
					// other type shows the floored count, matching the two builders used at first
					// build.
					m_data_list[i].UpdateData(i + 1, entry_info.entryList[i].display_name, entry_info.entryList[i].is_verified_user, VSUtil.FormatLapTime(entry_info.entryList[i].val));
				}
				else
				{
					m_data_list[i].UpdateData(i + 1, entry_info.entryList[i].display_name, entry_info.entryList[i].is_verified_user, Mathf.FloorToInt(entry_info.entryList[i].val).ToString());
				}

				// Filled rows are always made selectable, get the entry's user id as payload, and
				// are pushed to the controller under the same id.
				m_data_list[i].SetSelectable(true);
				m_data_list[i].SetPayload<string>(entry_info.entryList[i].platform_user_id);
				m_leaderboard_controller.UpdateDataElement(convert_int_to_data_id(i), m_data_list[i]);
			}

			// Leftover rows keep only their rank, become unselectable and get an empty payload.
			// With no entries, i is still 0, so row 0 goes through the override below.
			for (; i < 7; ++i)
			{
				m_data_list[i].UpdateData(i + 1);
				m_data_list[i].SetSelectable(false);
				m_data_list[i].SetPayload<string>(string.Empty);
				// -!- For the sake of honesty but of forcing the 'top' choice to be able to 'pop_out'
				// if they are the only persons a head... since we are making them selectable...
				if (i == 0)
				{
					m_data_list[i].SetSelectable(true);
				}
				m_leaderboard_controller.UpdateDataElement(convert_int_to_data_id(i), m_data_list[i]);
			}

			// Called once, after all seven rows have their final selectable flags.
			m_leaderboard_controller.UpdateControllerSelectableEdges();
		}

		private MachBasicMenuDataElement make_menu_data_element(string label)
		{
			// The label doubles as the payload.
			MachBasicMenuDataElement r_val = new MachBasicMenuDataElement(label);
			r_val.SetPayload<string>(label);
			return r_val;
		}

		private void display_waiting_display(bool display)
		{
			if (display)
			{
				// Builds the seven rows from a default LeaderboardEntryInfo if none exist yet, so
				// the blanking loop below can index 0 to 6. A false flag changes nothing.
				if (m_data_list.Count < 1)
				{
					initialize_leaderboards(new LeaderboardEntryInfo());
				}

				for (int i = 0; i < 7; ++i)
				{
					// Each row is blanked and pushed under its id, so the controller shows empty
					// rows until the next SetLeaderboards.
					m_data_list[i].SetAsBlank();
					m_leaderboard_controller.UpdateDataElement(convert_int_to_data_id(i), m_data_list[i]);
				}
			}
		}

		private void set_pb_display(float time)
		{
			// A negative time hides the line; 0 up to just under 1 shows "Personal Best: ---";
			// 75.3 shows "Personal Best: " followed by FormatLapTime(75.3).
			if (time < 0f)
			{
				m_personal_best_display.gameObject.SetActive(false);
			}
			else
			{
				m_personal_best_display.gameObject.SetActive(true);
				string pb_text = "Personal Best: ";
				if (time < 1.0f)
				{
					pb_text += "---";
				}
				else
				{
					pb_text += VSUtil.FormatLapTime(time);
				}
				m_personal_best_display.text = pb_text;
			}
		}
		#endregion

		#region -- Set Ups

		private void init_mode_color()
		{
			for (int i = 0; i < m_accent_backgrounds.Length; ++i)
			{
				m_accent_backgrounds[i].color = MachStyleSupplier.modeColorOnline;
			}
			// The four stat counters use the online accent colour; the backgrounds above use the
			// online mode colour.
			m_active_racers.color = MachStyleSupplier.modeAccentOnline;
			m_active_lobbies_total.color = MachStyleSupplier.modeAccentOnline;
			m_total_races_daily.color = MachStyleSupplier.modeAccentOnline;
			m_total_races.color = MachStyleSupplier.modeAccentOnline;
		}

		protected override void mach_init()
		{
			base.mach_init();

			// DisplayUserButton and DisplayAlt1Button both map to show_alt1_button.
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayResumeDisplay", display_resume_text);
			m_msg_handler_registry.RegisterImmediateAction<int>("UpdateRacers", update_racers);
			m_msg_handler_registry.RegisterImmediateAction<int>("UpdateTotalLobbies", update_total_lobbies);
			m_msg_handler_registry.RegisterImmediateAction<int>("UpdateDailyRaces", update_daily_races);
			m_msg_handler_registry.RegisterImmediateAction<int>("UpdateTotalRaces", update_total_races);
			m_msg_handler_registry.RegisterImmediateAction<LeaderboardEntryInfo>("SetLeaderboards", update_leaderboards);
			m_msg_handler_registry.RegisterImmediateAction<float>("SetPersonalBest", set_pb_display);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayWaiting", display_waiting_display);
			m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateLeaderboardDisplay", activate_leaderboard_display);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayUserButton", show_alt1_button);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetAcceptButtonText", set_accept_text);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetPopoutText", set_popout_text);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetBackButtonText", set_back_text);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayAlt1Button", show_alt1_button);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayAcceptButton", show_accept_button);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetAlt1ButtonText", set_alt1_button_text);
			m_msg_handler_registry.RegisterImmediateAction<bool>("EnableLeaderboardUserSelection", enable_leaderboard_controller);

			m_msg_handler_registry.RegisterImmediateAction("ScrollUp", scroll_up);
			m_msg_handler_registry.RegisterImmediateAction("ScrollDown", scroll_down);

			// Unlike the immediate actions, ShowPopOutBar and OnInteract bind IEnumerator
			// handlers.
			m_msg_handler_registry.RegisterAction<bool>("ShowPopOutBar", show_button_pop_out_bar);
			m_msg_handler_registry.RegisterImmediateAction<int>("UpdateESportsBannerCount", update_esports_banner_count);
			m_msg_handler_registry.RegisterImmediateAction<bool>("ShowESportsBanner", show_esports_banner);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetESportsTitle", set_esports_title);

			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);

			// GetSelectedUser is a request whose string result comes from get_user.
			m_msg_handler_registry.RegisterRequest<string>("GetSelectedUser", get_user);

			// Vehicle rows and colours are set up after all handlers are registered.
			initialize_vehicle_display();
			init_mode_color();
		}

		// transition on
		protected override IEnumerator mach_transition_on()
		{
			// The base transition runs to completion before this screen's own TransitionOn
			// animation starts.
			yield return base.mach_transition_on();

			var transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, IS_LOOPING);
			yield return this.m_anim_system.PlayTransition(transition_on, IS_SKIPPABLE);
		}

		// transition off
		protected override IEnumerator mach_transition_off()
		{
			// The base transition-off runs first, then TransitionOff plays on m_anim.
			yield return base.mach_transition_off();

			var transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, IS_LOOPING);
			yield return this.m_anim_system.PlayTransition(transition_off, IS_SKIPPABLE);
		}

		private void initialize_vehicle_display()
		{
			int i = 0;
			// i stays 0, so each league shows the driver in selected slot 0 for that league. The
			// persona is found across all leagues by its base_persona_id, and the row pairs its
			// driver name and car number image with the league logo.
			for (int ichamp = 0; ichamp < m_vehicle_displays.Length; ++ichamp)
			{
				LeagueType cur_league = (LeagueType)ichamp;
				ILeagueInfo cur_league_info = LeagueManager.Instance.GetLeagueInfo(cur_league);
				GameState.ISelectedDriverInfo driver_info = GameState.GSProxy.gameState.GetSelectedDrivers().GetForLeague(cur_league, i);
				IPersona persona = LeagueManager.Instance.GetPersonaFromAnyLeagueByPersonaId(driver_info.base_persona_id);
				((IMachListable<IMachMenuButtonDisplayable>)m_vehicle_displays[ichamp]).SetData(make_vehicle_row_data(persona, cur_league_info.logo));
			}
		}

		#endregion

		#region -- Utils

		private MultiplayerVehicleRowDataElement make_vehicle_row_data(IPersona persona, Sprite league_logo)
		{
			return new MultiplayerVehicleRowDataElement(
				persona.driverName,
				PersonaAssetWarehouse.GetCarNumberImage(persona),
				league_logo,
				true,
				false,
				true);
		}

		private static string convert_int_to_data_id(int i)
		{
			// "00" pads to two digits: 0 gives "00" and 6 gives "06". Building and updating both
			// use this, so UpdateDataElement targets the ids Initialize registered.
			return i.ToString("00");
		}
		#endregion
	}
}
