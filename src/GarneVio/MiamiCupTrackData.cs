/*
 * Supplies three fixed garage setups for the Cup league at this track: a default, an advanced and
 * an AI setup. Each method builds a new GarageSetup and fills every field, so callers get an
 * independent value per call. The three share most numbers and differ in only a handful of fields.
 */
using NHostData;
using UnityEngine;

namespace GarneVio
{
    public class MiamiCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups {

		/// <summary>
		/// Differs from the advanced setup only in front swaybar 0.6752603, rear springs 0.375 and
		/// 0.575, rear pressures 18 and 45, and nose_weight 0.51.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() {
			NHostData.GarageSetup t;
			t = new NHostData.GarageSetup();
			t.front.swaybar = 0.6752603f;
			t.front.toe = 0.5125f;
			t.front.height = 0.0625f;
			t.front.spoiler = 0.35f;
			t.rear.swaybar = 0f;
			t.rear.toe = 0.5f;
			t.rear.height = 0.0625f;
			t.rear.spoiler = 1f;
			t.wheel_lf.spring = 0.625f;
			t.wheel_lf.bump = 0.5f;
			t.wheel_lf.rebound = 0.5f;
			t.wheel_lf.camber = 0.605f;
			// In all three setups the left tires stay at 18–19 and the right tires at 45–46.25.
			t.wheel_lf.tire_pressure = 18f;
			t.wheel_rf.spring = 0.475f;
			t.wheel_rf.bump = 0.5f;
			t.wheel_rf.rebound = 0.5f;
			t.wheel_rf.camber = 0.385f;
			t.wheel_rf.tire_pressure = 46.25f;
			t.wheel_lr.spring = 0.375f;
			t.wheel_lr.bump = 0.5f;
			t.wheel_lr.rebound = 0.5f;
			t.wheel_lr.camber = 0.4f;
			t.wheel_lr.tire_pressure = 18f;
			t.wheel_rr.spring = 0.575f;
			t.wheel_rr.bump = 0.5f;
			t.wheel_rr.rebound = 0.5f;
			t.wheel_rr.camber = 0.25f;
			t.wheel_rr.tire_pressure = 45f;
			t.wheel_lock = 0.285714f;
			t.brake_bias = 0.7f;
			// The gear values, rear_end_ratio, wheel_lock and brake_bias are identical across all
			// three setups.
			t.gearbox_0 = 3f;
			t.gearbox_1 = 2f;
			t.gearbox_2 = 1.4f;
			t.gearbox_3 = 0.9f;
			t.gearbox_4 = 0.6f;
			t.gearbox_5 = 0.2f;
			t.gearbox_6 = 0.5f;
			t.rear_end_ratio = 3.6f;
			t.wedge = 0.5f;
			t.left_weight = 0.542f;
			t.nose_weight = 0.51f;
			// fuel_level, wedge, left_weight, trim and both trackbar values are also the same in
			// all three setups.
			t.fuel_level = 22f;
			t.trim = 0.15f;
			t.trackbar_l = 6f;
			t.trackbar_r = 8f;
			t.tilt = 0f;
			// reserved0, reserved1 and qualify_time are zero in all three setups.
			t.reserved0 = 0f;
			t.reserved1 = 0f;
			t.qualify_time = 0f;
			return t;
		}

		/// <summary>
		/// Differs from the default in a lower front swaybar, rear springs raised to 0.425 and
		/// 0.625, rear pressures raised by 0.25 to 18.25 and 45.25, and nose_weight lowered to
		/// 0.498.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() {
			NHostData.GarageSetup t;
			t = new NHostData.GarageSetup();
			t.front.swaybar = 0.5861816f;
			t.front.toe = 0.5125f;
			t.front.height = 0.0625f;
			t.front.spoiler = 0.35f;
			t.rear.swaybar = 0f;
			t.rear.toe = 0.5f;
			t.rear.height = 0.0625f;
			t.rear.spoiler = 1f;
			t.wheel_lf.spring = 0.625f;
			t.wheel_lf.bump = 0.5f;
			t.wheel_lf.rebound = 0.5f;
			t.wheel_lf.camber = 0.605f;
			t.wheel_lf.tire_pressure = 18f;
			t.wheel_rf.spring = 0.475f;
			t.wheel_rf.bump = 0.5f;
			t.wheel_rf.rebound = 0.5f;
			t.wheel_rf.camber = 0.385f;
			t.wheel_rf.tire_pressure = 46.25f;
			t.wheel_lr.spring = 0.425f;
			t.wheel_lr.bump = 0.5f;
			t.wheel_lr.rebound = 0.5f;
			t.wheel_lr.camber = 0.4f;
			t.wheel_lr.tire_pressure = 18.25f;
			t.wheel_rr.spring = 0.625f;
			t.wheel_rr.bump = 0.5f;
			t.wheel_rr.rebound = 0.5f;
			t.wheel_rr.camber = 0.25f;
			t.wheel_rr.tire_pressure = 45.25f;
			t.wheel_lock = 0.285714f;
			t.brake_bias = 0.7f;
			t.gearbox_0 = 3f;
			t.gearbox_1 = 2f;
			t.gearbox_2 = 1.4f;
			t.gearbox_3 = 0.9f;
			t.gearbox_4 = 0.6f;
			t.gearbox_5 = 0.2f;
			t.gearbox_6 = 0.5f;
			t.rear_end_ratio = 3.6f;
			t.wedge = 0.5f;
			t.left_weight = 0.542f;
			t.nose_weight = 0.498f;
			t.fuel_level = 22f;
			t.trim = 0.15f;
			t.trackbar_l = 6f;
			t.trackbar_r = 8f;
			t.tilt = 0f;
			t.reserved0 = 0f;
			t.reserved1 = 0f;
			t.qualify_time = 0f;
			return t;
		}

		/// <summary>
		/// Matches the advanced setup's swaybar and springs but changes front camber to 0.625 left
		/// and 0.35 right. It uses pressures of 19 on both left tires and 46 on both right tires,
		/// nose_weight 0.5 and tilt 1.5, and is the only setup with nonzero tilt.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAISetup() {
			NHostData.GarageSetup t;
			t = new NHostData.GarageSetup();
			t.front.swaybar = 0.5861816f;
			t.front.toe = 0.5125f;
			t.front.height = 0.0625f;
			t.front.spoiler = 0.35f;
			t.rear.swaybar = 0f;
			t.rear.toe = 0.5f;
			t.rear.height = 0.0625f;
			t.rear.spoiler = 1f;
			t.wheel_lf.spring = 0.625f;
			t.wheel_lf.bump = 0.5f;
			t.wheel_lf.rebound = 0.5f;
			t.wheel_lf.camber = 0.625f;
			t.wheel_lf.tire_pressure = 19f;
			t.wheel_rf.spring = 0.475f;
			t.wheel_rf.bump = 0.5f;
			t.wheel_rf.rebound = 0.5f;
			t.wheel_rf.camber = 0.35f;
			t.wheel_rf.tire_pressure = 46f;
			t.wheel_lr.spring = 0.425f;
			t.wheel_lr.bump = 0.5f;
			t.wheel_lr.rebound = 0.5f;
			t.wheel_lr.camber = 0.4f;
			t.wheel_lr.tire_pressure = 19f;
			t.wheel_rr.spring = 0.625f;
			t.wheel_rr.bump = 0.5f;
			t.wheel_rr.rebound = 0.5f;
			t.wheel_rr.camber = 0.25f;
			t.wheel_rr.tire_pressure = 46f;
			t.wheel_lock = 0.285714f;
			t.brake_bias = 0.7f;
			t.gearbox_0 = 3f;
			t.gearbox_1 = 2f;
			t.gearbox_2 = 1.4f;
			t.gearbox_3 = 0.9f;
			t.gearbox_4 = 0.6f;
			t.gearbox_5 = 0.2f;
			t.gearbox_6 = 0.5f;
			t.rear_end_ratio = 3.6f;
			t.wedge = 0.5f;
			t.left_weight = 0.542f;
			t.nose_weight = 0.5f;
			t.fuel_level = 22f;
			t.trim = 0.15f;
			t.trackbar_l = 6f;
			t.trackbar_r = 8f;
			t.tilt = 1.5f;
			t.reserved0 = 0f;
			t.reserved1 = 0f;
			t.qualify_time = 0f;
			return t;
		}
	}
}
