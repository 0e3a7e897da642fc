/*
 * Handles the PC display options tab: it reads the screen's option values through string ids,
 * applies them to the Unity window and to the player's settings data, and saves them. The screen
 * scale is special. It is written into the settings data each time the slider moves or defaults
 * are restored, without saving, so it changes before the user confirms. mach_init records the
 * scale from the settings data first, so that cancel_changes can put that value back if the user
 * discards. save_changes applies resolution, monitor and graphics fields, then writes the scale
 * and saves only when asked.
 */
using System.Collections;

using DORNEMEX;
using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;

namespace DORNEMEX.UI.Screens.Options_MachVisualSettingsPC
{
	public class Options_MachVisualSettingsPCHandler : AMachScreenHandler<Options_MachVisualSettingsPCReturn>
	{
        #region Lifecycle

		/// <summary>
		/// Scale read from the settings data in mach_init; cancel_changes writes it back. It stays
		/// 1.0 if no settings data existed then.
		/// </summary>
		float original_ui_screen_size = 1.0f;

		public Options_MachVisualSettingsPCHandler() 
			: base(typeof(Options_MachVisualSettingsPC).ToString(), HandlerAction.HA_PRESENT)
		{ }

		/// <summary>
		/// Despite its name, this takes the slider value, not the scale factor. It passes it to
		/// DORNEMEXMath.Map with the ranges 0–60 and 0.85–1.0, and every caller stores the result
		/// as screenScaleFactor.
		/// </summary>
		float convert_screenScaleFactor_to_slider(int sliderValue)
		{
			// sliderValue is in [0,60], with 0 being the smallest and 60 being the largest
			
			return DORNEMEXMath.Map(0.0f, 60.0f, 0.85f, 1.0f, sliderValue);
		}

		protected override void mach_init() 
		{
			base.mach_init();

			// set up default options
			adjust_options();

			// remember the screen size from settings data so it can be restored
			var settings = GSProxy.playerState.GetSettingsData();
			if (settings != null) {
				original_ui_screen_size = settings.screenScaleFactor;
			}
		}

		protected override IEnumerator mach_transition_on()
		{
			yield return base.mach_transition_on();
		}

		void adjust_options()
		{
			m_screen.DoImmediateAction("SetupDefaultOptions");
		}


		protected override IEnumerator mach_update()
		{
			bool should_exit = false;
			while (!should_exit)
			{
				// Cancel either exits at once (no changes) or asks first. If the discard popup is
				// declined, should_exit stays false and the loop carries on.
				if (m_input_state.CANCEL_BTN)
				{
					ClearInput();

					if (changes_were_made()) {
						
						Popups.MachPopup.MachPopupHandler popupHandler = new Popups.MachPopup.MachPopupHandler(
							HandlerAction.HA_BACK,
							"Discard Changes",
							"Are you sure you would like to discard your changes?",
							"Discard",
							"Cancel",
							true
						);
						yield return MachUIWindowManager.DoScreen(popupHandler);
						
						if (popupHandler.GetReturnValue().Accepted()) {
							// Puts the recorded original scale back and saves it before exiting,
							// since slider moves had already written a new scale into the settings
							// data.
							yield return cancel_changes(true);

							should_exit = exit_screen(HandlerAction.HA_CONFIRM);
						}
						
					} else {
						should_exit = exit_screen(HandlerAction.HA_BACK);
					}
				}
				else if (m_input_state.ALT2_BTN)
				{
					ClearInput();
					play_sound(HandlerAction.HA_OPTION);
					// After the screen resets to defaults, the scale slider is read again so the
					// live scale follows the default value. Nothing is saved here.
					yield return m_screen.DoAction("SetDefaults");
					var screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", Options_MachVisualSettingsPCConstants.SCREEN_ADJ));
					yield return set_changes(screen_size, false);
				}
				else if (m_input_state.UP)
				{
					// Up and down only move the selection and refresh default options; no setting
					// value changes.
					ClearInput();
					m_screen.DoImmediateAction("SelectUp");
					adjust_options();
				}
				else if (m_input_state.DOWN)
				{
					ClearInput();
					m_screen.DoImmediateAction("SelectDown");
					adjust_options();
				}
				else if (m_input_state.RIGHT)
				{
					ClearInput();
					// Left and right can change the scale slider. So after the screen handles the
					// move, the slider is re-read and written live with save=false, even if
					// another option was the one changed.
					yield return m_screen.DoAction("SelectRight");
					var screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", Options_MachVisualSettingsPCConstants.SCREEN_ADJ));
					yield return set_changes(screen_size, false);
					adjust_options();
				}
				else if (m_input_state.LEFT)
				{
					ClearInput();
					yield return m_screen.DoAction("SelectLeft");
					var screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", Options_MachVisualSettingsPCConstants.SCREEN_ADJ));
					yield return set_changes(screen_size, false);
					adjust_options();
				}

				yield return null;
			}
		}


		protected override IEnumerator save_changes(bool save) 
		{
			// Computed first but written last, through set_changes, which also saves to the memory
			// card when save is true.
			var screen_size = convert_screenScaleFactor_to_slider(m_screen.GetValue<string, int>("GetPayloadById", Options_MachVisualSettingsPCConstants.SCREEN_ADJ));
			UnityEngine.Screen.SetResolution(
					m_screen.GetValue<int>("GetResolutionX"),
					m_screen.GetValue<int>("GetResolutionY"),
					m_screen.GetValue<string, bool>("GetBoolPayloadById", Options_MachVisualSettingsPCConstants.FULLSCREEN)
			);
			// The monitor choice goes to the PlayerPrefs key "UnitySelectMonitor" rather than to
			// the settings data.
			UnityEngine.PlayerPrefs.SetInt("UnitySelectMonitor", m_screen.GetValue<string, int>("GetPayloadById", Options_MachVisualSettingsPCConstants.SCREEN_NUMBER));

			var data = GSProxy.playerState.GetSettingsData();
			data.VSync = m_screen.GetValue<string, int>("GetPayloadById", Options_MachVisualSettingsPCConstants.VSYNC);

			data.graphicQuality = m_screen.GetValue<string, DORNEMEXQualityLevel>("GetQualityLevelPayloadById", Options_MachVisualSettingsPCConstants.QUALITY);
			// The bool options are stored as ints through Convert.ToInt32, so true becomes 1 and
			// false becomes 0.
			data.antialiasing = System.Convert.ToInt32(m_screen.GetValue<string, bool>("GetBoolPayloadById", Options_MachVisualSettingsPCConstants.ANTIALIASING));
			data.bloom = m_screen.GetValue<string, int>("GetPayloadById", Options_MachVisualSettingsPCConstants.BLOOM);
			data.replayDepthOfFieldEnabled = System.Convert.ToInt32(m_screen.GetValue<string, bool>("GetBoolPayloadById", Options_MachVisualSettingsPCConstants.REPLAY_DEPTH_OF_FIELD));
			data.shadowQuality = m_screen.GetValue<string, DORNEMEXShadowQuality>("GetShadowQualityPayloadById", Options_MachVisualSettingsPCConstants.SHADOW_QUALITY);
			yield return set_changes(screen_size, save);
		}


		protected override IEnumerator cancel_changes(bool save)
		{
			yield return set_changes(original_ui_screen_size, save);
		}

		protected override string get_tab_name()
		{
			return "Display";
		}


		#endregion

		#region Exit methods

		public override Options_MachVisualSettingsPCReturn GetExitValue() {
			return new Options_MachVisualSettingsPCReturn(HandlerAction.HA_EXIT);
		}

		/// <summary>
		/// Asks the screen; this handler keeps no change flag of its own.
		/// </summary>
		protected override bool changes_were_made() {
			return m_screen.GetValue<bool>("HaveMadeChanges");
		}

		/// <summary>
		/// Always returns true, so callers can assign the result straight to their exit flag.
		/// </summary>
		bool exit_screen(HandlerAction action_to_exit)
		{
			var retVal = new Options_MachVisualSettingsPCReturn(action_to_exit);
			retVal.selection = Options_MachVisualSettingsPCReturn.ReturnValue.EXIT;
			SetReturnValue(retVal);
			return true;
		}

		/// <summary>
		/// Writes the scale only when settings data exists. The memory-card save happens only when
		/// save is true, and then the coroutine waits for it.
		/// </summary>
		IEnumerator set_changes(float screen_size, bool save) {
			GameState.Settings.Data settings_data = GameState.GSProxy.playerState.GetSettingsData();
			if (settings_data != null) {
				settings_data.screenScaleFactor = screen_size;
			}
			if (save)
				yield return MemCardSystem.Save();
		}
		#endregion
	}

	/// <summary>
	/// Ids used to look up option rows on the screen. The leading spaces in some values are part of
	/// the id strings passed to the screen.
	/// </summary>
	class Options_MachVisualSettingsPCConstants {
		public const string RESOLUTION = "Resolution";
		public const string FULLSCREEN = "Fullscreen";
		public const string VSYNC = "VSync";
		public const string SCREEN_NUMBER = "Screen Number";
		public const string SCREEN_ADJ = "Screen Adjustment";
		public const string QUALITY = "Quality";
		public const string ANTIALIASING = "   Antialiasing";
		public const string BLOOM = "   Bloom";
		public const string REPLAY_DEPTH_OF_FIELD = "   Replay Depth of Field";
		public const string SHADOW_QUALITY = "   Shadow Quality";
	}
}
