/*
 * Drives the career agent dialogue screen. The constructor copies the state, tweet, league and
 * team name from its parameters. mach_init resets the text, expression, display mode and title.
 * mach_transition_on takes the message from the tweet when one is given, or from the state
 * otherwise. mach_update then polls input each frame: the league call-to-action and first hot-seat
 * states step through follow-up states in place, replacing the text via refresh_text, while other
 * states exit with the selected button's value. set_return_value turns each ReturnValue into a
 * Career_AgentReturn with the matching handler action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI=DORNEMEX.UI;
using DORNEMEX;

using Types=DORNEMEX.Types;
using UIAction=DORNEMEX.UI.MachUI.HandlerAction;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_Agent
{
	public class Career_AgentHandler : DORNEMEX.UI.MachUI.AMachScreenHandler<Career_AgentReturn>
	{
		/// <summary>
		/// Inserted as the agent's name in the intro-league greeting for LEAGUE_CALL_TO_ACTION.
		/// </summary>
		private const string AGENT_NAME = "Warren";
		
		/// <summary>
		/// Selects the message the agent shows. The _2 and _3 members are follow-up pages reached
		/// only from mach_update, after accepting the preceding state. TWEET and NONE have no case
		/// in determine_display_based_on_state, so they give an empty string unless a tweet is
		/// supplied.
		/// </summary>
		public enum AgentState
		{
			LEAGUE_CALL_TO_ACTION,
            LEAGUE_CALL_TO_ACTION_2,
			FIRST_HOT_SEAT_FINISH,
			FIRST_HOT_SEAT_FINISH_2,
			FIRST_HOT_SEAT_FINISH_3,
			HOT_SEAT_COMPLETE,
			TWEET,
			GARAGE_SETUP_ENABLED,
			POST_SEASON_END,
            POST_SEASON_END_2,
			END_OF_SEASON,
			END_OF_SEASON_GOOD,
			END_OF_SEASON_BAD,
			SPECIAL_CONTRACT,
			NONE
		}
		
		private AgentState  m_agent_state = AgentState.NONE;
		/// <summary>
		/// When non-null, its message replaces the state-derived text and a single Continue button
		/// is installed.
		/// </summary>
		private TweetDisplayInfo m_tweet = null;
		private LeagueType m_league = LeagueType.INVALID;
        /// <summary>
        /// Read only by the SPECIAL_CONTRACT message.
        /// </summary>
        private string m_team_name = string.Empty;
        /// <summary>
        /// Returned from override_as_popup and sent inverted as SetScreenDisplay, so a popup hides
        /// the full-screen display.
        /// </summary>
        private bool m_is_popup;
		public Career_AgentHandler(DORNEMEX.UI.MachUI.HandlerAction action_to_enter, Career_AgentParams agent_params, bool is_popup=false) :
			base(typeof(Career_Agent).ToString(), action_to_enter)
		{
            m_is_popup = is_popup;
            m_agent_state = agent_params.agentState;
            m_tweet = agent_params.tweet;
            m_league = agent_params.league;
            m_team_name = agent_params.team_name;
		}
		
		protected override bool? override_as_popup()
		{
			return m_is_popup;
		}

		protected override void mach_init()
		{
			base.mach_init();

			//start off by clearing out our text
			m_screen.DoImmediateAction<string>("SetTextMessage", string.Empty);
			
			//be sure to set this to the default state so that the state switch after this is clean
			m_screen.DoImmediateAction<AgentExpression>("SetAgentExpression", this.determine_expression_by_state(m_agent_state));

			m_screen.DoImmediateAction<bool>("SetScreenDisplay", !m_is_popup);
            // Evaluated once here, so when the screen opens in LEAGUE_CALL_TO_ACTION or
            // FIRST_HOT_SEAT_FINISH the title stays hidden through their follow-up pages too;
            // every other opening state shows it.
            m_screen.DoImmediateAction<bool>("SetAgentTitle",    m_agent_state != AgentState.FIRST_HOT_SEAT_FINISH && m_agent_state != AgentState.LEAGUE_CALL_TO_ACTION);
		}
		
		protected override System.Collections.IEnumerator mach_transition_on()
		{
			//depending on what the state is we need to send different events to the Agent screen
			//when the m_tweet object is null, we will determine the message display using the state
			//when the m_tweet object is non-null, we will determine the message display using the tweet
			string body_text = null;
			
			// The text is resolved before the base transition. determine_display_based_on_state
			// also installs buttons for most states, so this order sets the buttons before the
			// base transition runs.
			if(m_tweet == null)
			{
				body_text = determine_display_based_on_state(m_agent_state);
			}
			else
			{
				body_text = m_tweet.message;
				
				set_basic_continue_option();
			}
				 
			// Text and then buttons appear only after the base transition completes, each step
			// awaited in turn.
			yield return base.mach_transition_on();

			yield return m_screen.DoAction<string>("UpdateTextMessage", body_text);

			yield return m_screen.DoAction<bool>("ShowButtons", true);
		}
		
		protected override System.Collections.IEnumerator mach_update()
		{
			//poll for input
			bool should_exit = false;
			// Runs one iteration per frame, because of the yield return null at the bottom, until
			// a branch sets should_exit.
			while(false == should_exit)
			{
				if(m_input_state.ACCEPT_BTN)
				{
                    // On the intro league the first accept does not exit: set_return_value's
                    // result is ignored and the screen advances to LEAGUE_CALL_TO_ACTION_2. On any
                    // other league it exits with whatever the screen reports as selected.
                    if (m_agent_state == AgentState.LEAGUE_CALL_TO_ACTION) {
                        if (this.is_intro_league(m_league)) {
                            set_return_value(Career_AgentReturn.ReturnValue.FORWARD);
                            DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Action);
                            yield return m_screen.DoAction("OnInteract");

                            m_agent_state = AgentState.LEAGUE_CALL_TO_ACTION_2;
                            yield return refresh_text(determine_display_based_on_state(m_agent_state));
                        } else {
                            should_exit = set_return_value(m_screen.GetValue<Career_AgentReturn.ReturnValue>("GetSelected"));
                        }
                    } else if (m_agent_state == AgentState.FIRST_HOT_SEAT_FINISH) {
                        set_return_value(Career_AgentReturn.ReturnValue.FORWARD);
                        DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Action);
                        yield return m_screen.DoAction("OnInteract");

                        m_agent_state = AgentState.FIRST_HOT_SEAT_FINISH_2;
                        yield return refresh_text(determine_display_based_on_state(m_agent_state));
                    } else if(m_agent_state == AgentState.FIRST_HOT_SEAT_FINISH_2) {
                        set_return_value(Career_AgentReturn.ReturnValue.FORWARD);
                        DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Action);
                        yield return m_screen.DoAction("OnInteract");

                        m_agent_state = AgentState.FIRST_HOT_SEAT_FINISH_3;
                        yield return refresh_text(determine_display_based_on_state(m_agent_state));
                    } else if(m_agent_state == AgentState.LEAGUE_CALL_TO_ACTION_2) {
                        //this option is always Yes
                        m_trans_off_waits_for_next_screen = false;
						should_exit = set_return_value(m_screen.GetValue<Career_AgentReturn.ReturnValue>("GetSelected"));
                    } else {
						should_exit = set_return_value(m_screen.GetValue<Career_AgentReturn.ReturnValue>("GetSelected"));
					}
				}
				else if(m_input_state.CANCEL_BTN)
				{
					// BACK is recorded first. The tutorial states listed below then cancel the
					// exit, so on those pages Cancel only leaves BACK stored and the screen keeps
					// polling.
					should_exit = set_return_value(Career_AgentReturn.ReturnValue.BACK);

                    switch (m_agent_state) {
                        case AgentState.LEAGUE_CALL_TO_ACTION:
                        case AgentState.LEAGUE_CALL_TO_ACTION_2:
                        case AgentState.FIRST_HOT_SEAT_FINISH:
                        case AgentState.FIRST_HOT_SEAT_FINISH_2:
                        case AgentState.FIRST_HOT_SEAT_FINISH_3:
                            should_exit = false;
                        break;
                    }
				}
				else if(m_input_state.UP)
				{
					m_screen.DoImmediateAction("SelectUp");
				}
				else if(m_input_state.DOWN)
				{
					m_screen.DoImmediateAction("SelectDown");
				}
				
				yield return null;
			}	
		}
		
		public override Career_AgentReturn GetExitValue()
		{
			return new Career_AgentReturn(UIAction.HA_EXIT);
		}
		
		/// <summary>
		/// Hides the buttons, replaces the message, then shows the buttons again, awaiting each
		/// step, so the buttons are hidden while the new text is written.
		/// </summary>
		private IEnumerator refresh_text(string text)
		{
			yield return m_screen.DoAction<bool>("ShowButtons", false);

			yield return m_screen.DoAction<string>("UpdateTextMessage", text);

			yield return m_screen.DoAction<bool>("ShowButtons", true);
		}
		
		/// <summary>
		/// Maps the requested value to a handler action: BACK to HA_BACK, FORWARD and UNAFFORDABLE
		/// to HA_ACCEPT, and TEAM_PICKS to HA_OPTION. Any other value keeps the HA_BACK object
		/// without setting returnValue. It always returns true, so callers that assign the result
		/// to should_exit leave the loop.
		/// </summary>
		private bool set_return_value(Career_AgentReturn.ReturnValue return_value)
		{
			Career_AgentReturn retval = new Career_AgentReturn(UIAction.HA_BACK);
			switch(return_value)
			{
				case Career_AgentReturn.ReturnValue.BACK:
				{
					retval.returnValue = Career_AgentReturn.ReturnValue.BACK;
				}
				break;
				case Career_AgentReturn.ReturnValue.FORWARD:
				{
					retval = new Career_AgentReturn(UIAction.HA_ACCEPT);
					retval.returnValue = Career_AgentReturn.ReturnValue.FORWARD;
				}
				break;
				case Career_AgentReturn.ReturnValue.UNAFFORDABLE:
				{
					retval = new Career_AgentReturn(UIAction.HA_ACCEPT);
					retval.returnValue = Career_AgentReturn.ReturnValue.UNAFFORDABLE;
				}
				break;
                case Career_AgentReturn.ReturnValue.TEAM_PICKS:
                {
                    retval = new Career_AgentReturn(UIAction.HA_OPTION);
                    retval.returnValue = Career_AgentReturn.ReturnValue.TEAM_PICKS;
                }
                break;
				default:
					break;
			}			
			
			SetReturnValue(retval);
			return true;
		}
		
		/// <summary>
		/// Returns the message for a state. As a side effect, it installs the Continue button for
		/// most states and clears the inherited m_trans_off_waits_for_next_screen for the
		/// post-season and end-of-season states. States without a case return an empty string.
		/// </summary>
		private string determine_display_based_on_state(AgentState state)
		{
			switch(state)
			{
				case AgentState.LEAGUE_CALL_TO_ACTION:
                {
                    this.set_basic_continue_option();
                    // The intro league gets a greeting naming the league's short name and the
                    // agent; any other league gets a brief reminder instead.
                    if(this.is_intro_league(m_league)) {
                        return string.Format("Hi there! I heard you want a shot in the {0}. My name is {1} and I represent great racers like yourself.",
                            Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(m_league).shortName, AGENT_NAME);
                    } else {
                        return string.Format("You know the drill: drive fast, but don't forget to have fun out there.");
                    }
                }
                // No buttons are set here, so the Continue button installed for
                // LEAGUE_CALL_TO_ACTION stays in place. The text depends on whether career
                // progress says to take the intro path.
                case AgentState.LEAGUE_CALL_TO_ACTION_2:
                {
                    if(this.get_career_progress().ShouldTakeIntroPath()) {
                        return "One of the teams I represent wants to give you an opportunity to prove\nyourself. Are you in?";
                    } else {
                        return "Before we get started, I need to ask you a few questions to make sure we get\neverything just right.";
                    }
                }
                case AgentState.FIRST_HOT_SEAT_FINISH:
                {
                    this.set_basic_continue_option();
                    return "I hope you had fun! What you just did is called a Hot Seat.";
                }
				// These two states set no buttons either; they reuse the Continue button installed
				// for FIRST_HOT_SEAT_FINISH.
				case AgentState.FIRST_HOT_SEAT_FINISH_2:
					return "A Hot Seat is when a team has a need for a driver in an upcoming race.";
				case AgentState.FIRST_HOT_SEAT_FINISH_3:
					return "I'll contact you when another opening comes along.";
				case AgentState.HOT_SEAT_COMPLETE:
                {
					set_basic_continue_option();
					return "Congratulations on successfully completing that hot seat! You made a strong impression with the team. I'll see if they're interested in hiring you next season.";
                }

                case AgentState.GARAGE_SETUP_ENABLED:
                {
					this.set_basic_continue_option();
					return "Good news!\nYou can now adjust your set-ups at the track! Try to get a feel for whether you like a loose or a tight car.";
                }

				// The five post-season and end-of-season states clear
				// m_trans_off_waits_for_next_screen. The hot-seat, garage and special-contract
				// states leave it unchanged.
				case AgentState.POST_SEASON_END:
                {
					this.set_basic_continue_option();
                    m_trans_off_waits_for_next_screen = false;
					return "Great! I'll get everything set up and let you know when it's all in place.";
                }

                case AgentState.POST_SEASON_END_2:
                {
					this.set_basic_continue_option();
                    m_trans_off_waits_for_next_screen = false;
					return "We're good to go. I think we have the makings of a great season.";
                }

                case AgentState.END_OF_SEASON:
                {
					this.set_basic_continue_option();
                    m_trans_off_waits_for_next_screen = false;
					return "I know the season just ended, but it's never too early to start planning for next year.";
                }

                case AgentState.END_OF_SEASON_GOOD:
                {
					this.set_basic_continue_option();
                    m_trans_off_waits_for_next_screen = false;
					return "What a great season! You were phenomenal out there! Let's see if we can't recreate that for next year.";
                }

                case AgentState.END_OF_SEASON_BAD:
                {
					this.set_basic_continue_option();
                    m_trans_off_waits_for_next_screen = false;
					return "That was a tough season. Let's try to do better next year!";
                }
				
				case AgentState.SPECIAL_CONTRACT:
                {
					this.set_basic_continue_option();
					// Uses m_team_name as copied from the constructor parameters.
					return "Great news! Your hard work and recent success is paying off. " + m_team_name + " is asking you to join their team!";                    
                }
			}
			
			return string.Empty;
		}
		
		/// <summary>
		/// Returns AE_NEUTRAL whatever the state passed in.
		/// </summary>
		private AgentExpression determine_expression_by_state(AgentState state)
		{
			AgentExpression retval = AgentExpression.AE_NEUTRAL;

			return retval;
		}

        /// <summary>
        /// Replaces the screen's buttons with one Continue button, labelled with the UI_ACCEPT
        /// button tag and carrying FORWARD as its value.
        /// </summary>
        private void set_basic_continue_option() {
            List<ButtonDisplayParams> buttons = new List<ButtonDisplayParams> {
                new ButtonDisplayParams(MachStyleSupplier.GetButtonTag(DORNEMEX.Input.GameDigitalControlType.UI_ACCEPT) + " Continue", Career_AgentReturn.ReturnValue.FORWARD),
            };

            m_screen.DoImmediateAction<List<ButtonDisplayParams>>("SetButtons", buttons);
        }

        /// <summary>
        /// True when the league equals the career's intro series.
        /// </summary>
        private bool is_intro_league(LeagueType league) {
            return league == get_career_progress().GetIntroSeries();
        }

        /// <summary>
        /// Fetches career progress from the global game state on each call rather than caching it.
        /// </summary>
        private ICareerProgress get_career_progress() {
            ICareerProgress retVal = GSProxy.gameState.GetCareerProgress();
            return retVal;
        }

        private string get_league_name() {
            return Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(m_league).fullName;
        }
	}
}
