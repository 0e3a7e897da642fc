/*
 * Runs a two-screen prompt for a save whose patch version is newer than the game's. The first
 * screen asks whether to continue, and the second asks to confirm the erase. Cancelling the second
 * screen shows the first again. Each screen's answer and the final choice are yielded as values,
 * so tracked coroutines can read them.
 */
using DORNEMEX.Input;
using DORNEMEX.Utility.Coroutines;
using System.Collections;

namespace DORNEMEX.Utility.MemCard {
public static class MemCardUIUtil {

    public enum SaveMismatchUIReturnType {
        CONTINUE_AND_ERASE_SAVE,
        BACK,
    }

    // returns true if accepted, false if cancelled
    static IEnumerator do_screen(UserControllerPromptType msg_type, GameDigitalControlType accept_btn, GameDigitalControlType back_btn) {

        IInputSystem input_sys = InputSys.Global();
        bool ret = false;
        var pc = input_sys.GetPlayerControls(0);
        while (true) {

            // Turns the message on whenever it is inactive, the first frame included, and clears
            // earlier presses so a stale hit cannot answer the new screen.
            if(!PlatformCriticalMessage.IsActive()) {
                PlatformCriticalMessage.Enable(msg_type);
                pc.ClearButtonHits();
            }

            // Accept is tested before back, so if both are hit in the same frame the screen counts
            // as accepted.
            if (pc.ButtonHit(accept_btn)) {
                ret = true;
                break;
            }
            if (pc.ButtonHit(back_btn)) {
                ret = false;
                break;
            }
            yield return null;
        }

        pc.ClearButtonHits();

        PlatformCriticalMessage.Disable();

        // The answer is yielded last, after the message has been closed.
        yield return ret;
    }

    public static IEnumerator DoSaveMismatchUI() {
        while (true) {
            DORNEMEXCoroutine<bool> ack_caort = DORNEMEXCoroutine<bool>.Start(
                "DoSaveMismatchUI",
                do_screen(
                    UserControllerPromptType.SAVE_VERSION_MISMATCH,
                    GameDigitalControlType.UI_ACCEPT,
                    GameDigitalControlType.UI_CANCEL
                )
            );
            yield return ack_caort.theCoroutine;

            if(ack_caort.returnValue) {

                // The confirm screen accepts with UI_ALT_1, not UI_ACCEPT, so erasing needs a
                // different button from the first screen.
                DORNEMEXCoroutine<bool> confirm_caort = DORNEMEXCoroutine<bool>.Start(
                    "DoSaveMismatchUIConfirm",
                    do_screen(
                        UserControllerPromptType.SAVE_VERSION_MISMATCH_CONFIRM,
                        GameDigitalControlType.UI_ALT_1,
                        GameDigitalControlType.UI_CANCEL
                    )
                );
                yield return confirm_caort.theCoroutine;

                if (confirm_caort.returnValue) {
                    yield return SaveMismatchUIReturnType.CONTINUE_AND_ERASE_SAVE;
                    break;
                }
            } else {
                // Cancelling the first screen gives BACK; cancelling the confirm screen loops back
                // to the first one.
                yield return SaveMismatchUIReturnType.BACK;
                break;
            }
        }
    }
}
}
