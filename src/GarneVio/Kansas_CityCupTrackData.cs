/*
 * Supplies three fixed garage setups for the CUP league on this track: a default, an advanced and
 * an AI setup, one per ID2DCarSetups getter. The interface members are implemented explicitly, so
 * callers reach them only through an ID2DCarSetups reference and not through the class type. Each
 * getter builds a new GarageSetup, fills every listed field from constants and returns it. Nothing
 * is read from input or kept between calls, so the getters can run in any order and any number of
 * times.
 */
using NHostData;

namespace GarneVio
{
	//!DORNEMEX.LeagueType.CUP
	public class Kansas_CityCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		/// <summary>
		/// Holds no fields, because all setup data lives as constants inside the getters, so
		/// construction does no work.
		/// </summary>
		public Kansas_CityCupTrackData() {

		}

		/// <summary>
		/// Baseline setup. It differs from the advanced setup only in front.swaybar, nose_weight
		/// and the two trackbar values, and every other field matches.
		/// </summary>
		GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			// A new object is built on each call, so a caller that edits the returned setup does
			// not change what later calls return.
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
			// Left-side pressures (21.75 front, 22 rear) sit far below the right side (49.75, 50),
			// so the right front runs about 2.3 times the left front.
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
			// The seven gear values are the same in all three getters of this class, so editing
			// gearing in one getter leaves the other two as they were.
			garageSetup.gearbox_0 = 3f;
			garageSetup.gearbox_1 = 2f;
			garageSetup.gearbox_2 = 1.4f;
			garageSetup.gearbox_3 = 1f;
			garageSetup.gearbox_4 = 0.6f;
			garageSetup.gearbox_5 = 0.2f;
			garageSetup.gearbox_6 = 0.5f;
			// In the default and advanced setups, 3.45 is the only value that separates CUP from
			// the TRUCK and XFINITY setups, which use 3.33.
			garageSetup.rear_end_ratio = 3.45f;
			garageSetup.wedge = 0.5f;
			garageSetup.left_weight = 0.542f;
			garageSetup.nose_weight = 0.5f;
			garageSetup.fuel_level = 22f;
			garageSetup.trim = 0.15f;
			garageSetup.trackbar_l = 4f;
			garageSetup.trackbar_r = 6f;
			garageSetup.tilt = 0f;
			garageSetup.reserved0 = 0f;
			garageSetup.reserved1 = 0f;
			garageSetup.qualify_time = 0f;
			return garageSetup;
		}

		/// <summary>
		/// Takes the default numbers and changes three things: front.swaybar drops from 0.675260353
		/// to 0.586181641, nose_weight drops from 0.5 to 0.495, and each trackbar rises by one.
		/// </summary>
		GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			GarageSetup garageSetup = new GarageSetup();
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
			garageSetup.rear_end_ratio = 3.45f;
			garageSetup.wedge = 0.5f;
			garageSetup.left_weight = 0.542f;
			garageSetup.nose_weight = 0.495f;
			garageSetup.fuel_level = 22f;
			garageSetup.trim = 0.15f;
			// Both trackbars move up together, so the right side stays 2 above the left, as in the
			// default setup.
			garageSetup.trackbar_l = 5f;
			garageSetup.trackbar_r = 7f;
			garageSetup.tilt = 0f;
			garageSetup.reserved0 = 0f;
			garageSetup.reserved1 = 0f;
			garageSetup.qualify_time = 0f;
			return garageSetup;
		}

		/// <summary>
		/// Departs from the other two getters in most chassis fields: both heights go to 0, both
		/// trackbars go to 0, and bump and rebound vary by corner instead of a flat 0.5.
		/// </summary>
		GarageSetup ID2DCarSetups.GetAISetup()
		{
			GarageSetup garageSetup = new GarageSetup();
			garageSetup.front.swaybar = 0.5861816f;
			garageSetup.front.toe = 0.5125f;
			garageSetup.front.height = 0f;
			garageSetup.front.spoiler = 0.45f;
			garageSetup.rear.swaybar = 0.0915060043f;
			garageSetup.rear.toe = 0.5f;
			garageSetup.rear.height = 0f;
			garageSetup.rear.spoiler = 1f;
			garageSetup.wheel_lf.spring = 0.575f;
			garageSetup.wheel_lf.bump = 0.320512831f;
			garageSetup.wheel_lf.rebound = 0.346153855f;
			garageSetup.wheel_lf.camber = 0.65f;
			// The side-to-side pressure spread is much narrower than in the default setup: 25.25
			// left front against 30.25 right front is a gap of 5, against 28 in the default.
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
			// wheel_lock is a bit over twice the 0.285714298 used by the default and advanced
			// setups, and brake_bias rises from 0.68 to 0.82.
			garageSetup.wheel_lock = 0.610865176f;
			garageSetup.brake_bias = 0.82f;
			garageSetup.gearbox_0 = 3f;
			garageSetup.gearbox_1 = 2f;
			garageSetup.gearbox_2 = 1.4f;
			garageSetup.gearbox_3 = 1f;
			garageSetup.gearbox_4 = 0.6f;
			garageSetup.gearbox_5 = 0.2f;
			garageSetup.gearbox_6 = 0.5f;
			garageSetup.rear_end_ratio = 3.45f;
			garageSetup.wedge = 0.475f;
			garageSetup.left_weight = 0.542f;
			garageSetup.nose_weight = 0.507f;
			garageSetup.fuel_level = 22f;
			garageSetup.trim = 0.125f;
			garageSetup.trackbar_l = 0f;
			garageSetup.trackbar_r = 0f;
			// Apart from rear_end_ratio, tilt is the only AI value that differs from the TRUCK and
			// XFINITY AI setups, which keep tilt at 0.
			garageSetup.tilt = 1.5f;
			garageSetup.reserved0 = 0f;
			garageSetup.reserved1 = 0f;
			garageSetup.qualify_time = 0f;
			return garageSetup;
		}
	}
}
