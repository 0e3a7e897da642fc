/*
 * Shows the result of a finished incentive contract. Success decides the title, body text and
 * prompt, and the payout display is shown only on success. The team logo and a contract card built
 * from the result are shown either way. The handler reads the result from career progress in
 * mach_init and sends it, with its success flag, through the single SetDisplay action. After the
 * base transition on, the card's payout animation runs after a half-second delay. Only the accept
 * button closes the popup, returning HA_ACCEPT.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TMPro;

using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Popups.Career_IncentiveComplete_Popup
{
	public class Career_IncentiveComplete_Popup : MachUI.AMachScreen
	{
        [SerializeField] private Image m_title_image;
		[SerializeField] private TextMeshProUGUI m_title_text;
		[SerializeField] private TextMeshProUGUI m_body_text;
		[SerializeField] private DORNEMEX.UI.Elements.MachElements.IncentiveContractButton m_incentive_display;
		[SerializeField] private GameObject m_payout_display;
        [SerializeField] private DORNEMEX.UI.Elements.MUI_ButtonPrompt m_a_button;
		
		private const string SUCCESS_BLURB = "\"You have successfully completed all incentive contract goals and races. Keep up the good work out there!\"";
		private const string FAILURE_BLURB = "\"You were unable to complete the goal requirements of your chosen incentive contract.  You will receive no payout.  Better luck next time!\"";
		private const string SUCCESS_TITLE = "Incentive Contract Completed";
		private const string FAILURE_TITLE = "Incentive Contract Expired";

        /// <summary>
        /// Both outcomes use the same prompt text, yet set_display still chooses between them.
        /// </summary>
        private const string SUCCESS_BUTTON = "Continue";
        private const string FAILURE_BUTTON = "Continue";
		
		/// <summary>
		/// Seconds to wait before the card's payout animation starts.
		/// </summary>
		private const float PAYOUT_DELAY_TIME = 0.5f;
		
		public Career_IncentiveComplete_Popup() : base() {}
		
		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterImmediateAction<IncentiveCompleteDisplayParams>("SetDisplay", (display_params) => set_display(display_params));
			m_msg_handler_registry.RegisterAction("AnimatePayoutDisplay", () => animate_payout_display());
		}
		
		private void set_display(IncentiveCompleteDisplayParams display_params)
		{
			// The card data reaches SetData through a cast of m_incentive_display to
			// IMachListable<IMachMenuButtonDisplayable>.
			GameState.IncentiveResultDisplay incentive_result = display_params.incentiveResultDisplay;
			m_title_image.sprite = incentive_result.teamLogo;
			((UI.Elements.MachElements.IMachListable<UI.Elements.MachElements.IMachMenuButtonDisplayable>)m_incentive_display).SetData(make_incentive_card(incentive_result));
			
			// The payout display is activated only on success, but animate_payout_display still
			// runs the card's payout animation either way.
			m_payout_display.SetActive(display_params.wasSuccessful);

            m_a_button.SetButtonPromptText(display_params.wasSuccessful ? SUCCESS_BUTTON : FAILURE_BUTTON);
			m_title_text.text = (display_params.wasSuccessful) ? SUCCESS_TITLE : FAILURE_TITLE;
			m_body_text.text = (display_params.wasSuccessful) ? SUCCESS_BLURB : FAILURE_BLURB;
		}
		
		/// <summary>
		/// Only the first goal is read, so goals must hold at least one entry or goals[0] throws
		/// IndexOutOfRangeException. Example: 3 races give the title "3 Race Incentive Contract"
		/// and the race text "3 Race" plus PluralSuffix(3).
		/// </summary>
		private UI.Elements.MachElements.MachIncentiveListDataElement make_incentive_card(GameState.IncentiveResultDisplay incentive_result)
		{
			int number_of_goals = incentive_result.goals.Length;
			
			return make_incentive_card_data(
				incentive_result.numberOfRaces + " Race Incentive Contract",
				StringUtil.MakeCashString(incentive_result.payout),
				incentive_result.numberOfRaces + " Race" + StringUtil.PluralSuffix(incentive_result.numberOfRaces),
				incentive_result.goals[0].currentGoal.goalDescription,
				incentive_result.numberOfRaces,
				incentive_result.currentNumberOfRacesCompleted,
				incentive_result.goals[0].currentGoal.numberOfRaces,
				incentive_result.goals[0].currentGoal.successes,
				incentive_result.id);
		}
		
		private UI.Elements.MachElements.MachIncentiveListDataElement make_incentive_card_data(string title, string payout_text, string race_text,
			string goal_1_text, int race_task, int race_completed, int goal_1_tasks, int goal_1_completed, IncentiveId payload)
		{
			UI.Elements.MachElements.MachIncentiveListDataElement data = new UI.Elements.MachElements.MachIncentiveListDataElement(
				title, payout_text, race_text, goal_1_text, race_task, race_completed, goal_1_tasks, goal_1_completed, true, false, false, true);
			
			// SetPayload attaches the incentive id to the card data.
			data.SetPayload(payload);
			
			return data;
		}
		
		/// <summary>
		/// Plays a non-skippable sequence: a PAYOUT_DELAY_TIME wait, then the card's anim_payout
		/// call.
		/// </summary>
		private IEnumerator animate_payout_display()
		{
			List<IAnimatableSequenceBlock> anim_list = new List<IAnimatableSequenceBlock>();
			
			anim_list.Add(new DORNEMEXAnimSequenceWait(PAYOUT_DELAY_TIME));
			anim_list.Add(new DORNEMEXAnimSequenceAction(() => m_incentive_display.anim_payout()));
			
			yield return m_anim_system.PlayTransition(new DORNEMEXAnimSequence(anim_list), false);
		}
	}
	
	public class Career_IncentiveComplete_PopupReturn : MachUI.HandlerReturn
    {
		public Career_IncentiveComplete_PopupReturn(MachUI.HandlerAction action_to_exit) : base(action_to_exit) { }
    }

	public class Career_IncentiveComplete_PopupHandler : MachUI.AMachScreenHandler<Career_IncentiveComplete_PopupReturn>
	{
		public Career_IncentiveComplete_PopupHandler(MachUI.HandlerAction action_to_enter) : base(typeof(Career_IncentiveComplete_Popup).ToString(), action_to_enter) {}
		
		protected override void mach_init()
		{
			// incentive_result.success is passed separately as wasSuccessful and drives every
			// success-dependent choice in set_display.
			GameState.IncentiveResultDisplay incentive_result = get_career_progress().GetIncentiveResult();
			
			m_screen.DoImmediateAction<IncentiveCompleteDisplayParams>("SetDisplay", new IncentiveCompleteDisplayParams(incentive_result, incentive_result.success));
		}
		
		protected override IEnumerator mach_update()
		{
			bool exit = false;
			
			// Only ACCEPT_BTN ends the loop. CANCEL_BTN is checked but its branch is empty, so
			// cancel has no effect here.
			while (!exit)
			{
                //move to next screen
				if (m_input_state.ACCEPT_BTN)
				{
					SetReturnValue(new Career_IncentiveComplete_PopupReturn(MachUI.HandlerAction.HA_ACCEPT));
					exit = true;
				}
				else if (m_input_state.CANCEL_BTN) { }
				
				yield return null;
			}
		}
		
		protected override IEnumerator mach_transition_on()
		{
			// The payout animation starts only after the base transition on has finished.
			yield return base.mach_transition_on();

			yield return m_screen.DoAction("AnimatePayoutDisplay");
		}
		
		protected override IEnumerator mach_transition_off()
		{
			// Set to false before the base transition off runs. The incentive selection popup sets
			// the same flag from its constructor argument instead.
			m_should_block_on_transtion_off = false;
			yield return base.mach_transition_off();
		}
		
		public override Career_IncentiveComplete_PopupReturn GetExitValue()
		{
			return new Career_IncentiveComplete_PopupReturn(MachUI.HandlerAction.HA_EXIT);
		}
		
		private GameState.ICareerProgress get_career_progress()
		{
			GameState.ICareerProgress cp = GameState.GSProxy.gameState.GetCareerProgress();
			return cp;
		}
	}
	
	/// <summary>
	/// Bundles the incentive result with its success flag, so both travel through the one
	/// SetDisplay message.
	/// </summary>
	public struct IncentiveCompleteDisplayParams
    {
		public GameState.IncentiveResultDisplay incentiveResultDisplay;
		public bool wasSuccessful;

		public IncentiveCompleteDisplayParams(GameState.IncentiveResultDisplay incentive_result_display, bool success)
		{
			incentiveResultDisplay = incentive_result_display;
			wasSuccessful = success;
		}
    }
}
