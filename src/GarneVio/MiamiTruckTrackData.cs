/*
 * Supplies three fixed garage setups for the Miami truck league: default, advanced and AI. Each is
 * an explicit ID2DCarSetups method that builds a new NHostData.GarageSetup from literals on every
 * call. The class holds no fields, so the getters share no state and can be called in any order.
 * Because the implementations are explicit, callers reach them only through an ID2DCarSetups
 * reference, not the class type. The three setups agree on most values and differ in a few sway
 * bar, spring, pressure, camber, nose weight, final drive and tilt settings.
 */
using UnityEngine;

namespace GarneVio
{
    public class MiamiTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
		/// <summary>
		/// Nothing to initialise: every setup value lives in the getter bodies.
		/// </summary>
		public MiamiTruckTrackData() { }


        /// <summary>
        /// The default setup. Against the advanced one it has a stiffer front sway bar (0.6752603
        /// vs 0.5861816) and softer rear springs (0.375/0.575 vs 0.425/0.625). It also runs rear
        /// pressures 0.25 lower and a nose weight of 0.51 instead of 0.498.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
			NHostData.GarageSetup g = new NHostData.GarageSetup();
			g.front.swaybar = 0.6752603f;
			g.front.toe = 0.5125f;
			g.front.height = 0.0625f;
			g.front.spoiler = 0.35f;
			g.rear.swaybar = 0;
			g.rear.toe = 0.5f;
			g.rear.height = 0.0625f;
			g.rear.spoiler = 1;
			g.wheel_lf.spring = 0.625f;
			g.wheel_lf.bump = 0.5f;
			g.wheel_lf.rebound = 0.5f;
			g.wheel_lf.camber = 0.605f;
			// Left-side pressures sit far below right-side ones: 18 against 46.25 at the front and
			// 18 against 45 at the rear.
			g.wheel_lf.tire_pressure = 18f;
			g.wheel_rf.spring = 0.475f;
			g.wheel_rf.bump = 0.5f;
			g.wheel_rf.rebound = 0.5f;
			g.wheel_rf.camber = 0.385f;
			g.wheel_rf.tire_pressure = 46.25f;
			g.wheel_lr.spring = 0.375f;
			g.wheel_lr.bump = 0.5f;
			g.wheel_lr.rebound = 0.5f;
			g.wheel_lr.camber = 0.4f;
			g.wheel_lr.tire_pressure = 18f;
			g.wheel_rr.spring = 0.575f;
			g.wheel_rr.bump = 0.5f;
			g.wheel_rr.rebound = 0.5f;
			g.wheel_rr.camber = 0.25f;
			g.wheel_rr.tire_pressure = 45f;
			// wheel_lock, brake_bias and all seven gearbox values are identical in the three
			// setups.
			g.wheel_lock = 0.285714f;
			g.brake_bias = 0.7f;
			g.gearbox_0 = 3;
			g.gearbox_1 = 2f;
			g.gearbox_2 = 1.4f;
			g.gearbox_3 = 0.9f;
			g.gearbox_4 = 0.6f;
			g.gearbox_5 = 0.2f;
			g.gearbox_6 = 0.5f;
			// rear_end_ratio is 3.7 for both player setups and drops to 3.5 only in the AI setup.
			g.rear_end_ratio = 3.7f;
			g.wedge = 0.5f;
			g.left_weight = 0.542f;
			g.nose_weight = 0.51f;
			g.fuel_level = 22;
			g.trim = 0.15f;
			g.trackbar_l = 6f;
			g.trackbar_r = 8;
			g.tilt = 0;
			// The reserved fields and qualify_time are written as zero in every setup rather than
			// left to the type's defaults.
			g.reserved0 = 0;
			g.reserved1 = 0;
			g.qualify_time = 0;
            return g;
        }


        /// <summary>
        /// The advanced setup is the default setup except for the sway bar, rear springs, rear
        /// pressures and nose weight described at the default getter.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup g = new NHostData.GarageSetup();
            g.front.swaybar = 0.5861816f;
            g.front.toe = 0.5125f;
            g.front.height = 0.0625f;
            g.front.spoiler = 0.35f;
            g.rear.swaybar = 0;
            g.rear.toe = 0.5f;
            g.rear.height = 0.0625f;
            g.rear.spoiler = 1;
            g.wheel_lf.spring = 0.625f;
            g.wheel_lf.bump = 0.5f;
            g.wheel_lf.rebound = 0.5f;
            g.wheel_lf.camber = 0.605f;
            g.wheel_lf.tire_pressure = 18f;
            g.wheel_rf.spring = 0.475f;
            g.wheel_rf.bump = 0.5f;
            g.wheel_rf.rebound = 0.5f;
            g.wheel_rf.camber = 0.385f;
            g.wheel_rf.tire_pressure = 46.25f;
            g.wheel_lr.spring = 0.425f;
            g.wheel_lr.bump = 0.5f;
            g.wheel_lr.rebound = 0.5f;
            g.wheel_lr.camber = 0.4f;
            g.wheel_lr.tire_pressure = 18.25f;
            g.wheel_rr.spring = 0.625f;
            g.wheel_rr.bump = 0.5f;
            g.wheel_rr.rebound = 0.5f;
            g.wheel_rr.camber = 0.25f;
            g.wheel_rr.tire_pressure = 45.25f;
            g.wheel_lock = 0.285714f;
            g.brake_bias = 0.7f;
            g.gearbox_0 = 3;
            g.gearbox_1 = 2f;
            g.gearbox_2 = 1.4f;
            g.gearbox_3 = 0.9f;
            g.gearbox_4 = 0.6f;
            g.gearbox_5 = 0.2f;
            g.gearbox_6 = 0.5f;
            g.rear_end_ratio = 3.7f;
            g.wedge = 0.5f;
            g.left_weight = 0.542f;
            g.nose_weight = 0.498f;
            g.fuel_level = 22;
            g.trim = 0.15f;
            g.trackbar_l = 6f;
            g.trackbar_r = 8;
            g.tilt = 0;
            g.reserved0 = 0;
            g.reserved1 = 0;
            g.qualify_time = 0;
            return g;
        }


        /// <summary>
        /// Matches the advanced values except for the following changes. Front cambers become
        /// 0.625/0.35, and both left pressures rise to 19 while both right pressures become 46.
        /// rear_end_ratio falls to 3.5, nose_weight becomes 0.5, and tilt is 1.5, the only non-zero
        /// tilt of the three.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup g = new NHostData.GarageSetup();
            g.front.swaybar = 0.5861816f;
            g.front.toe = 0.5125f;
            g.front.height = 0.0625f;
            g.front.spoiler = 0.35f;
            g.rear.swaybar = 0;
            g.rear.toe = 0.5f;
            g.rear.height = 0.0625f;
            g.rear.spoiler = 1;
            g.wheel_lf.spring = 0.625f;
            g.wheel_lf.bump = 0.5f;
            g.wheel_lf.rebound = 0.5f;
            g.wheel_lf.camber = 0.625f;
            g.wheel_lf.tire_pressure = 19f;
            g.wheel_rf.spring = 0.475f;
            g.wheel_rf.bump = 0.5f;
            g.wheel_rf.rebound = 0.5f;
            g.wheel_rf.camber = 0.35f;
            g.wheel_rf.tire_pressure = 46f;
            g.wheel_lr.spring = 0.425f;
            g.wheel_lr.bump = 0.5f;
            g.wheel_lr.rebound = 0.5f;
            g.wheel_lr.camber = 0.4f;
            g.wheel_lr.tire_pressure = 19f;
            g.wheel_rr.spring = 0.625f;
            g.wheel_rr.bump = 0.5f;
            g.wheel_rr.rebound = 0.5f;
            g.wheel_rr.camber = 0.25f;
            g.wheel_rr.tire_pressure = 46f;
            g.wheel_lock = 0.285714f;
            g.brake_bias = 0.7f;
            g.gearbox_0 = 3;
            g.gearbox_1 = 2f;
            g.gearbox_2 = 1.4f;
            g.gearbox_3 = 0.9f;
            g.gearbox_4 = 0.6f;
            g.gearbox_5 = 0.2f;
            g.gearbox_6 = 0.5f;
            g.rear_end_ratio = 3.5f;
            g.wedge = 0.5f;
            g.left_weight = 0.542f;
            g.nose_weight = 0.5f;
            g.fuel_level = 22;
            g.trim = 0.15f;
            g.trackbar_l = 6f;
            g.trackbar_r = 8;
            g.tilt = 1.5f;
            g.reserved0 = 0;
            g.reserved1 = 0;
            g.qualify_time = 0;
            return g;
        }
    }
}
