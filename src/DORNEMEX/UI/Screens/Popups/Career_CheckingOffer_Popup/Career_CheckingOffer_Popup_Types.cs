/*
 * Drives the offer-check popup in a fixed order. Transition-on plays the waiting animation.
 * mach_update reveals the result, holds two seconds, plays the exit animation and returns
 * HA_UNPRESENT without reading any input. Every step gets the same hasOffer flag from the
 * OfferDisplay given to the constructor.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Popups.Career_CheckingOffer_Popup
{
	public class Career_CheckingOffer_PopupReturn : HandlerReturn
	{
		public Career_CheckingOffer_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit)
		{
		}
	}

	public class Career_CheckingOffer_PopupHandler : AMachScreenHandler< Career_CheckingOffer_PopupReturn >
	{
        public OfferDisplay m_offer_display;
        public Career_CheckingOffer_PopupHandler(HandlerAction action_to_enter, OfferDisplay offer) : base(typeof(Career_CheckingOffer_Popup).ToString(), action_to_enter)
		{
            m_offer_display = offer;
        }

		protected override IEnumerator mach_transition_on()
		{
			yield return base.mach_transition_on();
            // Runs after the base transition, so the waiting loop starts once the popup is on
            // screen.
            yield return m_screen.DoAction("PlayWaiting", m_offer_display.hasOffer);
        }

		protected override IEnumerator mach_update()
		{
            const float SEARCH_DONE_WAIT_TIME = 2.0f;
            yield return m_screen.DoAction("EndWaiting", m_offer_display.hasOffer);
			// Real time is used, so the hold is unaffected by Time.timeScale.
			yield return new WaitForSecondsRealtime(SEARCH_DONE_WAIT_TIME);
            yield return m_screen.DoAction("TransOff", m_offer_display.hasOffer);
            SetReturnValue(new Career_CheckingOffer_PopupReturn(HandlerAction.HA_UNPRESENT));
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return base.mach_transition_off();
		}

		public override Career_CheckingOffer_PopupReturn GetExitValue()
		{
			return new Career_CheckingOffer_PopupReturn(HandlerAction.HA_EXIT);
		}
	}
}
