/*
 * Season home screen view that shows a season's race schedule, the selected race's track details
 * and the player's standing. Named messages are registered in mach_init. SetSelectedSeason must
 * come first: it sets up the race list that the other display methods read the selected race from.
 * Moving left or right updates the race header at once. When the selection really changes, an
 * animation sequence refills the event box while it is faded out. m_current_race_index splits
 * races into finished, current and upcoming for the header color and button labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.UI.Elements;
using DORNEMEX.EventData;

namespace DORNEMEX.UI.Screens.Championship_MachSeasonHome
{
	public class Championship_MachSeasonHome : AMachScreen
	{

		//@Find:Prefab ChampionshipRaceSelectorController
		[SerializeField] ChampionshipRaceSelectorController 	m_race_list_controller;
		/// <summary>
		/// Index of the current race in the season, set in set_selected_season, or 0 when no season
		/// progress is given.
		/// </summary>
		int m_current_race_index;

		//@BlockStart header
		[SerializeField] Image			m_league_logo;
		[SerializeField] Image			m_event_logo;
		[SerializeField] TextMeshProUGUI			m_season_type;
		//@BlockEnd

		//@BlockStart place
		[SerializeField] TextMeshProUGUI			m_place_text;
		[SerializeField] TextMeshProUGUI			m_wins_text;
		[SerializeField] TextMeshProUGUI			m_points_text;
		[SerializeField] TextMeshProUGUI			m_po_points_text;
		//@BlockEnd

		//@BlockStart right_box
		//@Move:Parent ChampionshipRaceSelectorController
		[SerializeField] TextMeshProUGUI			m_race_number_text;
		[SerializeField] TextMeshProUGUI			m_race_type_text;
		[SerializeField] TextMeshProUGUI			m_finished_place_text;
		//@BlockEnd

		//@BlockStart event_display
		[SerializeField] TextMeshProUGUI			m_track_name_text;
		[SerializeField] TextMeshProUGUI			m_track_type_text;
		[SerializeField] TextMeshProUGUI			m_laps_text;
		[SerializeField] TextMeshProUGUI			m_time_of_day_text;
		//@BlockEnd

		//@BlockStart paintjob_button
		//@Move:Parent ChampionshipRaceSelectorController
		[SerializeField] MUI_ButtonPrompt			m_paintjob_button;
		//@BlockEnd

		//@BlockStart accept_button
		[SerializeField] MUI_ButtonPrompt			m_accept_button;
		//@BlockEnd

		//@BlockStart standings_button
		[SerializeField] Animator 					m_season_standings_button_anim;
		[SerializeField] TextMeshProUGUI			m_view_season_standings_button_text;
		//@BlockEnd

		//@BlockStart details_button
		//@Push ChampionshipRaceSelectorController
		[SerializeField] ButtonPromptPopOutBar		    m_button_prompt_pop_out_bar;

		[SerializeField] MUI_ButtonPrompt               m_competition_button;
		//@BlockEnd


		DORNEMEXAnimationSystem	m_local_anim_sys = new DORNEMEXAnimationSystem();

		[SerializeField] Image					m_header_box_for_race;
		[SerializeField] Animator				m_right_box_animator;
		/// <summary>
		/// Built in mach_init: the box fades off, the event display is refilled, then the box fades
		/// back on.
		/// </summary>
		DORNEMEXAnimSequence  						right_box_goes_left;
		DORNEMEXAnimSequence  						right_box_goes_right;


		DORNEMEXAnimationSystem GetAnimSys()
		{
			return m_local_anim_sys;
		}

		/// <summary>
		/// Plays the standings button's non-looping interact animation and waits for it to finish.
		/// </summary>
		IEnumerator on_interact_standings() {
			const bool NO_SKIP = false;
			const bool NO_LOOP = false;
			DORNEMEXAnimator interact_anim = new DORNEMEXAnimator(m_season_standings_button_anim, "VisualOnInteract", NO_LOOP);
			yield return m_anim_system.PlayTransition(interact_anim, NO_SKIP);
		}


		IEnumerator on_interact_race() {
			yield return m_button_prompt_pop_out_bar.OnInteract();
		}

		/// <summary>
		/// The payload is read before and after the move. At the end of the list the selection does
		/// not change, and then no slide animation or event refill is played.
		/// </summary>
		void select_left() {
			int selectedRaceBefore = m_race_list_controller.GetSelectedPayload<int>();
			m_race_list_controller.SelectLeft();
			update_race_number();
			if(selectedRaceBefore != m_race_list_controller.GetSelectedPayload<int>()){
				m_anim_system.PlayDecoration(right_box_goes_left);
			}
		}

		void select_right() {
			int selectedRaceBefore = m_race_list_controller.GetSelectedPayload<int>();
			m_race_list_controller.SelectRight();
			update_race_number();
			if(selectedRaceBefore != m_race_list_controller.GetSelectedPayload<int>()){
				m_anim_system.PlayDecoration(right_box_goes_right);
			}
		}

		/// <summary>
		/// Fills the race header for the selected race. Race numbers are shown from 1, so event 0
		/// is "Race 1". The playoff label comes from the bracket that the event's seasonBracketIdx
		/// points to.
		/// </summary>
		void update_race_number() {
			int event_number = m_race_list_controller.GetSelectedPayload<int>();

			ISeasonProgress season_progress = get_season_progress();
			ISeasonInfo season_info = season_progress.GetSeasonInfo();
			bool bIsChase = season_info.seasonBracketList[season_info.seasonEventList[event_number].seasonBracketIdx].isChase;
			m_race_number_text.text = "Race " + (event_number+1);
			m_race_type_text.text = (bIsChase ? "Playoff " : string.Empty) + "Event Info";
			// A race counts as finished if it lies before the current race, or if the whole season
			// is over. Its stored finish position starts at 0 and is shown as an ordinal of that
			// value plus one.
			if (season_progress.IsSeasonFinished() || event_number < m_current_race_index) {
				ChampionshipState cs = GSProxy.gameState.GetChampionship().GetCurrentChampionshipState();
				int finish_pos = cs.GetSeasonProgressPlayerViewModel().GetFinishPos(event_number) + 1;
				m_header_box_for_race.color = MachStyleSupplier.ChampionshipSubTopBarColorPrevRace;
				m_finished_place_text.text = "Finished " + StringUtil.MakeOrdinalString(finish_pos);
			} else {
				m_header_box_for_race.color = MachStyleSupplier.ChampionshipSubTopBarColorNewRace;
				m_finished_place_text.text = string.Empty;
			}
			// The button label depends on where the race lies: earlier races show results, the
			// current race shows standings, later races show the calendar.
			if (event_number < m_current_race_index) {
				m_view_season_standings_button_text.text = "VIEW RACE RESULTS";
			} else if (event_number == m_current_race_index) {
				m_view_season_standings_button_text.text = "VIEW SEASON STANDINGS";
			} else if (event_number > m_current_race_index) {
				m_view_season_standings_button_text.text = "VIEW CALENDAR";
			}
		}

		/// <summary>
		/// The slide sequences are built here, once, because they need the serialized animator. The
		/// competition button starts hidden until ShowCompetitionButton is sent.
		/// </summary>
		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterImmediateAction<SeasonScheduleParams>("SetSelectedSeason", set_selected_season);
			m_msg_handler_registry.RegisterImmediateAction("FillInEventDisplay", fill_in_event_display);
			m_msg_handler_registry.RegisterImmediateAction("HidePaintjobButton", hide_paintjob_button);
			m_msg_handler_registry.RegisterImmediateAction<SeasonDisplayParams>("SetSeasonDisplay", fill_in_place_display);
			m_msg_handler_registry.RegisterAction<bool>("ShowPopOutBar", show_button_pop_out_bar);
			m_msg_handler_registry.RegisterAction("OnInteractStandings", on_interact_standings);
			m_msg_handler_registry.RegisterAction("OnInteract", on_interact_race);
			m_msg_handler_registry.RegisterRequest<int>("GetSelectedRaceIdx", m_race_list_controller.GetSelectedPayload<int>);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowCompetitionButton", show_competition_button);

            List<IAnimatableSequenceBlock> rightBoxSequenceRight = new List<IAnimatableSequenceBlock>();
            rightBoxSequenceRight.Add(new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_right_box_animator, "Championship_EventBox_Left_FadeOff"), true));
            rightBoxSequenceRight.Add(new DORNEMEXAnimSequenceAction(fill_in_event_display));
            rightBoxSequenceRight.Add(new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_right_box_animator, "Championship_EventBox_Right_FadeOn"), true));

            right_box_goes_right = new DORNEMEXAnimSequence(rightBoxSequenceRight);


            List<IAnimatableSequenceBlock> rightBoxSequenceLeft = new List<IAnimatableSequenceBlock>();
            rightBoxSequenceLeft.Add(new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_right_box_animator, "Championship_EventBox_Right_FadeOff"), true));
            rightBoxSequenceLeft.Add(new DORNEMEXAnimSequenceAction(fill_in_event_display));
            rightBoxSequenceLeft.Add(new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_right_box_animator, "Championship_EventBox_Left_FadeOn"), true));

            right_box_goes_left = new DORNEMEXAnimSequence(rightBoxSequenceLeft);

            ((MonoBehaviour)m_competition_button).gameObject.SetActive(false);
		}

        void show_competition_button(bool show)
        {
            ((MonoBehaviour)m_competition_button).gameObject.SetActive(show);
        }

		IEnumerator show_button_pop_out_bar(bool show) {
			if (show) {
				yield return m_button_prompt_pop_out_bar.Anim_ShowButtonPromptBar();
			} else {
				yield return m_button_prompt_pop_out_bar.Anim_HideButtonPromptBar();
			}
		}

		/// <summary>
		/// The race list is opened on the current race. The event display and the header are filled
		/// after that, since both read the list's selected payload.
		/// </summary>
		void set_selected_season(SeasonScheduleParams season_params) {
			if (season_params.season_progress != null) {
				m_current_race_index = SeasonProgressUtil.GetValidCurrentEventIndex(season_params.season_progress);
			} else {
				m_current_race_index = 0;
			}
			ISeasonProgress season_progress = get_season_progress();

			m_race_list_controller.InitSeasonSchedule(season_params.season_info, m_current_race_index, m_current_race_index, season_progress.IsSeasonFinished(), m_anim_system);
			fill_in_event_display();
			update_race_number();
		}

		ISeasonProgress get_season_progress() {
			ISeasonProgress cur_season=GSProxy.gameState.GetSeasonProgress();
			return cur_season;
		}

		void hide_paintjob_button() {
			m_paintjob_button.gameObject.SetActive(false);
		}

		/// <summary>
		/// Fills the track details for the selected race from the season held in the game state.
		/// The track type name depends on the current league, not on the season passed in.
		/// </summary>
		void fill_in_event_display() {
			ISeasonProgress sp = get_season_progress();
			ISeasonInfo szInfo = sp.GetSeasonInfo();

			int event_number = m_race_list_controller.GetSelectedPayload<int>();
			SeasonEvent seasonEvent=szInfo.seasonEventList[event_number];
			IEventInfo eventInfo = seasonEvent.eventInfo;

			m_event_logo.sprite = eventInfo.eventLogo;
			m_track_name_text.text = eventInfo.track.trackName;
			LeagueType leagueType = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
			m_track_type_text.text = TrackDataUtil.GetTrackTypeNameForTrackAndLeague(eventInfo.track, leagueType);
			TrackSettings.Data tsd=GSProxy.gameState.GetTrackSettingsData();
			// raceLength is treated as a percentage of full length, and the lap count is rounded
			// up. For example, 50 with a 67 lap race gives 0.5 × 67 = 33.5, shown as 34.
			var trackMultiplier=(int)tsd.raceLength*0.01f;
			int adjustedLaps=Mathf.CeilToInt(trackMultiplier*eventInfo.laps);
			m_laps_text.text = adjustedLaps.ToString();
			m_time_of_day_text.text = (eventInfo.timeOfDay == TimeOfDay.DAY) ? "DAY" : "NIGHT";
		}

		/// <summary>
		/// Fills the standing box from the given progress and player view model. The bracket
		/// position starts at 0, so 0 is shown as the ordinal of 1.
		/// </summary>
		void fill_in_place_display(SeasonDisplayParams display_params) {
			ISeasonProgress season_progress = display_params.seasonProgress;
			ISeasonInfo szInfo = season_progress.GetSeasonInfo();
			ISeasonProgressPlayerViewModel season_model = display_params.seasonProgressPlayerViewModel;

			int bracket_pos = season_model.GetBracketPos();

			m_place_text.text = StringUtil.MakeOrdinalString(bracket_pos + 1);
			m_wins_text.text = season_model.GetTotalSeasonWins().ToString();
			m_points_text.text = season_model.GetChampionshipPoints().ToString();
			m_po_points_text.text = season_model.GetPlayoffPoints().ToString();

			m_league_logo.sprite = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().logo;
			m_season_type.text = szInfo.seasonName;
		}
	}
}
