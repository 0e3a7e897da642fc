/*
 * Runs quick race and split screen as a state machine of menu screens: series selection, driver
 * selection for each player, track selection, and then the race, a challenge, options or the split
 * screen running-total screen. Each screen is awaited as a coroutine, and its return value picks
 * the next state. Top bar headings are pushed going forward and popped going back. Finished race
 * results are kept in m_race_return until the next track selection screen consumes them.
 */
using System.Collections;
using DORNEMEX.AudioSystem;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Multiplayer_TabRoot;
using DORNEMEX.UI.Screens.SplitScreen_RollingSeasonUpdate;
using DORNEMEX.UI.Screens.Common_MachDriverSelection;
using DORNEMEX.UI.Screens.Common_MachLeagueSelection;
using DORNEMEX.UI.Screens.Options_TabRoot;
using DORNEMEX.UI.Screens.Common_MachTrackSelection;
using DORNEMEX.Utility.MemCard;
using TMPro;

namespace DORNEMEX.UI
{
	public class RaceRunner : AModeRunner
	{
		const string RET_TO_UI_SCENE = "UILoaderReturnToUI";
		const int BACK = -1;

		int m_player_cnt;
		RaceResultsHandler m_race_return;
		/// <summary>
		/// Index of the quick race player whose result was added last to the rolling season; it is
		/// handed to track selection along with the results.
		/// </summary>
		int m_control_player;
		bool m_was_in_challenge;

		public RaceRunner(int player_cnt) 
		{
			m_player_cnt = player_cnt;
			m_race_return = null;
		}

		/// <summary>
		/// Pops the "PreRace_Fade" entry from the screen fader.
		/// </summary>
		static void fake_race_fade_popper()
		{
			MUI_ScreenFader fader = UI_Attach.Instance.GetScreenFaderAttachPoint().GetComponent<MUI_ScreenFader>();
			fader.PopFader("PreRace_Fade");
		}

		/// <summary>
		/// Returning false makes the RACE state always take the normal DoRace path.
		/// </summary>
		private bool do_alternate_debug_race_actions(IEventInfo eventInfo)
		{
			return false;
		}

		/// <summary>
		/// Position of the id in the quick race player table, or -1 when it is not there.
		/// </summary>
		static int get_quickrace_player_index(ParticipantId p)
		{
			for (int i = 0; i < ParticipantId.QUICKRACE_PLAYER_ID.Length; i++)
			{
				if (p == ParticipantId.QUICKRACE_PLAYER_ID[i])
				{
					return i;
				}
			}
			return -1;
		}

		void update_quickrace_rolling_season()
		{
			// Rolling season totals are tracked only in split screen.
			if (m_player_cnt <= 1)
			{
				return;
			}

			IRollingSeasonTracker rolling_season = GameState.GSProxy.gameState.GetRollingSeasonTracker();

			for (int i = 0; i < m_race_return.GetResultCount(); i++)
			{
				RaceResultsHandler.RaceFinishResult result = m_race_return.GetResult(i);
				int qr_player_idx = get_quickrace_player_index(result.passport.participant_id);
				if (qr_player_idx < 0) // if not a quick race player continue
				{
					continue;
				}

				IStageResultHandler srh = GameState.GSProxy.gameState.GetStageResultHandler();
				// The result index i serves as the place, so the first result gets first-place
				// points.
				rolling_season.AddResult(result.passport.participant_id, m_race_return.TrackId, i, srh);

				// Ends as the last matching player in result order.
				m_control_player = qr_player_idx;
			}
		}

		// for debugging races
		private static IEnumerator goto_all_events_for_league(LeagueType league)
		{
			yield return UIUtility.UI_SetCurrentLeague(league);
			EventList event_list = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(league).eventList;
			for (int i = 0; i < event_list.Count; i++)
			{
				SimpleUIRaceEntryHandler race_handler = new SimpleUIRaceEntryHandler();
				yield return UIRaceEntryPoint.DoRace(race_handler, event_list[i]);
			}
		}

		/// <summary>
		/// Plays every event of the four leagues in order, each as a one-player quick race.
		/// </summary>
		public static IEnumerator QuickRaceAllEvents()
		{
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
			GSProxy.gameState.GetQuickRace().SetPlayerCount(1);
			yield return goto_all_events_for_league(LeagueType.CUP);
			yield return goto_all_events_for_league(LeagueType.XFINITY);
			yield return goto_all_events_for_league(LeagueType.TRUCK);
			yield return goto_all_events_for_league(LeagueType.DIRT);
		}

		/// <summary>
		/// The FROM_START and FROM_END pairs differ only in slide direction and, for driver
		/// selection, in which player the loop starts from.
		/// </summary>
		private enum STATE
		{
			LEAGUE_SELECT_FROM_START,
			LEAGUE_SELECT_FROM_END,
			DRIVER_SELECT_LOOP_START_FROM_BEGINNING,
			DRIVER_SELECT_LOOP_START_FROM_END,
			TRACK_SELECT,
			RACE,
			CHALLENGE,
			SS_ROLLING_SEASON_UPDATE,
			OPTIONS,
			EXIT
		}

		public override IEnumerator Run()
		{
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
			GSProxy.gameState.GetQuickRace().SetPlayerCount(m_player_cnt);
			
			STATE state = STATE.LEAGUE_SELECT_FROM_START;
			
			
			IEventInfo eventInfo = null;
			
			int selectedScenario = -1;
		
			// With the streaming install incomplete, the menus are skipped: the install event is
			// raced straight away and the runner exits after it.
			bool is_install_complete = PlatformProxy.platformFeatures.GetStreamingInstall().IsInstallComplete();
			if (!is_install_complete)
			{
				eventInfo = GSProxy.GetStreamingInstallEventInfo();
				state = STATE.RACE;
			}	
			while(state != STATE.EXIT)
			{
				switch(state)
				{
				case STATE.LEAGUE_SELECT_FROM_START:
				case STATE.LEAGUE_SELECT_FROM_END:
				{
					// Coming from the start slides left; returning from driver selection slides
					// right.
					var handler = new Common_MachLeagueSelectionHandler(
						state == STATE.LEAGUE_SELECT_FROM_START ? MachUI.HandlerAction.SCREEN_SLIDE_LEFT : MachUI.HandlerAction.SCREEN_SLIDE_RIGHT);

					yield return MachUIWindowManager.DoScreen(handler,
						ModeTopBar.Instance.SetStartingMode(ModeTopBar.BarMode.LOCAL,ModeTopBar.BlurMode.ON, m_player_cnt > 1 ? "SPLIT SCREEN" : "QUICK RACE", "SERIES SELECTION"));

					var retVal = handler.GetReturnValue().selection;
					if (retVal == Common_MachLeagueSelectionReturnValue.NONE)
					{
						ModeTopBar.Instance.RemoveAllHeadings();
						state = STATE.EXIT;
						// This break leaves the switch, so the driver selection state set after
						// the block is skipped.
						break;
					}

					yield return UIUtility.UI_SetCurrentLeague(handler.GetReturnValue().GetLeague());
				}
					state = STATE.DRIVER_SELECT_LOOP_START_FROM_BEGINNING;
					ModeTopBar.Instance.AddNewSubHeading("DRIVER SELECTION");
					break;

				case STATE.DRIVER_SELECT_LOOP_START_FROM_BEGINNING:
				case STATE.DRIVER_SELECT_LOOP_START_FROM_END:
					yield return DLCManager.UpdateDLC();

					// Returning from track selection resumes at the last player rather than the
					// first.
					int cur_player_idx = (state == STATE.DRIVER_SELECT_LOOP_START_FROM_BEGINNING ? 0 : m_player_cnt - 1);
					
					while(true)
					{
						UICar.Instance.GotoDriverSelectionView();

						var handler = new Common_MachDriverSelectionHandler(cur_player_idx, 
							(m_player_cnt > 1),			// show curtain animation
							state == STATE.DRIVER_SELECT_LOOP_START_FROM_BEGINNING ? MachUI.HandlerAction.SCREEN_SLIDE_LEFT : MachUI.HandlerAction.SCREEN_SLIDE_RIGHT);

						yield return MachUIWindowManager.DoScreen(handler);

						UICar.Instance.LeaveDriverSelectionView();
						bool fwd = (handler.GetReturnValue().selection == Common_MachDriverSelectionReturn.ReturnValue.FORWARD);
						cur_player_idx += fwd ? +1 : -1;
						// Backing out before the first player returns to series selection, and
						// advancing past the last player opens track selection. Each break leaves
						// only the inner loop, and the break after the loop leaves the switch.
						if (cur_player_idx < 0)
						{
							//abandon quickrace hierarchy
							ModeTopBar.Instance.RemoveLatestSubHeading();
							state = STATE.LEAGUE_SELECT_FROM_END;
							break;
						}
						else if (cur_player_idx == m_player_cnt)
						{
							state = STATE.TRACK_SELECT;
							ModeTopBar.Instance.AddNewSubHeading("TRACK SELECTION");
							break;								
						}
					}
					break;

				case STATE.TRACK_SELECT:
					yield return DLCManager.UpdateDLC();

					Common_MachTrackSelectionHandler tsHandler;

					// Results are passed only once and then cleared, so later visits show the
					// screen without them.
					if (m_race_return == null)
					{
						tsHandler = new Common_MachTrackSelectionHandler(m_player_cnt > 1);
					}
					else
					{
						tsHandler = new Common_MachTrackSelectionHandler(m_race_return, m_player_cnt > 1, m_control_player);
						m_race_return = null;
					}

					yield return MachUIWindowManager.DoScreen(tsHandler);
					
					Common_MachTrackSelectionReturn ret_val = tsHandler.GetReturnValue();
					
					// A next_state not handled here keeps TRACK_SELECT, so the screen is shown
					// again.
					if (ret_val.next_state == Common_MachTrackSelectionReturn.STATE.BACK)
					{
						state = STATE.DRIVER_SELECT_LOOP_START_FROM_END;	
						ModeTopBar.Instance.RemoveLatestSubHeading();
					}
					else if ((ret_val.next_state == Common_MachTrackSelectionReturn.STATE.ACCEPT)  ||
						     (ret_val.next_state == Common_MachTrackSelectionReturn.STATE.COMPETITION))
					{
						state = STATE.RACE;
						eventInfo = EventListUtil.GetEventInfo(ret_val.eventID);
						
						// Competition mode is switched on only for this choice and is cleared
						// after every race.
						if (ret_val.next_state == Common_MachTrackSelectionReturn.STATE.COMPETITION)
						{
							CompetitionMode.EnableCompetitionMode();
						}
					}
					else if (ret_val.next_state == Common_MachTrackSelectionReturn.STATE.CHALLENGE)
					{
						state = STATE.CHALLENGE;
						selectedScenario = ret_val.scenarioIdx;
					}
					else if (ret_val.next_state == Common_MachTrackSelectionReturn.STATE.OPTIONS)
					{
						state = STATE.OPTIONS;
					}
				
					break;

				case STATE.RACE:
				{
					if (!do_alternate_debug_race_actions(eventInfo))
					{
						SimpleUIRaceEntryHandler race_handler = new SimpleUIRaceEntryHandler();
						yield return UIRaceEntryPoint.DoRace(race_handler, eventInfo);
						m_race_return = race_handler.results;
					}

					CompetitionMode.ClearCompetitionMode();

					// A race that did not raise the race count is treated as no race: its results
					// are dropped, so no rolling season entry, award check or running-total screen
					// follows.
					if (m_race_return.GetPlayerResult().GetRacesIncrease() > 0)
					{
						GSProxy.CachePlayerRacesAtTrack(m_race_return.TrackId);
						GSProxy.UpdateRaceCompleteData(m_race_return);
						update_quickrace_rolling_season();
					}
					else
						m_race_return = null;

					// The save runs whether or not a race was counted.
					yield return MemCardSystem.Save();
					
					// Need to call CheckForGenericAwards after Save because after save is AwardAnim is popped to the screen
					if (m_race_return != null)  //don't check for awards if no race happened
					{
						AwardManager.CheckForGenericAwards(m_race_return.GetPlayerResult());
					}
					

					// Split screen with a counted race shows the running total before returning to
					// track selection; otherwise track selection comes straight back.
					if (!is_install_complete)
					{
						ModeTopBar.Instance.RemoveAllHeadings();
						state = STATE.EXIT;
					}
					else if ((m_player_cnt > 1) && (m_race_return != null))
						state = STATE.SS_ROLLING_SEASON_UPDATE;
					else
						state = STATE.TRACK_SELECT;
				}
				break;
				
				case STATE.CHALLENGE:
					ChallengeRunner challengeRunner = new ChallengeRunner(selectedScenario);
					// After a challenge the runner exits instead of returning to track selection;
					// GetWasInChallenge reports this to the caller.
					yield return DoRunner(challengeRunner);
				
					GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
					ModeTopBar.Instance.RemoveAllHeadings();
					state = STATE.EXIT;
					m_was_in_challenge = true;
					break;
				
				case STATE.SS_ROLLING_SEASON_UPDATE:
					ModeTopBar.Instance.AddNewSubHeading("RUNNING TOTAL");

					var ssUpdateHandler = new SplitScreen_RollingSeasonUpdateHandler();
					yield return MachUIWindowManager.DoScreen(ssUpdateHandler);

					ModeTopBar.Instance.RemoveLatestSubHeading();

					state = STATE.TRACK_SELECT;
					break;

				case STATE.OPTIONS:
					// The headings fade out while options are open and fade back in afterwards.
					yield return ModeTopBar.Instance.FadeHeadings(false);


					var optionsHandler = new Options_TabRootHandler(DORNEMEX.UI.Screens.Options_MachAdjustSettings.ScreenSource.RACE);
					yield return MachUIWindowManager.DoScreen(optionsHandler);

					state = STATE.TRACK_SELECT;

					//invert flag to transition in
					yield return ModeTopBar.Instance.FadeHeadings(true);
					break;
				}
			}
		}

		public bool GetWasInChallenge() { return m_was_in_challenge; }
	}
}
