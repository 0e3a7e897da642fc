/*
 * Builds and runs the hot-seat popup from a HotSeatOfferDisplay. An open offer gets invitation
 * text, a payout line, "Race Now" and "Race Later" buttons and a visible cancel prompt. A result
 * gets a success or miss message, the payout or zero, a single "Continue" button and no cancel
 * prompt. Accept reports whether OPTION1 was selected and skips the view's transition off, while
 * cancel returns HA_BACK with accept false. is_last_popup decides the blocking flag used when the
 * screen transitions off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.Types;


namespace DORNEMEX.UI.Screens.Popups.Career_HotSeatInfo_Popup {
	public class Career_HotSeatInfo_PopupReturn : HandlerReturn {
		/// <summary>
		/// Set true only on accept with OPTION1 selected; "Continue" is also OPTION1, so accepting
		/// a result gives true.
		/// </summary>
		public bool accept;

		public Career_HotSeatInfo_PopupReturn( HandlerAction action_to_exit )
			: base( action_to_exit ) { }
	}

	public class Career_HotSeatInfo_PopupHandler
	: AMachScreenHandler<Career_HotSeatInfo_PopupReturn> {

		private HotSeatOfferDisplay m_hot_seat_display;
		/// <summary>
		/// The default is always overwritten by the constructor's is_last_popup.
		/// </summary>
		private bool m_close_darkener = true;

		public Career_HotSeatInfo_PopupHandler( HandlerAction action_to_enter, HotSeatOfferDisplay displayParams, bool is_last_popup )
					: base( typeof( Career_HotSeatInfo_Popup ).ToString(), action_to_enter ) {
			m_hot_seat_display = displayParams;
			m_close_darkener = is_last_popup;
		}

		protected override void mach_init() {
			int carNum = m_hot_seat_display.carNumber;
			string trackName = m_hot_seat_display.trackName;
			string goalSaying = StringUtil.MakeGoalDescription( m_hot_seat_display.finishPosGoal, true );
			string bodyText;
			string payoutText;
			// Any offer type other than HST_RESULT is treated as an open offer.
			bool isCompleted = m_hot_seat_display.offerType == HotSeatOfferType.HST_RESULT;

			if ( !isCompleted ) {
				string day = StringUtil.ConvertWeekdayToString( m_hot_seat_display.weekDay );

				// The leading space is needed because this is appended straight after the car
				// number; for example, car 12 in the truck league reads "#12 truck".
				string carName = m_hot_seat_display.leagueInfo.leagueType == LeagueType.TRUCK ? " truck" : " car";
				bodyText = "\"We could use your help driving the #" + carNum + carName + " at " + trackName + " this " + day + ". Get a " + goalSaying + " and we might consider working with you in the future.\"";
				// For example, this reads as the cash string followed by " for a " and the goal
				// description.
				payoutText = StringUtil.MakeCashString( m_hot_seat_display.payout ) + " for a " + goalSaying;

				List<ButtonInfo> buttonInfos = new List<ButtonInfo>();
				buttonInfos.Add( ( new ButtonInfo( "Race Now", ButtonOptions.OPTION1 ) ) );
				buttonInfos.Add( ( new ButtonInfo( "Race Later", ButtonOptions.OPTION2 ) ) );
				m_screen.DoImmediateAction< List<ButtonInfo> >( "InitMenu", buttonInfos );
				m_screen.DoImmediateAction< bool >( "ShowCancelButton", true );
			}
			else {
				List<ButtonInfo> buttonInfos = new List<ButtonInfo>();
				// A result always shows this prefix, followed by the payout on success or zero on
				// a miss.
				payoutText = "Payout: ";

				if ( m_hot_seat_display.success ) {
					bodyText = "\"Nice job with that " + goalSaying + " today. We'll keep you in mind for a ride next season.\"";
					payoutText += StringUtil.MakeCashString( m_hot_seat_display.payout );
					buttonInfos.Add( ( new ButtonInfo( "Continue", ButtonOptions.OPTION1 ) ) );
				}
				else {
					bodyText = "\"You missed out getting that " + goalSaying + ", but don't feel bad, " + trackName + "'s a tough track. Keep working hard and you'll get there.\"";
					payoutText += StringUtil.MakeCashString( 0 );
					buttonInfos.Add( ( new ButtonInfo( "Continue", ButtonOptions.OPTION1 ) ) );
				}
				m_screen.DoImmediateAction< List<ButtonInfo> >( "InitMenu", buttonInfos );
				m_screen.DoImmediateAction< bool >( "ShowCancelButton", false );
			}

			m_screen.DoImmediateAction< CareerHotSeatDisplayParams >( "SetDisplay", new CareerHotSeatDisplayParams( m_hot_seat_display, bodyText, payoutText, isCompleted ) );

			base.mach_init();
		}


		protected override IEnumerator mach_update() {
			bool exit = false;

			while ( !exit ) {
				if ( m_input_state.ACCEPT_BTN ) {
					Career_HotSeatInfo_PopupReturn retVal = new Career_HotSeatInfo_PopupReturn( HandlerAction.HA_ACCEPT );

					// In offer mode, "Race Now" (OPTION1) gives true and "Race Later" (OPTION2)
					// gives false.
					retVal.accept = m_screen.GetValue< ButtonOptions >( "GetSelectedPayload" ) == ButtonOptions.OPTION1;
					exit = true;
					SetReturnValue( retVal );
					// Only the accept path skips the transition off; cancel keeps it.
					m_screen.SetSkipTransitionOff( true );
				}
				else if ( m_input_state.CANCEL_BTN ) {
					Career_HotSeatInfo_PopupReturn retVal = new Career_HotSeatInfo_PopupReturn( HandlerAction.HA_BACK );

					retVal.accept = false;
					exit = true;
					SetReturnValue( retVal );
				}
				else if ( m_input_state.UP ) {
					m_screen.DoImmediateAction("SelectUp");
				}
				else if ( m_input_state.DOWN ) {
					m_screen.DoImmediateAction("SelectDown");
				}

				yield return null;
			}
		}

		protected override IEnumerator mach_transition_off() {
			// Copies is_last_popup into the base class's blocking flag just before the base
			// transition runs.
			m_should_block_on_transtion_off = m_close_darkener;
			yield return base.mach_transition_off();
		}

		public override Career_HotSeatInfo_PopupReturn GetExitValue() {
			return new Career_HotSeatInfo_PopupReturn( HandlerAction.HA_EXIT );
		}
	}
}
