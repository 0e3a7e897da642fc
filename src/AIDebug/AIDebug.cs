using System;
using System.Runtime.InteropServices;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;

namespace  AIDebug
{
	/// <summary>
	/// Sequential layout mirrors the native struct. Field order and types must match it exactly, or
	/// every later field is read from the wrong offset.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
	public struct WheelDiags
	{
		// Forces
		public float raw_compression_force;
		public float damping_force;
		public float sway_force;
		public float jounce_force;
		public float raw_shock_force;
		public float shock_force;
		public float slip_ratio;
		public float lat_force;
		public float lon_force;

		// cambers
		public float camber_grip_factor;
		public float static_camber;
		public float dynamic_camber;
		public float camber;
		public float lat_speed;
		public float lon_speed;
		
		// Tire
		public float ta_raw;
		public float ta_stretch;
		public float ta;
		public float pre_camber_sin_gamma;
		public float sin_gamma;
		public float tire_pressure;
		public float psi_load;
		public float delta_psi;
		public float bulge_grip;
		public float bulge_stiff;
		public float bulge_drag;
		public float current_bulge;
		public float current_stiff;
		public float current_drag;
		public float steer;

		// temps
		public float inner_temp;
		public float middle_temp;
		public float outer_temp;

		// results
		public float message_load;
		public CalmeNo.Point2D message_grip;

		// direct computed quantities
		public float total_f()
		{
			// The magnitude of the combined longitudinal and lateral force. For example, 3 and 4
			// give 5.
			return (float)System.Math.Sqrt(DORNEMEXMath.Square(lon_force) + DORNEMEXMath.Square(lat_force));
		}

	}

	/// <summary>
	/// Fixed-size marshalling must match the native layout. The prox array always holds 8 entries
	/// and the string takes 256 bytes, even when prox_cnt is smaller.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
	public struct Diags {
		public PhysDiags phys_diags;
		public TargetInfo targ_info;
		public long msg;// message received
		public CalmeNo.Point2D p;
		public CalmeNo.Point2D v;
		public float speed;
		public float steer;
		public float lite_steer;
		public float brake;
		public float throttle;
		public float skill_factor;
		public float catchup_speed_factor;
		public float cur_track_wid;
		public int contact_car; // The closest car this car will veer into, destructively, if it doesn't avoid it
		public int prox_cnt; // how many relevant prox terms?
		public int hate_car; // which car are we actively avoiding and trying not to run into.
		/// <summary>
		/// This padding keeps the offsets of the fields that follow aligned with the native struct.
		/// </summary>
		public long __ignore;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
		public ProxerInfo[] prox;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)]
		public string pit_strat_message;

        public bool IsApparentlyAI()
        {
			return catchup_speed_factor > 0.01f;
        }

		public bool IsValid() {
			return  skill_factor > 0.01f; // This number in sim ends up at either zero or fast.; Ummm; only 10s.
		}
	}
}// end namespace
