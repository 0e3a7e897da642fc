/*
 * Names keyboard scan codes so a key can be tested as a button index of a polled keyboard state.
 * Only the listed keys are named, and the values have gaps (29 and 58 to 60, for example). Values
 * must not be treated as a contiguous range. Every value is below 256, so each one fits the button
 * bits of a polled state.
 */
namespace DORNEMEX.Input
{
    /// <summary>
    /// Keys by keyboard scan code, the index a polled keyboard state uses for its buttons.
    /// Extended keys sit at 128 and above.
    /// </summary>
    public enum DORNEMEXKeyCode
    {
        NONE = 0,
        ESC = 1,
        NUMROW_1 = 2, NUMROW_2 = 3, NUMROW_3 = 4, NUMROW_4 = 5, NUMROW_5 = 6,
        NUMROW_6 = 7, NUMROW_7 = 8, NUMROW_8 = 9, NUMROW_9 = 10, NUMROW_0 = 11,
        MINUS = 12,
        EQUALS = 13,
        BACKSPACE = 14,
        TAB = 15,
        Q = 16, W = 17, E = 18, R = 19, T = 20, Y = 21, U = 22, I = 23, O = 24, P = 25,
        LEFT_BRACKET = 26,
        RIGHT_BRACKET = 27,
        ENTER = 28,
        A = 30, S = 31, D = 32, F = 33, G = 34, H = 35, J = 36, K = 37, L = 38,
        SEMICOLON = 39,
        APOSTROPHE = 40,
        TILDE = 41,
        LEFT_SHIFT = 42,
        BACKSLASH = 43,
        Z = 44, X = 45, C = 46, V = 47, B = 48, N = 49, M = 50,
        COMMA = 51,
        PERIOD = 52,
        SLASH = 53,
        RIGHT_SHIFT = 54,
        NUMPAD_STAR = 55,
        LEFT_ALT = 56,
        SPACE = 57,
        F3 = 61,
        NUMPAD_7 = 71, NUMPAD_8 = 72, NUMPAD_9 = 73,
        NUMPAD_MINUS = 74,
        NUMPAD_4 = 75, NUMPAD_5 = 76, NUMPAD_6 = 77,
        NUMPAD_PLUS = 78,
        NUMPAD_1 = 79, NUMPAD_2 = 80, NUMPAD_3 = 81, NUMPAD_0 = 82,
        NUMPAD_PERIOD = 83,
        /// <summary>
        /// Each listed extended key is its main-block counterpart plus 128. ENTER 28 gives
        /// NUMPAD_ENTER 156, SLASH 53 gives NUMPAD_SLASH 181, and LEFT_ALT 56 gives RIGHT_ALT 184.
        /// </summary>
        NUMPAD_ENTER = 156,
        NUMPAD_SLASH = 181,
        RIGHT_ALT = 184,
    }
}
