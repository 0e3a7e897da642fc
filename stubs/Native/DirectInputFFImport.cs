// Stand-in for the DirectInput force-feedback wrapper of the PC build (the native DirectInput
// library behind it). The scan finds one device, the system keyboard; its keys are the engine
// stand-in's key state (UnityEngine.Input.SetKey), read as scan codes. No joystick or wheel exists.
using UnityEngine;
using DORNEMEX.Platform.PC;

namespace DORNEMEX.Input
{
	public static class DirectInputFFImport
	{
		static bool s_initialized;
		static int  s_num_devices;

		const int KEYBOARD_IDX = 0;

		// DirectInput's GUID_SysKeyboard: instance and product GUID of the system keyboard.
		static readonly byte[] s_keyboard_guid4 = { 0xBF, 0xC7, 0x44, 0x45, 0x53, 0x54, 0x00, 0x00 };

		// Engine key -> keyboard scan code, for the keys the game names (see DirectInputController's key names).
		static readonly KeyCode[] s_keys =
		{
			KeyCode.Escape, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6,
			KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0, KeyCode.Minus, KeyCode.Equals, KeyCode.Backspace,
			KeyCode.Tab, KeyCode.Q, KeyCode.W, KeyCode.E, KeyCode.R, KeyCode.T, KeyCode.Y, KeyCode.U, KeyCode.I, KeyCode.O,
			KeyCode.P, KeyCode.LeftBracket, KeyCode.RightBracket, KeyCode.Return, KeyCode.LeftControl, KeyCode.A, KeyCode.S,
			KeyCode.D, KeyCode.F, KeyCode.G, KeyCode.H, KeyCode.J, KeyCode.K, KeyCode.L, KeyCode.Semicolon, KeyCode.Quote,
			KeyCode.BackQuote, KeyCode.LeftShift, KeyCode.Backslash, KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.V, KeyCode.B,
			KeyCode.N, KeyCode.M, KeyCode.Comma, KeyCode.Period, KeyCode.Slash, KeyCode.RightShift, KeyCode.KeypadMultiply,
			KeyCode.LeftAlt, KeyCode.Space, KeyCode.CapsLock, KeyCode.F1, KeyCode.F2, KeyCode.F3, KeyCode.F4, KeyCode.F5,
			KeyCode.F6, KeyCode.F7, KeyCode.F8, KeyCode.F9, KeyCode.F10, KeyCode.Numlock, KeyCode.ScrollLock, KeyCode.Keypad7,
			KeyCode.Keypad8, KeyCode.Keypad9, KeyCode.KeypadMinus, KeyCode.Keypad4, KeyCode.Keypad5, KeyCode.Keypad6,
			KeyCode.KeypadPlus, KeyCode.Keypad1, KeyCode.Keypad2, KeyCode.Keypad3, KeyCode.Keypad0, KeyCode.KeypadPeriod,
			KeyCode.F11, KeyCode.F12, KeyCode.KeypadEnter, KeyCode.RightControl, KeyCode.KeypadDivide, KeyCode.RightAlt,
			KeyCode.Home, KeyCode.UpArrow, KeyCode.PageUp, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.End,
			KeyCode.DownArrow, KeyCode.PageDown, KeyCode.Insert, KeyCode.Delete,
		};
		static readonly int[] s_scan_codes =
		{
			1, 2, 3, 4, 5, 6, 7,
			8, 9, 10, 11, 12, 13, 14,
			15, 16, 17, 18, 19, 20, 21, 22, 23, 24,
			25, 26, 27, 28, 29, 30, 31,
			32, 33, 34, 35, 36, 37, 38, 39, 40,
			41, 42, 43, 44, 45, 46, 47, 48,
			49, 50, 51, 52, 53, 54, 55,
			56, 57, 58, 59, 60, 61, 62, 63,
			64, 65, 66, 67, 68, 69, 70, 71,
			72, 73, 74, 75, 76, 77,
			78, 79, 80, 81, 82, 83,
			87, 88, 156, 157, 181, 184,
			199, 200, 201, 203, 205, 207,
			208, 209, 210, 211,
		};

		static bool is_keyboard(int idx)
		{
			return s_initialized && idx == KEYBOARD_IDX && idx < s_num_devices;
		}

		public static void Init()
		{
		}

		public static bool Initialize()
		{
			s_initialized = true;
			return true;
		}

		public static void Destroy()
		{
			s_initialized = false;
			s_num_devices = 0;
		}

		/// <summary>Scans for devices; true when the scan ran (it finds the keyboard).</summary>
		public static bool FindDevices()
		{
			s_num_devices = s_initialized ? 1 : 0;
			return s_initialized;
		}

		public static int GetNumDevices()
		{
			return s_num_devices;
		}

		public static void GetDeviceGUID(int idx, ref GUID guid)
		{
			GetProductGUID(idx, ref guid);
		}

		public static void GetProductGUID(int idx, ref GUID guid)
		{
			if (!is_keyboard(idx))
			{
				return;
			}
			guid.Data1 = 0x6F1D2B61;
			guid.Data2 = unchecked((short)0xD5A0);
			guid.Data3 = 0x11CF;
			guid.Data4 = (byte[])s_keyboard_guid4.Clone();
		}

		public static string GetDeviceName(int idx)
		{
			return is_keyboard(idx) ? "Keyboard" : string.Empty;
		}

		public static DirectInputControllerType GetDeviceType(int idx)
		{
			return is_keyboard(idx) ? DirectInputControllerType.KEYBOARD : DirectInputControllerType.INVALID;
		}

		public static void ReleaseDevice(int idx)
		{
		}

		/// <summary>Fills one button bit per held key, by scan code; false for an unknown index.</summary>
		public static bool GetDeviceState(int idx, ref DORNEMEXJoyState state)
		{
			if (!is_keyboard(idx))
			{
				return false;
			}
			for (int i = 0; i < s_keys.Length; ++i)
			{
				state.set_button(s_scan_codes[i], UnityEngine.Input.GetKey(s_keys[i]));
			}
			return true;
		}

		public static DeviceCaps GetCaps(int idx)
		{
			return DeviceCaps.NONE;
		}

		public static void SetForce(int idx, float force)
		{
		}

		public static void UpdateTelemetry(int idx, ref TelemetryData data)
		{
		}
	}
}
