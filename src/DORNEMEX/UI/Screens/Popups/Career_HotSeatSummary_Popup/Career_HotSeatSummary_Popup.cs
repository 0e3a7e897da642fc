/*
 * Shows the end-of-event hot seat summary: the event logo, the finishing place, the goal outcome,
 * and the money and fan totals, then counts the totals up to their new values. The handler first
 * fills every field through the immediate actions registered in mach_init, then runs the animated
 * actions in order. The count actions build a list of sound, text and wait blocks that the shared
 * m_anim_system plays as one skippable transition. Money and fans go through the same counting
 * path and differ only in how the number is formatted. UpdateBasicsParams carries a start value
 * and the amount earned; UpdateGoalParams carries the goal outcome and its label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TMPro;

using DORNEMEX;
using DORNEMEX.Utility;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Popups.Career_HotSeatSummary_Popup
{
	public class Career_HotSeatSummary_Popup : AMachScreen
	{
		[SerializeField] private Image m_event_logo;
		[SerializeField] private TextMeshProUGUI m_finish_text;
		[SerializeField] private GameObject m_money_display;
		[SerializeField] private GameObject m_success_image;
		[SerializeField] private GameObject m_failure_image;
		[SerializeField] private TextMeshProUGUI m_success_result;
		[SerializeField] private TextMeshProUGUI m_goal_value;
		[SerializeField] private TextMeshProUGUI m_money_earned;
		[SerializeField] private TextMeshProUGUI m_money_total;
		[SerializeField] private TextMeshProUGUI m_fans_gained;
		[SerializeField] private TextMeshProUGUI m_fans_total;
        [SerializeField] private DORNEMEX.UI.Elements.MUI_ButtonPrompt m_accept_button;
        [SerializeField] private Animator m_anim;
		
		/// <summary>
		/// These are Animator state names passed to DORNEMEXAnimator. ANIM_POSITION_PRESENT and
		/// ANIM_MONEY_FANS_PRESENT also serve as message keys, so they must match the handler's
		/// literal "PresentPosition" and "PresentMoneyAndFans".
		/// </summary>
		private const string ANIM_TRANSITION_ON = "TransitionOn";
		private const string ANIM_TRANSITION_OFF = "TransitionOff";
		private const string ANIM_POSITION_PRESENT = "PresentPosition";
		private const string ANIM_MONEY_FANS_PRESENT = "PresentMoneyAndFans";

		private const bool IS_NOT_SKIPPABLE = false;
		private const bool IS_SKIPPABLE = true;
		private const bool IS_NOT_LOOPING = false;
		
		/// <summary>
		/// A zero-second pause is appended after each count step in the money and fan sequences.
		/// </summary>
		private const float COUNT_WAIT_TIME = 0f;

		public Career_HotSeatSummary_Popup() : base() {}
		
		protected override void mach_init()
		{
			// Immediate actions run at once and only set up fields. The actions registered below
			// return coroutines the caller can yield on. Every key is matched by string against
			// the handler's calls.
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayButtons", (show) => display_buttons(show));
			m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetEvent", (logo) => set_event(logo));
			m_msg_handler_registry.RegisterImmediateAction<int>("SetFinish", (pos) => set_finish(pos));
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayMoney", (show) => show_money(show));
			m_msg_handler_registry.RegisterImmediateAction<UpdateGoalParams>("SetSuccess", (param) => set_success(param));
			m_msg_handler_registry.RegisterImmediateAction<UpdateBasicsParams>("SetMoney", (param) => set_money(param));
			m_msg_handler_registry.RegisterImmediateAction<UpdateBasicsParams>("SetFans", (param) => set_fans(param));
			
			m_msg_handler_registry.RegisterAction(ANIM_POSITION_PRESENT, present_position);
			m_msg_handler_registry.RegisterAction(ANIM_MONEY_FANS_PRESENT, present_money_and_fans);
			m_msg_handler_registry.RegisterAction<UpdateBasicsParams>("CountMoney", (param) => update_money(param));
			m_msg_handler_registry.RegisterAction<UpdateBasicsParams>("CountFans", (param) => update_fans(param));
		}

		protected override IEnumerator mach_transition_on()
		{
			DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON);
			yield return m_anim_system.PlayTransition(transition_on, IS_NOT_SKIPPABLE);
		}
		
		protected override IEnumerator mach_transition_off()
		{
			DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF);
			yield return m_anim_system.PlayTransition(transition_off, IS_NOT_SKIPPABLE);
		}
		
		private void display_buttons(bool show)
		{
			m_accept_button.gameObject.SetActive(show);
		}
		
		private void set_event(Sprite event_logo)
		{
			m_event_logo.sprite = event_logo;
		}
		
		private void set_finish(int finish_pos)
		{
			// finish_pos is zero-based, so a first-place value of 0 is formatted as the ordinal of
			// 1.
			m_finish_text.text = StringUtil.MakeOrdinalString(finish_pos + 1);
		}

		private IEnumerator present_position()
		{
			DORNEMEXAnimator present_position = new DORNEMEXAnimator(m_anim, ANIM_POSITION_PRESENT);
			yield return m_anim_system.PlayTransition(present_position, IS_SKIPPABLE);
		}
		
		private void set_success(UpdateGoalParams goalParams)
		{
			// Exactly one of the two images is active, chosen by succeeded.
			m_success_image.SetActive(goalParams.succeeded);
			m_failure_image.SetActive(!goalParams.succeeded);
			
			m_success_result.text = (goalParams.succeeded) ? "Success" : "Incomplete";
			m_goal_value.text = goalParams.goalLabel;
		}
		
		private IEnumerator present_money_and_fans()
        {
			DORNEMEXAnimator present_money_and_fans = new DORNEMEXAnimator(m_anim, ANIM_MONEY_FANS_PRESENT);
			yield return m_anim_system.PlayTransition(present_money_and_fans, IS_SKIPPABLE);
		}

		private void show_money(bool show)
		{
			m_money_display.SetActive(show);
		}
		
		private void set_money(UpdateBasicsParams basicsParams)
		{
            // The total starts at the pre-event amount and update_money later counts it up to
            // start plus earned. m_money_earned keeps showing the gain with a leading plus sign.
            m_money_total.text = StringUtil.MakeCashString(basicsParams.start);
			m_money_earned.text = "+" + StringUtil.MakeCashString(basicsParams.earned);
		}

		private IEnumerator update_money(UpdateBasicsParams updateParams)
		{
            // Builds one sound, one text action and one wait for each step from start + 1 up to
            // start + earned. If earned is zero or negative, the loop never runs and the total
            // text stays at start. Example: start 100 and earned 100 step through 101, 120, 136,
            // 148, 158, 166, 172, 177, 181, 184, 187, 189, 191, then every value up to 200.
            int new_money = updateParams.start + updateParams.earned;

			List<IAnimatableSequenceBlock> trans_seq_list = new List<IAnimatableSequenceBlock>();
			
            // While cur_int is below the target, calculate_increase never returns more than the
            // remaining gap. The loop therefore always has a final step exactly on new_money
            // before stepping past it. The sound block's second argument is false only on that
            // final step.
            for (int cur_int = updateParams.start + 1; cur_int <= new_money; cur_int += calculate_increase(cur_int, new_money))
            {
				// Every step plays PositionIncrease, the final value too.
				trans_seq_list.Add(new DORNEMEXAnimSequenceSound(
					(cur_int == new_money) ? UISound.PositionIncrease : UISound.PositionIncrease, 
					(cur_int != new_money)));
					
				// The string is built here and captured once per iteration. Capturing cur_int
				// instead would share the single for-loop variable, so every action would show the
				// value it holds after the loop ends.
				string new_string = StringUtil.MakeCashString(cur_int);
				trans_seq_list.Add(new DORNEMEXAnimSequenceAction( () => { 
					update_text(new UpdateTextParams(m_money_total, new_string));
				}));
				trans_seq_list.Add(new DORNEMEXAnimSequenceWait(COUNT_WAIT_TIME));
			}

			yield return m_anim_system.PlayTransition(new DORNEMEXAnimSequence(trans_seq_list), IS_SKIPPABLE);
		}
		
		private void set_fans(UpdateBasicsParams fanParams)
		{
			// N0 formats with the current culture's group separators and no decimals; for example,
			// 12345 becomes 12,345 under en-US.
			m_fans_total.text = fanParams.start.ToString("N0");
			m_fans_gained.text = "+" + fanParams.earned.ToString("N0");
		}

		/// <summary>
		/// Uses the same stepping and block layout as update_money, but formats the fan count with
		/// N0 instead of as cash.
		/// </summary>
		private IEnumerator update_fans(UpdateBasicsParams updateParams)
		{
			int new_fans = updateParams.start + updateParams.earned;
			List<IAnimatableSequenceBlock> trans_seq_list = new List<IAnimatableSequenceBlock>();

			for (int cur_int = updateParams.start + 1; cur_int <= new_fans; cur_int += calculate_increase(cur_int, new_fans))
			{
				trans_seq_list.Add(new DORNEMEXAnimSequenceSound((cur_int == new_fans) ? UISound.PositionIncrease : UISound.PositionIncrease, 
					(cur_int != new_fans)));
				
				string new_string = cur_int.ToString("N0");
				trans_seq_list.Add(new DORNEMEXAnimSequenceAction( () => {
					update_text(new UpdateTextParams(m_fans_total, new_string));
				}));
				trans_seq_list.Add(new DORNEMEXAnimSequenceWait(COUNT_WAIT_TIME));
			}

			yield return m_anim_system.PlayTransition(new DORNEMEXAnimSequence(trans_seq_list), IS_SKIPPABLE);
		}
		
        /// <summary>
        /// Plays the same PositionIncrease UI sound that each count step queues.
        /// </summary>
        private void AnimTrigPlayTik() {
			DORNEMEXAudio.PlayUISound(UISound.PositionIncrease);
		}

		/// <summary>
		/// Pairs a text component with the string to write, so update_text can apply it later from
		/// inside a sequence action.
		/// </summary>
		private class UpdateTextParams
		{
			public TextMeshProUGUI txt;
			public string txtVal;

			public UpdateTextParams(TextMeshProUGUI t, string txt_val)
			{
				txt = t;
				txtVal = txt_val;
			}
		}

		private void update_text(UpdateTextParams text_params)
		{
			text_params.txt.text = text_params.txtVal;
		}

        /// <summary>
        /// The division is integer division, so the result is already truncated before CeilToInt
        /// sees it. The step is the remaining gap divided by five and rounded down, but never less
        /// than 1. Example: current 101 and target 200 give 99 / 5 = 19; current 195 and target 200
        /// give 1.
        /// </summary>
        private int calculate_increase(int current, int target)
        {
			int steps_to_reach_target = 5;
            int increase = Mathf.CeilToInt((target - current) / steps_to_reach_target);
			
			return (increase > 1) ? increase : 1;
        }
	}
	
	/// <summary>
	/// Holds the start value and the amount gained for one counter. The handler computes earned as
	/// finish minus start.
	/// </summary>
	public struct UpdateBasicsParams
	{
		public int start;
		public int earned;
		
		public UpdateBasicsParams(int _start, int _earned)
		{
			start = _start;
			earned = _earned;
		}
		
		/// <summary>
		/// Casts each long to int without a range check. In C#'s default unchecked context, values
		/// outside the int range wrap instead of throwing.
		/// </summary>
		public UpdateBasicsParams(long _start, long _earned)
		{
			start = (int)_start;
			earned = (int)_earned;
		}
	}

	/// <summary>
	/// Holds the goal outcome for set_success. succeeded picks the image and the Success or
	/// Incomplete label, and goalLabel is shown as given.
	/// </summary>
	public struct UpdateGoalParams
	{
		public bool succeeded;
		public string goalLabel;
		
		public UpdateGoalParams(bool _succeeded, string goal_label)
		{
			succeeded = _succeeded;
			goalLabel = goal_label;
		}
	}
}
