/*
 * Drives the career event tab as a coroutine state machine. mach_init fills the header with money
 * and fans, using the starting amounts of any pending race, incentive or hot seat result so that
 * later popups can move them to the finish amounts. mach_update picks an entry state with
 * calc_event_state and then loops. Each case runs popups or screen actions and then either sets
 * the next state itself or asks calc_next_state_from_transition_state. Waiting states poll input
 * once per frame. The loop and the base-class overrides share the cached calendar fields and the
 * darkener, popup, series-changed and animating flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.UI.Screens.Career_Event;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups;
using DORNEMEX.UI.Screens.Career_Agent;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Popups.Career_HotSeatSummary_Popup;
using DORNEMEX.UI.Screens.Popups.Career_RaceSummary_Popup;
using DORNEMEX.UI.Screens.Popups.Career_CheckingOffer_Popup;
using DORNEMEX.UI.Screens.Popups.Career_IncentiveComplete_Popup;
using DORNEMEX.UI.Screens.Popups.Career_NewContract;
using DORNEMEX.UI.Screens.Popups.Career_Calendar_Popup;
using DORNEMEX.UI.Screens.Popups.Career_SpecialOffer;
using DORNEMEX.UI.Screens.Popups.Career_HotSeatInfo_Popup;
using DORNEMEX.UI.Screens.Popups.TutorialScreens;
using DORNEMEX.UI.Screens.Career_TabRoot; // for returning
using DORNEMEX.UI.Screens.Career_ChassisSelection;
using DORNEMEX.UI.Screens.Popups.Career_IncentiveSelection_Popup;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX {
	namespace UI {
		namespace Screens {
			namespace Career_Event {
				/// <summary>
				/// Screen handler whose result type is Career_TabRootReturn. Every way of leaving
				/// this tab (racing, the work plan, options, team picks, post season or back) is
				/// reported as one of these through SetReturnValue.
				/// </summary>
				public class Career_EventHandler : 
					AMachScreenHandler<Career_TabRootReturn>
				{ 
					/// <summary>
					/// Passes the full type name of Career_Event as the screen name.
					/// action_to_enter is handed to the base unchanged.
					/// </summary>
					public Career_EventHandler(HandlerAction action_to_enter) : 
						base(typeof(Career_Event).ToString(), action_to_enter)
					{
						// intentionally left blank
					}

					protected override void mach_init()
					{
						// Progress is read once here. The three result displays checked below are
						// non-null only while a finished race, incentive or hot seat is still
						// waiting to be shown.
						ICareerProgress progress = get_career_progress();
						ICareerPlayerState player = progress.GetCareerPlayerState();
						RaceResultDisplay race_results = progress.GetRaceResultDisplay();

						// These are the live totals. They are used as they stand only when no
						// result display is pending.
						long fans = player.GetFans();
						long money = player.GetMoney();

						// if there's a race display then we are returning from that and need its starting amounts
						if(race_results != null)
						{
							// Example: a race that raised money from 1000 to 1500 has moneyStart
							// 1000. The header shows 1000 here, and the POST_EVENT case later
							// calls update_career_status with moneyFinish 1500 after the summary
							// popup.
							fans = race_results.fanStart;
							money = race_results.moneyStart;
						}
						// otherwise if there's an incentive display then we are returning from that and need its starting amounts
						else 
						{
							// Checked only when there is no race result, so a race result takes
							// priority over an incentive result, and both take priority over a hot
							// seat result.
							IncentiveResultDisplay incentive_results = progress.GetIncentiveResult();
							if(incentive_results != null)
							{
								fans = incentive_results.fanStart;
								money = incentive_results.moneyStart;
							}
							else
							{
								HotSeatOfferDisplay hot_seat_results = progress.GetHotSeatResult();
								if(hot_seat_results != null)
								{
									fans = hot_seat_results.fanStart;
									money = hot_seat_results.moneyStart;
								}
							}
						}

						// Sets the season count, money, fans and momentum header at once, without
						// animation.
						update_career_status(progress.GetCurrentSeasonCount(), money, fans);

						// Button prompts start hidden. show_player_controls turns them back on
						// once a waiting state is reached.
						m_screen.DoImmediateAction<ShowButtonPromptsParams>("ShowButtonPrompts", 
							new ShowButtonPromptsParams(false, false, false));

						base.mach_init();
					}

					protected override IEnumerator mach_transition_on()
					{
						yield return base.mach_transition_on();
						yield break;
					}

					/// <summary>
					/// Main loop for the tab. It makes the active league match the next event,
					/// hides the progress strip and controls, and then steps through EventState
					/// values until EXIT. States that wait for the player end with yield return
					/// null, so input is read once per frame. The other states finish their popups
					/// and animations before they set the next state.
					/// </summary>
					protected override IEnumerator mach_update()
					{
						ICareerProgress career_progress = get_career_progress();

						// If the next event belongs to another league, change_series loads that
						// league before anything is drawn and sets m_series_changed.
						LeagueType league = career_progress.GetLeagueTypeForNextEvent();
						if(!Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches(league))
						{
							yield return change_series(league);
						}

						// Caches the day, week count and week schedule, which the main display and
						// the calendar popup read.
						update_calendar_info();
						// INVALID maps to EventScreenState.HIDE in set_progress_display, so the
						// progress strip starts hidden.
						yield return set_progress_display(EventState.INVALID);
						yield return hide_player_controls();

						EventState state = EventState.EXIT;
						EventState last_state = EventState.INVALID;

						// The entry state comes from the career progress state. DEACTIVATED,
						// POST_RACE and any unlisted state give EXIT, in which case the loop below
						// never runs.
						state = calc_event_state();

						IUIAttachPoint ui_attach = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance;
						// The darkener is fetched once and passed to start_darkener_sequence and
						// stop_darkener_sequence, which push and pop one named entry around chains
						// of popups.
						MUI_ScreenDarkener screen_darkener = ui_attach.GetScreenDarkenerAttachPoint().GetComponent<MUI_ScreenDarkener>();
						while(state != EventState.EXIT)
						{
							if(last_state != state)
							{
								last_state = state;
							}

							switch(state)
							{
								case EventState.PRE_SEASON:
								{
									// Waits for the career progress to finish its pre-season step.
									// The successor of PRE_SEASON is always PRE_EVENT.
									yield return career_progress.NotifyPreSeasonComplete();
									state = calc_next_state_from_transition_state(state);
								} break;
								case EventState.POST_EVENT:
								{
									// The hot seat result is checked first, so when both a hot
									// seat result and a race result exist, only the hot seat
									// summary is shown here.
									bool was_hot_seat = career_progress.GetHotSeatResult() != null;

									// we need to display the post event stuff before updating the calendar
									if(was_hot_seat)
									{
										start_darkener_sequence(screen_darkener);
										HotSeatOfferDisplay hsr = career_progress.GetHotSeatResult();
										Career_HotSeatSummary_PopupHandler hotSeatSummary = 
											new Career_HotSeatSummary_PopupHandler(career_progress.GetHotSeatResult(), HandlerAction.HA_PRESENT);
										yield return MachUIWindowManager.DoScreen(hotSeatSummary);
										// The header moves to the finish amounts only after the
										// summary popup closes, which pairs with the start amounts
										// set in mach_init.
										update_career_status(career_progress.GetCurrentSeasonCount(), hsr.moneyFinish, hsr.fanFinish);
									}
									else if(career_progress.GetRaceResultDisplay() != null)
									{
										start_darkener_sequence(screen_darkener);
										RaceResultDisplay rrd = career_progress.GetRaceResultDisplay();

										Career_RaceSummary_PopupHandler raceResultSummaryHandler = 
											new Career_RaceSummary_PopupHandler(rrd, is_player_owner(Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType), 
												HandlerAction.HA_PRESENT);
										yield return MachUIWindowManager.DoScreen(raceResultSummaryHandler);
										update_career_status(career_progress.GetCurrentSeasonCount(), rrd.moneyFinish, rrd.fanFinish);
									}

									// The successor is SIM_RESULT if a sim result exists, else
									// HOT_SEAT_RESULT, else INCENTIVE_COMPLETE for a completed
									// incentive, and otherwise TWEET_CHECK.
									state = calc_next_state_from_transition_state(state);
								} break;
								case EventState.PRE_EVENT:
								{
									yield return hide_player_controls();
									CalendarDay today = get_current_calendar_day();
									// Today's event may belong to another series than the one
									// loaded. The switch happens before the successor is computed
									// because that computation reads the active league for team
									// picks and the work plan.
									bool switched_series = today.eventsLeague != Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
									if(switched_series)
									{
										yield return change_series(today.eventsLeague);
									}

									state = calc_next_state_from_transition_state(state);
									// For an offer check, the car is drawn hidden and the main
									// display leaves out the incentive. The accept button is then
									// relabelled and controls appear with show_alt2 false.
									if(state == EventState.WAITING_TO_CHECK_FOR_OFFER)
									{
										yield return update_background_car(today.eventsLeague, false);
										yield return set_progress_display(state);
										yield return set_up_main_display(should_show_main_display(state), false);
										m_screen.DoImmediateAction<string>("SetAcceptButtonText", WAITING_TO_CHECK_FOR_OFFER_TEXT);
										yield return show_player_controls(false);
									}
									else if(state == EventState.HOT_SEAT_OFFER)
									{
										yield return set_progress_display(EventState.HOT_SEAT_OFFER);
									}
									else
									{
										// The remaining successors are the READY_TO_* states,
										// INCENTIVE_SELECTION and NEW_TEAM_PICK_CHECK. The car is
										// shown for all of them, but only the READY_TO_* states
										// redraw the progress strip and main display before their
										// own case runs.
										yield return update_background_car(today.eventsLeague, true);
										if(state == EventState.READY_TO_RACE 
											|| state == EventState.READY_TO_DO_WORK 
											|| state == EventState.READY_TO_CHOOSE_CAR)
										{
											yield return set_progress_display(state);

											if(state == EventState.READY_TO_RACE || state == EventState.READY_TO_CHOOSE_CAR)
											{
												// READY_TO_DO_WORK gets no animation here. Racing
												// animates to RACE and choosing a car animates to
												// CAR_SELECTION.
												yield return m_screen.DoAction<EventScreenState>("AnimateNewProgressState",
										    		state == EventState.READY_TO_RACE ? EventScreenState.RACE : EventScreenState.CAR_SELECTION);
											}

											yield return set_up_main_display(should_show_main_display(state));
										}
									}
								} break;
								case EventState.READY_TO_DO_WORK:
								{
									// Reached directly from calc_event_state or from PRE_EVENT.
									// After redrawing, it sets WAITING_TO_DO_WORK itself instead
									// of going through calc_next_state_from_transition_state.
									update_calendar_info();
									yield return update_background_car(Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType, true);
									yield return set_progress_display(state);
									yield return set_up_main_display(should_show_main_display(state));
									m_screen.DoImmediateAction<string>("SetAcceptButtonText", WAITING_FOR_WORK);
									yield return show_player_controls(false);
									state = EventState.WAITING_TO_DO_WORK;
								} break;
								case EventState.READY_TO_CHOOSE_CAR:
								{
									// Same sequence as READY_TO_DO_WORK, but with the
									// car-selection label and ending in WAITING_TO_CHOOSE_CAR.
									update_calendar_info();
									yield return update_background_car(Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType, true);
									yield return set_progress_display(state);
									yield return set_up_main_display(should_show_main_display(state));
									m_screen.DoImmediateAction<string>("SetAcceptButtonText", WAITING_FOR_CHASSIS_SELECTION);
									yield return show_player_controls(false);
									state = EventState.WAITING_TO_CHOOSE_CAR;
								} break;
								case EventState.READY_TO_RACE:
								{
									// The agent screen is shown only while the garage setup
									// tutorial is still due and garage setup is available in the
									// active league. NotifyTutorialShown is called after the
									// screen closes.
									if(career_progress.ShouldShowTutorial(TutorialType.GARAGE_SETUP) 
										&& career_progress.IsGarageSetupAvailable(Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType))
									{
										Career_AgentParams agentParams = new Career_AgentParams();
										agentParams.agentState = Career_AgentHandler.AgentState.GARAGE_SETUP_ENABLED;
										Career_AgentHandler agentHandler = new Career_AgentHandler(HandlerAction.HA_PRESENT, agentParams, true);
										yield return MachUIWindowManager.DoScreen(agentHandler);
										career_progress.NotifyTutorialShown(TutorialType.GARAGE_SETUP);
									}

									stop_darkener_sequence(screen_darkener);
									// Captured before NotifyReadyToRace. It is handed to the
									// calendar popup in UPDATE_CALENDAR as whether the player took
									// part in this event.
									m_participated_in_prev_race = career_progress.IsPlayerInRace();

									career_progress.NotifyReadyToRace();

									// When the player is racing, the car, the main display and the
									// controls (with show_alt2 true) are set up in parallel. The
									// progress strip is set after all three finish.
									if(career_progress.IsPlayerInRace())
									{
										// setup everything here...
										update_calendar_info();
										List <IEnumerator> parallel_actions = new List<IEnumerator>();
										parallel_actions.Add(update_background_car(Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType, true));
										parallel_actions.Add(set_up_main_display(should_show_main_display(state)));
										parallel_actions.Add(show_player_controls(true));
										yield return ParallelCoroutine.StartCoroutine(parallel_actions);
										yield return set_progress_display(state);
									}

									// Goes to WAITING_TO_RACE when the player is in the race, and
									// otherwise to WAITING_TO_SIM_PREP.
									state = calc_next_state_from_transition_state(state);
								} break;
								case EventState.WAITING_TO_CHECK_FOR_OFFER:
								{
									// Accept starts the offer check. Alt1 requests the options
									// screen through run_settings and leaves the state unchanged.
									// The final yield makes the loop poll once per frame.
									if(m_input_state.ACCEPT_BTN)
									{
										DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Action);
										yield return m_screen.DoAction("OnInteract");
										state = EventState.OFFER_CHECKING;
										yield return hide_player_controls();
									}
									else if(m_input_state.ALT1_BTN)
									{
										run_settings();
									}
									yield return null;
								} break;
								case EventState.OFFER_CHECKING:
								{
									// OFFER_CHECKING is not in the list in
									// should_show_main_display, so the main display is set to
									// default parameters before the popup.
									yield return set_up_main_display(should_show_main_display(state));

									// PRE_EVENT enters the offer path only when GetOffer is
									// non-null, and this line relies on that.
									OfferDisplay offer_display = career_progress.GetOffer();

									// The darkener pushed here stays up until HOT_SEAT_OFFER or
									// READY_TO_RACE pops it.
									start_darkener_sequence(screen_darkener);
									Career_CheckingOffer_PopupHandler offerPopup = 
										new Career_CheckingOffer_PopupHandler(HandlerAction.HA_PRESENT, offer_display);
									yield return MachUIWindowManager.DoScreen(offerPopup);

									// If the check finds an offer, the hot seat popup opens next.
									// With no offer, the loop goes on to READY_TO_RACE.
									state = offer_display.hasOffer ? EventState.HOT_SEAT_OFFER : EventState.READY_TO_RACE;
								} break;
								case EventState.SIM_RESULT:
								{
									// Shows the main display, animates the winner's name and the
									// finished no-offer state, then waits for acceptance with
									// controls shown and show_alt2 false.
									yield return set_up_main_display(should_show_main_display(state));

									SimResultDisplay simResult = career_progress.GetSimResult();
									yield return m_screen.DoAction<string>("AnimateNoOfferWinner", simResult.winnerName);
									yield return m_screen.DoAction<EventScreenState>("AnimateNewProgressState", EventScreenState.VIEW_NO_OFFER_RESULTS_COMPLETE);

									m_screen.DoImmediateAction<string>("SetAcceptButtonText", WAITING_FOR_RESULT_ACCEPTANCE);
									yield return show_player_controls(false);

									state = EventState.SIM_RESULT_ACCEPTANCE;
								} break;
								case EventState.SIM_RESULT_ACCEPTANCE:
								{
									// Accept goes straight to UPDATE_CALENDAR, skipping the tweet,
									// momentum and post-event display states.
									if(m_input_state.ACCEPT_BTN)
									{
										state = EventState.UPDATE_CALENDAR;
									}
									else if(m_input_state.ALT1_BTN)
									{
										run_settings();
									}
									yield return null;
								} break;
								case EventState.HOT_SEAT_OFFER: 
								{
									// this is hot seat stuff...
									HotSeatOfferDisplay hsod = career_progress.GetHotSeatOffer();
									// The same info popup type serves both the offer here and the
									// result in HOT_SEAT_RESULT, each with true as the third
									// argument.
									Career_HotSeatInfo_PopupHandler hot_seat_offer_popup = 
										new Career_HotSeatInfo_PopupHandler(HandlerAction.HA_PRESENT, hsod, true);
									yield return MachUIWindowManager.DoScreen(hot_seat_offer_popup);

									stop_darkener_sequence(screen_darkener);
									// Accepting notifies the career that the player is ready to
									// race and leaves for the race at once. Declining redraws the
									// display, animates HOT_SEAT_RACE and asks
									// calc_next_state_from_transition_state for the next step.
									if(hot_seat_offer_popup.GetReturnValue().accept)
									{
										yield return hide_player_controls();
										career_progress.NotifyReadyToRace();
										state = EventState.RACE;
									}
									else
									{
										update_calendar_info();
										yield return update_background_car(Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType, true);
										yield return set_up_main_display(should_show_main_display(state), false);
										yield return hide_player_controls();
										yield return m_screen.DoAction<EventScreenState>("AnimateNewProgressState", EventScreenState.HOT_SEAT_RACE);
										// On the declined path this gives READY_TO_RACE if a hot
										// seat is still active, INCENTIVE_SELECTION if an
										// incentive is offered, and READY_TO_RACE otherwise.
										state = calc_next_state_from_transition_state(state);
									}
								} break;
								case EventState.HOT_SEAT_RESULT:
								{
									// Reached from POST_EVENT when a hot seat result exists. The
									// result is shown in the same info popup used for the offer.
									HotSeatOfferDisplay hotSeatResult = career_progress.GetHotSeatResult();
									Career_HotSeatInfo_PopupHandler hotSeatPopup = new Career_HotSeatInfo_PopupHandler(HandlerAction.HA_PRESENT, hotSeatResult, true);
									yield return MachUIWindowManager.DoScreen(hotSeatPopup);

									// The completion tutorial is skipped on the intro path and for
									// a hot seat that did not succeed.
									if(!career_progress.ShouldTakeIntroPath() 
										&& career_progress.ShouldShowTutorial(TutorialType.HOT_SEAT_COMPLETE)
									    && hotSeatResult.success)
									{
										Career_AgentParams agentParams = new Career_AgentParams();
										agentParams.agentState = Career_AgentHandler.AgentState.HOT_SEAT_COMPLETE;
										Career_AgentHandler agentHandler = new Career_AgentHandler(HandlerAction.HA_PRESENT, agentParams, true);
										yield return MachUIWindowManager.DoScreen(agentHandler);
										career_progress.NotifyTutorialShown(TutorialType.HOT_SEAT_COMPLETE);
									}

									state = EventState.TWEET_CHECK;
								} break;
								case EventState.INCENTIVE_COMPLETE:
								{
									// The result is read before the popup so that the header can
									// be set to its finish amounts once the popup closes.
									IncentiveResultDisplay incentive_result = career_progress.GetIncentiveResult();
									Career_IncentiveComplete_PopupHandler incentivePopup = 
										new Career_IncentiveComplete_PopupHandler(HandlerAction.HA_PRESENT);
									yield return MachUIWindowManager.DoScreen(incentivePopup);

									update_career_status(career_progress.GetCurrentSeasonCount(), incentive_result.moneyFinish, incentive_result.fanFinish);
									state = EventState.TWEET_CHECK;
								} break;
								case EventState.INCENTIVE_SELECTION:
								{
									Career_IncentiveSelection_PopupHandler incentiveSelectionPopup = 
										new Career_IncentiveSelection_PopupHandler(HandlerAction.HA_PRESENT, true);
									yield return MachUIWindowManager.DoScreen(incentiveSelectionPopup);

									// The incentive chosen in the popup is accepted for the active
									// league, and NEW_TEAM_PICK_CHECK follows.
									get_career_player_progress().AcceptIncentiveContract(incentiveSelectionPopup.GetReturnValue().selectedIncentive,
										Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType);

									state = EventState.NEW_TEAM_PICK_CHECK;
								} break;

								case EventState.TWEET_CHECK:
								{
									// Headlines are shown before tweets, and each call waits until
									// its messages are done.
									yield return check_and_show_headlines();
									yield return check_and_show_tweets();
									state = EventState.MOMENTUM;
								} break;
								case EventState.MOMENTUM:
								{
									// The darkener is popped before AwardMomentum plays, and it is
									// pushed again below only if a team invite follows.
									if(career_progress.GetCareerPlayerState().JustGainedMomentum())
									{
										stop_darkener_sequence(screen_darkener);
										yield return m_screen.DoAction("AwardMomentum");

										//Momentum Tutorials
										if(career_progress.ShouldShowTutorial(TutorialType.AWARD_MOMENTUM))
										{
											BaseTutorialScreenHandler tutorial = new BaseTutorialScreenHandler("Momentum", HandlerAction.HA_PRESENT);
											yield return MachUIWindowManager.DoScreen(tutorial);
											career_progress.NotifyTutorialShown(TutorialType.AWARD_MOMENTUM);
										}
									}

									// Both branches end at POST_EVENT_SCREEN_UPDATE. SPECIAL_OFFER
									// only adds the invite screens first.
									if(career_progress.GetTeamInvite() != null)
									{
										start_darkener_sequence(screen_darkener);
										state = EventState.SPECIAL_OFFER;
									}
									else
									{
										state = EventState.POST_EVENT_SCREEN_UPDATE;
									}
								} break;
								case EventState.SPECIAL_OFFER:
								{
									TeamInviteDisplay team_invite = career_progress.GetTeamInvite();
									// The invite is read fresh. Even without one, the state still
									// moves on to POST_EVENT_SCREEN_UPDATE.
									if(team_invite != null)
									{
										if(career_progress.ShouldShowTutorial(TutorialType.SPECIAL_OFFER))
										{
											Career_AgentParams agent_params = new Career_AgentParams();
											agent_params.agentState = Career_AgentHandler.AgentState.SPECIAL_CONTRACT;
											// The agent tutorial is given the inviting team's name
											// and its league.
											agent_params.team_name = team_invite.team.teamName;
											agent_params.league = team_invite.team.league;
											Career_AgentHandler agentHandler = new Career_AgentHandler(HandlerAction.HA_PRESENT, agent_params, true);
											yield return MachUIWindowManager.DoScreen(agentHandler);
											career_progress.NotifyTutorialShown(TutorialType.SPECIAL_OFFER);
										}

										Career_SpecialOfferHandler specialOfferHandler = 
										new Career_SpecialOfferHandler(HandlerAction.HA_PRESENT, team_invite);
										yield return MachUIWindowManager.DoScreen(specialOfferHandler);
									}
									state = EventState.POST_EVENT_SCREEN_UPDATE;
								} break;
								case EventState.NEW_TEAM_PICK_CHECK:
								{
									// rv stays null unless the player accepts the new contract. In
									// that case the tab returns HA_OPTION with TEAM_PICKS.
									Career_TabRootReturn rv = null;

									if(career_progress.HasNewTeamPick(Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType))
									{
										Career_NewContractHandler newContractHandler = new Career_NewContractHandler(HandlerAction.HA_PRESENT);
										yield return MachUIWindowManager.DoScreen(newContractHandler);

										if(newContractHandler.GetReturnValue().accept)
										{
											// go to new team picks popup...
											rv = new Career_TabRootReturn(HandlerAction.HA_OPTION);
											rv.selection = Career_TabRootReturn.ReturnValue.TEAM_PICKS;
										}
									}

									// NotifyReadyToRace runs whether or not a contract was
									// accepted. SetReturnValue receives null when none was.
									career_progress.NotifyReadyToRace();

									m_currently_animating = rv == null; // if there's no return value then don't stop animating and don't present this, otherwise stop animating and do the return...
									SetReturnValue(rv);
									// The successor is READY_TO_DO_WORK until the work plan allows
									// moving on, then READY_TO_CHOOSE_CAR while no chassis is
									// chosen, and READY_TO_RACE after that.
									state = calc_next_state_from_transition_state(state);
								} break;

								case EventState.POST_EVENT_SCREEN_UPDATE:
								{
									// Seconds to wait before and after the parallel animations.
									float ANIMATION_PAUSE = 0.3f;

									yield return hide_player_controls();
									stop_darkener_sequence(screen_darkener);
									yield return set_progress_display(state);
									yield return set_up_main_display(should_show_main_display(state));

									// A pending hot seat result selects HOT_SEAT_POST_RESULTS.
									// Otherwise POST_RACE_RESULTS is used.
									bool previous_hot_seat = career_progress.GetHotSeatResult() != null;

									List<IEnumerator> animation_series = new List<IEnumerator>();
									animation_series.Add(m_screen.DoAction<EventScreenState>("AnimateNewProgressState", previous_hot_seat ? EventScreenState.HOT_SEAT_POST_RESULTS : EventScreenState.POST_RACE_RESULTS));

									IncentiveResultDisplay incentiveResult = career_progress.GetIncentiveResult();
									// A completed incentive already went through
									// INCENTIVE_COMPLETE, so only an unfinished one animates its
									// progress here, next to the progress state.
									if(incentiveResult != null && !incentiveResult.complete)
									{
										animation_series.Add(m_screen.DoAction<IncentiveResultDisplay>("UpdateIncentive", incentiveResult));
									}

									yield return new WaitForSeconds(ANIMATION_PAUSE);
									yield return ParallelCoroutine.StartCoroutine(animation_series);
									yield return new WaitForSeconds(ANIMATION_PAUSE);

									state = EventState.UPDATE_CALENDAR;
								} break;
								case EventState.UPDATE_CALENDAR:
								{
									stop_darkener_sequence(screen_darkener);
									// The league is recorded before NotifyEventComplete, so a
									// series switch caused by completing the event sets
									// m_series_changed below.
									LeagueType previous_series = Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
									yield return career_progress.NotifyEventComplete();
									// CLEAR_DISPLAY_DELAY is one second. After it, the controls
									// are hidden and the main display gets default parameters.
									yield return new WaitForSeconds(CLEAR_DISPLAY_DELAY);
									yield return hide_player_controls();
									yield return set_up_main_display(false);

									m_series_changed = !Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches(previous_series);

									// In post season the tab exits with HA_CONFIRM and POST_SEASON
									// instead of showing the calendar.
									if(career_progress.GetCurrentState() == CareerProgressState.POST_SEASON)
									{
										// career root handler, then tell it to do post season
										Career_TabRootReturn rv = new Career_TabRootReturn(HandlerAction.HA_CONFIRM);
										rv.selection = Career_TabRootReturn.ReturnValue.POST_SEASON;
										SetReturnValue(rv);
										state = EventState.EXIT;
									}
									else
									{
										// The popup gets the day and week cached by the last
										// update_calendar_info, taken before NotifyEventComplete,
										// plus the participation flag. The cache is refreshed
										// after the popup closes, and the loop restarts at
										// PRE_EVENT.
										Career_Calendar_PopupHandler calendarPopup = 
											new Career_Calendar_PopupHandler(HandlerAction.HA_PRESENT, m_current_day, m_current_week_count, m_current_week, m_participated_in_prev_race);
										yield return MachUIWindowManager.DoScreen(calendarPopup);

										update_calendar_info();
										state = EventState.PRE_EVENT;
									}
								} break;
								case EventState.SIM_RACE:
								{
									// Simulates the event. If there is no sim result, the result
									// display is skipped and the calendar advances.
									career_progress.SimRace();
									state = career_progress.GetSimResult() != null ? EventState.SIM_RESULT : EventState.UPDATE_CALENDAR;
								} break;
								case EventState.WAITING_TO_SIM_PREP:
								{
									// The player state is cast to the controller interface to read
									// the intro league, so it must implement that interface.
									ICareerPlayerStateController cpsc = (ICareerPlayerStateController)(get_career_player_progress());
									LeagueType intro_series = cpsc.GetIntroLeague();
									ISeasonProgress seasonprog = career_progress.GetSeasonProgressByLeague(intro_series);	
									int cur_eventidx = DORNEMEX.Utility.SeasonProgressUtil.GetValidCurrentEventIndex(seasonprog);

									IEventInfo event_info = seasonprog.GetSeasonInfo().seasonEventList[cur_eventidx].eventInfo;

									// Sets the view-results label, draws the progress strip and
									// the main display without the incentive, then waits in
									// WAITING_TO_SIM.
									m_screen.DoImmediateAction<string>("SetAcceptButtonText", WAITING_TO_SIM_TEXT);
									yield return set_progress_display(state);
									yield return set_up_main_display(should_show_main_display(state), false);
									yield return show_player_controls(false);
									state = EventState.WAITING_TO_SIM;
								} break;
								case EventState.WAITING_TO_SIM:
								{
									// Accept runs the simulation through SIM_RACE. Cancel returns
									// HA_BACK and ends the loop.
									if(m_input_state.ACCEPT_BTN)
									{
										DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Action);
										yield return m_screen.DoAction("OnInteract");
										state = EventState.SIM_RACE;
										yield return hide_player_controls();
									}
									else if(m_input_state.ALT1_BTN)
									{
										run_settings();
									}
									else if(m_input_state.CANCEL_BTN)
									{
										SetReturnValue(new Career_TabRootReturn(HandlerAction.HA_BACK));
										state = EventState.EXIT;
									}
									yield return null;
								} break;
								case EventState.WAITING_TO_DO_WORK:
								{
									// Accept asks the parent to open the work plan with HA_ACCEPT
									// and WORKPLAN, but the state is left unchanged.
									if(m_input_state.ACCEPT_BTN)
									{
										DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Action);
										yield return m_screen.DoAction("OnInteract");
										Career_TabRootReturn return_value = new Career_TabRootReturn(HandlerAction.HA_ACCEPT);
										return_value.selection = Career_TabRootReturn.ReturnValue.WORKPLAN;
										SetReturnValue(return_value);
									}
									else if(m_input_state.CANCEL_BTN)
									{
										SetReturnValue(new Career_TabRootReturn(HandlerAction.HA_BACK));
										state = EventState.EXIT;
									}
									else if(m_input_state.ALT1_BTN)
									{
										run_settings();
									}

									// we waited for the user to complete their work for this step, but now it is complete
									// so move to the next state
									if(can_move_past_workplan_stage())
									{
										// The check runs every frame whatever was pressed. Once
										// work is recorded, PRE_EVENT recomputes the next step.
										state = EventState.PRE_EVENT;
									}

									yield return null;
								} break;
								case EventState.WAITING_TO_CHOOSE_CAR:
								{
									if(m_input_state.ACCEPT_BTN)
									{
										DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Action);
										yield return m_screen.DoAction("OnInteract");

										// The darkener brackets the chassis screen. A declined
										// selection leaves the state at WAITING_TO_CHOOSE_CAR.
										start_darkener_sequence(screen_darkener);
										Career_ChassisSelectionHandler chassisSelectionHandler = new Career_ChassisSelectionHandler(HandlerAction.HA_PRESENT);
										yield return MachUIWindowManager.DoScreen(chassisSelectionHandler);
										stop_darkener_sequence(screen_darkener);

										if(chassisSelectionHandler.GetReturnValue().accept)
										{
											yield return hide_player_controls();
											m_screen.DoImmediateAction<string>("SetAcceptButtonText", WAITING_TO_RACE_TEXT);
											yield return m_screen.DoAction<EventScreenState>("AnimateNewProgressState", EventScreenState.RACE);
											yield return show_player_controls(true);
											// The save is awaited before the state changes, so
											// READY_TO_RACE runs only after the save completes.
											yield return MemCardSystem.Save();
											state = EventState.READY_TO_RACE;
										}
									}
									else if(m_input_state.CANCEL_BTN)
									{
										SetReturnValue(new Career_TabRootReturn(HandlerAction.HA_BACK));
										state = EventState.EXIT;
									}
									else if(m_input_state.ALT1_BTN)
									{
										run_settings();
									}

									yield return null;
								} break;
								case EventState.WAITING_TO_RACE:
								{
									// Accept leaves for the race through the RACE state.
									if(m_input_state.ACCEPT_BTN)
									{
										DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Action);
										yield return m_screen.DoAction("OnInteract");
										state = EventState.RACE;
									}
									else if(m_input_state.CANCEL_BTN)
									{
										SetReturnValue(new Career_TabRootReturn(HandlerAction.HA_BACK));
										state = EventState.EXIT;
									}
									else if(m_input_state.ALT1_BTN)
									{
										run_settings();
									}
									else if(m_input_state.ALT2_BTN)
									{
										// m_subscreen_popup_up is true only while the confirmation
										// popup is open, and subscreen_popup_is_up reports it to
										// the base class.
										m_subscreen_popup_up = true;
										MachPopupHandler mach_popup_handler = new MachPopupHandler(HandlerAction.HA_PRESENT,
											"Simulate Race", "Are you sure you want to simulate this race?", "Accept", "Cancel", true);
										yield return MachUIWindowManager.DoScreen(mach_popup_handler);
										m_subscreen_popup_up = false;

										// A confirmed simulation is returned as HA_ACCEPT with
										// SIM_RACE, and the state stays WAITING_TO_RACE.
										if(mach_popup_handler.GetReturnValue().Accepted())
										{
											Career_TabRootReturn return_value = new Career_TabRootReturn(HandlerAction.HA_ACCEPT);
											return_value.selection = Career_TabRootReturn.ReturnValue.SIM_RACE;
											SetReturnValue(return_value);
										}
									}
									yield return null;
								} break;

								case EventState.RACE:
								{
									// RACE sets the RACE return value and yields once per frame.
									// It never changes the state itself.
									Career_TabRootReturn return_value = new Career_TabRootReturn(HandlerAction.HA_ACCEPT);
									return_value.selection = Career_TabRootReturn.ReturnValue.RACE;
									SetReturnValue(return_value);
									yield return null;
								} break;
							}
						}

						yield break;
					}

					/// <summary>
					/// Always HA_EXIT, with no selection set.
					/// </summary>
					public override Career_TabRootReturn GetExitValue()
					{
						return new Career_TabRootReturn(HandlerAction.HA_EXIT);
					}

					/// <summary>
					/// When the tab becomes active again, it switches to today's league if that
					/// differs. The coroutine is started without waiting for it, so the base
					/// activation runs while the switch may still be in progress.
					/// </summary>
					protected override void child_screen_activated()
					{
						CalendarDay today = get_current_calendar_day();
						if(today.eventsLeague != Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType)
						{
							DORNEMEXCoroutine.StartCoroutine(change_series(today.eventsLeague));
						}

						base.child_screen_activated();
					}

					protected override void child_screen_deactivated()
					{
						// clear out switch happened (if it did)
						SetReturnValue(null);

						base.child_screen_deactivated();
					}

					protected override string get_tab_name()
					{
						return "Current Event";
					}

					protected override bool subscreen_popup_is_up()
					{
						return m_subscreen_popup_up;
					}

					/// <summary>
					/// True after change_series or after a series switch detected in
					/// UPDATE_CALENDAR, until cancel_changes clears it.
					/// </summary>
					protected override bool changes_were_made()
					{
						return m_series_changed;
					}

					/// <summary>
					/// The flag is cleared before the base cancellation runs.
					/// </summary>
					protected override IEnumerator cancel_changes(bool save)
					{
						m_series_changed = false;
						yield return base.cancel_changes(save);
						yield break;
					}

					/// <summary>
					/// Returns the animating flag, which is true from hide_player_controls until
					/// show_player_controls finishes, and after NEW_TEAM_PICK_CHECK when no return
					/// value was set.
					/// </summary>
					protected override bool doing_network_communication()
					{
						return m_currently_animating;
					}

					/// <summary>
					/// Requests the options screen through the return value only. The calling state
					/// is left unchanged.
					/// </summary>
					private void run_settings()
					{
						Career_TabRootReturn rv = new Career_TabRootReturn(HandlerAction.HA_ACCEPT);
						rv.selection = Career_TabRootReturn.ReturnValue.OPTIONS;
						SetReturnValue(rv);
					}

					/// <summary>
					/// The career progress is fetched from the game state proxy on every call, not
					/// cached.
					/// </summary>
					private ICareerProgress get_career_progress()
					{
						ICareerProgress retVal = GSProxy.gameState.GetCareerProgress();
						return retVal;
					}
					private ICareerPlayerState get_career_player_progress()
					{
						ICareerPlayerState retVal = get_career_progress().GetCareerPlayerState();
						return retVal;
					}

					/// <summary>
					/// Awaits the league switch, then sets m_series_changed so that
					/// changes_were_made reports it.
					/// </summary>
					private IEnumerator change_series(LeagueType lt)
					{
						yield return Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(lt);
						
						m_series_changed = true;
						yield break;
					}

					/// <summary>
					/// Picks today's entry from the schedule using the integer value of the current
					/// day, so the schedule must hold an entry at that index.
					/// </summary>
					private CalendarDay get_current_calendar_day()
					{
						ICareerProgress cp = get_career_progress();
						List<CalendarDay> week = cp.GetNextWeeksSchedule();
						CalendarDay today = week[(int)cp.GetCurrentDay()];
						return today;
					}

					/// <summary>
					/// Momentum shows as held only if the player has it and did not just gain it. A
					/// player who gained it in the last event shows false here, while one who
					/// already had it shows true.
					/// </summary>
					private void update_career_status(int season_count, long money, long fans)
					{
						ICareerPlayerState cps = get_career_player_progress();
						bool was_prev_race_with_momentum = cps.JustGainedMomentum() ? false : cps.HasMomentum();
						m_screen.DoImmediateAction<CareerStatusDisplay>("SetCareerStatusDisplay",
							new CareerStatusDisplay(season_count, money, fans, was_prev_race_with_momentum));
					}

					private IEnumerator check_and_show_tweets()
					{
						// check if any tweets should be displayed (player fired, player contract finished, etc)
						yield return TweetUIScreenRunner.DisplayMessages_CRT();
						yield break;
					}

					private IEnumerator check_and_show_headlines()
					{
						// check if any news headlines should be displayed
						yield return TweetUIScreenRunner.DisplayCareerNewsMessages_CRT();
						yield break;
					}

					private IEnumerator update_fans_and_money(long fan_count, long money_count)
					{
						List<IEnumerator> coroutine_list = new List<IEnumerator>();
						coroutine_list.Add(m_screen.DoAction<long>("UpdateFans", fan_count));
						coroutine_list.Add(m_screen.DoAction<long>("UpdateMoney", money_count));

						yield return DORNEMEX.Utility.ParallelCoroutine.StartCoroutine(coroutine_list);
					}

					/// <summary>
					/// The animating flag is set first, so doing_network_communication reports true
					/// while the prompts are hidden and the pop-out bar closes.
					/// </summary>
					private IEnumerator hide_player_controls()
					{
						m_currently_animating = true;

						m_screen.DoImmediateAction<ShowButtonPromptsParams>("ShowButtonPrompts", 
							new ShowButtonPromptsParams(false, false, false));

						yield return m_screen.DoAction<bool>("ShowPopOutBar", false);
					}

					/// <summary>
					/// Runs in the opposite order to hide_player_controls. The bar opens, the
					/// prompts are shown with the third flag taken from show_alt2, and only then is
					/// the animating flag cleared.
					/// </summary>
					private IEnumerator show_player_controls(bool show_alt2)
					{
						yield return m_screen.DoAction<bool>("ShowPopOutBar", true);
		
						m_screen.DoImmediateAction<ShowButtonPromptsParams>("ShowButtonPrompts", 
							new ShowButtonPromptsParams(true, true, show_alt2));

						m_currently_animating = false;
					}

					/// <summary>
					/// Maps the career progress state to the loop's entry state. READY_TO_RACE uses
					/// the same work and chassis checks as PRE_EVENT's successor, so a team owner
					/// who has done no work starts at READY_TO_DO_WORK. DEACTIVATED, POST_RACE and
					/// unlisted states fall through to EXIT.
					/// </summary>
					private EventState calc_event_state()
					{
						ICareerProgress cp = get_career_progress();
						switch(cp.GetCurrentState())
						{
						case CareerProgressState.DEACTIVATED:
							break;
						case CareerProgressState.READY_TO_RACE:
							{
							// are you ready to do some work?
							if(!can_move_past_workplan_stage())
								return EventState.READY_TO_DO_WORK; //if not, go do some work

							// are you ready to do race?
							if(cp.GetRaceChassis() == TeamChassisType.TCT_INVALID)
								return EventState.READY_TO_CHOOSE_CAR;

								return EventState.READY_TO_RACE; //prepped and ready to race
							}
						case CareerProgressState.POST_RACE:
							break;
						case CareerProgressState.POST_EVENT:
							return EventState.POST_EVENT;
						case CareerProgressState.PRE_EVENT:
							return EventState.PRE_EVENT;
						case CareerProgressState.PRE_SEASON:
							return EventState.PRE_SEASON;
						}

						return EventState.EXIT;
					}
					
					/// <summary>
					/// Gives the successor for states that hand off instead of choosing their own
					/// next state. Waiting states map to themselves, except WAITING_TO_SIM, which
					/// maps to WAITING_TO_SIM_PREP. Any state not listed gives INVALID.
					/// </summary>
					private EventState calc_next_state_from_transition_state(EventState current_state)
					{
						ICareerProgress cp = get_career_progress();

						// after a READY_TO_* state, move to a WAITING_* state

						switch(current_state)
						{
							case EventState.WAITING_TO_DO_WORK: return EventState.WAITING_TO_DO_WORK;
							case EventState.WAITING_TO_CHOOSE_CAR: return EventState.WAITING_TO_CHOOSE_CAR;
							case EventState.WAITING_TO_RACE: return EventState.WAITING_TO_RACE;
							case EventState.WAITING_TO_SIM_PREP: return EventState.WAITING_TO_SIM_PREP;
							case EventState.WAITING_TO_SIM: return EventState.WAITING_TO_SIM_PREP; // was already waiting to sim, now move to WAITING_TO_SIM_PREP
							case EventState.READY_TO_DO_WORK: return EventState.WAITING_TO_DO_WORK;
							case EventState.READY_TO_CHOOSE_CAR: return EventState.WAITING_TO_CHOOSE_CAR;
							case EventState.READY_TO_RACE: return cp.IsPlayerInRace() ? EventState.WAITING_TO_RACE : EventState.WAITING_TO_SIM_PREP;
							case EventState.POST_EVENT:
							{
								// The order matters. A sim result wins over a hot seat result,
								// which wins over a completed incentive. An incentive result that
								// is not complete falls through to TWEET_CHECK.
								if(cp.GetSimResult() != null)
									return EventState.SIM_RESULT;
								if(cp.GetHotSeatResult() != null)
									return EventState.HOT_SEAT_RESULT;
								if(cp.GetIncentiveResult() != null && cp.GetIncentiveResult().complete)
									return EventState.INCENTIVE_COMPLETE;
								// no incentive and no results to check for... just return summary...
								return EventState.TWEET_CHECK;
							}
							case EventState.PRE_EVENT: 
							{
								// PRE_EVENT priority runs: offer check, hot seat offer, incentive
								// offer, new team pick, then work, chassis and race. Example: with
								// no offers or picks, a team owner who has done work but has the
								// chassis at TCT_INVALID gets READY_TO_CHOOSE_CAR.
								if(cp.GetOffer() != null)
									return EventState.WAITING_TO_CHECK_FOR_OFFER;
								// otherwise show other stuff
								if(cp.GetHotSeatOffer() != null)
									return EventState.HOT_SEAT_OFFER;

								if(cp.GetIncentiveOffer() != null)
									return EventState.INCENTIVE_SELECTION;

								// HasNewTeamPick is checked for the active league, so the series
								// must already be switched when this runs.
								LeagueType leagueForFansCheck = Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
								if(cp.HasNewTeamPick(leagueForFansCheck))
								{
									return EventState.NEW_TEAM_PICK_CHECK;
								}

								// ok, should we go do some work, or can you race?
								if(!can_move_past_workplan_stage())
									return EventState.READY_TO_DO_WORK;
								
								// are you ready to do race?
								if(cp.GetRaceChassis() == TeamChassisType.TCT_INVALID)
									return EventState.READY_TO_CHOOSE_CAR;

								return EventState.READY_TO_RACE; //prepped and ready to race
							}

							// no need for a preseason display here...
							case EventState.PRE_SEASON: return EventState.PRE_EVENT;

							case EventState.HOT_SEAT_OFFER: 
							{
								if(get_career_player_progress().GetActiveHotSeat() != null)
								{
									// move to READY_TO_RACE, which will check if
									// we want to go to work or not...
									return EventState.READY_TO_RACE;
								}
								else if(cp.GetIncentiveOffer() != null)
								{
									return EventState.INCENTIVE_SELECTION;
								}

								// we didn't accept the hot seat... so continue on to READY TO RACE...
								// which will probably end up hitting POST_EVENT which will (probably) hit PRE_EVENT which will 
								// pick up on the gig you just got (also a hot seat one, but whatever), then lead to the other stuff that we need to pick
								return EventState.READY_TO_RACE; //prepped and ready to race
							}

                            // Same work, chassis and race checks as at the end of PRE_EVENT,
                            // without the offer checks.
                            case EventState.NEW_TEAM_PICK_CHECK:
                            {
								// ok, should we go do some work, or can you race?
								if(!can_move_past_workplan_stage())
									return EventState.READY_TO_DO_WORK;
								
								// are you ready to do race?
								if(cp.GetRaceChassis() == TeamChassisType.TCT_INVALID)
									return EventState.READY_TO_CHOOSE_CAR;

								return EventState.READY_TO_RACE; //prepped and ready to race
                            }
						}

						return EventState.INVALID;
					}
					
					/// <summary>
					/// Sets the progress strip for a state. PRE_EVENT, SIM_RACE, the waiting states
					/// other than WAITING_TO_SIM_PREP and WAITING_TO_CHECK_FOR_OFFER, and any
					/// unlisted state leave the strip as it is.
					/// </summary>
					private IEnumerator set_progress_display(EventState current_state)
					{
						switch(current_state)
						{
							case EventState.POST_EVENT_SCREEN_UPDATE:
							{
								ICareerProgress cp = get_career_progress();
								// Like READY_TO_RACE, but decided by whether a hot seat result
								// exists rather than by the current hot seat league.
								bool was_hot_seat = cp.GetHotSeatResult() != null;
								if(was_hot_seat)
								{
									yield return m_screen.DoAction<EventScreenState>("SetProgressState", EventScreenState.HOT_SEAT_RACE);
								}
								else
								{
									yield return m_screen.DoAction<EventScreenState>("SetProgressState", EventScreenState.RACE);
								}
							} break;
							case EventState.PRE_EVENT:
							{
							} break;

							case EventState.READY_TO_DO_WORK:
							{
								yield return m_screen.DoAction<EventScreenState>("SetProgressState", EventScreenState.WORKPLAN);
							} break;
							case EventState.WAITING_TO_DO_WORK:
							{

							} break;

							case EventState.READY_TO_CHOOSE_CAR:
							{
								yield return m_screen.DoAction<EventScreenState>("SetProgressState", EventScreenState.CAR_SELECTION);
							} break;
							case EventState.WAITING_TO_CHOOSE_CAR:
							{
								
							} break;

							case EventState.READY_TO_RACE:
							{
								//IF THIS IS A RACE, SHOW IT AS A RACE OR HOT SEAT RACE
								if(current_race_is_hot_seat())
									yield return m_screen.DoAction<EventScreenState>("SetProgressState", EventScreenState.HOT_SEAT_RACE);
								else
									yield return m_screen.DoAction<EventScreenState>("SetProgressState", EventScreenState.RACE);
							} break;
							case EventState.WAITING_TO_RACE:
							{
								
							} break;

							case EventState.SIM_RACE:
							{
								
							} break;
							case EventState.WAITING_TO_SIM_PREP:
							{
								// at this point, the offer was NO CONTRACT, and thus the event was simmed, but we haven't seen any results...
								yield return m_screen.DoAction<EventScreenState>("SetProgressState", EventScreenState.VIEW_NO_OFFER_RESULTS);
							} break;

							case EventState.HOT_SEAT_OFFER:
							{
								// this should always be a hot seat...
								yield return m_screen.DoAction<EventScreenState>("SetProgressState", EventScreenState.HOT_SEAT_RACE);
							} break;
							case EventState.WAITING_TO_CHECK_FOR_OFFER:
							{
								// checking for an offer doesn't create any results so we don't have anything to animate
								yield return m_screen.DoAction<EventScreenState>("SetProgressState", EventScreenState.CHECK_OFFER);
							} break;

							case EventState.INVALID:
							{
								yield return m_screen.DoAction<EventScreenState>("SetProgressState", EventScreenState.HIDE);
							} break;
						}
					}
					
					/// <summary>
					/// Lists the states for which set_up_main_display fills in the event details.
					/// Every other state passes default BigDisplayParams.
					/// </summary>
					private bool should_show_main_display(EventState current_state)
					{
						switch(current_state)
						{
							case EventState.POST_EVENT_SCREEN_UPDATE:
							case EventState.READY_TO_DO_WORK:
							case EventState.READY_TO_CHOOSE_CAR:
							case EventState.READY_TO_RACE:
							case EventState.WAITING_TO_RACE:
							case EventState.WAITING_TO_SIM_PREP:
							case EventState.SIM_RESULT:
							case EventState.HOT_SEAT_OFFER:
							case EventState.WAITING_TO_CHECK_FOR_OFFER:
								return true;
						}
						return false;
					}
					
					/// <summary>
					/// Builds the big event display. When hidden, a default BigDisplayParams goes
					/// to ShowMainDisplay. Otherwise it chooses one of three layouts: an active hot
					/// seat on a hot seat day, a hot seat league event with the incentive off, or
					/// the player's joined team with its incentive.
					/// </summary>
					private IEnumerator set_up_main_display(bool show_main_display, bool show_incentive = true)
					{
						BigDisplayParams big_display = new BigDisplayParams();
						if(show_main_display) 
						{
							ICareerProgress cp = get_career_progress();
							ICareerPlayerState cps = get_career_player_progress();
							LeagueType current_league = Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
							CalendarDay current_day = get_current_calendar_day();
							List<SeasonEvent> event_list = cp.GetSeasonProgressByLeague(current_league).GetSeasonInfo().seasonEventList;
							// Position of today's event in the active league's season, shown
							// one-based. The third of 10 events shows 3 of 10, and an event not
							// found (index -1) shows 0.
							int event_index = event_list.FindIndex((SeasonEvent se) => {return se.eventInfo.id == current_day.todaysEvent.id; });

							if(current_day.isHotSeat && cps.GetActiveHotSeat() != null)
							{
								HotSeatDisplay hotseat = cps.GetActiveHotSeat();
								BigDisplayParams main_display = new BigDisplayParams(hotseat.team, hotseat, current_day.todaysEvent, event_index + 1, event_list.Count, cp.GetCurrentSeasonCount(), m_current_week_count, show_incentive);
								big_display = main_display;
								// Hot seat days get the race label with no work plan check.
								m_screen.DoImmediateAction<string>("SetAcceptButtonText", WAITING_TO_RACE_TEXT);
							}
							else if(cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == current_day.eventsLeague)
							{
								BigDisplayParams display = new BigDisplayParams(current_league, current_day.todaysEvent, event_index + 1, event_list.Count, cp.GetCurrentSeasonCount(), m_current_week_count, false);
								big_display = display;
							}
							else
							{
								List<ITeamDisplay> joined_teams = cps.GetJoinedTeams();
								// player_team stays null if the player has no joined team in the
								// current league, and it is passed on as it is.
								ITeamDisplay player_team = null;
								foreach(ITeamDisplay td in joined_teams)
								{
									if(td.league == current_league)
									{
										player_team = td;
										break;
									}
								}

								// NOTE: incentive is still always shown
								IncentiveDisplay incentiveToShow = cps.GetCurrentIncentive(current_league);
								// With a pending incentive result, the shown incentive's race
								// count and goal successes are set to the result's initial values,
								// so UpdateIncentive can animate from there. The result's goals
								// must cover every index of the incentive's goals.
								IncentiveResultDisplay irl = cp.GetIncentiveResult();
								if(irl != null)
								{
									incentiveToShow.numberOfRacesCompleted = irl.initialNumberOfRacesCompleted;
									for(int i = 0; i < incentiveToShow.goals.Length; ++i)
									{
										incentiveToShow.goals[i].successes = irl.goals[i].initialGoal.successes;
									}
								}


								BigDisplayParams display = new BigDisplayParams(player_team, incentiveToShow, current_day.todaysEvent, 
									event_index + 1, event_list.Count, cp.GetCurrentSeasonCount(), m_current_week_count, show_incentive);
								big_display = display;

								// The accept label follows the work plan check: the race label
								// once the player may move past it, and the work label otherwise.
								if(can_move_past_workplan_stage())
								{
									m_screen.DoImmediateAction<string>("SetAcceptButtonText", WAITING_TO_RACE_TEXT);
								}
								else
								{
									m_screen.DoImmediateAction<string>("SetAcceptButtonText", WAITING_FOR_WORK);
								}
							}
						}

						yield return m_screen.DoAction<BigDisplayParams>("ShowMainDisplay", big_display);
					}

					/// <summary>
					/// True only when the player is in the league and the joined team there is
					/// player-owned. The short-circuit keeps GetJoinedTeamByLeague from being
					/// called for a league the player is not in.
					/// </summary>
					private bool is_player_owner(LeagueType current_league)
					{
						ICareerPlayerState cps = get_career_player_progress();
						return cps.PlayerIsInLeague(current_league) && 
							cps.GetJoinedTeamByLeague(current_league).isPlayerOwned;
					}

					/// <summary>
					/// Only owners must do work. A non-owner can always move on, while an owner
					/// needs HasDoneSomeWork for the active league's bay given by
					/// GetPlayerBayIndex.
					/// </summary>
					private bool can_move_past_workplan_stage()
					{
						ICareerProgress cp = get_career_progress();
						LeagueType league = Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
						int current_bay_index = cp.GetPlayerBayIndex(league);
						return !is_player_owner(league) || cp.HasDoneSomeWork(league, current_bay_index);
					}

					private bool are_there_chassis_to_choose()
					{
						ICareerProgress cp = get_career_progress();
						LeagueType league = Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
						int current_bay_index = cp.GetPlayerBayIndex(league);
						ChassisDisplay[] chassis_list = cp.GetAllChassis(league, current_bay_index);
						return chassis_list.Length > 0;
					}

					private bool  work_can_still_be_done()
					{
						if(get_current_calendar_day().isHotSeat)
						{
							return false;
						}

						ICareerProgress cp = get_career_progress();
						LeagueType league = Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
						int current_bay_index = cp.GetPlayerBayIndex(league);
						BayWorkPlanDisplay bwpd = cp.GetCurrentBayWorkPlan(league, current_bay_index);

						if(bwpd.unassignedEmployees.Length > 0)
						{
							return true;
						}
						
						for(int i = 0; i < bwpd.chassisWorkPlans.Length; ++i)
						{
							ChassisWorkPlanDisplay cwpd = bwpd.chassisWorkPlans[i];
							if(cwpd.aerodynamicsWorker != null && !bwpd.chassisWorkPlans[i].aerodynamicsWorker.workComplete)
							{
								return true;
							}
							else if(cwpd.engineWorker != null && !bwpd.chassisWorkPlans[i].engineWorker.workComplete)
							{
								return true;
							}
							else if(cwpd.suspensionWorker != null && !bwpd.chassisWorkPlans[i].suspensionWorker.workComplete)
							{
								return true;
							}
						}
						
						return false;
					}

					private bool  has_no_employees()
					{
						if(get_current_calendar_day().isHotSeat)
						{
							return false;
						}

						ICareerProgress cp = get_career_progress();
						LeagueType league = Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
						int current_bay_index = cp.GetPlayerBayIndex(league);

						if(cp.GetAllEmployees(league, current_bay_index) == null || cp.GetAllEmployees(league, current_bay_index).Length <= 0)
						{
							return true;
						}

						return false;
					}

					/// <summary>
					/// True when the player is in a hot seat league and that league is the active
					/// one. It decides the READY_TO_RACE progress label.
					/// </summary>
					private bool current_race_is_hot_seat()
					{
						ICareerPlayerState cps = get_career_player_progress();
						return cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
					}

					/// <summary>
					/// Sets the popup flag and pushes the named darkener entry only if it is not
					/// already in the list, so repeated calls during a popup chain leave a single
					/// entry.
					/// </summary>
					private void start_darkener_sequence(MUI_ScreenDarkener darkener)
					{
						m_subscreen_popup_up = true;
						if(!darkener.HasCallInList(EVENT_POPUP_SEQUENCE))
						{
							darkener.PushDarkener(EVENT_POPUP_SEQUENCE, false);
						}
					}

					/// <summary>
					/// Pops the entry only if it is present, so a call with nothing pushed leaves
					/// the darkener untouched. The popup flag is always cleared.
					/// </summary>
					private void stop_darkener_sequence(MUI_ScreenDarkener darkener)
					{
						if(darkener.HasCallInList(EVENT_POPUP_SEQUENCE))
						{
							darkener.PopDarkener(EVENT_POPUP_SEQUENCE);
						}
						m_subscreen_popup_up = false;
					}

					/// <summary>
					/// Delegates the car's paint and visibility for the league to
					/// CareerProgressUtil.
					/// </summary>
					private IEnumerator update_background_car(LeagueType league, bool show_car)
					{
						yield return DORNEMEX.Utility.CareerProgressUtil.UpdatePaintJob(league, show_car);
					}

					/// <summary>
					/// Refreshes the cached calendar fields. UPDATE_CALENDAR calls this only after
					/// the calendar popup closes, so the popup sees the values from before the
					/// event completed.
					/// </summary>
					private void update_calendar_info()
					{
						ICareerProgress cp = get_career_progress();
						m_current_day = cp.GetCurrentDay();
						m_current_week_count = cp.GetCurrentWeek();
						m_current_week = cp.GetNextWeeksSchedule();
					}

					private bool sim_races_enabled()
					{
						return true;
					}

					private void log_event_list(List<SeasonEvent> eventList)
					{
						for(int i = 0; i < eventList.Count; ++i)
						{
						}
					}

					// ENUMS AND CONSTANTS BELOW HERE...
					private const string WAITING_TO_SIM_TEXT = "VIEW RESULTS >";
					/// <summary>
					/// Accept-button labels for the waiting states, applied through
					/// SetAcceptButtonText.
					/// </summary>
					private const string WAITING_TO_CHECK_FOR_OFFER_TEXT = "CALL TEAM FOR OFFER >";
					private const string WAITING_TO_RACE_TEXT = "GO TO EVENT >";
					private const string WAITING_FOR_WORK = "ASSIGN WORK >";
					private const string WAITING_FOR_RESULT_ACCEPTANCE = "NEXT EVENT >";
					private const string WAITING_FOR_CHASSIS_SELECTION = "SELECT CAR FOR RACE >";
					/// <summary>
					/// Seconds waited in UPDATE_CALENDAR after the event is completed.
					/// </summary>
					private const float CLEAR_DISPLAY_DELAY = 1f;
					/// <summary>
					/// Key for the one darkener entry that the darkener helpers push and pop.
					/// </summary>
					private const string EVENT_POPUP_SEQUENCE = "Event Popup Sequence";

					/// <summary>
					/// Loop states for mach_update. READY_TO_* states draw and then hand over to
					/// WAITING_TO_* states that poll input. RACE and EXIT leave the tab, and
					/// INVALID both hides the progress strip and serves as the no-successor result.
					/// </summary>
					private enum EventState
					{
						PRE_SEASON,
						POST_EVENT,
						POST_EVENT_SCREEN_UPDATE,
						PRE_EVENT,
						READY_TO_DO_WORK,
						WAITING_TO_DO_WORK,
						READY_TO_CHOOSE_CAR,
						WAITING_TO_CHOOSE_CAR,
						READY_TO_RACE,
						WAITING_TO_RACE,
						SIM_RACE,
						WAITING_TO_SIM_PREP,
						WAITING_TO_SIM,
						SIM_RESULT,
						SIM_RESULT_ACCEPTANCE,
						HOT_SEAT_OFFER,
						HOT_SEAT_RESULT,
						INCENTIVE_COMPLETE,
						INCENTIVE_SELECTION,
						TWEET_CHECK,
						SPECIAL_OFFER,
						NEW_TEAM_PICK_CHECK,
						MOMENTUM,
						UPDATE_CALENDAR,
						WAITING_TO_CHECK_FOR_OFFER,
						OFFER_CHECKING,

						// leaving this screen
						RACE,
						EXIT,
						INVALID
					}

					/// <summary>
					/// Calendar cache filled by update_calendar_info. The week count feeds the main
					/// display, and all three fields feed the calendar popup.
					/// </summary>
					private int m_current_week_count;
					private DayOfWeek m_current_day;
					private List<CalendarDay> m_current_week;

					/// <summary>
					/// Starts true and is set in READY_TO_RACE from IsPlayerInRace, before
					/// NotifyReadyToRace.
					/// </summary>
					private bool m_participated_in_prev_race = true;

					/// <summary>
					/// True while a darkened popup chain or the simulate confirmation is open.
					/// subscreen_popup_is_up reads it.
					/// </summary>
					private bool m_subscreen_popup_up = false;

					/// <summary>
					/// Set by change_series and by UPDATE_CALENDAR, and cleared by cancel_changes.
					/// changes_were_made reads it.
					/// </summary>
					private bool m_series_changed = false;

					/// <summary>
					/// Set while the player controls are hidden, and also by NEW_TEAM_PICK_CHECK.
					/// doing_network_communication reads it.
					/// </summary>
					private bool m_currently_animating = false;
				}
			}
		}
	}
}
