/*
 * Do-nothing keyboard singleton used where no real keyboard exists: muting is ignored, and every
 * key reads as neither down nor hit.
 */
using DORNEMEX.Types;
using DORNEMEX.Game;
using DORNEMEX.Utility;
namespace DORNEMEX.Input {

public class NullDORNEMEXKeyboard : LazySingleton<NullDORNEMEXKeyboard>, IMGIKeyboard {
	void IMGIKeyboard.SetMuted(bool b) {}

	//------------------------------------------------------------------------------
	bool IMGIKeyboard.GetKeyDown(DORNEMEXKeyCode k) {
		return false;
	}

	//------------------------------------------------------------------------------
	bool IMGIKeyboard.GetKeyHit(DORNEMEXKeyCode k) {
		return false;
	}
}

}
