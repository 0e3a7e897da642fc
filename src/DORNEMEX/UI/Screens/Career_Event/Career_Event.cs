/*
 * Drives the career event screen: a step tracker for the event (workplan, car selection, race, or
 * the offer and hot seat variants), event details, a season status panel, an incentive or hot seat
 * card, and the shared money/fans/momentum bar. All work starts from named messages registered in
 * mach_init; handlers that return nothing are registered as immediate actions, and the coroutine
 * handlers yield on animations played through m_anim_system. show_big_display fills every panel
 * from one BigDisplayParams and animates the display in. set_screen_state snaps the tracker to a
 * state and raises or lowers the preparation panel, and animate_to_new_state plays the
 * step-to-step animations on top of that layout. Two flags, m_display_is_up and
 * m_preparation_is_up, record which panels are presented so that present and unpresent animations
 * play only when the state changes.
 */
using UnityEngine;
using TMPro;

using System.Collections;
using System.Collections.Generic;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.ElementControllers;

using DORNEMEX.Input;
using DORNEMEX.UI.Screens.Career_TabRoot;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Career_Event
{
	public class Career_Event : AMachScreen
	{
		[SerializeField] private TextMeshProUGUI m_progress_title;
		[SerializeField] private TextMeshProUGUI m_progress_track_name;
		[SerializeField] private TextMeshProUGUI m_progress_lap_count;
		[SerializeField] private TextMeshProUGUI m_progress_purse_text;
		[SerializeField] private UnityEngine.UI.Image m_progress_event_logo;
		[SerializeField] private TextMeshProUGUI m_progress_preperation_title;
		/// <summary>
		/// Indexed directly as 0, 1 and 2 by the state methods, so the array must hold at least
		/// three circles. Circle 2 is hidden in the two-step offer and hot seat layouts.
		/// </summary>
		[SerializeField] private ProgressCircle[] m_progress_circles;
		[SerializeField] private ProgressLine[] m_progress_lines;
		[SerializeField] private TextMeshProUGUI m_progress_winner;
		[SerializeField] private SeasonStatus_Panel m_season_status_panel;
		[SerializeField] private TextMeshProUGUI m_season_status_title;
		[SerializeField] private IncentiveContractButton m_incentive_display;
		[SerializeField] private HotSeatVisualDisplay m_hot_seat_visual_display;
		[SerializeField] private ButtonPromptPopOutBar m_button_prompt_pop_out_bar;
		/// <summary>
		/// Matched by their buttonPromptButton value; see find_button and
		/// set_button_prompt_visibility.
		/// </summary>
		[SerializeField] private MUI_ButtonPrompt[] m_button_prompts;
		[SerializeField] private Animator m_animator;

		/// <summary>
		/// Taken from the parent Career_TabRoot in mach_init, so the money, fans and momentum
		/// handlers need mach_init to have run first.
		/// </summary>
		Mach_CareerStatusDisplay m_career_status;

		/// <summary>
		/// Set when the present animation starts and cleared when the unpresent one starts, so it
		/// holds the target state, not the finished one.
		/// </summary>
		bool m_display_is_up;
		/// <summary>
		/// Changed only by set_screen_state, which plays the preparation animation when this flag
		/// disagrees with the requested state.
		/// </summary>
		bool m_preparation_is_up;

		/// <summary>
		/// Named booleans that make the animator and sequence arguments readable at the call sites.
		/// </summary>
		const bool IS_NOT_LOOPING = false;
		const bool DOES_BLOCK = true;
		const bool ALLOWS_SKIPPING = true;
		const bool MUTES_ON_SKIP = true;

		/// <summary>
		/// Pause after the winner banner animation in animate_winner.
		/// </summary>
		const float SHORT_DELAY = .05f;

		/// <summary>
		/// State names played on m_animator. Each present name has an unpresent counterpart.
		/// </summary>
		const string PRESENT_DISPLAY = "PresentDisplay";
		const string UNPRESENT_DISPLAY = "UnpresentDisplay";
		const string PRESENT_INCENTIVE_DISPLAY = "PresentIncentiveDisplay";
		const string UNPRESENT_INCENTIVE_DISPLAY = "UnpresentIncentiveDisplay";
		const string PRESENT_PREPARATION = "PresentPreparation";
		const string UNPRESENT_PREPARATION = "UnpresentPreparation";
		const string PRESENT_WINNER = "PresentWinner";
		const string UNPRESENT_WINNER = "UnpresentWinner";

		/// <summary>
		/// Captions passed to ProgressCircle.SetState for the tracker steps.
		/// </summary>
		const string WORKPLAN_TITLE = "WORKPLAN";
		const string CAR_SELECTION_TITLE = "SELECT CAR";
		const string RACE_TITLE = "RACE";
		const string OFFER_TITLE = "CHECK OFFER";
		const string OFFER_SUCCESS_TITLE = "OFFER RECEIVED";
		const string OFFER_FAIL_TITLE = "NO OFFER";
		const string VIEW_RESULTS_TITLE = "RACE RESULTS";

		protected override void mach_init()
		{
			// Runs before the registrations so that m_career_status is assigned before any handler
			// that uses it can be called.
			init_career_status_display();

			m_msg_handler_registry.RegisterImmediateAction<CareerStatusDisplay>("SetCareerStatusDisplay", set_career_bar_display);

			m_msg_handler_registry.RegisterAction<long>("UpdateMoney", update_money_display);
			m_msg_handler_registry.RegisterAction<long>("UpdateFans", update_fans_display);
			m_msg_handler_registry.RegisterAction("AwardMomentum", award_momentum);

			m_msg_handler_registry.RegisterImmediateAction<ShowButtonPromptsParams>("ShowButtonPrompts", set_button_prompt_visibility);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetAcceptButtonText", set_accept_button_text);
			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);

			m_msg_handler_registry.RegisterAction<BigDisplayParams>("ShowMainDisplay", show_big_display);

			m_msg_handler_registry.RegisterAction<GameState.IncentiveResultDisplay>("UpdateIncentive", update_incentive);
			m_msg_handler_registry.RegisterAction<bool>("ShowPopOutBar", show_button_pop_out_bar);
			m_msg_handler_registry.RegisterAction<EventScreenState>("SetProgressState", set_screen_state);

			m_msg_handler_registry.RegisterAction<EventScreenState>("AnimateNewProgressState", animate_to_new_state);
			m_msg_handler_registry.RegisterAction<string>("AnimateNoOfferWinner", animate_winner);
		}

		protected override IEnumerator mach_transition_on()
		{
			// Both the display and the winner banner are snapped off instantly, so the screen
			// always starts hidden whatever animator state it was left in.
			m_display_is_up = false;

			DORNEMEXAnimator display_off = new DORNEMEXAnimator(m_animator, UNPRESENT_DISPLAY, IS_NOT_LOOPING);
			yield return m_anim_system.PlayTransitionInstantly(display_off);

			DORNEMEXAnimator hide_winner_display = new DORNEMEXAnimator(m_animator, UNPRESENT_WINNER, IS_NOT_LOOPING);
			yield return m_anim_system.PlayTransitionInstantly(hide_winner_display);
		}

		protected override IEnumerator mach_transition_off()
		{
			// Skipped when already hidden, so the exit sound and the unpresent animations do not
			// play on a display that is not shown.
			if (m_display_is_up)
			{
				yield return animate_display_off();
			}
		}

		private GameState.ICareerProgress get_career_progress()
		{
			GameState.ICareerProgress career_progress = GameState.GSProxy.gameState.GetCareerProgress();
			return career_progress;
		}

		/// <summary>
		/// Looks up a league's season through career progress. The parameterless overload at the
		/// end of the class asks the game state directly instead.
		/// </summary>
		private GameState.ISeasonProgress get_season_progress(LeagueType league)
		{
			GameState.ISeasonProgress season_progress = get_career_progress().GetSeasonProgressByLeague(league);
			return season_progress;
		}

		private GameState.ICareerPlayerState get_career_player_state()
		{
			GameState.ICareerPlayerState career_player_state = get_career_progress().GetCareerPlayerState();
			return career_player_state;
		}

		/// <summary>
		/// There are three outcomes. If show is false and the display is up, it animates off. If
		/// show is true, every panel is refilled, and the present animation plays only when the
		/// display was hidden, so a second call just refreshes the data in place. If show is false
		/// and the display is hidden, nothing happens.
		/// </summary>
		IEnumerator show_big_display(BigDisplayParams displayParams)
		{
			if (!displayParams.show && m_display_is_up)
			{
				yield return animate_display_off();

			}

			if (displayParams.show)
			{
				set_week_text(displayParams.currentWeekCount);

				fill_in_progress_display(displayParams);

				fill_in_incentive_display(displayParams);

				fill_in_status_display(displayParams.isHotSeat, displayParams.league, displayParams.team,
					displayParams.eventInfo.id, displayParams.raceCount, displayParams.totalRaceCount,
					displayParams.seasonCount, displayParams.currentWeekCount);

				if (!m_display_is_up)
				{
					// Called before the present animation starts.
					show_screen();
					yield return animate_display_on();
				}
			}
		}

		IEnumerator animate_display_off()
		{
			// The three blocks all block, so they run in order: exit sound, display off, then
			// winner off. That last step clears any banner left by animate_winner.
			m_display_is_up = false;

			DORNEMEXAnimSequence transition_off = new DORNEMEXAnimSequence(new List<IAnimatableSequenceBlock>()
			{
				new DORNEMEXAnimSequenceSound(DORNEMEX.AudioSystem.UISound.ScreenTransitionOut, DOES_BLOCK),
				new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_animator, UNPRESENT_DISPLAY, IS_NOT_LOOPING), DOES_BLOCK),
				new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_animator, UNPRESENT_WINNER, IS_NOT_LOOPING), DOES_BLOCK)
			});
			yield return m_anim_system.PlayTransition(transition_off, ALLOWS_SKIPPING);
		}

		IEnumerator animate_display_on()
		{
			m_display_is_up = true;

			DORNEMEXAnimSequence transition_on = new DORNEMEXAnimSequence(new List<IAnimatableSequenceBlock>()
			{
				new DORNEMEXAnimSequenceSound(DORNEMEX.AudioSystem.UISound.ScreenTransitionIn, DOES_BLOCK),
				new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_animator, PRESENT_DISPLAY, IS_NOT_LOOPING), DOES_BLOCK)
			});
			yield return m_anim_system.PlayTransition(transition_on, ALLOWS_SKIPPING);
		}

		IEnumerator show_button_pop_out_bar(bool show)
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

		/// <summary>
		/// Places the tracker without animation. Every case except HIDE sets all three circles and
		/// both lines and decides whether the third circle, the second line, the lap count and the
		/// purse are visible, so nothing from an earlier layout is left behind. Enum values with no
		/// case here leave the tracker as it is but still request the preparation panel.
		/// </summary>
		IEnumerator set_screen_state(EventScreenState state)
		{
			bool show_preparation = true;

			switch (state)
			{
				case EventScreenState.WORKPLAN:

					m_progress_circles[0].SetState(ProgressCircle.ProgressCircleState.CURRENT, WORKPLAN_TITLE);
					m_progress_lines[0].SetEmpty();

					m_progress_circles[1].SetState(ProgressCircle.ProgressCircleState.FUTURE, CAR_SELECTION_TITLE);
					m_progress_lines[1].gameObject.SetActive(true);
					m_progress_lines[1].SetEmpty();

					m_progress_circles[2].gameObject.SetActive(true);
					m_progress_circles[2].SetState(ProgressCircle.ProgressCircleState.FUTURE, RACE_TITLE);

					m_progress_lap_count.gameObject.SetActive(true);
					m_progress_purse_text.gameObject.SetActive(true);
				break;
				case EventScreenState.CAR_SELECTION:

					m_progress_circles[0].SetState(ProgressCircle.ProgressCircleState.COMPLETED, WORKPLAN_TITLE);
					m_progress_lines[0].SetCompleted();

					m_progress_circles[1].SetState(ProgressCircle.ProgressCircleState.CURRENT, CAR_SELECTION_TITLE);
					m_progress_lines[1].gameObject.SetActive(true);
					m_progress_lines[1].SetEmpty();

					m_progress_circles[2].gameObject.SetActive(true);
					m_progress_circles[2].SetState(ProgressCircle.ProgressCircleState.FUTURE, RACE_TITLE);
					
					m_progress_lap_count.gameObject.SetActive(true);
					m_progress_purse_text.gameObject.SetActive(true);
				break;
				case EventScreenState.RACE:

					m_progress_circles[0].SetState(ProgressCircle.ProgressCircleState.COMPLETED, WORKPLAN_TITLE);
					m_progress_lines[0].SetCompleted();

					m_progress_circles[1].SetState(ProgressCircle.ProgressCircleState.COMPLETED, CAR_SELECTION_TITLE);
					m_progress_lines[1].gameObject.SetActive(true);
					m_progress_lines[1].SetCompleted();

					m_progress_circles[2].gameObject.SetActive(true);
					m_progress_circles[2].SetState(ProgressCircle.ProgressCircleState.CURRENT, RACE_TITLE);
					
					m_progress_lap_count.gameObject.SetActive(true);
					m_progress_purse_text.gameObject.SetActive(true);
				break;

				case EventScreenState.CHECK_OFFER:
					m_progress_circles[0].SetState(ProgressCircle.ProgressCircleState.CHECK_OFFER, OFFER_TITLE);
					m_progress_lines[0].SetEmpty();

					m_progress_circles[1].SetState(ProgressCircle.ProgressCircleState.FUTURE, RACE_TITLE);
					m_progress_lines[1].gameObject.SetActive(false);

					m_progress_circles[2].gameObject.SetActive(false);

					m_progress_lap_count.gameObject.SetActive(true);
					m_progress_purse_text.gameObject.SetActive(true);

				break;

				// With no offer there is no race to show, so the lap count and purse are hidden.
				case EventScreenState.VIEW_NO_OFFER_RESULTS:
					m_progress_circles[0].SetState(ProgressCircle.ProgressCircleState.NO_OFFER, OFFER_TITLE);
					m_progress_lines[0].SetEmpty();

					m_progress_circles[1].SetState(ProgressCircle.ProgressCircleState.CURRENT, VIEW_RESULTS_TITLE);
					m_progress_lines[1].gameObject.SetActive(false);

					m_progress_circles[2].gameObject.SetActive(false);
					
					m_progress_lap_count.gameObject.SetActive(false);
					m_progress_purse_text.gameObject.SetActive(false);

				break;

				case EventScreenState.HOT_SEAT_RACE:
					m_progress_circles[0].SetState(ProgressCircle.ProgressCircleState.COMPLETED, OFFER_SUCCESS_TITLE);
					m_progress_lines[0].SetCompleted();

					m_progress_circles[1].SetState(ProgressCircle.ProgressCircleState.CURRENT, RACE_TITLE);
					m_progress_lines[1].gameObject.SetActive(false);

					m_progress_circles[2].gameObject.SetActive(false);

					m_progress_lap_count.gameObject.SetActive(true);
					m_progress_purse_text.gameObject.SetActive(true);

				break;

				case EventScreenState.HIDE:

					show_preparation = false;

				break;

			}

			// The panel is animated only when its visibility changes. For example, WORKPLAN
			// followed by CAR_SELECTION plays the present animation once, and a later HIDE plays
			// the unpresent animation once.
			if (!m_preparation_is_up && show_preparation)
			{
				m_preparation_is_up = true;

				DORNEMEXAnimator show_preparation_animation = new DORNEMEXAnimator(m_animator, PRESENT_PREPARATION, IS_NOT_LOOPING);
				yield return m_anim_system.PlayTransition(show_preparation_animation);
			}
			else if (m_preparation_is_up && !show_preparation)
			{
				m_preparation_is_up = false;

				DORNEMEXAnimator hide_preparation_animation = new DORNEMEXAnimator(m_animator, UNPRESENT_PREPARATION, IS_NOT_LOOPING);
				yield return m_anim_system.PlayTransition(hide_preparation_animation);
			}
		}

		/// <summary>
		/// Animates one step forward from the layout that set_screen_state or an earlier call left
		/// behind. Each step is marked complete, then its check and the following line's fill are
		/// awaited one after the other, and then the next circle is set as current with no
		/// animation. WORKPLAN, CHECK_OFFER, VIEW_NO_OFFER_RESULTS and unlisted values play
		/// nothing.
		/// </summary>
		IEnumerator animate_to_new_state(EventScreenState state)
		{
			switch (state)
			{
				case EventScreenState.WORKPLAN:


				break;
				case EventScreenState.CAR_SELECTION:

					m_progress_circles[0].SetState(ProgressCircle.ProgressCircleState.COMPLETED, WORKPLAN_TITLE);
					yield return m_progress_circles[0].Anim_Fire_Off_Check();
					yield return m_progress_lines[0].Anim_Fire_Off_Fill();
					
					m_progress_circles[1].SetState(ProgressCircle.ProgressCircleState.CURRENT, CAR_SELECTION_TITLE);
				break;
				// Car selection is passed through rather than checked: circle 1 plays the
				// pass-through animation and both lines fill before the race circle becomes
				// current.
				case EventScreenState.STRAIGHT_TO_RACE:

					m_progress_circles[0].SetState(ProgressCircle.ProgressCircleState.COMPLETED, WORKPLAN_TITLE);
					yield return m_progress_circles[0].Anim_Fire_Off_Check();
					yield return m_progress_lines[0].Anim_Fire_Off_Fill();
					
					m_progress_circles[1].SetState(ProgressCircle.ProgressCircleState.COMPLETED, CAR_SELECTION_TITLE);
					yield return m_progress_circles[1].Anim_Fire_Off_PassThrough();
					yield return m_progress_lines[1].Anim_Fire_Off_Fill();
					
					m_progress_circles[2].SetState(ProgressCircle.ProgressCircleState.CURRENT, RACE_TITLE);
				break;

				case EventScreenState.RACE:

					m_progress_circles[1].SetState(ProgressCircle.ProgressCircleState.COMPLETED, CAR_SELECTION_TITLE);
					yield return m_progress_circles[1].Anim_Fire_Off_Check();
					yield return m_progress_lines[1].Anim_Fire_Off_Fill();

					m_progress_circles[2].SetState(ProgressCircle.ProgressCircleState.CURRENT, RACE_TITLE);

				break;

				case EventScreenState.RACE_COMPLETE:

					m_progress_circles[2].SetState(ProgressCircle.ProgressCircleState.COMPLETED, RACE_TITLE);
					yield return m_progress_circles[2].Anim_Fire_Off_Check();

				break;

				case EventScreenState.CHECK_OFFER:


				break;


				case EventScreenState.VIEW_NO_OFFER_RESULTS:

				break;

				case EventScreenState.VIEW_NO_OFFER_RESULTS_COMPLETE:
					
					m_progress_circles[1].SetState(ProgressCircle.ProgressCircleState.COMPLETED, VIEW_RESULTS_TITLE);
					yield return m_progress_circles[1].Anim_Fire_Off_Check();

				break;

				// The incentive panel is unpresented, the hot seat visual is switched on while the
				// panel is hidden, and then the panel is presented again. After that, the offer
				// step is checked and the race step becomes current.
				case EventScreenState.HOT_SEAT_RACE:
					
					DORNEMEXAnimator prep_animation = new DORNEMEXAnimator(m_animator, UNPRESENT_INCENTIVE_DISPLAY, false);
					yield return m_anim_system.PlayTransition(prep_animation);

					m_hot_seat_visual_display.gameObject.SetActive(true);
					DORNEMEXAnimator awaiting_animation = new DORNEMEXAnimator(m_animator, PRESENT_INCENTIVE_DISPLAY, false);
					yield return m_anim_system.PlayTransition(awaiting_animation);

					m_progress_circles[0].SetState(ProgressCircle.ProgressCircleState.COMPLETED, OFFER_SUCCESS_TITLE);
					yield return m_progress_circles[0].Anim_Fire_Off_Check();
					yield return m_progress_lines[0].Anim_Fire_Off_Fill();
					m_progress_circles[1].SetState(ProgressCircle.ProgressCircleState.CURRENT, RACE_TITLE);
					
				break;

				
				case EventScreenState.HOT_SEAT_COMPLETE:

					m_progress_circles[1].SetState(ProgressCircle.ProgressCircleState.COMPLETED, RACE_TITLE);
					yield return m_progress_circles[1].Anim_Fire_Off_Check();
					
				break;
			}
		}

		IEnumerator animate_winner(string winner_name)
		{
			// Rich text lines: the name in larger white text above a smaller black label.
			m_progress_winner.text = "<size=32px><color=#FFFFFFFF>" + winner_name + "\n<size=22px><color=#000000FF>WINNER";

			DORNEMEXAnimator present_winner_animation = new DORNEMEXAnimator(m_animator, PRESENT_WINNER, IS_NOT_LOOPING);
			yield return m_anim_system.PlayTransition(present_winner_animation);
			// The short wait follows the banner animation before the coroutine ends.
			yield return new WaitForSeconds(SHORT_DELAY);
		}

		/// <summary>
		/// Interaction is passed on to the pop-out bar, and the handler waits for it to finish.
		/// </summary>
		IEnumerator on_interact()
		{
			yield return m_button_prompt_pop_out_bar.OnInteract();
		}

		/// <summary>
		/// Each line of text is built by placing a MachStyleSupplier style string before the value
		/// and another before the caption beneath it. The title and track prefixes come from the
		/// same style.
		/// </summary>
		private void fill_in_progress_display(BigDisplayParams bdp)
		{
			string event_title_font = MachStyleSupplier.verticalStatTitleFont;
			string event_track_font = MachStyleSupplier.verticalStatTitleFont;
			string event_sub_font = MachStyleSupplier.verticalStatSubtitleFont;

			IEventInfo eventInfo = bdp.eventInfo;

			m_progress_title.text = "UP NEXT - RACE " + bdp.raceCount;

			m_progress_track_name.text = event_track_font + bdp.eventInfo.track.trackName + "\n" + event_sub_font + Utility.CareerProgressUtil.GetTrackTypeName(bdp.league, eventInfo).ToUpper();

			TrackSettingsConfig.RaceLengthInfo raceLengthInfo = TrackSettingsConfig.GetRaceLengthInfo(GameState.GSProxy.gameState.GetTrackSettingsData().raceLength);
			// The lap count depends on the race length in track settings and on the event id. For
			// example, 1 gives "LAP" and 3 gives "LAPS". Any count below 2 takes the singular.
			int numLaps = raceLengthInfo.GetLapCountForEvent(eventInfo.id);
			m_progress_lap_count.text = event_track_font + numLaps + "\n" + event_sub_font + "LAP" + (numLaps > 1 ? "S" : string.Empty);

			m_progress_purse_text.text = event_track_font + Utility.StringUtil.MakeCashString(eventInfo.winningsValue) + "\n" + event_sub_font + "PURSE";
			
			m_progress_event_logo.sprite = eventInfo.eventLogo;
			m_progress_preperation_title.text = (bdp.isHotSeat ? "HOT SEAT " : "CAREER ") + "PREPARATION"; 
		}

		/// <summary>
		/// The league logo, hot seat flag, season and week title, and race count are always set.
		/// The team logo, bracket place and playoff displays are set only when is_hot_seat is
		/// false.
		/// </summary>
		private void fill_in_status_display(bool is_hot_seat, LeagueType series, GameState.ITeamDisplay team,
			EventId display_event_id, int race_count, int total_race_count, int season_count, int current_week_count)
		{
			var league_info = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(series);

			m_season_status_panel.SetLeague(league_info.logo);
			m_season_status_panel.SetHotSeat(is_hot_seat);
			m_season_status_panel.SetSeasonTitle(season_count, current_week_count);
			m_season_status_panel.SetRaceCount(race_count, total_race_count);
			

			if (!is_hot_seat)
			{
				m_season_status_panel.SetTeam(team.teamLogo);
				var player_view_model = GameState.GSProxy.gameState.GetSeasonProgressPlayerViewModel();
				var view_model = GameState.GSProxy.gameState.GetSeasonProgressViewModel();

				var bracket_pos = player_view_model.GetBracketPos();
				m_season_status_panel.SetPlaceDisplay(bracket_pos);

				setup_playoff_displays(race_count, player_view_model, view_model);
			}
		}

		/// <summary>
		/// Each panel needs showIncentive and its own data to be visible. Data is filled even when
		/// showIncentive is false. If both hot seat and incentive data are present, only the hot
		/// seat data is filled.
		/// </summary>
		void fill_in_incentive_display(BigDisplayParams displayParams)
		{
			m_hot_seat_visual_display.gameObject.SetActive(displayParams.showIncentive && displayParams.hotSeat != null);
			m_incentive_display.gameObject.SetActive(displayParams.showIncentive && displayParams.incentive != null);

			if (displayParams.hotSeat != null)
			{
				var hotSeat = displayParams.hotSeat;
				m_hot_seat_visual_display.SetData(
					Utility.StringUtil.MakeGoalDescription(hotSeat.finishPosRequired, true),
					displayParams.eventInfo.track.trackName,
					hotSeat.team.teamLogo,
					hotSeat.payout);
			}
			else if (displayParams.incentive != null)
			{
				var incentive = displayParams.incentive;
				((DORNEMEX.UI.Elements.MachElements.IMachListable<DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable>)m_incentive_display).SetData(make_incentive_card(incentive));
			}
		}

		/// <summary>
		/// Only goals[0] is shown, so incentive.goals must be non-empty. For example, numberOfRaces
		/// 3 gives the title "3 Race Incentive Contract" and race text "3 Race" plus
		/// PluralSuffix(3).
		/// </summary>
		MachIncentiveListDataElement make_incentive_card(GameState.IncentiveDisplay incentive)
		{
			var goal_count = incentive.goals.Length;

			return make_incentive_card_data(
				incentive.numberOfRaces + " Race Incentive Contract",
				Utility.StringUtil.MakeCashString(incentive.payout),
				incentive.numberOfRaces + " Race" + Utility.StringUtil.PluralSuffix(incentive.numberOfRaces),
				incentive.goals[0].goalDescription,
				incentive.numberOfRaces,
				incentive.numberOfRacesCompleted,
				incentive.goals[0].numberOfRaces,
				incentive.goals[0].successes,
				incentive.id);
		}

		MachIncentiveListDataElement make_incentive_card_data(string title, string payout_text, string race_text,
			string goal_1_text, int race_task, int race_completed, int goal_1_tasks, int goal_1_completed, IncentiveId payload)
		{
			MachIncentiveListDataElement incentive_card = new MachIncentiveListDataElement(title, payout_text, race_text,
				goal_1_text, race_task, race_completed, goal_1_tasks, goal_1_completed, true, false, false, true);
			// The incentive id is attached as the card's payload.
			incentive_card.SetPayload(payload);
			return incentive_card;
		}

		/// <summary>
		/// A variant that takes a single hot seat goal text instead of race and goal counts.
		/// </summary>
		MachIncentiveListDataElement make_incentive_card_data(string title, string payout_text, string hot_seat_goal,
			IncentiveId payload)
		{
			MachIncentiveListDataElement incentive_card = new MachIncentiveListDataElement(title, payout_text, hot_seat_goal, false, false, true);
			incentive_card.SetPayload(payload);
			return incentive_card;
		}

		void set_week_text(int week_count)
		{
			// For example, week 7 gives "SEASON STATUS - WEEK 7".
			string week_string = "WEEK " + week_count;
			m_season_status_title.text = "SEASON STATUS - " + week_string;
		}

		void set_button_prompt_visibility(ShowButtonPromptsParams p)
		{
			foreach (MUI_ButtonPrompt button_prompt in m_button_prompts)
			{
				switch (button_prompt.buttonPromptButton)
				{
					// The accept prompt is never shown or hidden here. Only its text changes,
					// through set_accept_button_text.
					case CONTROLLER_BUTTONS.ACCEPT:

					break;
					case CONTROLLER_BUTTONS.CANCEL:

						button_prompt.gameObject.SetActive(p.showCancel);

					break;
					case CONTROLLER_BUTTONS.ALT1:

						button_prompt.gameObject.SetActive(p.showAlt1);

					break;
					case CONTROLLER_BUTTONS.ALT2:

						button_prompt.gameObject.SetActive(p.showAlt2);

					break;
				}
			}
		}

		void set_accept_button_text(string text)
		{
			MUI_ButtonPrompt accept_button = find_button(CONTROLLER_BUTTONS.ACCEPT);

			accept_button.SetButtonPromptText(text);
		}

		/// <summary>
		/// Returns the first prompt whose buttonPromptButton matches, or null if none does.
		/// </summary>
		private MUI_ButtonPrompt find_button(CONTROLLER_BUTTONS button_type)
		{
			foreach (MUI_ButtonPrompt button_prompt in m_button_prompts)
			{
				if (button_prompt.buttonPromptButton == button_type)
				{
					return button_prompt;
				}
			}

			return null;
		}
		
		void init_career_status_display()
		{
			// The screen must sit under a Career_TabRoot in the hierarchy.
			m_career_status = GetComponentInParent<Career_TabRoot.Career_TabRoot>().GetCareerStatusDisplay();
		}

		void set_career_bar_display(CareerStatusDisplay display_info)
		{
			m_career_status.SetData(display_info.seasonCount, display_info.moneyCount, display_info.fanCount, display_info.hasMomentum);
		}

		IEnumerator update_money_display(long new_money)
		{
			// UpdateMoney returns a transition that the animation system plays. award_momentum
			// instead waits directly on the bar's coroutine.
			yield return m_anim_system.PlayTransition(m_career_status.UpdateMoney(new_money));
		}

		IEnumerator update_fans_display(long new_fans)
		{
			yield return m_anim_system.PlayTransition(m_career_status.UpdateFans(new_fans));
		}

		IEnumerator award_momentum()
		{
			yield return m_career_status.Anim_GainedMomentum();
		}

		/// <summary>
		/// Collects only goals whose success count rose since the start. For each one it records a
		/// 1-based goal id and the zero-based index of the newly reached success, then plays the
		/// update at the zero-based race index. For example, if goal index 0 rose from 1 to 2
		/// successes after 3 races, it sends race 2, id 1, result 1.
		/// </summary>
		IEnumerator update_incentive(GameState.IncentiveResultDisplay result)
		{
			var goalIds = new List<int>();
			var goalResults = new List<int>();
			var max_goals = 0;

			for( int i = 0; i < result.goals.Length; ++i )
			{
				if (result.goals[i].currentGoal.successes > result.goals[i].initialGoal.successes)
				{
					goalIds.Add(i + 1);
					goalResults.Add(result.goals[i].currentGoal.successes - 1);
					max_goals = DORNEMEXMath.iMax(max_goals, result.goals[i].currentGoal.successes);
				}
			}

			yield return m_incentive_display.Anim_UpdateGoals(result.currentNumberOfRacesCompleted - 1, goalIds.ToArray(), goalResults.ToArray());
			// max_goals is the highest success count among the goals that improved. The
			// all-complete animation plays only when the result succeeded and that count equals
			// the number of races completed.
			if (result.success && result.currentNumberOfRacesCompleted == max_goals)
			{
				yield return m_incentive_display.Anim_AllGoalsComplete();
			}
		}

		/// <summary>
		/// When the chase is active and the player is in it, the bracket sprite is shown. Otherwise
		/// the playoff art is cleared and a countdown may be set.
		/// </summary>
		void setup_playoff_displays(int race_count, GameState.ISeasonProgressPlayerViewModel sppvm, GameState.ISeasonProgressViewModel spvm)
		{
			var chase_active = spvm.IsChaseActive();
			var in_chase = sppvm.IsInChase();
			var bracket_info = spvm.GetCurrentBracketInfo();

			if (chase_active && in_chase)
			{
				m_season_status_panel.SetPlayoff(bracket_info.bracketSprite);
			}
			else
			{
				m_season_status_panel.SetPlayoff(null);
				// We have a countdown if the player HAS NOT made the chase
				int races_to_playoff = bracket_info.numRaces - race_count + 1;

				// The countdown appears only in seasons that have a chase that has not started
				// yet, within five races of it.
				if (get_season_progress().GetSeasonInfo().hasChase && !chase_active && races_to_playoff <= 5)
				{
					m_season_status_panel.SetPlayoffCountdown(races_to_playoff);
				}
			}
		}

		GameState.ISeasonProgress get_season_progress()
		{
			// Reads the season progress directly from the game state, without a league argument.
			GameState.ISeasonProgress season_progress = GameState.GSProxy.gameState.GetSeasonProgress();
			return season_progress;
		}
	}
}
