// Stand-in for the Unity engine (InputLegacyModule): key codes and the input manager. It keeps a plain
// state that the Player or a test sets through the hooks below.
using System;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
	}

	public sealed class Input
	{
		static string[] s_joysticks = new string[0];
		public static string[] GetJoystickNames() { return (string[])s_joysticks.Clone(); }
		/// <summary>Stand-in hook: the joysticks the machine reports (the Player or a test sets them).</summary>
		public static void SetJoystickNames(params string[] names) { s_joysticks = (string[])(names ?? new string[0]).Clone(); }

		static readonly System.Collections.Generic.HashSet<KeyCode> s_keys_down = new System.Collections.Generic.HashSet<KeyCode>();
		/// <summary>True while the key is held.</summary>
		public static bool GetKey(KeyCode key) { lock (s_keys_down) return s_keys_down.Contains(key); }
		/// <summary>Stand-in hook: presses (true) or releases (false) a key of the machine's keyboard (the Player or a test).</summary>
		public static void SetKey(KeyCode key, bool down) { lock (s_keys_down) { if (down) s_keys_down.Add(key); else s_keys_down.Remove(key); } }
	}
}
