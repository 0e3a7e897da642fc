/*
 * Shows a platform text keyboard as a coroutine; afterwards GetLastResult gives the text and
 * whether it was ACCEPTED or CANCELED.
 */
using System.Collections;

namespace DORNEMEX
{
    public interface IPlatformKeyboard
    {
        IEnumerator ShowKeyboard(string title, string description, int max_length);
        PlatformKeyboardResult GetLastResult();
        void CancelKeyboard();
    }
}
