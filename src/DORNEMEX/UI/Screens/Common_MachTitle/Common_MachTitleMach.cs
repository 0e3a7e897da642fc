/*
 * Runs the title screen. The Common_MachTitle view plays its On and Off animations, optionally
 * shows a build stamp, and switches between an accept prompt and a no-controller message;
 * Common_MachTitleHandler drives it. When the screen transitions on, the handler starts music,
 * clears the no-user and save-version-mismatch error states, and forces entry on. Its update loop
 * then polls every frame, sending "SetAllowEntry" when the presence of primary devices changes,
 * and ends with a Common_MachTitleReturn. On consoles, accept binds the pressing primary device to
 * the player; on PC any accept continues and a cancel asks to quit.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Timeline;
using TMPro;
using DORNEMEX.AudioSystem;
using DORNEMEX.EventData;
using DORNEMEX.GameState;
using DORNEMEX.Input;
using DORNEMEX.TrackData;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Common_MachTitle
{
    /// <summary>
    /// Title screen view; its state changes only through the registered SetAllowEntry action and
    /// the transition coroutines.
    /// </summary>
    public class Common_MachTitle: AMachScreen
    {
		[SerializeField]
		private Animator m_title_screen;
        [SerializeField]
        private GameObject m_exit_button;
        [SerializeField]
        private GameObject m_accept_button;
        [SerializeField]
		private GameObject m_no_valid_controller_msg;
		[SerializeField]
		private TextMeshProUGUI m_build_info;
        /// <summary>
        /// Filled by the constructor when still null, and displayed by mach_init only on internal
        /// QA builds.
        /// </summary>
        [HideInInspector][SerializeField]
        private string m_build_string;
		private const string ANIM_TRANSITION_ON = "On";
		private const string ANIM_TRANSITION_OFF = "Off";
		/// <summary>
		/// The string is built only when no value is set yet; its fourth format argument is empty,
		/// so the stamp ends in a space.
		/// </summary>
		private Common_MachTitle()
		{
			// All of this code is putting a stamp on the build that says when it was made and on what machine.
			// It should only be on internal builds.
            if (m_build_string == null)
            {
                DateTime currentTime = System.DateTime.Now;
                m_build_string = string.Format("{0} {1} {2} {3}", currentTime.ToShortDateString(), currentTime.ToShortTimeString(), System.Environment.MachineName, string.Empty);
            }
        }
        /// <summary>
        /// Either object may be unassigned; when both exist, the no-controller message and the
        /// accept prompt are always in opposite states.
        /// </summary>
        private void set_allow_entry(bool can_enter)
        {
			if (m_no_valid_controller_msg != null)
			{
            m_no_valid_controller_msg.SetActive(!can_enter);
			}
			if (m_accept_button != null)
			{
			m_accept_button.SetActive(can_enter);
			}
        }
		/// <summary>
		/// Plays the Animator's "On" state through the animation system and waits for it;
		/// mach_transition_off does the same with "Off".
		/// </summary>
		protected override IEnumerator mach_transition_on()
		{
			DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_title_screen, ANIM_TRANSITION_ON);
			yield return m_anim_system.PlayTransition(transition_on);
		}
		protected override IEnumerator mach_transition_off()
		{
			DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_title_screen, ANIM_TRANSITION_OFF);
			yield return m_anim_system.PlayTransition(transition_off);
		}
		protected override void mach_init()
		{
			if(m_build_info != null)
			{
				// The stamp shows only on internal QA builds that have a built string; otherwise
				// the text object is deactivated instead of left blank.
				bool buildStampEnabled = Policy.IsInternalQABuild() && (m_build_string != null);
				if(!buildStampEnabled)
				{
					m_build_info.gameObject.SetActive(false);
				}
				else
				{
					m_build_info.text = m_build_string;
				}
			}
            // Registered so the handler can toggle entry with DoImmediateAction("SetAllowEntry",
            // bool).
            m_msg_handler_registry.RegisterImmediateAction<bool>("SetAllowEntry", set_allow_entry);
		}
    }
    public class Common_MachTitleReturn: HandlerReturn
    {
		/// <summary>
		/// True only when the PC cancel path ends the screen; the accept paths leave it false.
		/// </summary>
		public bool please_quit;
		public Common_MachTitleReturn(HandlerAction action_to_exit): base(action_to_exit)
        {}
    }
	public class Common_MachTitleHandler : AMachScreenHandler<Common_MachTitleReturn>
	{
		/// <summary>
		/// Set true when entry is forced on, so SetAllowEntry is only sent when the controller
		/// count crosses zero. If no controller is present at first, entry is turned off.
		/// </summary>
		bool has_valid_controller;
		/// <summary>
		/// The screen is looked up by the Common_MachTitle type name and opened with HA_PRESENT.
		/// </summary>
		public Common_MachTitleHandler() : base(typeof(Common_MachTitle).ToString(), HandlerAction.HA_PRESENT) {
		}
		/// <summary>
		/// Always returns true, so every change in controller presence is forwarded to the screen.
		/// </summary>
		private bool can_show_no_valid_controllers_msg()
		{
			return true;
		}
        protected override IEnumerator mach_update() {

			// apply changes now, even if the proxy isn't in the screen (which is fine)
			ApplicationState.EnterScreen(ApplicationState.ScreenState.TITLE);
			 
            bool should_exit = false;
            while (!should_exit) {
				// The count of registered primary devices is compared with has_valid_controller,
				// so SetAllowEntry is sent only when it changes, not every frame.
				bool now_has_a_controller = InputSys.Global().GetNumberPrimaryDevicesRegistered() > 0;
				if (now_has_a_controller != has_valid_controller)
				{
					// something changed
					has_valid_controller = now_has_a_controller;
					if (this.can_show_no_valid_controllers_msg())
					{
					m_screen.DoImmediateAction("SetAllowEntry", has_valid_controller);
					}
				}
				// SOUTH and EAST are read from raw devices; the UI_ACCEPT and UI_CANCEL hits below
				// come from the player's mapped controls.
				IMGIInputDevice accept_device = InputSys.Global().FindDevicePressingButton(ControllerDigitalControlType.SOUTH);
                IMGIInputDevice cancel_device = InputSys.Global().FindDevicePressingButton(ControllerDigitalControlType.EAST);
                bool ui_accept_hit = InputSys.Global().GetPlayerControls(HumanPlayerIndexUnity.PLAYER_CHAR).ButtonHit(GameDigitalControlType.UI_ACCEPT);
                bool ui_cancel_hit = InputSys.Global().GetPlayerControls(HumanPlayerIndexUnity.PLAYER_CHAR).ButtonHit(GameDigitalControlType.UI_CANCEL);
                bool is_pc = PlatformProxy.platformFeatures.GetPlatformType().isPC;

                // PC is checked first: any device pressing accept, primary or not, or a mapped
                // accept hit, continues without binding a device.
                if (is_pc && (accept_device != null || ui_accept_hit))
                {
                    SetReturnValue(new Common_MachTitleReturn(HandlerAction.HA_ACCEPT_NO_ANIM));
                    should_exit = true;
                }
                else if ( accept_device != null && accept_device.IsPrimaryDevice()) {
							IPlayerControls controls = InputSys.Global().GetPlayerControls(HumanPlayerIndexUnity.PLAYER_CHAR);
							if (!controls.HasAssociatedDevice(accept_device))
							{
							controls.AssociateDevice(accept_device);
							}
							// quit if valid device
							ClearInput();
							should_exit = true;
							// Because the Mach, if going directly to cutscene, doesn't immediately off transition, but
							// rather goes into transition on for the next screen.
							m_trans_off_waits_for_next_screen = false;
							Common_MachTitleReturn return_value = new Common_MachTitleReturn(HandlerAction.HA_ACCEPT_NO_ANIM);
							return_value.please_quit = false;
							SetReturnValue(return_value);
						
                }
                else if( is_pc )
                {
                    // Cancel is handled only on PC, where it returns HA_BACK with please_quit set.
                    if( cancel_device != null || ui_cancel_hit )
                    {
                        ClearInput();
                        Common_MachTitleReturn return_value = new Common_MachTitleReturn(HandlerAction.HA_BACK);
                        return_value.please_quit = true;
                        SetReturnValue(return_value);
                        should_exit = true;
                    }
                }
               
                // Yields only while staying, so a chosen return is delivered without waiting
                // another frame.
                if(!should_exit)
                {
                    yield return null;
                }
            }
        }
		public override Common_MachTitleReturn GetExitValue()
        {
            return new Common_MachTitleReturn(HandlerAction.HA_EXIT);
        }
        protected override IEnumerator mach_transition_on()
        {
			// Music starts every time the title transitions on, before error states are checked.
			DORNEMEXAudio.musicPlayer.Play(2.0f);
			// really bad but need to give applicationstate control over whether there's a user or not
			if(ApplicationState.GetErrorState() == ApplicationState.ErrorState.NO_USER
				|| ApplicationState.GetErrorState() == ApplicationState.ErrorState.SAVE_VERSION_MISMATCH)
			{
				// Only these two error states are cleared here; any other error state is left as
				// it is.
				ApplicationState.ClearErrorState();
			}
            m_screen.DoImmediateAction("SetAllowEntry", true);
            has_valid_controller = true;
			yield return base.mach_transition_on();
        }
        protected override IEnumerator mach_transition_off()
        {
			// Returns the base coroutine directly, so the same steps run as in the base class.
			return base.mach_transition_off();
        }
	}
}
