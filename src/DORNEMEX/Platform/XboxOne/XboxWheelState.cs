/*
 * Single snapshot of a wheel's state: capability flags, gear count, float pedal and rotation
 * values, current gear and face, paddle, d-pad and menu buttons.
 */
using System;
using System.Runtime.InteropServices;

namespace DORNEMEX.Platform.XboxOne
{
	/// <summary>
	/// Pack = 1 removes alignment padding between fields, for example after the Int64 and after the
	/// runs of bools.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct XboxWheelState
	{
		public Int64 l_timestamp;

		public bool b_has_throttle;
		public bool b_has_brake;
		public bool b_has_clutch;
		public bool b_has_h_pattern_shifter;

		public int i_max_gears;

		public float f_brake;
		public float f_clutch;
		public float f_throttle;
		public float f_rotation;
		public float f_powerlevel;

		public int i_gear;
		public int i_max_rotation;

		public bool b_a;
		public bool b_b;
		public bool b_x;
		public bool b_y;

		public bool b_rpaddle;
		public bool b_lpaddle;

		public bool b_dpad_up;
		public bool b_dpad_down;
		public bool b_dpad_left;
		public bool b_dpad_right;

		public bool b_menu;
		public bool b_view;
	};
}
