/*
 * Two small value types carry data from the hot-seat handler to its view. One bundles the offer
 * with its finished body and payout text and a completed flag. The other pairs a menu button's
 * label with the ButtonOptions value that the menu returns when that button is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Popups.Career_HotSeatInfo_Popup {
	public struct CareerHotSeatDisplayParams {
		public HotSeatOfferDisplay hotSeatDisplay;
		public string bodyText;
		public string payoutText;
		public bool isCompleted;

		public CareerHotSeatDisplayParams( HotSeatOfferDisplay hot_seat_display, string body_text, string payout_text, bool completed ) {
			hotSeatDisplay = hot_seat_display;
			bodyText = body_text;
			payoutText = payout_text;
			isCompleted = completed;
		}
	}

	public struct ButtonInfo {
		public string buttonTitle;
		public ButtonOptions designatedOption;

		public ButtonInfo( string title, ButtonOptions option ) {
			buttonTitle = title;
			designatedOption = option;
		}
	}
}
