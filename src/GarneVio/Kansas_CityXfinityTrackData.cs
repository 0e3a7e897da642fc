/*
 * Supplies three fixed garage setups for the XFINITY league on this track, one for each
 * ID2DCarSetups getter: default, advanced and AI. The members are explicit interface
 * implementations, so code must hold an ID2DCarSetups reference to call them. Each call constructs
 * a new GarageSetup, assigns every listed field a constant and returns it, reading no input and
 * keeping no state, so call order does not matter. The values are identical to the TRUCK class in
 * every field, and differ from the CUP class only in rear_end_ratio and the AI tilt.
 */
using NHostData;

namespace GarneVio
{
	//!DORNEMEX.LeagueType.XFINITY
	public class Kansas_CityXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		/// <summary>
		/// No fields to set up, because all setup numbers are constants inside the three getters.
		/// </summary>
		public Kansas_CityXfinityTrackData() {

		}

		/// <summary>
		/// Baseline XFINITY setup. The advanced setup departs from it in only four fields:
		/// front.swaybar, nose_weight, trackbar_l and trackbar_r.
		/// </summary>
		GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			// A separate object per call, so one caller's edits to a returned setup cannot leak
			// into what another call returns.
			GarageSetup garageSetup = new GarageSetup();
			garageSetup.front.swaybar = 0.675260353f;
			garageSetup.front.toe = 0.5f;
			garageSetup.front.height = 0.0625f;
			garageSetup.front.spoiler = 0.35f;
			garageSetup.rear.swaybar = 0f;
			garageSetup.rear.toe = 0.5f;
			garageSetup.rear.height = 0.0625f;
			garageSetup.rear.spoiler = 1f;
			garageSetup.wheel_lf.spring = 0.625f;
			garageSetup.wheel_lf.bump = 0.5f;
			garageSetup.wheel_lf.rebound = 0.5f;
			garageSetup.wheel_lf.camber = 0.6f;
			// Left pressures of 21.75 and 22 against right pressures of 49.75 and 50 put the right
			// front at roughly 2.3 times the left front.
			garageSetup.wheel_lf.tire_pressure = 21.75f;
			garageSetup.wheel_rf.spring = 0.5f;
			garageSetup.wheel_rf.bump = 0.5f;
			garageSetup.wheel_rf.rebound = 0.5f;
			garageSetup.wheel_rf.camber = 0.385f;
			garageSetup.wheel_rf.tire_pressure = 49.75f;
			garageSetup.wheel_lr.spring = 0.4f;
			garageSetup.wheel_lr.bump = 0.5f;
			garageSetup.wheel_lr.rebound = 0.5f;
			garageSetup.wheel_lr.camber = 0.633333337f;
			garageSetup.wheel_lr.tire_pressure = 22f;
			garageSetup.wheel_rr.spring = 0.65f;
			garageSetup.wheel_rr.bump = 0.5f;
			garageSetup.wheel_rr.rebound = 0.5f;
			garageSetup.wheel_rr.camber = 0.3f;
			garageSetup.wheel_rr.tire_pressure = 50f;
			garageSetup.wheel_lock = 0.285714298f;
			garageSetup.brake_bias = 0.68f;
			// These seven gear values recur unchanged in the advanced and AI getters.
			garageSetup.gearbox_0 = 3f;
			garageSetup.gearbox_1 = 2f;
			garageSetup.gearbox_2 = 1.4f;
			garageSetup.gearbox_3 = 1f;
			garageSetup.gearbox_4 = 0.6f;
			garageSetup.gearbox_5 = 0.2f;
			garageSetup.gearbox_6 = 0.5f;
			// 3.33 here and in the other two getters, against 3.45 in the CUP setups.
			garageSetup.rear_end_ratio = 3.33f;
			garageSetup.wedge = 0.5f;
			garageSetup.left_weight = 0.542f;
			garageSetup.nose_weight = 0.5f;
			garageSetup.fuel_level = 22f;
			garageSetup.trim = 0.15f;
			// The right trackbar sits 2 above the left, both here and in the advanced setup.
			garageSetup.trackbar_l = 4f;
			garageSetup.trackbar_r = 6f;
			garageSetup.tilt = 0f;
			garageSetup.reserved0 = 0f;
			garageSetup.reserved1 = 0f;
			garageSetup.qualify_time = 0f;
			return garageSetup;
		}

		/// <summary>
		/// Copies the default values except for a softer front.swaybar of 0.586181641, nose_weight
		/// of 0.495 and trackbars raised to 5 and 7.
		/// </summary>
		GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			GarageSetup garageSetup = new GarageSetup();
			// The advanced setup keeps rear.swaybar at 0, as the default does. Only the AI setup
			// gives it a non-zero value, 0.0915060043.
			garageSetup.front.swaybar = 0.586181641f;
			garageSetup.front.toe = 0.5f;
			garageSetup.front.height = 0.0625f;
			garageSetup.front.spoiler = 0.35f;
			garageSetup.rear.swaybar = 0f;
			garageSetup.rear.toe = 0.5f;
			garageSetup.rear.height = 0.0625f;
			garageSetup.rear.spoiler = 1f;
			garageSetup.wheel_lf.spring = 0.625f;
			garageSetup.wheel_lf.bump = 0.5f;
			garageSetup.wheel_lf.rebound = 0.5f;
			garageSetup.wheel_lf.camber = 0.6f;
			garageSetup.wheel_lf.tire_pressure = 21.75f;
			garageSetup.wheel_rf.spring = 0.5f;
			garageSetup.wheel_rf.bump = 0.5f;
			garageSetup.wheel_rf.rebound = 0.5f;
			garageSetup.wheel_rf.camber = 0.385f;
			garageSetup.wheel_rf.tire_pressure = 49.75f;
			garageSetup.wheel_lr.spring = 0.4f;
			garageSetup.wheel_lr.bump = 0.5f;
			garageSetup.wheel_lr.rebound = 0.5f;
			garageSetup.wheel_lr.camber = 0.633333337f;
			garageSetup.wheel_lr.tire_pressure = 22f;
			garageSetup.wheel_rr.spring = 0.65f;
			garageSetup.wheel_rr.bump = 0.5f;
			garageSetup.wheel_rr.rebound = 0.5f;
			garageSetup.wheel_rr.camber = 0.3f;
			garageSetup.wheel_rr.tire_pressure = 50f;
			garageSetup.wheel_lock = 0.285714298f;
			garageSetup.brake_bias = 0.68f;
			garageSetup.gearbox_0 = 3f;
			garageSetup.gearbox_1 = 2f;
			garageSetup.gearbox_2 = 1.4f;
			garageSetup.gearbox_3 = 1f;
			garageSetup.gearbox_4 = 0.6f;
			garageSetup.gearbox_5 = 0.2f;
			garageSetup.gearbox_6 = 0.5f;
			garageSetup.rear_end_ratio = 3.33f;
			garageSetup.wedge = 0.5f;
			garageSetup.left_weight = 0.542f;
			garageSetup.nose_weight = 0.495f;
			garageSetup.fuel_level = 22f;
			garageSetup.trim = 0.15f;
			garageSetup.trackbar_l = 5f;
			garageSetup.trackbar_r = 7f;
			garageSetup.tilt = 0f;
			garageSetup.reserved0 = 0f;
			garageSetup.reserved1 = 0f;
			garageSetup.qualify_time = 0f;
			return garageSetup;
		}

		/// <summary>
		/// Sets most chassis values differently from the other two getters: heights 0, trackbars 0,
		/// a front spoiler of 0.45 instead of 0.35, and toe on the front only.
		/// </summary>
		GarageSetup ID2DCarSetups.GetAISetup()
		{
			GarageSetup garageSetup = new GarageSetup();
			garageSetup.front.swaybar = 0.5861816f;
			// Front toe is 0.5125, just above the 0.5 used elsewhere, while rear toe stays 0.5.
			garageSetup.front.toe = 0.5125f;
			garageSetup.front.height = 0f;
			garageSetup.front.spoiler = 0.45f;
			garageSetup.rear.swaybar = 0.0915060043f;
			garageSetup.rear.toe = 0.5f;
			garageSetup.rear.height = 0f;
			garageSetup.rear.spoiler = 1f;
			// Bump and rebound differ per corner here, and the rear corners get the lowest values.
			// For example, left-rear bump is 0.1794872, against 0.5 in the default.
			garageSetup.wheel_lf.spring = 0.575f;
			garageSetup.wheel_lf.bump = 0.320512831f;
			garageSetup.wheel_lf.rebound = 0.346153855f;
			garageSetup.wheel_lf.camber = 0.65f;
			// Pressures run 25.25 to 30.25, so the side-to-side gap at the front shrinks from 28
			// in the default to 5.
			garageSetup.wheel_lf.tire_pressure = 25.25f;
			garageSetup.wheel_rf.spring = 0.9f;
			garageSetup.wheel_rf.bump = 0.410256f;
			garageSetup.wheel_rf.rebound = 0.448718f;
			garageSetup.wheel_rf.camber = 0.34f;
			garageSetup.wheel_rf.tire_pressure = 30.25f;
			garageSetup.wheel_lr.spring = 0.525f;
			garageSetup.wheel_lr.bump = 0.1794872f;
			garageSetup.wheel_lr.rebound = 0.2051282f;
			garageSetup.wheel_lr.camber = 0.6333334f;
			garageSetup.wheel_lr.tire_pressure = 26.25f;
			garageSetup.wheel_rr.spring = 0.7f;
			garageSetup.wheel_rr.bump = 0.1794872f;
			garageSetup.wheel_rr.rebound = 0.2179487f;
			garageSetup.wheel_rr.camber = 0.3f;
			garageSetup.wheel_rr.tire_pressure = 29.75f;
			garageSetup.wheel_lock = 0.610865176f;
			// Raised from the 0.68 of the other setups. wheel_lock goes up too, from 0.285714298
			// to 0.610865176.
			garageSetup.brake_bias = 0.82f;
			garageSetup.gearbox_0 = 3f;
			garageSetup.gearbox_1 = 2f;
			garageSetup.gearbox_2 = 1.4f;
			garageSetup.gearbox_3 = 1f;
			garageSetup.gearbox_4 = 0.6f;
			garageSetup.gearbox_5 = 0.2f;
			garageSetup.gearbox_6 = 0.5f;
			garageSetup.rear_end_ratio = 3.33f;
			garageSetup.wedge = 0.475f;
			garageSetup.left_weight = 0.542f;
			garageSetup.nose_weight = 0.507f;
			garageSetup.fuel_level = 22f;
			garageSetup.trim = 0.125f;
			garageSetup.trackbar_l = 0f;
			garageSetup.trackbar_r = 0f;
			// tilt is 0, which matches TRUCK and differs from the 1.5 in the CUP AI setup.
			garageSetup.tilt = 0f;
			garageSetup.reserved0 = 0f;
			garageSetup.reserved1 = 0f;
			garageSetup.qualify_time = 0f;
			return garageSetup;
		}
	}
}
