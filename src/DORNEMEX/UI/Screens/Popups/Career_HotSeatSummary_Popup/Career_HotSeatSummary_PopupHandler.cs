/*
 * Drives the hot seat summary popup from the HotSeatOfferDisplay given to the constructor. It
 * fills every field before the screen's base init and hides the accept prompt while the popup
 * comes on. It then plays the presentation steps in a fixed order, with real-time pauses between
 * them. The money and fan counts run side by side, and the prompt is shown and input accepted only
 * after both finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Popups.Career_HotSeatSummary_Popup
{
	public class Career_HotSeatSummary_PopupReturn : HandlerReturn
    {
		public Career_HotSeatSummary_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

	public class Career_HotSeatSummary_PopupHandler : AMachScreenHandler<Career_HotSeatSummary_PopupReturn>
	{
		private HotSeatOfferDisplay m_hot_seat_result;
		
		/// <summary>
		/// These pauses are waited with WaitForSecondsRealtime, so they run on unscaled time
		/// whatever Time.timeScale is.
		/// </summary>
		private const float TRANSITION_DONE_WAIT_TIME = 0.9f;
		private const float RESPONSE_DELAY = 0.9f;
		private const float PRESENTATION_DELAY = 0.5f;
		
		public Career_HotSeatSummary_PopupHandler(HotSeatOfferDisplay hot_seat_result, HandlerAction action_to_enter) : base(typeof(Career_HotSeatSummary_Popup).ToString(), action_to_enter)
		{
			m_hot_seat_result = hot_seat_result;
		}
		
		protected override void mach_init()
		{
			m_screen.DoImmediateAction("SetEvent", m_hot_seat_result.eventInfo.eventLogo);
			m_screen.DoImmediateAction("SetFinish", m_hot_seat_result.finishResult);
			m_screen.DoImmediateAction("SetSuccess", new UpdateGoalParams(
				m_hot_seat_result.success, StringUtil.MakeGoalDescription(m_hot_seat_result.finishPosGoal, false)));
				
			// Earned is finish minus start, so a loss gives a negative value. In that case the
			// later count action queues no steps and the total stays at the start amount.
			m_screen.DoImmediateAction("SetMoney", new UpdateBasicsParams(
				m_hot_seat_result.moneyStart, m_hot_seat_result.moneyFinish - m_hot_seat_result.moneyStart));
			m_screen.DoImmediateAction("SetFans", new UpdateBasicsParams(
				m_hot_seat_result.fanStart, m_hot_seat_result.fanFinish - m_hot_seat_result.fanStart));

			base.mach_init();
		}
		
		protected override IEnumerator mach_transition_on ()
		{
			// Hidden before the transition, so no prompt shows until the counts are done.
			m_screen.DoImmediateAction("DisplayButtons", false);
			yield return base.mach_transition_on();
		}
		
		protected override IEnumerator mach_update()
		{
			yield return new WaitForSecondsRealtime(TRANSITION_DONE_WAIT_TIME);

			yield return m_screen.DoAction("PresentPosition");
			
			yield return new WaitForSecondsRealtime(PRESENTATION_DELAY);
			
			yield return m_screen.DoAction("PresentMoneyAndFans");
			
			yield return new WaitForSecondsRealtime(PRESENTATION_DELAY);
			
			List<IEnumerator> update_list = new List<IEnumerator>();
			update_list.Add(m_screen.DoAction("CountMoney", new UpdateBasicsParams(
				m_hot_seat_result.moneyStart, m_hot_seat_result.moneyFinish - m_hot_seat_result.moneyStart)));
			update_list.Add(m_screen.DoAction("CountFans", new UpdateBasicsParams(
				m_hot_seat_result.fanStart, m_hot_seat_result.fanFinish - m_hot_seat_result.fanStart)));
				
			// Resumes only after both count sequences have completed.
			yield return ParallelCoroutine.StartCoroutine(update_list);

			yield return new WaitForSecondsRealtime(PRESENTATION_DELAY);
			
			yield return new WaitForSecondsRealtime(RESPONSE_DELAY);
			m_screen.DoImmediateAction("DisplayButtons", true);
			
			// The same return value stands whether the player presses accept or cancel.
			SetReturnValue(new Career_HotSeatSummary_PopupReturn(HandlerAction.HA_UNPRESENT));

			bool should_exit = false;
			
			while(!should_exit)
			{
				if (m_input_state.ACCEPT_BTN || m_input_state.CANCEL_BTN)
				{
					should_exit = true;
				}
				
				yield return null;
			}
		}
		
		protected override IEnumerator mach_transition_off()
		{
			yield return base.mach_transition_off();
		}
		
		public override Career_HotSeatSummary_PopupReturn GetExitValue()
		{
			return new Career_HotSeatSummary_PopupReturn(HandlerAction.HA_EXIT);
		}
	}
}
