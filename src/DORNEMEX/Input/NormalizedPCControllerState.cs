using UnityEngine;
using DORNEMEX.Platform.PC;

namespace DORNEMEX.Input
{
    /// <summary>
    /// Any PC device's state in one shape: axes scaled to -1..1 (triggers 0..1) and buttons by
    /// index. XInput buttons use indices 0..13 in button-mask order; DirectInput devices use
    /// the bits of DORNEMEXJoyState. A class, so the states kept in lists are filled in place.
    /// </summary>
    public class NormalizedPCControllerState
    {
        public const int NUM_AXES    = DORNEMEXJoyState.NUM_AXES;
        public const int NUM_BUTTONS = DORNEMEXJoyState.NUM_BUTTONS;

        public float[] axes    = new float[NUM_AXES];
        public bool[]  buttons = new bool[NUM_BUTTONS];

        bool m_in_use;

        /// <summary>
        /// XInput mask bits in the order the button indices use (0x400 and 0x800 are unused).
        /// </summary>
        static readonly XInputImport.ButtonMask[] s_xinput_buttons = new XInputImport.ButtonMask[]
        {
            XInputImport.ButtonMask.DPAD_UP, XInputImport.ButtonMask.DPAD_DOWN,
            XInputImport.ButtonMask.DPAD_LEFT, XInputImport.ButtonMask.DPAD_RIGHT,
            XInputImport.ButtonMask.START, XInputImport.ButtonMask.BACK,
            XInputImport.ButtonMask.LEFT_THUMB, XInputImport.ButtonMask.RIGHT_THUMB,
            XInputImport.ButtonMask.LEFT_SHOULDER, XInputImport.ButtonMask.RIGHT_SHOULDER,
            XInputImport.ButtonMask.A, XInputImport.ButtonMask.B,
            XInputImport.ButtonMask.X, XInputImport.ButtonMask.Y,
        };

        public bool IsControllerInUse()
        {
            return m_in_use;
        }

        public void Clear()
        {
            for (int i = 0; i < axes.Length; ++i)
            {
                axes[i] = 0.0f;
            }
            for (int i = 0; i < buttons.Length; ++i)
            {
                buttons[i] = false;
            }
            m_in_use = false;
        }

        public bool button_is_down(int idx)
        {
            return idx >= 0 && idx < buttons.Length && buttons[idx];
        }

        static float norm_axis(float v)
        {
            return Mathf.Clamp(v / 32767.0f, -1.0f, 1.0f);
        }

        public void SetFromDORNEMEXJoyState(DORNEMEXJoyState s)
        {
            for (int i = 0; i < NUM_AXES; ++i)
            {
                axes[i] = norm_axis(s.get_axis(i));
            }
            for (int i = 0; i < NUM_BUTTONS; ++i)
            {
                buttons[i] = s.button_is_down(i);
            }
            m_in_use = true;
        }

        public void SetFromXInputGamepad(XInputImport.XInputGamepad gp)
        {
            Clear();
            axes[0] = norm_axis(gp.sThumbLX);
            axes[1] = norm_axis(gp.sThumbLY);
            axes[2] = norm_axis(gp.sThumbRX);
            axes[3] = norm_axis(gp.sThumbRY);
            axes[4] = gp.bLeftTrigger / 255.0f;
            axes[5] = gp.bRightTrigger / 255.0f;
            for (int i = 0; i < s_xinput_buttons.Length; ++i)
            {
                buttons[i] = gp.IsButtonPressed(s_xinput_buttons[i]);
            }
            m_in_use = true;
        }
    }
}
