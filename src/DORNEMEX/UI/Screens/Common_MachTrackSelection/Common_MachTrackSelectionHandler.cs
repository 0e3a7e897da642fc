/*
 * Runs the track-selection screen and, when constructed with race results, replays what the last
 * race earned before handing control to the player. Transition on builds one entry per track from
 * the game's event list and sends it to the screen as track buttons. In results mode it animates
 * the gains in rating, races and wins, starting from the cached pre-race track record. In
 * split-screen mode it first makes sure the chosen player has a controller and then announces that
 * player's turn. The update loop polls input each frame and sets a return value on every exit
 * path. m_track_list is filled during transition on, and find_and_display_event and find_event
 * read it, so they only give results after that step.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using System.Collections.Generic;
using DORNEMEX.Input;
using DORNEMEX.Types;
using DORNEMEX.Game;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.AudioSystem;
using System;


namespace DORNEMEX.UI.Screens.Common_MachTrackSelection
{
	// Screen methods
	public class Common_MachTrackSelectionHandler : AMachScreenHandler<Common_MachTrackSelectionReturn>
	{
		/// <summary>
		/// UPDATE is the enum's default value, so a freshly built handler polls input until a path
		/// sets EXIT.
		/// </summary>
		enum UpdateState
		{
			UPDATE,
			EXIT
		}

		/// <summary>
		/// One entry per track, sorted by full name. It is replaced in transition on and shared by
		/// reference with the screen through TrackButtonCreationParams.
		/// </summary>
		private List<TrackSelectionInfo> 	m_track_list 		= new List<TrackSelectionInfo>();
		/// <summary>
		/// Stays null unless a constructor receives race results; a non-null value switches
		/// transition on to the results replay.
		/// </summary>
		private RaceResultsHandler 			m_race_return;
		private UpdateState		 			m_update_state;
		private bool 						m_is_split_screen;
		/// <summary>
		/// Zero-based player index, shown to players as index + 1.
		/// </summary>
		private int 						m_player_idx;

		public Common_MachTrackSelectionHandler () : 
			base (typeof (Common_MachTrackSelection).ToString (), HandlerAction.HA_PRESENT)
		{

		}

		/// <summary>
		/// Race-results variant without split screen; m_player_idx stays 0.
		/// </summary>
		public Common_MachTrackSelectionHandler(RaceResultsHandler race_return) : 
			base (typeof (Common_MachTrackSelection).ToString (), HandlerAction.HA_PRESENT)
		{
			m_race_return = race_return;
		}

		public Common_MachTrackSelectionHandler(bool is_split_screen) : 
			base (typeof (Common_MachTrackSelection).ToString (), HandlerAction.HA_PRESENT)
		{
			m_is_split_screen = is_split_screen;
		}

		public Common_MachTrackSelectionHandler(RaceResultsHandler race_return, bool is_split_screen, int player_idx) : 
			base (typeof (Common_MachTrackSelection).ToString (), HandlerAction.HA_PRESENT)
		{
			m_race_return = race_return;
			m_is_split_screen = is_split_screen;
			m_player_idx = player_idx;
		}

		/// <summary>
		/// Animates from the rating before the race (the cached record, or the current one if
		/// nothing is cached) to the rating in the player's result. It needs m_race_return to be
		/// set.
		/// </summary>
		private IEnumerator countup_track_rating()
		{
			TrackId track_id            = m_race_return.TrackId;
			int end_track_rating        = m_race_return.GetPlayerResult().TrackRating;
			int intial_track_rating     = get_cached_or_current_track_record(track_id).rating;
			CountTrackRatingParams count_track_rating_info = new CountTrackRatingParams(intial_track_rating, end_track_rating);

			yield return m_screen.DoAction("CountUpTrackRating",count_track_rating_info);
		}

		/// <summary>
		/// Looks up the player's record for this track in the league that is currently active.
		/// </summary>
		private static TrackRecord get_current_track_record(TrackId track_id)
		{
			LeagueType current_league = (LeagueType) DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
			return GSProxy.playerState.GetTrackRecord(current_league, track_id, 0);
		}

		/// <summary>
		/// When a cached record exists, it is returned whatever track_id is passed.
		/// </summary>
		private static TrackRecord get_cached_or_current_track_record(TrackId track_id)
		{
			// For the race results display, the UI needs to show what the results of the race were instead of what they are right now.
			TrackRecord cached_track_rec = GSProxy.GetCachedTrackRecord();
			if(cached_track_rec != null)
				return cached_track_rec;

			return get_current_track_record(track_id);
		}

		private bool should_show_win_badge_popup()
		{
			TrackRecord old_track_rec = get_cached_or_current_track_record(m_race_return.TrackId);
			TrackRecord new_track_rec = get_current_track_record(m_race_return.TrackId);
			return old_track_rec.win_badge_count < new_track_rec.win_badge_count; 
		}


		/// <summary>
		/// Runs after base init so the competition button and split-screen layout are set before
		/// the screen transitions on.
		/// </summary>
		protected override void mach_init()
		{
			base.mach_init ();

			m_screen.DoImmediateAction ("ShowCompetitionButton", CompetitionMode.IsCompetitionButtonAllowed());
			m_screen.DoImmediateAction ("ShowSplitScreen", m_is_split_screen);
		}

		protected override IEnumerator mach_transition_on()
		{
			// Defaults to the first track in the game data, so a plain visit opens on that track;
			// a race return opens on the raced track instead.
			TrackId starting_track = GSProxy.gameState.GetGameDataProvider().trackList[0].id;
			if(m_race_return != null)
				starting_track = m_race_return.TrackId;
			TrackId track_id = starting_track;

			m_track_list = TrackSelectionInfo.ConstructTrackList(GSProxy.gameState.GetGameDataProvider().eventList);

			TrackButtonCreationParams tbc = new TrackButtonCreationParams(m_track_list, starting_track);


			// Make player select a controller for Split Screen		

			if (m_is_split_screen)
			{
				m_screen.DoImmediateAction ("SetPlayerNumber", m_player_idx);
				IPlayerControls pc = InputSys.Global().GetPlayerControls(m_player_idx);
				// Without a primary device the player must assign a controller. Declining returns
				// BACK and sets EXIT, so the update loop never polls.
				if (!pc.HasPrimaryDevice())
				{
					MachPopup_ControllerAssignmentHandler controllerPopup = new MachPopup_ControllerAssignmentHandler(HandlerAction.HA_PRESENT, m_player_idx);
					yield return MachUIWindowManager.DoScreen (controllerPopup, null);
					MachUIWindowManager.SetFocusPlayer (m_player_idx);

					yield return null;

					if (!controllerPopup.GetReturnValue ().accept)
					{
						SetReturnValue (new Common_MachTrackSelectionReturn(MachUI.HandlerAction.HA_ACCEPT){ next_state = Common_MachTrackSelectionReturn.STATE.BACK });
						m_update_state = UpdateState.EXIT;
					}
				}
				else
				{
					// Drops button hits this player has already recorded, so they are not acted on
					// once focus moves here.
					pc.ClearButtonHits ();
					MachUIWindowManager.SetFocusPlayer (m_player_idx);
				}
			}

			{
				// Buttons must exist before the display call at the end of this block, because
				// with no event given it reads the selected track back from the screen.
				m_screen.DoImmediateAction("SetTrackButtons", tbc);

				if (m_race_return != null)
				{
					// Prompts stay hidden while the results play and are shown again after both
					// branches finish.
					m_screen.DoImmediateAction ("ShowButtonPrompts", false);

					// Do alternate transition for split screen mode.
					if (!m_is_split_screen)
					{
						PlayerRaceResult pr = m_race_return.GetPlayerResult ();

						// Don't show button options if there is a badge won or level up to show on the track buttons.
						bool need_to_hide_track_buttons = pr.GetRatingIncrease () > 0 || pr.GetRacesIncrease () > 0 || pr.GetWinsIncrease () > 0;
						if (need_to_hide_track_buttons)
							m_screen.DoImmediateAction ("HideTrackButtons");


						// Passing the race's event makes that track's entry select the event that
						// was just raced, with no cycling and no animation.
						find_and_display_event (false, false, m_race_return.EventId);
						yield return m_screen.DoAction ("TransitionOn");

						// Do track rating count up here
						if (pr.GetRatingIncrease () > 0)
						{
							yield return countup_track_rating ();
						}

						track_id = m_race_return.TrackId;
						// The record is read after the rating count-up; the cached values are the
						// start points, e.g. 4 cached races plus an increase of 1 counts 4 to 5.
						TrackRecord track_record = get_cached_or_current_track_record (track_id);

						// Do race count up here
						if (pr.GetRacesIncrease () > 0)
						{
							int from_races = track_record.races;
							int to_races = from_races + pr.GetRacesIncrease ();
							yield return m_screen.DoAction ("CountUpRaces", new CountUpParams (from_races, to_races));
						}

						// Do win count up here
						if (pr.GetWinsIncrease () > 0)
						{
							int from_wins = track_record.wins;
							int to_wins = from_wins + pr.GetWinsIncrease ();
							yield return m_screen.DoAction ("CountUpWins", new CountUpParams (from_wins, to_wins));
						}

						// Turn buttons back on
						if (need_to_hide_track_buttons)
							m_screen.DoImmediateAction ("ShowTrackButtons");

						// Don't cache the wins anymore since we have already shown what those wins were.
						GSProxy.ClearCacheWinsAtCurrentTrack ();
					}
					else
					{
						// Split screen skips the count-ups and clears the cached wins at once.
						GSProxy.ClearCacheWinsAtCurrentTrack ();
						
						find_and_display_event (false, false, m_race_return.EventId);
						yield return m_screen.DoAction ("TransitionOn");

						// Example: m_player_idx 1 produces "Player 2's Choice".
						string player_designation = (m_player_idx + 1).ToString ();

						MachPopupHandler popup = new MachPopupHandler (HandlerAction.HA_PRESENT, "Player " + player_designation + "'s Choice", "Player " + player_designation + " gets to choose the next race.", true);
						yield return MachUIWindowManager.DoScreen (popup, null);
					}

					m_screen.DoImmediateAction ("ShowButtonPrompts", true);
				}
				else
				{
					find_and_display_event (false, false, null);
					yield return m_screen.DoAction ("TransitionOn");
				}
			}
		}

		protected override IEnumerator mach_update()
		{
			// Each pass handles at most one input branch and then waits a frame, so setting EXIT
			// ends the loop on the next check.
			while (m_update_state != UpdateState.EXIT)
			{
				bool did_yield = false;
				switch (m_update_state)
				{
				case UpdateState.UPDATE:
				{

						if( m_input_state.ACCEPT_BTN || m_input_state.START )
					{
							// Exit the screen to either go to basic game setup or race in driver mode.
							bool proceed = m_input_state.ACCEPT_BTN;

							// If we are already in competition mode, then we should just start the race.
							if (m_input_state.START && CompetitionMode.IsCompetitionButtonAllowed())
							{	
								MachPopupHandler popup = new MachPopupHandler (HandlerAction.HA_ACCEPT, "Race in Competition Mode?", "Competition Mode is designed to create a specific experience for the most skilled players. Many of your settings will be overridden to present you with the ultimate challenge.\n\nAre you sure you want to race in Competition Mode?", "Race", "Cancel", true);
								yield return MachUIWindowManager.DoScreen (popup, null);
								proceed = popup.retval.Accepted();
							}

							// Example: START alone when competition is not allowed leaves proceed
							// false, so nothing happens. ACCEPT proceeds with no popup. When
							// competition is allowed, START's result comes from the popup answer.
							if(proceed)
						{
							Common_MachTrackSelectionReturn retVal = new Common_MachTrackSelectionReturn(HandlerAction.HA_ACCEPT);
							// Takes the saved event of the track that is currently selected; this
							// is null if that track has no entry in m_track_list.
							retVal.eventID = find_event (m_screen.GetValue<TrackId>("GetSelectedTrackId"));
							// When both buttons are pressed, ACCEPT takes priority.
							retVal.next_state = 
								m_input_state.ACCEPT_BTN ? 
								Common_MachTrackSelectionReturn.STATE.ACCEPT : 
								Common_MachTrackSelectionReturn.STATE.START;
							SetReturnValue (retVal);

							m_update_state = UpdateState.EXIT;

							// Only the race-starting exits skip the off transition; options and
							// back still animate off.
							m_screen.SetSkipTransitionOff (true);
						}
					}
					else if (m_input_state.ALT1_BTN)
					{
							// Moves to the next unlocked event on the selected track, plays the
							// option sound, and animates the change.
							find_and_display_event (true, true);
					}
					else if (m_input_state.ALT2_BTN)
					{
							Common_MachTrackSelectionReturn retVal = new Common_MachTrackSelectionReturn(HandlerAction.HA_OPTION);
							retVal.next_state = Common_MachTrackSelectionReturn.STATE.OPTIONS;
							SetReturnValue (retVal);

							m_update_state = UpdateState.EXIT;
					}
					else if(m_input_state.CANCEL_BTN)
					{
							Common_MachTrackSelectionReturn retVal = new Common_MachTrackSelectionReturn(HandlerAction.HA_BACK_ALT);
							retVal.next_state = Common_MachTrackSelectionReturn.STATE.BACK;
							SetReturnValue (retVal);

							m_update_state = UpdateState.EXIT;
					}
					else if(m_input_state.UP)
					{
							// The selection is moved first, so the display refresh reads the track
							// that is now selected.
							m_screen.DoImmediateAction ("SelectUp");
							find_and_display_event (false, true);
					}
					else if(m_input_state.DOWN)
					{
							m_screen.DoImmediateAction ("SelectDown");
							find_and_display_event (false, true);
					}

						break;
				}
				}

				if (!did_yield)
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// Builds a fresh HA_EXIT return with eventID and next_state left unset.
		/// </summary>
		public override Common_MachTrackSelectionReturn GetExitValue()
		{
			Common_MachTrackSelectionReturn retVal = new Common_MachTrackSelectionReturn(HandlerAction.HA_EXIT);
			return retVal;
		}

		/// <summary>
		/// Takes the track from previous_event when one is given, otherwise from the screen's
		/// selected button, and searches m_track_list for it linearly. If no entry matches, an
		/// empty EventDisplayParams (null event, all zeros) is sent. Rating, races and wins come
		/// from the cached-or-current record, so in results mode they show pre-race values.
		/// </summary>
		private void find_and_display_event(bool event_increment, bool animate_new_event, EventId previous_event = null)
		{
			TrackId track_id = previous_event != null ? EventListUtil.GetEventInfo(previous_event).track.id : m_screen.GetValue<TrackId>("GetSelectedTrackId");

			EventDisplayParams eventDisplayInfo = new EventDisplayParams();
			for (int i = 0; i < m_track_list.Count; i++)
			{
				if (m_track_list [i].trackInfo.id == track_id)
				{
					if (event_increment)
					{
						m_track_list [i].IncrementIndex ();
						play_sound (HandlerAction.HA_OPTION);
					}

					TrackRecord track_record = get_cached_or_current_track_record(m_track_list[i].trackInfo.id);

					// When transitioning on from race win, use the saved race event.
					if (previous_event != null)
						m_track_list [i].SetEvent (previous_event);
					EventId event_id = m_track_list [i].GetEvent ();

					// "Multiple events" counts only unlocked events, so a track with three events
					// and one unlocked reports false.
					eventDisplayInfo = new EventDisplayParams (	EventListUtil.GetEventInfo (event_id),
						m_track_list [i].GetAccessibleEventCount () > 1,
						track_record.rating,
						track_record.races,
						track_record.wins,
						animate_new_event);

					break;
				}
			}

			m_screen.DoImmediateAction("SetEventDisplay",eventDisplayInfo);
		}

		/// <summary>
		/// Returns the track's saved event, or null when the track has no entry.
		/// </summary>
		private EventId find_event(TrackId track_id)
		{
			EventId temp = null;
			for (int i = 0; i < m_track_list.Count; i++)
			{
				if (m_track_list [i].trackInfo.id == track_id)
				{
					temp = m_track_list [i].GetEvent ();
					break;
				}
			}
			return temp;
		}

		private bool competition_button_allowed()
		{
			TrackSettings.Data tsData = GSProxy.gameState.GetTrackSettingsData();

			bool competition_allowed = 
				(	tsData.aiFactor.Equals (TrackSettingsConfig.AIFactorType.CUSTOM) &&
				    tsData.custom_ai >= 105
				);

			return competition_allowed;
		}
	}
}
