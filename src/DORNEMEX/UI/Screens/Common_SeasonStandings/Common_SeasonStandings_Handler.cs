/*
 * Drives a season standings screen. The handler builds a SeasonDisplayInfo from one of two sources
 * and sends it to the screen through named actions: career progress for a chosen league, or the
 * single game-state season. In career mode, mach_init builds the list of leagues the player takes
 * part in once, using SeasonStandingsUtil, and the second alternate button cycles through that
 * list. Each cycle rebuilds every display and marks the series as switched, which
 * changes_were_made reports. Cancel sets an HA_BACK return and ends the update loop, and returning
 * from a child screen reloads the display for the league manager's current league.
 */
using DORNEMEX.Types;
using DORNEMEX.UI.ElementControllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Screens.Common_SeasonStandings
{
	// Define the screens return value
	public class Common_SeasonStandingsReturn : DORNEMEX.UI.MachUI.HandlerReturn 
	{
		public enum STATE
		{
			BACK,
			POINTS,
		}
		public STATE next_state;

		public Common_SeasonStandingsReturn(DORNEMEX.UI.MachUI.HandlerAction action_to_exit)
			: base(action_to_exit)
		{
		}
	}

	public class Common_SeasonStandingsHandler : DORNEMEX.UI.MachUI.AMachScreenHandler<Common_SeasonStandingsReturn>
	{
		/// <summary>
		/// Refreshed from the season info on every set_all_displays call and passed on to
		/// SeasonDisplayInfo.
		/// </summary>
		private bool m_has_chase;
		private LeagueType m_current_league;
		private bool m_career_mode;
		/// <summary>
		/// Event index preselected on the screen; it comes from the constructor and, in career
		/// mode, is replaced by the season's current valid event index whenever a display reset is
		/// requested.
		/// </summary>
		private int m_starting_event_idx;
		/// <summary>
		/// Set once the player cycles leagues; changes_were_made reports it and cancel_changes
		/// clears it.
		/// </summary>
		private bool m_switched_series;
		/// <summary>
		/// Leagues the alternate button can cycle through; filled once by
		/// initialize_showable_leagues, and holding only the starting league outside career mode.
		/// </summary>
		List<LeagueType> m_showable_leagues = new List<LeagueType>();

		public Common_SeasonStandingsHandler(LeagueType selected_league, bool career_mode, int start_event_idx) : base(typeof(Common_SeasonStandings).ToString(), DORNEMEX.UI.MachUI.HandlerAction.HA_PRESENT)
		{
			m_current_league = selected_league;
			m_career_mode = career_mode;
			m_starting_event_idx = start_event_idx;
		}

		protected override bool m_uses_screen_history_system
		{
			get
			{
				return false;
			}
		}

		protected override void mach_init()
		{
			base.mach_init();
			initialize_showable_leagues();
			// The showable leagues must be built first, because set_all_displays uses their count
			// to decide whether the league button is shown.
			set_all_displays(m_current_league, false);
		}

		void set_all_displays(LeagueType league, bool reset_selected_event)
		{
			// Outside career mode the league argument is ignored here and the single game-state
			// season is used.
			ISeasonProgress currentSeasonProgress = get_season_progress(league);
			m_screen.DoImmediateAction("SetPlayer", currentSeasonProgress.GetPlayerParticipantId());
			m_screen.DoImmediateAction("SetLeagueLogo", InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league).logo);
			m_has_chase = currentSeasonProgress.GetSeasonInfo().hasChase;
			// The league button appears only when there are at least two leagues to cycle through.
			m_screen.DoImmediateAction("ShowLeagueButton", m_showable_leagues.Count > 1);
			if (m_career_mode)
			{
				// League cycling and child-screen returns pass true and move the selection to the
				// season's current valid event; the first display from mach_init keeps the
				// constructor's index.
				if (reset_selected_event)
				{
					m_starting_event_idx = SeasonProgressUtil.GetValidCurrentEventIndex(currentSeasonProgress);
				}
				// Career displays read the view models for the given league and pass false for
				// starting in the chase view.
				SeasonDisplayInfo rfi = new SeasonDisplayInfo(get_career_progress().GetSeasonProgressPlayerViewModelByLeague(league),
															  get_career_progress().GetSeasonProgressViewModelByLeague(league),
															  currentSeasonProgress.GetSeasonInfo(),
															  m_starting_event_idx,
															  SeasonProgressUtil.GetValidCurrentEventIndex(currentSeasonProgress),
															  false,
															  m_has_chase,
															  m_career_mode);

				m_screen.DoImmediateAction("SetDisplay", rfi);
			}
			else
			{
				// Outside career mode the view models come from the game state whatever league was
				// passed, and the start-in-chase flag takes the value of hasChase.
				SeasonDisplayInfo rfi = new SeasonDisplayInfo(GSProxy.gameState.GetSeasonProgressPlayerViewModel(),
					GSProxy.gameState.GetSeasonProgressViewModel(),
					GSProxy.gameState.GetSeasonProgress().GetSeasonInfo(),
					m_starting_event_idx,
					SeasonProgressUtil.GetValidCurrentEventIndex(),
					m_has_chase,
					m_has_chase,
					m_career_mode);

				m_screen.DoImmediateAction("SetDisplay", rfi);
			}
		}

		protected override IEnumerator mach_update()
		{
			// Example: with showable leagues [A, C] and current league C this gives 1; a league
			// missing from the list gives -1, which the first cycle advances to 0.
			int current_league_idx = m_showable_leagues.FindIndex(x => x == m_current_league);
			bool m_should_exit = false;
			while (!m_should_exit)
			{
				// did_yield is never set in this loop, so each pass ends by waiting one frame.
				bool did_yield = false;

				// Listen for input 
				if (m_input_state.UP)
				{
					m_screen.DoImmediateAction("SelectUp");
				}
				else if (m_input_state.DOWN)
				{
					m_screen.DoImmediateAction("SelectDown");
				}
				else if (m_input_state.LEFT)
				{
					m_screen.DoImmediateAction("SelectLeft");
				}
				else if (m_input_state.RIGHT)
				{
					m_screen.DoImmediateAction("SelectRight");
				}
				else if (m_input_state.CANCEL_BTN)
				{
					SetReturnValue(new Common_SeasonStandingsReturn(DORNEMEX.UI.MachUI.HandlerAction.HA_BACK));
					m_should_exit = true;
				}
				else if (m_input_state.ALT1_BTN)
				{
					if (m_showable_leagues.Count > 1)
					{
						play_sound(DORNEMEX.UI.MachUI.HandlerAction.HA_OPTION);
						// Wraps around: with 3 showable leagues, index 2 advances to 3 and resets
						// to 0.
						current_league_idx++;
						if (current_league_idx >= m_showable_leagues.Count)
						{
							current_league_idx = 0;
						}
						set_all_displays(m_showable_leagues[current_league_idx], true);
						m_switched_series = true;
					}
				}
				else if (m_input_state.ALT2_BTN)
				{
					m_screen.DoImmediateAction("ToggleView");
				}
				if (!did_yield) yield return null;
			}
		}

		public override Common_SeasonStandingsReturn GetExitValue()
		{
			return new Common_SeasonStandingsReturn(DORNEMEX.UI.MachUI.HandlerAction.HA_EXIT);
		}

		protected override bool changes_were_made()
		{
			return m_switched_series;
		}

		protected override IEnumerator cancel_changes(bool save)
		{
			m_switched_series = false;
			yield return base.cancel_changes(save);
		}

		protected override void child_screen_activated()
		{
			// Takes the league from the league manager rather than from the cycled index, and
			// resets the selected event.
			m_current_league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
			set_all_displays(m_current_league, true);
		}

		protected override string get_tab_name()
		{
			return "Season Standings";
		}

		ISeasonProgress get_season_progress(LeagueType league)
		{
			return m_career_mode ? get_career_progress().GetSeasonProgressByLeague(league) : GSProxy.gameState.GetSeasonProgress();
		}

		DORNEMEX.GameState.ICareerProgress get_career_progress()
		{
			return GSProxy.gameState.GetCareerProgress();
		}

		void initialize_showable_leagues()
		{
			if (m_career_mode)
			{
				// Checks LeagueType values 0 through 3 in order, so the cycling order follows the
				// enum order.
				for (int i = 0; i < 4; i++)
				{
					LeagueType league = (LeagueType)i;
					if (SeasonStandingsUtil.IsPlayerInvolvedInLeague((LeagueType)i))
					{
						m_showable_leagues.Add(league);
					}
				}
			}
			else
			{
				m_showable_leagues.Add(m_current_league);
			}
		}
	}

	/// <summary>
	/// Bundles everything the standings screen's SetDisplay action receives; the constructor's
	/// current_selected_event_index is stored as prevSelectedEventIndex.
	/// </summary>
	public struct SeasonDisplayInfo
	{
		public ISeasonProgressPlayerViewModel season_player_progress;
		public ISeasonProgressViewModel viewModel;
		public ISeasonInfo seasonInfo;
		public int prevSelectedEventIndex;
		public int nextEventIndex;
		public bool startInChaseView;
		public bool hasChase;
		public bool isCareer;

		public SeasonDisplayInfo(	ISeasonProgressPlayerViewModel player_progress,
									ISeasonProgressViewModel view_model,
									ISeasonInfo season_info,
									int current_selected_event_index,
									int next_event_index,
									bool start_in_chase,
									bool has_chase,
									bool is_career)
		{
			season_player_progress = player_progress;
			viewModel = view_model;
			seasonInfo = season_info;
			prevSelectedEventIndex = current_selected_event_index;
			nextEventIndex = next_event_index;
			startInChaseView = start_in_chase;
			hasChase = has_chase;
			isCareer = is_career;
		}
	}

	public static class SeasonStandingsUtil
	{
		public static bool IsPlayerInvolvedInLeague(LeagueType lt)
		{
			var gameState = GSProxy.gameState;
			var careerState = gameState.GetCareerProgress();
			var playerState = careerState.GetCareerPlayerState();

			if (playerState == null)
			{
				return false;
			}
			// The player counts as in a league if they are a regular member of it, or if a hot
			// seat league is active and is that league; with no career player state, no league
			// qualifies.
			return playerState.PlayerIsInLeague(lt) || (playerState.PlayerIsInHotSeatLeague() && playerState.GetHotSeatLeague() == lt);
		}
	}
}
