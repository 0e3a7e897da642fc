/*
 * Supplies three fixed garage setups through ID2DCarSetups; Phoenix.GetLeagueSpecificTrackData
 * returns this type for CUP. Each method builds a new GarageSetup from literals and returns it, so
 * nothing is shared between calls. The advanced setup is the default with right-rear camber, nose
 * weight and track bars changed. The AI setup alters most suspension values, tire pressures,
 * steering lock and brake bias. All three use the same gear ratios and a 4.0 rear end ratio.
 */
using UnityEngine;
using NHostData;

namespace GarneVio
{
	public class PhoenixCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		/// <summary>
		/// Default player setup. Any change that should also reach the advanced setup must be
		/// repeated there, because the two are written out separately.
		/// </summary>
		GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			var gs = new GarageSetup();
			gs.front.swaybar = 0.507f;
			gs.front.toe = 0.52f;
			gs.front.height = 0.03125f;
			gs.front.spoiler = 0.4f;
			gs.rear.swaybar = 0;
			gs.rear.toe = 0.5f;
			gs.rear.height = 0.03125f;
			gs.rear.spoiler = 1;
			gs.wheel_lf.spring = 0.625f;
			gs.wheel_lf.bump = 0.5f;
			gs.wheel_lf.rebound = 0.375f;
			gs.wheel_lf.camber = 0.6f;
			// The left tires run at 14.0, while the right front and right rear run at 34.5 and
			// 34.0.
			gs.wheel_lf.tire_pressure = 14.0f;
			gs.wheel_rf.spring = 0.5f;
			gs.wheel_rf.bump = 0.5f;
			gs.wheel_rf.rebound = 0.375f;
			gs.wheel_rf.camber = 0.38f;
			gs.wheel_rf.tire_pressure = 34.5f;
			gs.wheel_lr.spring = 0.3f;
			gs.wheel_lr.bump = 0.375f;
			gs.wheel_lr.rebound = 0.5f;
			gs.wheel_lr.camber = 0.4f;
			gs.wheel_lr.tire_pressure = 14.0f;
			gs.wheel_rr.spring = 0.5f;
			gs.wheel_rr.bump = 0.375f;
			gs.wheel_rr.rebound = 0.5f;
			gs.wheel_rr.camber = 0.25f;
			gs.wheel_rr.tire_pressure = 34.0f;
			gs.wheel_lock = 0.3428572f;
			gs.brake_bias = 0.7f;
			gs.gearbox_0 = 3;
			gs.gearbox_1 = 2.2f;
			gs.gearbox_2 = 1.6f;
			gs.gearbox_3 = 1;
			gs.gearbox_4 = 0.6f;
			gs.gearbox_5 = 0.2f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.0f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.5f;
			gs.fuel_level = 22f;
			gs.trim = 0.125f;
			// The track bars are 4 and 5.5 here; the advanced setup raises them to 5 and 7.
			gs.trackbar_l = 4f;
			gs.trackbar_r = 5.5f;
			gs.tilt = 0;
			gs.reserved0 = 0;
			gs.reserved1 = 0;
			gs.qualify_time = 0;
			return gs;
		}

		GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			var gs = new GarageSetup();
			gs.front.swaybar = 0.507f;
			gs.front.toe = 0.52f;
			gs.front.height = 0.03125f;
			gs.front.spoiler = 0.4f;
			gs.rear.swaybar = 0;
			gs.rear.toe = 0.5f;
			gs.rear.height = 0.03125f;
			gs.rear.spoiler = 1;
			gs.wheel_lf.spring = 0.625f;
			gs.wheel_lf.bump = 0.5f;
			gs.wheel_lf.rebound = 0.375f;
			gs.wheel_lf.camber = 0.6f;
			gs.wheel_lf.tire_pressure = 14.0f;
			gs.wheel_rf.spring = 0.5f;
			gs.wheel_rf.bump = 0.5f;
			gs.wheel_rf.rebound = 0.375f;
			gs.wheel_rf.camber = 0.38f;
			gs.wheel_rf.tire_pressure = 34.5f;
			gs.wheel_lr.spring = 0.3f;
			gs.wheel_lr.bump = 0.375f;
			gs.wheel_lr.rebound = 0.5f;
			gs.wheel_lr.camber = 0.4f;
			gs.wheel_lr.tire_pressure = 14.0f;
			gs.wheel_rr.spring = 0.5f;
			gs.wheel_rr.bump = 0.375f;
			gs.wheel_rr.rebound = 0.5f;
			// Right-rear camber is 0.166667 instead of the default's 0.25. Together with nose
			// weight 0.495 and track bars 5 and 7 below, these are the only departures from the
			// default.
			gs.wheel_rr.camber = 0.166667f;
			gs.wheel_rr.tire_pressure = 34.0f;
			gs.wheel_lock = 0.3428572f;
			gs.brake_bias = 0.7f;
			gs.gearbox_0 = 3;
			gs.gearbox_1 = 2.2f;
			gs.gearbox_2 = 1.6f;
			gs.gearbox_3 = 1;
			gs.gearbox_4 = 0.6f;
			gs.gearbox_5 = 0.2f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.0f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.495f;
			gs.fuel_level = 22f;
			gs.trim = 0.125f;
			gs.trackbar_l = 5f;
			gs.trackbar_r = 7f;
			gs.tilt = 0;
			gs.reserved0 = 0;
			gs.reserved1 = 0;
			gs.qualify_time = 0;
			return gs;
		}

		/// <summary>
		/// The AI setup is the only one in this class with a nonzero rear sway bar (0.4096). It
		/// zeroes ride heights, trim and track bars, sets tilt to 1.5, and runs tire pressures of
		/// 26 to 30 instead of the player setups' 14 to 34.5.
		/// </summary>
		GarageSetup ID2DCarSetups.GetAISetup()
		{
			var gs = new GarageSetup();
			gs.front.swaybar = 0.435806f;
			gs.front.toe = 0.5125f;
			gs.front.height = 0f;
			gs.front.spoiler = 0.5f;
			gs.rear.swaybar = 0.4096f;
			gs.rear.toe = 0.5f;
			gs.rear.height = 0;
			gs.rear.spoiler = 1;
			gs.wheel_lf.spring = 0.5f;
			gs.wheel_lf.bump = 0.346154f;
			gs.wheel_lf.rebound = 0.423077f;
			gs.wheel_lf.camber = 0.68f;
			gs.wheel_lf.tire_pressure = 26.0f;
			gs.wheel_rf.spring = 0.875f;
			gs.wheel_rf.bump = 0.448718f;
			gs.wheel_rf.rebound = 0.512821f;
			gs.wheel_rf.camber = 0.3f;
			gs.wheel_rf.tire_pressure = 30.0f;
			gs.wheel_lr.spring = 0.5f;
			gs.wheel_lr.bump = 0.166667f;
			gs.wheel_lr.rebound = 0.294872f;
			gs.wheel_lr.camber = 0.4f;
			gs.wheel_lr.tire_pressure = 26.25f;
			gs.wheel_rr.spring = 0.675f;
			gs.wheel_rr.bump = 0.153846f;
			gs.wheel_rr.rebound = 0.217949f;
			gs.wheel_rr.camber = 0.166667f;
			gs.wheel_rr.tire_pressure = 28.75f;
			gs.wheel_lock = 0.610865f;
			// Brake bias is 0.77 here, against 0.7 in both player setups.
			gs.brake_bias = 0.77f;
			gs.gearbox_0 = 3;
			gs.gearbox_1 = 2.2f;
			gs.gearbox_2 = 1.6f;
			gs.gearbox_3 = 1;
			gs.gearbox_4 = 0.6f;
			gs.gearbox_5 = 0.2f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.0f;
			gs.wedge = 0.493f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.51f;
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
