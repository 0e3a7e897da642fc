/*
 * Supplies three fixed garage setups for another track and league combination through
 * ID2DCarSetups. Each method creates a new GarageSetup, fills its fields from constants and
 * returns it, so there is no shared state and no required call order. The values match the
 * New_HampshireTruckTrackData setups with one exception: the default and advanced setups here use
 * a rear end ratio of 4.11 rather than 4.22, while the AI setup keeps 4.22.
 */
using UnityEngine;
using NHostData;

namespace GarneVio
{
	public class New_HampshireXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		/// <summary>
		/// Default player setup. The advanced setup below differs only in front sway bar, nose
		/// weight and track bars.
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
			// This 4.11, repeated in the advanced setup, is the only value that sets these player
			// setups apart from the truck version.
			gs.rear_end_ratio = 4.11f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.5f;
			gs.fuel_level = 22;
			gs.trim = 0.175f;
			// The track bars are 6 on the left and 8 on the right; the advanced setup moves both
			// up by 0.5.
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
			// Changes from the default: sway bar 0.7724762 instead of 1, nose weight 0.485 instead
			// of 0.5, and track bars 6.5 and 8.5 instead of 6 and 8.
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
			gs.rear_end_ratio = 4.11f;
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
		/// In the AI setup, ride heights, trim and track bars are zero and tilt is 1.5. Every
		/// spring is stiffer than in the player setups, every bump and rebound value is 0.5, and
		/// tire pressures sit between 27 and 30 on all four wheels.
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
			gs.wheel_lock = 0.610865f;
			gs.brake_bias = 0.75f;
			gs.gearbox_0 = 3.5f;
			gs.gearbox_1 = 2.7f;
			gs.gearbox_2 = 1.65f;
			gs.gearbox_3 = 1f;
			gs.gearbox_4 = 1f;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			// Unlike the player setups in this class, the AI keeps the 4.22 ratio.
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
