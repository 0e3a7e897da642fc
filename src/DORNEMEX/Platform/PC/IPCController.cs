/*
 * Contract for one PC input device: identity and connection queries, capabilities, state read into
 * a caller's struct, rumble, force feedback, telemetry and keyboard access.
 */
using UnityEngine;
using DORNEMEX.Input;

namespace DORNEMEX.Platform.PC
{
	public interface IPCController
	{
		string GetName();
		string GetId();
		string GetProductId();
		bool IsConnected();
		string GetButtonName(int idx);
		void GetState( ref NormalizedPCControllerState state);
		DeviceCaps GetCaps();
		void SetRumble(float r1, float r2);
		void SetForceFeedback(float f);
		void UpdateTelemetry(TelemetryData d);
		void Update();
		IMGIKeyboard GetKeyboard();
	}
}
