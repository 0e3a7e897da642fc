// Stand-in for the XInput wrapper of the PC build (the native XInput library behind it). This
// machine has no XInput devices: every slot reports "not connected" and rumble goes nowhere.
using System;
using System.Runtime.InteropServices;

namespace DORNEMEX.Input
{
	public static class XInputImport
	{
		public const int ERROR_SUCCESS = 0;
		public const int ERROR_DEVICE_NOT_CONNECTED = 1167;
		public const int MAX_USERS = 4;

		[Flags]
		public enum ButtonMask : ushort
		{
			DPAD_UP = 0x0001,
			DPAD_DOWN = 0x0002,
			DPAD_LEFT = 0x0004,
			DPAD_RIGHT = 0x0008,
			START = 0x0010,
			BACK = 0x0020,
			LEFT_THUMB = 0x0040,
			RIGHT_THUMB = 0x0080,
			LEFT_SHOULDER = 0x0100,
			RIGHT_SHOULDER = 0x0200,
			A = 0x1000,
			B = 0x2000,
			X = 0x4000,
			Y = 0x8000,
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct XInputGamepad
		{
			public ushort wButtons;
			public byte bLeftTrigger;
			public byte bRightTrigger;
			public short sThumbLX;
			public short sThumbLY;
			public short sThumbRX;
			public short sThumbRY;

			public bool IsButtonPressed(ButtonMask b)
			{
				return (wButtons & (ushort)b) != 0;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct XInputState
		{
			public uint dwPacketNumber;
			public XInputGamepad Gamepad;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct XInputVibration
		{
			public ushort wLeftMotorSpeed;
			public ushort wRightMotorSpeed;
		}

		public static void Init()
		{
		}

		/// <summary>
		/// The index is never checked, so one outside 0 to MAX_USERS - 1 also gets
		/// ERROR_DEVICE_NOT_CONNECTED, where the native XInputGetState answers ERROR_BAD_ARGUMENTS;
		/// state is never written.
		/// </summary>
		public static int GetState(int userIndex, ref XInputState state)
		{
			return ERROR_DEVICE_NOT_CONNECTED;
		}

		public static int SetState(int userIndex, ref XInputVibration vibration)
		{
			return ERROR_DEVICE_NOT_CONNECTED;
		}
	}
}
