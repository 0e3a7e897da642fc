/*
 * Shows a welcome line that includes player 0's name, then waits for accept and returns
 * HA_ACCEPT_NO_ANIM.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Intro_MachWelcome
{
	public class Intro_MachWelcome : AMachScreen
	{
		#region Serializable Members
		[SerializeField]
		private TextMeshProUGUI m_welcome_message;
		#endregion

		protected override void mach_init()
		{
			// Reads the name of player index 0 from the game state proxy.
			string name = GameState.GSProxy.GetPlayerName(0);
			m_welcome_message.text = "Welcome " + name + "! To get started, let's set up your NASCAR Heat player profile.";
		}
	}

	public class Intro_MachWelcomeReturn : HandlerReturn
	{
		public Intro_MachWelcomeReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
	}

	public class Intro_MachWelcomeHandler : AMachScreenHandler<Intro_MachWelcomeReturn>
	{
		public Intro_MachWelcomeHandler(HandlerAction action_to_enter) : 
			base(typeof(Intro_MachWelcome).ToString(), 
				action_to_enter) {}
		protected override IEnumerator mach_update()
		{
			bool should_exit = false;
			while(!should_exit)
			{
				// No yield runs on the accepting pass, so the coroutine ends in the same frame the
				// accept is seen.
				if(m_input_state.ACCEPT_BTN)
				{
					SetReturnValue(new Intro_MachWelcomeReturn(HandlerAction.HA_ACCEPT_NO_ANIM));
					should_exit = true;
				}
				else
					yield return null;
			}
		}

		/// <summary>
		/// Exit value built when the handler is left from outside, carrying HA_EXIT.
		/// </summary>
		public override Intro_MachWelcomeReturn GetExitValue() { return new Intro_MachWelcomeReturn(HandlerAction.HA_EXIT); }
	}
}
