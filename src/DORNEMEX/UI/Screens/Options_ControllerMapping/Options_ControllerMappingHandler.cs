using System.Collections;
using DORNEMEX.Input;
using DORNEMEX.Platform;
using DORNEMEX.Platform.PC;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups;
using DORNEMEX.UI.Screens.Popups.MachPopup;

namespace DORNEMEX.UI.Screens.Options_ControllerMapping
{
	public class Options_ControllerMappingHandler : AMachScreenHandler<Options_ControllerMappingReturn>
	{
		public Options_ControllerMappingHandler() : base(typeof(Options_ControllerMapping).ToString(), HandlerAction.HA_PRESENT)
		{
		}

		protected override IEnumerator save_changes(bool save)
		{
			for ( int c = 0; m_pc_con_man != null && c != MAX_PLAYER_COUNT; ++c )
			{
				// The result is used without a null check, unlike mach_init; this relies on both
				// players having a virtual controller whenever m_pc_con_man has been set.
				var vcon = m_pc_con_man.GetVirtualController(c);
				vcon.SaveMappings();
				// Have to call this since we just saved different mappings to PlayerPrefs.
				vcon.ResolveActiveDevices();
			}
			yield break; 
		}

		protected override IEnumerator cancel_changes(bool save)
		{
			for ( int c = 0; m_pc_con_man != null && c != MAX_PLAYER_COUNT; ++c )
			{
				var vcon = m_pc_con_man.GetVirtualController(c);
				vcon.LoadMappings();
			}
			yield break; 
		}

		//Optionally returns a custom tab name.
		protected override string get_tab_name()
		{
			return "Input Mapping";
		}

		protected override bool changes_were_made()
		{
			return m_changes_were_possibly_made;
		}

		protected override bool subscreen_popup_is_up()
		{
			return m_subscreen_popup_up;
		}
		protected override void mach_init()
		{
			base.mach_init();

			// Set up the PC controllers...
			var pc_platform_ftrs = PlatformProxy.platformFeatures as IPCPlatformFeatures;
			if ( pc_platform_ftrs != null )	// For PC only...
			{
				m_pc_con_man = pc_platform_ftrs.GetPCControllerManager();
				// Force a scanning - so that we pick up hard-wired DInput devices that are already running.
				m_pc_con_man.RescanDirectInputDevices();

				// Load the mappings from PlayerPrefs (if any exist).
				for ( int c = 0; c != MAX_PLAYER_COUNT; ++c )
				{
					var vcon = m_pc_con_man.GetVirtualController(c);
					if ( vcon != null )
					{
						vcon.LoadMappings();
					}
				}

			}

			// Runs on non-PC platforms too; there m_vcon stays null, so clearing only refreshes
			// the element and remapping still opens the popups.
			set_current_player(0);
		}

		void set_current_player(int player_idx)
		{
			m_current_player = player_idx;
			if ( m_pc_con_man != null )
				m_vcon = m_pc_con_man.GetVirtualController(m_current_player);

			m_screen.DoImmediateAction("SetPlayer", m_current_player);
		}

		void clear_control(ControlType c)
		{
			// m_vcon is null when no PC controller manager exists, so the mapping data is left
			// untouched but the display still refreshes.
			if ( m_vcon != null )
			{
				// Cannot mix types.
				if ( c.dig >= 0 )
					m_vcon.ClearDigitalMappingsForControl(c.dig);
				else if ( c.ana >= 0 )	// Otherwise it must be analogue...
					m_vcon.ClearAnalogMappingsForControl(c.ana);
			}

			m_screen.DoImmediateAction("UpdateMappingElement", c);
		}

		protected override IEnumerator mach_transition_on()
		{
			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_update()
		{
			bool should_exit = false;
			while ( !should_exit )
			{
				bool did_yield = false;

				if ( !Policy.IsReleaseBuild() )
				{
					if ( InputSys.Global().Debug_GetKeyHit(DORNEMEXKeyCode.F3) )
					{
						// Debug-only path that always writes player 0's mappings, whichever player
						// is currently selected.
						var vcon = m_pc_con_man.GetVirtualController(0);
						vcon.SaveStandardProductMappings();
					}
				}

				if ( m_input_state.ACCEPT_BTN )
				{
					ControlType control = m_screen.GetValue<ControlType>("GetSelectedPayload");

					/* ----- Remap the current control choice ----- */
					m_subscreen_popup_up = true;
					if ( control.dig >= 0 )
					{
						// Have to qualify the functions in MachUI to get them into the Value, but then they need qualifying all subsequent times.
						var button_popup = new Screens.Popups.Options_MapButton_Popup.Options_MapButton_PopupHandler(MachUI.HandlerAction.HA_ACCEPT, control.dig, m_current_player);
						// update_yield records in did_yield that this frame already yielded, so
						// the loop's trailing yield return null is skipped and no extra frame is
						// lost after the popup closes.
						yield return update_yield(MachUIWindowManager.DoScreen(button_popup, null), ref did_yield);
					}
					else if ( control.ana >= 0 )
					{
						var axis_popup = new Screens.Popups.Options_MapAxis_Popup.Options_MapAxis_PopupHandler(MachUI.HandlerAction.HA_ACCEPT, control.ana, m_current_player);
						yield return update_yield(MachUIWindowManager.DoScreen(axis_popup, null), ref did_yield);
					}
					m_subscreen_popup_up = false;

					m_changes_were_possibly_made = true;
					// Only the just-remapped control is refreshed, and the flag is set even if the
					// popup was dismissed without a change, so changes_were_made reports possible
					// rather than confirmed edits.
					m_screen.DoImmediateAction("UpdateMappingElement", control);	// Only need to update the control that was just changed.
				}

				else if ( m_input_state.CANCEL_BTN )	// Can only exit when a choice has been made (simple, avoids additional logic return values).
				{
					// Show secondary choice: Save or not?
					var popupHandler = new MachPopupHandler(HandlerAction.HA_BACK);

					yield return update_yield(MachUIWindowManager.DoScreen(popupHandler, null), ref did_yield);

					if ( popupHandler.GetReturnValue().Accepted() )
					{
						// save changes...
						yield return save_changes(true);
					}
					else
					{
						// Declining the save reloads the stored mappings for both players, undoing
						// remaps and clears made on this screen.
						yield return cancel_changes(true);
					}

					// The screen returns HA_CONFIRM whether the user saved or discarded; the
					// choice itself is applied above.
					SetReturnValue(new Options_ControllerMappingReturn(HandlerAction.HA_CONFIRM));
					should_exit = true;
				}

				else if ( m_input_state.UP )
				{
					// Move up the list of mappable controls
					m_screen.DoImmediateAction("SelectUp");
				}
				else if ( m_input_state.DOWN )
				{
					// Move down the list of mappable controls
					m_screen.DoImmediateAction("SelectDown");
				}

				else if ( m_input_state.ALT2_BTN )
				{
					// Switch player (controller)
					set_current_player((m_current_player+1)%MAX_PLAYER_COUNT);
					play_sound(HandlerAction.HA_OPTION);
				}

				else if ( m_input_state.ALT1_BTN )
				{
					// Clear control mapping
					ControlType control = m_screen.GetValue<ControlType>("GetSelectedPayload");
					clear_control(control);
					play_sound(HandlerAction.HA_OPTION);
				}

				// Every pass must yield at least once or the while loop would spin forever inside
				// a single frame.
				if ( !did_yield )
				{
					yield return null;
				}
			}
		}

		public override Options_ControllerMappingReturn GetExitValue()
		{
			return new Options_ControllerMappingReturn(HandlerAction.HA_EXIT);
		}

		int m_current_player;

		/// <summary>
		/// Player switching wraps with this value, so with 2 players ALT2 toggles between 0 and 1.
		/// </summary>
		const int MAX_PLAYER_COUNT = 2;

		PCControllerManager m_pc_con_man;

		IVirtualPCController m_vcon;

		bool m_subscreen_popup_up;

		bool m_changes_were_possibly_made;
	}
}
