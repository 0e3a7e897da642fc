/*
 * Uses the MachPopup screen to ask one player to press the south button, then gives that device to
 * the player. Each frame, if no disconnected controller is pending, the first device pressing
 * SOUTH that is available is cleared of its other associations and attached to this player. This
 * repeats until the player has a primary device or cancel is pressed. Afterwards the
 * disconnected-controller monitor's player count is set. A cancel lowers that count again and,
 * except for player 0, clears the player's devices.
 */
using System.Collections;
using DORNEMEX.Input;
using DORNEMEX.UI.MachUI;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Popups.MachPopup
{
	public class MachPopup_ControllerAssignmentReturn : HandlerReturn
	{
		public bool accept;

		public MachPopup_ControllerAssignmentReturn(HandlerAction action_to_exit)
			: base(action_to_exit)
		{
		}
	}

	public class MachPopup_ControllerAssignmentHandler : AMachScreenHandler<MachPopup_ControllerAssignmentReturn>
	{
		private string m_title = "Save Changes";

		private string m_message = "Would you like to save your changes?";

		private PopupButtonState m_accept_state;

		private PopupButtonState m_cancel_state = PopupButtonState.HIDE;

		private PopupButtonState m_option3_state = PopupButtonState.HIDE;

		private string m_accept_text = "Accept";

		private string m_cancel_text = "Cancel";

		private string m_option3_text = "Cancel";

		private int m_player_idx;

		public MachPopup_ControllerAssignmentHandler(HandlerAction action_to_enter, int player_idx)
			: base(typeof(MachPopup).ToString(), action_to_enter)
		{
			m_player_idx = player_idx;
			int player_number = player_idx + 1;
			// The title and message use the 1-based player number, so player_idx 1 shows "PLAYER
			// 2".
			m_title = "PLAYER " + player_number;
			m_message = $"Player {player_number}: Please press {MachStyleSupplier.GetButtonTag(GameDigitalControlType.UI_ACCEPT)} to continue.";
		}

		/// <summary>
		/// A device no player owns is always available. A device another player already owns is
		/// only available on PC.
		/// </summary>
		private bool is_device_available(IMGIInputDevice d)
		{
			if (InputSys.Global().AnyPlayerOwnsDevice(d))
			{
				return PlatformProxy.platformFeatures.GetPlatformType().isPC;
			}
			return true;
		}

		protected override void mach_init()
		{
			// Only the accept option is shown; the cancel and third options stay HIDE.
			refresh_screen(show_accept: true);
		}

		protected override IEnumerator mach_update()
		{
			bool cancel_requested = false;
			IPlayerControls player_controls = InputSys.Global().GetPlayerControls(m_player_idx);
			// If the player already has a primary device, the loop is skipped and the result is an
			// accept.
			while (!player_controls.HasPrimaryDevice())
			{
				if (m_input_state.CANCEL_BTN)
				{
					cancel_requested = true;
					break;
				}
				IDisconnectedControllerMonitor controller_mon2 = PlatformProxy.platformUserFeatures.GetDisconnectedControllerMonitor();
				// A value of -1 means no disconnected controller is pending. Otherwise pairing is
				// skipped that frame.
				if (controller_mon2.GetDisconnectedControllerPlayerIdx() == -1)
				{
					IMGIInputDevice device = InputSys.Global().FindDevicePressingButton(ControllerDigitalControlType.SOUTH);
					if (device != null && is_device_available(device))
					{
						// The device's existing associations are cleared first, so it belongs only
						// to this player afterwards.
						InputSys.Global().ClearDeviceAssociations(device);
						player_controls.AssociateDevice(device);
					}
				}
				yield return null;
			}
			player_controls.ClearButtonHits();
			IDisconnectedControllerMonitor controller_mon = PlatformProxy.platformUserFeatures.GetDisconnectedControllerMonitor();
			// On accept, the count becomes player_idx + 1. On cancel it is overwritten with Max(1,
			// player_idx): index 2 gives 3, then 2 after a cancel, and index 0 stays at 1.
			controller_mon.SetNumberPlayers(m_player_idx + 1);
			MachPopup_ControllerAssignmentReturn ret_val = new MachPopup_ControllerAssignmentReturn(cancel_requested ? HandlerAction.HA_BACK : HandlerAction.HA_ACCEPT);
			ret_val.accept = !cancel_requested;
			if (cancel_requested)
			{
				controller_mon.SetNumberPlayers(Mathf.Max(1, m_player_idx));
				// Player 0 keeps its devices even after a cancel.
				if (m_player_idx != 0)
				{
					InputSys.Global().GetPlayerControls(m_player_idx).ClearAssociatedDevices(true);
				}
			}
			SetReturnValue(ret_val);
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return base.mach_transition_off();
		}

		public override MachPopup_ControllerAssignmentReturn GetExitValue()
		{
			return new MachPopup_ControllerAssignmentReturn(HandlerAction.HA_EXIT);
		}

		private void refresh_screen(bool show_accept)
		{
			m_accept_state = (show_accept ? PopupButtonState.SHOW : PopupButtonState.HIDE);
			// The cancel and third options come from fields that are always HIDE, so the popup
			// shows just the one accept button.
			PopupDisplayParams popupDisplayParam = new PopupDisplayParams(m_title, m_message, m_accept_state, m_accept_text, m_cancel_state, m_cancel_text, m_option3_state, m_option3_text);
			m_screen.DoImmediateAction("SetDisplay", popupDisplayParam);
		}
	}
}
