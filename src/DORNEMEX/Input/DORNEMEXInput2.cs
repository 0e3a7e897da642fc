/*
 * Owns the two per-player control objects and the list of registered input devices, and drives
 * per-player updates from engine events. Each fixed update, from the global relay or the race
 * relay depending on the update mode, calls UpdateState on every player, and each late update
 * calls StorePrevState. Devices are registered into a flat list and associated with players
 * separately. Deregistering a device first strips it from every player, then drops it from the
 * list. The class also supplies readable names for control enums and falls back to a do-nothing
 * keyboard off PC.
 */
using System.Collections.Generic;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using DORNEMEX.Platform;
using DORNEMEX.Platform.PC;
using DORNEMEX.TrackSupport;
using RaceCameras;
using DORNEMEX.Utility;

namespace DORNEMEX.Input {
/** Input system implementation. */
public class DORNEMEXInput2 : IInputSystem {
	//------------------------------------------------------------------------------
	public DORNEMEXInput2() {
		// m_player_controls is sized 2 by its initializer, which runs before this body, so this
		// creates one PlayerControls for player index 0 and one for index 1.
		for (int p = 0; p < m_player_controls.Length; ++p) {
			m_player_controls[p] = new PlayerControls(p);
		}

		// The late-update hook is added here and is not removed anywhere in this class.
		MessageRelay.Instance.e_OnLateUpdate += store_prev_states;

		IInputSystem me = this;

		// Picks the initial fixed-update source: game project run mode starts in UI mode on the
		// global relay, and any other run mode starts hooked to the race relay.
		if (AppManager.AppRunModeIsGameProject()) {
			me.SetUpdateMode(InputSystemUpdateModeType.UI);
		}
		else {
			me.SetUpdateMode(InputSystemUpdateModeType.AT_TRACK);
		}
	}

	//------------------------------------------------------------------------------
	void update_states() {
		for (int i = 0; i < m_player_controls.Length; ++i) {
			if (m_player_controls[i] != null) {
				m_player_controls[i].UpdateState();
			}
		}
	}

	//------------------------------------------------------------------------------
	void store_prev_states() {
		for (int i = 0; i < m_player_controls.Length; ++i) {
			if (m_player_controls[i] != null) {
				m_player_controls[i].StorePrevState();
			}
		}
	}

	//------------------------------------------------------------------------------
	private InputSystemUpdateModeType m_update_mode;
	/// <summary>
	/// Registration order is kept, and FindDevicePressingButton returns the first match in this
	/// order.
	/// </summary>
	private List<IMGIInputDevice> m_devices = new List<IMGIInputDevice>();
	/// <summary>
	/// Fixed at two players. GetPlayerControls indexes this directly without a range check, so only
	/// 0 and 1 are valid indices.
	/// </summary>
	private PlayerControls[] m_player_controls = new PlayerControls[2];
	/// <summary>
	/// Stored and reported by SetUIEnabled/IsUIEnabled only; nothing in this class reads it to gate
	/// updates.
	/// </summary>
	private bool m_enabled = true;

	//==============================================================================
	#region IMPL IInputSystem

	//------------------------------------------------------------------------------
	void IInputSystem.ClearAllDeviceAssociations() {
		for (int i = 0; i < m_player_controls.Length; ++i) {
			IPlayerControls pc = m_player_controls[i];
			// Dropping associations leaves the devices registered; only player ownership changes.
			pc.ClearAssociatedDevices(false);
		}
	}

	//------------------------------------------------------------------------------
	void IInputSystem.SetUIEnabled(bool enabled) {
		m_enabled = enabled;
	}

	//------------------------------------------------------------------------------
	bool IInputSystem.IsUIEnabled() {
		return m_enabled;
	}

	//------------------------------------------------------------------------------
	void IInputSystem.SetUpdateMode(InputSystemUpdateModeType mode) {
		m_update_mode = mode;

		// AT_TRACK moves the per-player update onto the race relay's early fixed update. If the
		// race relay does not exist yet, update_states ends up hooked to nothing, and player
		// states stop updating until the mode is set again.
		if (m_update_mode == InputSystemUpdateModeType.AT_TRACK) {
			// Unhooked in every run mode, as UI mode hooks the global fixed update in any of them.
			MessageRelay.Instance.e_OnFixedUpdate -= update_states;

			if (DORNEMEXRaceMessageRelayer.IsInstantiated) {
				DORNEMEXRaceMessageRelayer.Instance.e_OnEarlyFixedUpdate += update_states;
			}
			else {
				DORNEMEXDebug.DBG_LOG_ERROR("asked to set update to on_track, but track messages don't exist");
			}
		}
		else {
			// Any other mode unhooks from the race relay, if it exists, and hooks the global fixed
			// update instead.
			if (DORNEMEXRaceMessageRelayer.IsInstantiated) {
				DORNEMEXRaceMessageRelayer.Instance.e_OnEarlyFixedUpdate -= update_states;
			}

			MessageRelay.Instance.e_OnFixedUpdate += update_states;
		}
	}

	//------------------------------------------------------------------------------
	void IInputSystem.RegisterDevice(IMGIInputDevice d) {
		// There is no duplicate check, so registering the same device twice adds it to the list
		// twice.
		m_devices.Add(d);
		DORNEMEXDebug.DBG_LOG("registered device " + d.GetName());
	}

	//------------------------------------------------------------------------------
	void deregister_device(IMGIInputDevice d) {
		
		// Strips the device from every player that holds it before it leaves the list, so no
		// player keeps a device the system no longer lists.
		for (int i = 0; i < m_player_controls.Length; ++i) {
			 IPlayerControls pc = m_player_controls[i];
		        
			if (pc.HasAssociatedDevice(d)) {
				m_player_controls[i].DeassociateDevice(d);
			}
		}

		DORNEMEXDebug.DBG_LOG("deregistered device " + d.GetName());
		// List.Remove drops only the first occurrence and does nothing if the device is absent.
		m_devices.Remove(d);
	}

	//------------------------------------------------------------------------------
	void IInputSystem.DeregisterDevice(IMGIInputDevice d) {
		deregister_device(d);
	}
	//------------------------------------------------------------------------------
	void IInputSystem.DeregisterAllDevices() {
		IInputSystem me = this;
		
		// Clears all associations up front. The loop below then mainly removes list entries,
		// although deregister_device still checks each player.
		me.ClearAllDeviceAssociations();

		// Walks backwards because deregister_device removes the current entry from m_devices. A
		// forward walk would skip the element that shifts into the removed slot.
		for (int i = m_devices.Count - 1; i >= 0; i--) {
			deregister_device(m_devices[i]);
		}
	}

	//------------------------------------------------------------------------------
	bool IInputSystem.AnyPlayerOwnsDevice(IMGIInputDevice d) {
		for (int i = 0; i < m_player_controls.Length; ++i) {
			 IPlayerControls pc = m_player_controls[i];
			if (pc.HasAssociatedDevice(d)) {
				return true; 
			}
		}
		return false; //this device is not owned by any player
	}

	//------------------------------------------------------------------------------
	void IInputSystem.ClearDeviceAssociations(IMGIInputDevice d) {
		// Same association stripping as deregister_device, but the device stays registered.
		for (int i = 0; i < m_player_controls.Length; ++i) {
		    IPlayerControls pc = m_player_controls[i];

		    if (pc.HasAssociatedDevice(d)) {
		        m_player_controls[i].DeassociateDevice(d);
		    }
		}
	}

	//------------------------------------------------------------------------------
	System.Collections.Generic.IList<IMGIInputDevice> IInputSystem.GetRegisteredDevices() {
		// AsReadOnly wraps the live list: callers see later registrations but cannot add or remove
		// through the wrapper.
		return m_devices.AsReadOnly();
	}

    //------------------------------------------------------------------------------
    int IInputSystem.GetNumberPrimaryDevicesRegistered() {
        int count = 0;

        // Counts over every list entry, so a device registered twice is counted twice.
        for (int i = 0; i < m_devices.Count; i++) {
            if (m_devices[i].IsPrimaryDevice()) {
                count++;
            }
        }

        return count;
    }

	//------------------------------------------------------------------------------

	IMGIInputDevice IInputSystem.FindDevicePressingButton(ControllerDigitalControlType b) {
		// One state object is shared by all devices, and GetState writes into it without a reset
		// between devices. Buttons set by earlier devices stay set, but b itself cannot already be
		// set when a later device is queried, or the loop would have returned.
		VirtualControllerState vcs = new VirtualControllerState();

		for (int i = 0; i < m_devices.Count; ++i) {
		    m_devices[i].GetState(ref vcs);
		    if (vcs.GetButton(b)) {
		        return m_devices[i];
		    }
		}
		// Null when no registered device reports the button, including when none are registered.
		return null;
	}

	//------------------------------------------------------------------------------
	IPlayerControls IInputSystem.GetPlayerControls(int player_idx) {
		return m_player_controls[player_idx];
	}

	//------------------------------------------------------------------------------
	string IInputSystem.GetDigitalControlName(ControllerDigitalControlType c) {
        // Maps UI and driving controls to display labels. Any value without a case falls back to
        // its enum identifier via ToString, so new enum members still get a label.
        switch (c) {
            case ControllerDigitalControlType.UI_ACCEPT:            return "Accept (A)";
            case ControllerDigitalControlType.UI_CANCEL:            return "Cancel (B)";
            case ControllerDigitalControlType.UI_ALT1:              return "Alt 1 (X)";
            case ControllerDigitalControlType.UI_ALT2:              return "Alt 2 (Y)";
            case ControllerDigitalControlType.UI_START:             return "Start";
            case ControllerDigitalControlType.UI_NEXT_PAGE:         return "Next Page (RB)";
            case ControllerDigitalControlType.UI_PREV_PAGE:         return "Prev Page (LB)";
            case ControllerDigitalControlType.DPAD_UP:              return "Up";
            case ControllerDigitalControlType.DPAD_DOWN:            return "Down";
            case ControllerDigitalControlType.DPAD_LEFT:            return "Left";
            case ControllerDigitalControlType.DPAD_RIGHT:           return "Right";
            case ControllerDigitalControlType.DIG_STEER_LEFT:       return "Digital Steer Left";
            case ControllerDigitalControlType.DIG_STEER_RIGHT:      return "Digital Steer Right";
            case ControllerDigitalControlType.DIG_THROTTLE:         return "Digital Throttle";
            case ControllerDigitalControlType.DIG_BRAKE:            return "Digital Brake";
            case ControllerDigitalControlType.DIG_CLUTCH:           return "Digital Clutch";
            case ControllerDigitalControlType.DIG_LOOK_LEFT:        return "Digital Look Left";
            case ControllerDigitalControlType.DIG_LOOK_RIGHT:       return "Digital Look Right";
            case ControllerDigitalControlType.DIG_LOOK_FWD:         return "Digital Look Forward";
            case ControllerDigitalControlType.DIG_LOOK_BACK:        return "Digital Look Back";
            case ControllerDigitalControlType.SHIFT_UP:             return "Shift Up";
            case ControllerDigitalControlType.SHIFT_DOWN:           return "Shift Down";
            case ControllerDigitalControlType.SHIFT_R:              return "Shift R";
            case ControllerDigitalControlType.SHIFT_1:              return "Shift 1";
            case ControllerDigitalControlType.SHIFT_2:              return "Shift 2";
            case ControllerDigitalControlType.SHIFT_3:              return "Shift 3";
            case ControllerDigitalControlType.SHIFT_4:              return "Shift 4";
            case ControllerDigitalControlType.TOGGLE_MIRROR:        return "Toggle Mirror";
            case ControllerDigitalControlType.CHANGE_VIEW:          return "Change View";
            case ControllerDigitalControlType.RACE_INFO:            return "Race Info";
            case ControllerDigitalControlType.CAR_INFO:             return "Car Info";
			case ControllerDigitalControlType.PAUSE:                return "Pause";
            case ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_LEFT:   return "Digital Shuttle Back";
            case ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_RIGHT:  return "Digital Shuttle Fwd";
            case ControllerDigitalControlType.REPLAY_PAUSE:         return "Pause/Play";
            case ControllerDigitalControlType.REPLAY_FF:            return "Skip to End";
            case ControllerDigitalControlType.REPLAY_REW:           return "Skip to Start";
            case ControllerDigitalControlType.REPLAY_CHANGE_VIEW:   return "Change Camera";
            case ControllerDigitalControlType.REPLAY_TOGGLE_MUSIC:  return "Toggle Music";
            case ControllerDigitalControlType.REPLAY_TOGGLE_OVERLAYS: return "Toggle Overlays";
            default: return c.ToString();
		}
	}

    //------------------------------------------------------------------------------
    string IInputSystem.GetAnalogControlName(ControllerAnalogControlType c) {
        // Same fallback as the digital names: any unlisted analog control shows its enum
        // identifier.
        switch (c) {
            case ControllerAnalogControlType.UI_UPDOWN:        return "Analog Up/Down";
            case ControllerAnalogControlType.UI_LEFTRIGHT:     return "Analog Left/Right";
            case ControllerAnalogControlType.UI_SCROLL:        return "Scroll Text (L Stick)";
            case ControllerAnalogControlType.STEERING:         return "Steering";
            case ControllerAnalogControlType.R_TRIGGER:        return "Throttle";
            case ControllerAnalogControlType.L_TRIGGER:        return "Brake";
            case ControllerAnalogControlType.CLUTCH_PEDAL:     return "Clutch";
            case ControllerAnalogControlType.LOOK_LEFT_RIGHT:  return "Look Left/Right";
            case ControllerAnalogControlType.LOOK_FWD_BACK:    return "Look Fwd/Back";
            case ControllerAnalogControlType.REPLAY_SHUTTLE:   return "Shuttle";
            case ControllerAnalogControlType.UI_ROTATE_LEFT_RIGHT:  return "Rotate Left/Right";
            case ControllerAnalogControlType.UI_ZOOM_IN_OUT:        return "Zoom In/Out";
            default: return c.ToString();
        }
    }

    //------------------------------------------------------------------------------
    IMGIKeyboard get_keyboard() {
        // Only a PC platform exposes a controller manager. On any other platform, or when the
        // manager is null, the shared NullDORNEMEXKeyboard is returned, and its key queries return
        // false.
        if (PlatformProxy.platformFeatures is IPCPlatformFeatures) {
            PCControllerManager cm = (PlatformProxy.platformFeatures as IPCPlatformFeatures).GetPCControllerManager();
            if (cm != null) {
                return cm.GetKeyboard();
            }
        }
        return NullDORNEMEXKeyboard.Instance;
    }

    //------------------------------------------------------------------------------
    IMGIKeyboard IInputSystem.GetKeyboard() {
        return get_keyboard();
    }

    //------------------------------------------------------------------------------
    bool IInputSystem.Debug_GetKeyDown(DORNEMEXKeyCode key) {
        // Debug key queries are stubbed and return false for every key.
        return false;
    }

    //------------------------------------------------------------------------------
    bool IInputSystem.Debug_GetKeyHit(DORNEMEXKeyCode key) {
        return false;
    }

	#endregion IMPL IInputSystem
}

}
