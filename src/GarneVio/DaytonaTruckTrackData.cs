/*
 * Supplies three fixed garage setups for the truck league at Daytona: a default setup, an advanced
 * setup and an AI setup. Each method creates a new NHostData.GarageSetup, assigns each listed
 * field a constant and returns it, so no input is read and nothing persists between calls. The
 * advanced setup departs from the default only in the front swaybar, the wheels' spring, bump and
 * rebound, and the trackbars, while the AI setup changes far more. DaytonaCupTrackData and
 * DaytonaXfinityTrackData repeat these numbers in their own code, so edits here affect only
 * trucks.
 */
namespace GarneVio
{
	/// <summary>
	/// The interface members are implemented explicitly, so callers reach them only through an
	/// ID2DCarSetups reference, not through a DaytonaTruckTrackData variable.
	/// </summary>
	public class DaytonaTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
			garageSetup.front.swaybar = 0.7724762f;
			garageSetup.front.toe = 0.5f;
			garageSetup.front.height = 0f;
			garageSetup.front.spoiler = 0.35f;
			garageSetup.rear.swaybar = 0f;
			garageSetup.rear.toe = 0.5f;
			garageSetup.rear.height = 0f;
			garageSetup.rear.spoiler = 1f;
			garageSetup.wheel_lf.spring = 0.625f;
			garageSetup.wheel_lf.bump = 0.5f;
			garageSetup.wheel_lf.rebound = 0.375f;
			garageSetup.wheel_lf.camber = 0.625f;
			// The left tires are set to 27 and the right tires to 50, the same split as in the
			// advanced setup.
			garageSetup.wheel_lf.tire_pressure = 27f;
			garageSetup.wheel_rf.spring = 0.5625f;
			garageSetup.wheel_rf.bump = 0.5f;
			garageSetup.wheel_rf.rebound = 0.375f;
			garageSetup.wheel_rf.camber = 0.375f;
			garageSetup.wheel_rf.tire_pressure = 50f;
			garageSetup.wheel_lr.spring = 0.5f;
			garageSetup.wheel_lr.bump = 0.375f;
			garageSetup.wheel_lr.rebound = 0.5f;
			garageSetup.wheel_lr.camber = 0.75f;
			garageSetup.wheel_lr.tire_pressure = 27f;
			garageSetup.wheel_rr.spring = 0.75f;
			garageSetup.wheel_rr.bump = 0.375f;
			garageSetup.wheel_rr.rebound = 0.5f;
			garageSetup.wheel_rr.camber = 0.25f;
			garageSetup.wheel_rr.tire_pressure = 50f;
			garageSetup.wheel_lock = 0.228571f;
			garageSetup.brake_bias = 0.7f;
			// The seven gearbox values and rear_end_ratio 3.1 are the same in all three setups, so
			// gearing edits must be made in each method.
			garageSetup.gearbox_0 = 3.5f;
			garageSetup.gearbox_1 = 2f;
			garageSetup.gearbox_2 = 1.4f;
			garageSetup.gearbox_3 = 1f;
			garageSetup.gearbox_4 = 0.6f;
			garageSetup.gearbox_5 = 0.2f;
			garageSetup.gearbox_6 = 0.5f;
			garageSetup.rear_end_ratio = 3.1f;
			garageSetup.wedge = 0.5f;
			// All three setups use left_weight 0.542, and only the AI setup moves nose_weight to
			// 0.52 and wedge to 0.495.
			garageSetup.left_weight = 0.542f;
			garageSetup.nose_weight = 0.5f;
			garageSetup.fuel_level = 22f;
			garageSetup.trim = 0.125f;
			garageSetup.trackbar_l = 0f;
			garageSetup.trackbar_r = 0f;
			garageSetup.tilt = 0f;
			garageSetup.reserved0 = 0f;
			garageSetup.reserved1 = 0f;
			garageSetup.qualify_time = 0f;
			return garageSetup;
		}
		/// <summary>
		/// Keeps the default's numbers except for the suspension. Front springs fall by 0.125 each
		/// (0.625 to 0.5 and 0.5625 to 0.4375) and rear springs rise by 0.125 each (0.5 to 0.625
		/// and 0.75 to 0.875). Each bump and rebound value drops by about 0.0833, for example 0.375
		/// to 0.2916667. The front swaybar moves from 0.7724762 to 0.5861816, and both trackbars go
		/// from 0 to 1.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
			garageSetup.front.swaybar = 0.5861816f;
			garageSetup.front.toe = 0.5f;
			garageSetup.front.height = 0f;
			garageSetup.front.spoiler = 0.35f;
			garageSetup.rear.swaybar = 0f;
			garageSetup.rear.toe = 0.5f;
			garageSetup.rear.height = 0f;
			garageSetup.rear.spoiler = 1f;
			garageSetup.wheel_lf.spring = 0.5f;
			garageSetup.wheel_lf.bump = 0.4166667f;
			garageSetup.wheel_lf.rebound = 0.2916667f;
			garageSetup.wheel_lf.camber = 0.625f;
			garageSetup.wheel_lf.tire_pressure = 27f;
			garageSetup.wheel_rf.spring = 0.4375f;
			garageSetup.wheel_rf.bump = 0.4166667f;
			garageSetup.wheel_rf.rebound = 0.2916667f;
			garageSetup.wheel_rf.camber = 0.375f;
			garageSetup.wheel_rf.tire_pressure = 50f;
			garageSetup.wheel_lr.spring = 0.625f;
			garageSetup.wheel_lr.bump = 0.2916667f;
			garageSetup.wheel_lr.rebound = 0.4166667f;
			garageSetup.wheel_lr.camber = 0.75f;
			garageSetup.wheel_lr.tire_pressure = 27f;
			garageSetup.wheel_rr.spring = 0.875f;
			garageSetup.wheel_rr.bump = 0.2916667f;
			garageSetup.wheel_rr.rebound = 0.4166667f;
			garageSetup.wheel_rr.camber = 0.25f;
			garageSetup.wheel_rr.tire_pressure = 50f;
			garageSetup.wheel_lock = 0.228571f;
			garageSetup.brake_bias = 0.7f;
			garageSetup.gearbox_0 = 3.5f;
			garageSetup.gearbox_1 = 2f;
			garageSetup.gearbox_2 = 1.4f;
			garageSetup.gearbox_3 = 1f;
			garageSetup.gearbox_4 = 0.6f;
			garageSetup.gearbox_5 = 0.2f;
			garageSetup.gearbox_6 = 0.5f;
			garageSetup.rear_end_ratio = 3.1f;
			garageSetup.wedge = 0.5f;
			garageSetup.left_weight = 0.542f;
			garageSetup.nose_weight = 0.5f;
			garageSetup.fuel_level = 22f;
			garageSetup.trim = 0.125f;
			garageSetup.trackbar_l = 1f;
			garageSetup.trackbar_r = 1f;
			garageSetup.tilt = 0f;
			garageSetup.reserved0 = 0f;
			garageSetup.reserved1 = 0f;
			garageSetup.qualify_time = 0f;
			return garageSetup;
		}
		/// <summary>
		/// Setup for AI trucks. It changes aero balance, brake bias, wheel lock, tire pressures and
		/// tilt, and gives every wheel its own spring, damping and camber values.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
			garageSetup.front.swaybar = 0.152588f;
			garageSetup.front.toe = 0.5f;
			garageSetup.front.height = 0f;
			// The spoiler balance is the reverse of the other setups: front 0.85 instead of 0.35,
			// and rear 0.166667 instead of 1.
			garageSetup.front.spoiler = 0.85f;
			garageSetup.rear.swaybar = 0.0625f;
			garageSetup.rear.toe = 0.5f;
			garageSetup.rear.height = 0f;
			garageSetup.rear.spoiler = 0.166667f;
			garageSetup.wheel_lf.spring = 0.775f;
			garageSetup.wheel_lf.bump = 0.205128f;
			garageSetup.wheel_lf.rebound = 0.358974f;
			garageSetup.wheel_lf.camber = 0.775f;
			// Pressures are 29 on both left tires and 33.25 and 31.75 on the right, a much smaller
			// left-right gap than 27 against 50 elsewhere in this class.
			garageSetup.wheel_lf.tire_pressure = 29f;
			garageSetup.wheel_rf.spring = 1f;
			garageSetup.wheel_rf.bump = 0.282051f;
			garageSetup.wheel_rf.rebound = 0.692308f;
			garageSetup.wheel_rf.camber = 0.225f;
			garageSetup.wheel_rf.tire_pressure = 33.25f;
			garageSetup.wheel_lr.spring = 0.225f;
			garageSetup.wheel_lr.bump = 0.217949f;
			garageSetup.wheel_lr.rebound = 0.358974f;
			garageSetup.wheel_lr.camber = 1f;
			garageSetup.wheel_lr.tire_pressure = 29f;
			garageSetup.wheel_rr.spring = 0.45f;
			garageSetup.wheel_rr.bump = 0.282051f;
			garageSetup.wheel_rr.rebound = 0.615385f;
			garageSetup.wheel_rr.camber = 0f;
			garageSetup.wheel_rr.tire_pressure = 31.75f;
			// wheel_lock rises from 0.228571 to 0.610865 compared with the other setups, while
			// brake_bias falls from 0.7 to 0.6.
			garageSetup.wheel_lock = 0.610865f;
			garageSetup.brake_bias = 0.6f;
			garageSetup.gearbox_0 = 3.5f;
			garageSetup.gearbox_1 = 2f;
			garageSetup.gearbox_2 = 1.4f;
			garageSetup.gearbox_3 = 1f;
			garageSetup.gearbox_4 = 0.6f;
			garageSetup.gearbox_5 = 0.2f;
			garageSetup.gearbox_6 = 0.5f;
			garageSetup.rear_end_ratio = 3.1f;
			garageSetup.wedge = 0.495f;
			garageSetup.left_weight = 0.542f;
			garageSetup.nose_weight = 0.52f;
			garageSetup.fuel_level = 22f;
			garageSetup.trim = 0f;
			garageSetup.trackbar_l = 0f;
			garageSetup.trackbar_r = 0f;
			// Only this setup sets a nonzero tilt, and its trim is 0 where the other two use
			// 0.125.
			garageSetup.tilt = 1.5f;
			garageSetup.reserved0 = 0f;
			garageSetup.reserved1 = 0f;
			garageSetup.qualify_time = 0f;
			return garageSetup;
		}
	}
}
