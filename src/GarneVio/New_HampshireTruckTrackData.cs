/*
 * Supplies three fixed garage setups for one track and league combination through the
 * ID2DCarSetups interface: a default, an advanced and an AI setup. Each method builds a new
 * GarageSetup, assigns its fields from literals and returns it, so the methods share no state and
 * can be called in any order. The advanced setup is the default with four values changed. The AI
 * setup departs from both in ride height, tire pressures, steering lock, trim, track bars and
 * tilt.
 */
using UnityEngine;
using NHostData;

namespace GarneVio
{
	/// <summary>
	/// Both interfaces are implemented explicitly, so these setup methods are reachable only
	/// through an ID2DCarSetups reference, not through the class type itself.
	/// </summary>
	public class New_HampshireTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		/// <summary>
		/// Baseline player setup. GetAdvancedSetup below repeats it except for the front sway bar,
		/// nose weight and both track bars, so a change meant for both must be made in both places.
		/// </summary>
		GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			var gs = new GarageSetup();
			gs.front.swaybar = 1;
			gs.front.toe = 0.525f;
			gs.front.height = 0.03125f;
			gs.front.spoiler = 0.4f;
			gs.rear.swaybar = 0;
			gs.rear.toe = 0.6f;
			gs.rear.height = 0.03125f;
			gs.rear.spoiler = 1;
			gs.wheel_lf.spring = 0.75f;
			gs.wheel_lf.bump = 0.5f;
			gs.wheel_lf.rebound = 0.375f;
			gs.wheel_lf.camber = 0.59f;
			// Left-side tires run far softer than right-side ones: 12.0 and 12.25 here, against
			// 28.0 and 28.25 on the right.
			gs.wheel_lf.tire_pressure = 12.0f;
			gs.wheel_rf.spring = 0.4f;
			gs.wheel_rf.bump = 0.5f;
			gs.wheel_rf.rebound = 0.375f;
			gs.wheel_rf.camber = 0.4f;
			gs.wheel_rf.tire_pressure = 28.0f;
			gs.wheel_lr.spring = 0.3f;
			gs.wheel_lr.bump = 0.375f;
			gs.wheel_lr.rebound = 0.5f;
			gs.wheel_lr.camber = 0.5f;
			gs.wheel_lr.tire_pressure = 12.25f;
			gs.wheel_rr.spring = 0.55f;
			gs.wheel_rr.bump = 0.375f;
			gs.wheel_rr.rebound = 0.5f;
			gs.wheel_rr.camber = 0.3333f;
			gs.wheel_rr.tire_pressure = 28.25f;
			gs.wheel_lock = 0.285714f;
			gs.brake_bias = 0.75f;
			gs.gearbox_0 = 3.5f;
			gs.gearbox_1 = 2.7f;
			gs.gearbox_2 = 1.75f;
			gs.gearbox_3 = 1;
			gs.gearbox_4 = 1;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.22f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.5f;
			gs.fuel_level = 22;
			gs.trim = 0.175f;
			gs.trackbar_l = 6;
			gs.trackbar_r = 8;
			gs.tilt = 0;
			gs.reserved0 = 0;
			gs.reserved1 = 0;
			gs.qualify_time = 0;
			return gs;
		}

		GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			var gs = new GarageSetup();
			// These are the only differences from the default: this sway bar is 0.7724762 instead
			// of 1, nose weight is 0.485 instead of 0.5, and the track bars are 6.5 and 8.5
			// instead of 6 and 8.
			gs.front.swaybar = 0.7724762f;
			gs.front.toe = 0.525f;
			gs.front.height = 0.03125f;
			gs.front.spoiler = 0.4f;
			gs.rear.swaybar = 0;
			gs.rear.toe = 0.6f;
			gs.rear.height = 0.03125f;
			gs.rear.spoiler = 1;
			gs.wheel_lf.spring = 0.75f;
			gs.wheel_lf.bump = 0.5f;
			gs.wheel_lf.rebound = 0.375f;
			gs.wheel_lf.camber = 0.59f;
			gs.wheel_lf.tire_pressure = 12.0f;
			gs.wheel_rf.spring = 0.4f;
			gs.wheel_rf.bump = 0.5f;
			gs.wheel_rf.rebound = 0.375f;
			gs.wheel_rf.camber = 0.4f;
			gs.wheel_rf.tire_pressure = 28.0f;
			gs.wheel_lr.spring = 0.3f;
			gs.wheel_lr.bump = 0.375f;
			gs.wheel_lr.rebound = 0.5f;
			gs.wheel_lr.camber = 0.5f;
			gs.wheel_lr.tire_pressure = 12.25f;
			gs.wheel_rr.spring = 0.55f;
			gs.wheel_rr.bump = 0.375f;
			gs.wheel_rr.rebound = 0.5f;
			gs.wheel_rr.camber = 0.3333f;
			gs.wheel_rr.tire_pressure = 28.25f;
			gs.wheel_lock = 0.285714f;
			gs.brake_bias = 0.75f;
			gs.gearbox_0 = 3.5f;
			gs.gearbox_1 = 2.7f;
			gs.gearbox_2 = 1.75f;
			gs.gearbox_3 = 1f;
			gs.gearbox_4 = 1;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.22f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.485f;
			gs.fuel_level = 22;
			gs.trim = 0.175f;
			gs.trackbar_l = 6.5f;
			gs.trackbar_r = 8.5f;
			gs.tilt = 0;
			gs.reserved0 = 0;
			gs.reserved1 = 0;
			gs.qualify_time = 0;
			return gs;

		}

		/// <summary>
		/// The AI setup zeroes front and rear ride height, trim and both track bars, and sets tilt
		/// to 1.5. It narrows the left-right tire pressure gap to 27 against 30 at the front and
		/// 27.25 against 29.5 at the rear.
		/// </summary>
		GarageSetup ID2DCarSetups.GetAISetup()
		{
			var gs = new GarageSetup();
			gs.front.swaybar = 1f;
			gs.front.toe = 0.525f;
			gs.front.height = 0f;
			gs.front.spoiler = 0.5f;
			gs.rear.swaybar = 0;
			gs.rear.toe = 0.6f;
			gs.rear.height = 0;
			gs.rear.spoiler = 1;
			gs.wheel_lf.spring = 1.0f;
			gs.wheel_lf.bump = 0.5f;
			gs.wheel_lf.rebound = 0.5f;
			gs.wheel_lf.camber = 0.675f;
			gs.wheel_lf.tire_pressure = 27.0f;
			gs.wheel_rf.spring = 0.7f;
			gs.wheel_rf.bump = 0.5f;
			gs.wheel_rf.rebound = 0.5f;
			gs.wheel_rf.camber = 0.3f;
			gs.wheel_rf.tire_pressure = 30.0f;
			gs.wheel_lr.spring = 0.35f;
			gs.wheel_lr.bump = 0.5f;
			gs.wheel_lr.rebound = 0.5f;
			gs.wheel_lr.camber = 0.233333f;
			gs.wheel_lr.tire_pressure = 27.25f;
			gs.wheel_rr.spring = 1.0f;
			gs.wheel_rr.bump = 0.5f;
			gs.wheel_rr.rebound = 0.5f;
			gs.wheel_rr.camber = 0.166667f;
			gs.wheel_rr.tire_pressure = 29.5f;
			// Steering lock is 0.610865 here, against 0.285714 in both player setups, and third
			// gear drops from 1.75 to 1.65 below.
			gs.wheel_lock = 0.610865f;
			gs.brake_bias = 0.75f;
			gs.gearbox_0 = 3.5f;
			gs.gearbox_1 = 2.7f;
			gs.gearbox_2 = 1.65f;
			gs.gearbox_3 = 1f;
			gs.gearbox_4 = 1f;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.22f;
			gs.wedge = 0.49f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.502f;
			gs.fuel_level = 22f;
			gs.trim = 0f;
			gs.trackbar_l = 0f;
			gs.trackbar_r = 0f;
			gs.tilt = 1.5f;
			gs.reserved0 = 0;
			gs.reserved1 = 0;
			gs.qualify_time = 0;
			return gs;
		}
	}
}
