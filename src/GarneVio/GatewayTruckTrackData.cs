/*
 * Supplies three fixed garage setups for the truck at this track. The methods implement
 * ID2DCarSetups explicitly, so they can only be called through an interface reference and not
 * through a GatewayTruckTrackData variable. Each method builds a new GarageSetup on every call,
 * fills it with literal values and returns it. The class holds no state, so the calls can come in
 * any order. The default and AI setups have identical values, and the advanced setup differs from
 * them in only four fields.
 */
using NHostData;

namespace GarneVio
{
	public class GatewayTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		/// <summary>
		/// The constructor does nothing; no setup values exist until one of the getters runs.
		/// </summary>
		public GatewayTruckTrackData()
		{
		}

		/// <summary>
		/// Starting setup. The left-side tire pressures (12 and 12.25) are set well below the
		/// right-side ones (28 and 28.25), and the left and right trackbar values also differ, 6
		/// against 8.
		/// </summary>
		GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			GarageSetup setup = new GarageSetup();

			setup.front.swaybar = 1;
			setup.front.toe = 0.525f;
			setup.front.height = 0.03125f;
			setup.front.spoiler = 0.4f;
			setup.rear.swaybar = 0;
			setup.rear.toe = 0.6f;
			setup.rear.height = 0.03125f;
			setup.rear.spoiler = 1;
			setup.wheel_lf.spring = 0.75f;
			setup.wheel_lf.bump = 0.5f;
			setup.wheel_lf.rebound = 0.375f;
			setup.wheel_lf.camber = 0.59f;
			setup.wheel_lf.tire_pressure = 12f;
			setup.wheel_rf.spring = 0.4f;
			setup.wheel_rf.bump = 0.5f;
			setup.wheel_rf.rebound = 0.375f;
			setup.wheel_rf.camber = 0.4f;
			setup.wheel_rf.tire_pressure = 28f;
			setup.wheel_lr.spring = 0.3f;
			setup.wheel_lr.bump = 0.375f;
			setup.wheel_lr.rebound = 0.5f;
			setup.wheel_lr.camber = 0.5f;
			setup.wheel_lr.tire_pressure = 12.25f;
			setup.wheel_rr.spring = 0.55f;
			setup.wheel_rr.bump = 0.375f;
			setup.wheel_rr.rebound = 0.5f;
			setup.wheel_rr.camber = 0.3333f;
			setup.wheel_rr.tire_pressure = 28.25f;
			setup.wheel_lock = 0.285714f;
			setup.brake_bias = 0.75f;
			// The seven gearbox values run from 3 down to 0.5. gearbox_3 and gearbox_4 are both 1,
			// so those two entries are equal.
			setup.gearbox_0 = 3;
			setup.gearbox_1 = 2;
			setup.gearbox_2 = 1.6f;
			setup.gearbox_3 = 1;
			setup.gearbox_4 = 1;
			setup.gearbox_5 = 0.75f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.89f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.5f;
			setup.fuel_level = 22;
			setup.trim = 0.175f;
			setup.trackbar_l = 6;
			setup.trackbar_r = 8;
			setup.tilt = 0;
			// reserved0, reserved1 and qualify_time are set to zero explicitly, like every other
			// field this method writes.
			setup.reserved0 = 0;
			setup.reserved1 = 0;
			setup.qualify_time = 0;
			return setup;
		}

		/// <summary>
		/// Same values as the default except for four fields: front.swaybar is 0.7724762 instead of
		/// 1, nose_weight is 0.485 instead of 0.5, and both trackbars are 0.5 higher at 6.5 and
		/// 8.5. A change meant for both setups has to be written in both methods.
		/// </summary>
		GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			GarageSetup setup = new GarageSetup();

			setup.front.swaybar = 0.7724762f;
			setup.front.toe = 0.525f;
			setup.front.height = 0.03125f;
			setup.front.spoiler = 0.4f;
			setup.rear.swaybar = 0;
			setup.rear.toe = 0.6f;
			setup.rear.height = 0.03125f;
			setup.rear.spoiler = 1;
			setup.wheel_lf.spring = 0.75f;
			setup.wheel_lf.bump = 0.5f;
			setup.wheel_lf.rebound = 0.375f;
			setup.wheel_lf.camber = 0.59f;
			setup.wheel_lf.tire_pressure = 12f;
			setup.wheel_rf.spring = 0.4f;
			setup.wheel_rf.bump = 0.5f;
			setup.wheel_rf.rebound = 0.375f;
			setup.wheel_rf.camber = 0.4f;
			setup.wheel_rf.tire_pressure = 28f;
			setup.wheel_lr.spring = 0.3f;
			setup.wheel_lr.bump = 0.375f;
			setup.wheel_lr.rebound = 0.5f;
			setup.wheel_lr.camber = 0.5f;
			setup.wheel_lr.tire_pressure = 12.25f;
			setup.wheel_rr.spring = 0.55f;
			setup.wheel_rr.bump = 0.375f;
			setup.wheel_rr.rebound = 0.5f;
			setup.wheel_rr.camber = 0.3333f;
			setup.wheel_rr.tire_pressure = 28.25f;
			setup.wheel_lock = 0.285714f;
			setup.brake_bias = 0.75f;
			setup.gearbox_0 = 3;
			setup.gearbox_1 = 2;
			setup.gearbox_2 = 1.6f;
			setup.gearbox_3 = 1;
			setup.gearbox_4 = 1;
			setup.gearbox_5 = 0.75f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.89f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.485f;
			setup.fuel_level = 22;
			setup.trim = 0.175f;
			setup.trackbar_l = 6.5f;
			setup.trackbar_r = 8.5f;
			setup.tilt = 0;
			setup.reserved0 = 0;
			setup.reserved1 = 0;
			setup.qualify_time = 0;
			return setup;
		}

		/// <summary>
		/// The AI setup equals the default value for value. Each method writes its own literals, so
		/// editing one does not change the other.
		/// </summary>
		GarageSetup ID2DCarSetups.GetAISetup()
		{
			GarageSetup setup = new GarageSetup();

			setup.front.swaybar = 1;
			setup.front.toe = 0.525f;
			setup.front.height = 0.03125f;
			setup.front.spoiler = 0.4f;
			setup.rear.swaybar = 0;
			setup.rear.toe = 0.6f;
			setup.rear.height = 0.03125f;
			setup.rear.spoiler = 1;
			setup.wheel_lf.spring = 0.75f;
			setup.wheel_lf.bump = 0.5f;
			setup.wheel_lf.rebound = 0.375f;
			setup.wheel_lf.camber = 0.59f;
			setup.wheel_lf.tire_pressure = 12f;
			setup.wheel_rf.spring = 0.4f;
			setup.wheel_rf.bump = 0.5f;
			setup.wheel_rf.rebound = 0.375f;
			setup.wheel_rf.camber = 0.4f;
			setup.wheel_rf.tire_pressure = 28f;
			setup.wheel_lr.spring = 0.3f;
			setup.wheel_lr.bump = 0.375f;
			setup.wheel_lr.rebound = 0.5f;
			setup.wheel_lr.camber = 0.5f;
			setup.wheel_lr.tire_pressure = 12.25f;
			setup.wheel_rr.spring = 0.55f;
			setup.wheel_rr.bump = 0.375f;
			setup.wheel_rr.rebound = 0.5f;
			setup.wheel_rr.camber = 0.3333f;
			setup.wheel_rr.tire_pressure = 28.25f;
			setup.wheel_lock = 0.285714f;
			setup.brake_bias = 0.75f;
			setup.gearbox_0 = 3;
			setup.gearbox_1 = 2;
			setup.gearbox_2 = 1.6f;
			setup.gearbox_3 = 1;
			setup.gearbox_4 = 1;
			setup.gearbox_5 = 0.75f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.89f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.5f;
			setup.fuel_level = 22;
			setup.trim = 0.175f;
			setup.trackbar_l = 6;
			setup.trackbar_r = 8;
			setup.tilt = 0;
			setup.reserved0 = 0;
			setup.reserved1 = 0;
			setup.qualify_time = 0;
			return setup;
		}
	}
}
