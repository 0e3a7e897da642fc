/*
 * Describes one button as a label, a payload string and a visibility flag. The two-argument
 * constructor makes the button visible, while the three-argument one lets the caller choose.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.Utility;


using DORNEMEX.GameState;
using DORNEMEX.AudioSystem;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Career_Event
{
    public struct ButtonInfo
    {
        public ButtonInfo(string _label, string _payload)
        {
            label = _label;
            payload = _payload;
            show = true;
        }

        public ButtonInfo(string _label, string _payload, bool _show)
        {
            label = _label;
            payload = _payload;
            show = _show;
        }

        public string label;
        public string payload;
        public bool show;
    }
}
