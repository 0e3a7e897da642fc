/*
 * Runs the wheel setup popup. Left and right step the rotation range, and each step waits for the
 * screen's animation to finish. Accept stores the chosen range in player 0's settings, waits for
 * the save, and returns HA_ACCEPT. Cancel returns HA_BACK and leaves the settings untouched.
 */
using System.Collections;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.MemCard;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Popups.Intro_WheelSetup
{
	public class Intro_WheelSetupReturn : HandlerReturn
	{
		public bool accept;

		public Intro_WheelSetupReturn(HandlerAction action_to_exit)
			: base(action_to_exit)
		{
		}
	}

	public class Intro_WheelSetupHandler : AMachScreenHandler<Intro_WheelSetupReturn>
	{
		public Intro_WheelSetupHandler(HandlerAction action_to_enter)
			: base(typeof(Intro_WheelSetup).ToString(), action_to_enter)
		{
		}

		protected override void mach_init()
		{
			base.mach_init();
		}

		protected override IEnumerator mach_update()
		{
			bool should_exit = false;
			while (!should_exit)
			{
				if (m_input_state.ACCEPT_BTN)
				{
					// The new range is written before saving, so the save includes it.
					PerPlayerSettings settings = GSProxy.playerState.GetPerPlayerSettingsData(0);
					settings.steeringRange = m_screen.GetValue<int>("GetSteeringRange");
					// The return value is only set after the save coroutine finishes.
					yield return MemCardSystem.Save();
					Intro_WheelSetupReturn ret_val = new Intro_WheelSetupReturn(HandlerAction.HA_ACCEPT);
					ret_val.accept = true;
					SetReturnValue(ret_val);
					should_exit = true;
				}
				else if (m_input_state.CANCEL_BTN)
				{
					// accept stays false and player 0's steering range keeps its old value.
					SetReturnValue(new Intro_WheelSetupReturn(HandlerAction.HA_BACK));
					should_exit = true;
				}
				else if (m_input_state.LEFT)
				{
					// Input is not polled while the step animation runs, because the loop yields
					// on the action first.
					yield return m_screen.DoAction("Decrement");
				}
				else if (m_input_state.RIGHT)
				{
					yield return m_screen.DoAction("Increment");
				}
				yield return null;
			}
		}

		/// <summary>
		/// An exit result leaves accept false.
		/// </summary>
		public override Intro_WheelSetupReturn GetExitValue()
		{
			return new Intro_WheelSetupReturn(HandlerAction.HA_EXIT);
		}
	}
}
