using DORNEMEX.Game;
using DORNEMEX.Platform;
using UnityEngine;
namespace DORNEMEX.Input {
//does nothing BUT press 'a' every once in a while
public class AffirmingInputDevice: IMGIInputDevice {
    /// <summary>
    /// Countdown used by GetState: positive values mean wait, and zero down to -11 mean press.
    /// Starting at 0 makes the very first call press at once.
    /// </summary>
    private int m_affirm_interval = 0;

    //------------------------------------------------------------------------------
    string IMGIInputDevice.GetName() {
		return "Affirming";
	}

	//------------------------------------------------------------------------------
	string IMGIInputDevice.GetDisplayName() {
		return "Affirming";
	}

	//------------------------------------------------------------------------------
	void IMGIInputDevice.GetState(ref VirtualControllerState s) {
	    // Trace: from 0 the first call decrements to -1 and presses, and presses continue through
	    // -11 (11 calls). The counter is then reset to 200, which gives 199 silent calls followed
	    // by 12 pressed calls in every later cycle.
	    if (--m_affirm_interval > 0) {
	        return;
	    }

		// Only ever sets the button and never clears it, so a release depends on what the caller
		// puts in the state.
		s.SetButton(ControllerDigitalControlType.SOUTH, true);

	    if (m_affirm_interval < -10) {
	        m_affirm_interval = 200;
	    }
	}

	//------------------------------------------------------------------------------
	void IMGIInputDevice.OnAssociated(int player_idx) {}

	//------------------------------------------------------------------------------
	void IMGIInputDevice.OnUnassociated() {}

	//------------------------------------------------------------------------------
	void IMGIInputDevice.OnEnterTrack() {}
	//------------------------------------------------------------------------------
	void IMGIInputDevice.OnLeaveTrack() {}

	//------------------------------------------------------------------------------
	DeviceCaps IMGIInputDevice.GetCaps() {
		return DeviceCaps.NONE;
	}

	//------------------------------------------------------------------------------
	void IMGIInputDevice.UpdateTelemetry(TelemetryData d) {}

	//------------------------------------------------------------------------------
	bool IMGIInputDevice.IsPrimaryDevice() { return true; }

	//------------------------------------------------------------------------------
	void IMGIInputDevice.SetForceFeedback(float force) {}
	//------------------------------------------------------------------------------
	void IMGIInputDevice.SetRumble(float rumble1, float rumble2) {}
	//------------------------------------------------------------------------------
	bool IMGIInputDevice.DoesPersistAssociation() {
		return true;
	}

	//------------------------------------------------------------------------------
	bool IMGIInputDevice.IsWheel() {
		return false;
	}

	//------------------------------------------------------------------------------
	float IMGIInputDevice.GetWheelSteeringRange() {
		return 0f;
	}

	//------------------------------------------------------------------------------
	IMGIXboxOneController IMGIInputDevice.GetXboxOneController() {
		return null;
	}
}
}
