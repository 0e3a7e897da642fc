/*
 * Supplies the Michigan Cup garage setups, default, advanced and AI, through explicit
 * ID2DCarSetups methods. Each method builds a new NHostData.GarageSetup from literals on every
 * call. No fields are shared, so the calls are independent and order-free. The two player setups
 * differ only in springs, sway bar, trim, trackbars and a few small values. The AI setup departs
 * much further, with zero ride heights, stiffer springs, a rear sway bar and a narrower pressure
 * split.
 */
using UnityEngine;

namespace GarneVio
{
    public class MichiganCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
		public MichiganCupTrackData() { }
        
        /// <summary>
        /// Fronts use 0.375 rebound and rears 0.375 bump, the reverse of the 0.5 values elsewhere
        /// on each corner.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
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
			g.wheel_lf.rebound = 0.375f;
			g.wheel_lf.camber = 0.605f;
			// The player setups keep left pressures near 22 and right pressures near 52.
			g.wheel_lf.tire_pressure = 21.5f;
			g.wheel_rf.spring = 0.575f;
			g.wheel_rf.bump = 0.5f;
			g.wheel_rf.rebound = 0.375f;
			g.wheel_rf.camber = 0.385f;
			g.wheel_rf.tire_pressure = 52f;
			g.wheel_lr.spring = 0.575f;
			g.wheel_lr.bump = 0.375f;
			g.wheel_lr.rebound = 0.5f;
			g.wheel_lr.camber = 0.633333f;
			g.wheel_lr.tire_pressure = 22f;
			g.wheel_rr.spring = 0.675f;
			g.wheel_rr.bump = 0.375f;
			g.wheel_rr.rebound = 0.5f;
			g.wheel_rr.camber = 0.3f;
			g.wheel_rr.tire_pressure = 51.5f;
			g.wheel_lock = 0.285714f;
			g.brake_bias = 0.66f;
			g.gearbox_0 = 3;
			g.gearbox_1 = 2f;
			g.gearbox_2 = 1.4f;
			g.gearbox_3 = 1;
			g.gearbox_4 = 0.6f;
			g.gearbox_5 = 0.2f;
			g.gearbox_6 = 0.5f;
			g.rear_end_ratio = 3.25f;
			g.wedge = 0.5f;
			g.left_weight = 0.542f;
			g.nose_weight = 0.5f;
			g.fuel_level = 22;
			g.trim = 0.075f;
			g.trackbar_l = 4.5f;
			g.trackbar_r = 4.5f;
			g.tilt = 0;
			g.reserved0 = 0;
			g.reserved1 = 0;
			g.qualify_time = 0;
            return g;
        }

        /// <summary>
        /// Advanced softens the front springs to 0.575/0.525 and stiffens the rears to 0.65/0.75.
        /// It also lowers the front sway bar to 0.4358063, raises trim from 0.075 to 0.15, widens
        /// both trackbars from 4.5 to 5 and trims the nose weight to 0.49.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup g = new NHostData.GarageSetup();
			g.front.swaybar = 0.4358063f;
			g.front.toe = 0.5125f;
			g.front.height = 0.0625f;
			g.front.spoiler = 0.35f;
			g.rear.swaybar = 0;
			g.rear.toe = 0.5f;
			g.rear.height = 0.0625f;
			g.rear.spoiler = 1;
			g.wheel_lf.spring = 0.575f;
			g.wheel_lf.bump = 0.5f;
			g.wheel_lf.rebound = 0.375f;
			g.wheel_lf.camber = 0.605f;
			g.wheel_lf.tire_pressure = 21.5f;
			g.wheel_rf.spring = 0.525f;
			g.wheel_rf.bump = 0.5f;
			g.wheel_rf.rebound = 0.375f;
			g.wheel_rf.camber = 0.39f;
			g.wheel_rf.tire_pressure = 52f;
			g.wheel_lr.spring = 0.65f;
			g.wheel_lr.bump = 0.375f;
			g.wheel_lr.rebound = 0.5f;
			g.wheel_lr.camber = 0.633333f;
			g.wheel_lr.tire_pressure = 22f;
			g.wheel_rr.spring = 0.75f;
			g.wheel_rr.bump = 0.375f;
			g.wheel_rr.rebound = 0.5f;
			g.wheel_rr.camber = 0.3f;
			g.wheel_rr.tire_pressure = 51.5f;
			g.wheel_lock = 0.285714f;
			g.brake_bias = 0.66f;
			g.gearbox_0 = 3;
			g.gearbox_1 = 2f;
			g.gearbox_2 = 1.4f;
			g.gearbox_3 = 1;
			g.gearbox_4 = 0.6f;
			g.gearbox_5 = 0.2f;
			g.gearbox_6 = 0.5f;
			g.rear_end_ratio = 3.25f;
			g.wedge = 0.5f;
			g.left_weight = 0.542f;
			g.nose_weight = 0.49f;
			g.fuel_level = 22;
			g.trim = 0.15f;
			g.trackbar_l = 5;
			g.trackbar_r = 5f;
			g.tilt = 0;
			g.reserved0 = 0;
			g.reserved1 = 0;
			g.qualify_time = 0;
            return g;
        }

        /// <summary>
        /// The AI setup changes far more than the player ones. Ride heights and trackbars are zero,
        /// springs rise to 0.8–0.975, and a rear sway bar of 0.178506 is added. wheel_lock more
        /// than doubles to 0.610865, and brake bias moves to 0.7.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup g = new NHostData.GarageSetup();

			g.front.swaybar = 0.316406f;
			g.front.toe = 0.5125f;
			g.front.height = 0;
			g.front.spoiler = 0.4f;
			g.rear.swaybar = 0.178506f;
			g.rear.toe = 0.5f;
			g.rear.height = 0;
			g.rear.spoiler = 1;
			g.wheel_lf.spring = 0.8f;
			g.wheel_lf.bump = 0.128205f;
			g.wheel_lf.rebound = 0.512821f;
			g.wheel_lf.camber = 0.64f;
			// AI pressures narrow the side split to 26.25/27.25 left against 31.5/31.25 right,
			// compared with roughly 22 against 52 in the player setups.
			g.wheel_lf.tire_pressure = 26.25f;
			g.wheel_rf.spring = 0.975f;
			g.wheel_rf.bump = 0.192308f;
			g.wheel_rf.rebound = 0.576923f;
			g.wheel_rf.camber = 0.33f;
			g.wheel_rf.tire_pressure = 31.5f;
			g.wheel_lr.spring = 0.825f;
			g.wheel_lr.bump = 0.089744f;
			g.wheel_lr.rebound = 0.282051f;
			g.wheel_lr.camber = 0.633333f;
			g.wheel_lr.tire_pressure = 27.25f;
			g.wheel_rr.spring = 0.975f;
			g.wheel_rr.bump = 0.141026f;
			g.wheel_rr.rebound = 0.282051f;
			g.wheel_rr.camber = 0.3f;
			g.wheel_rr.tire_pressure = 31.25f;
			g.wheel_lock = 0.610865f;
			g.brake_bias = 0.7f;
			g.gearbox_0 = 3f;
			g.gearbox_1 = 2f;
			g.gearbox_2 = 1.4f;
			g.gearbox_3 = 1;
			g.gearbox_4 = 0.6f;
			g.gearbox_5 = 0.2f;
			g.gearbox_6 = 0.5f;
			g.rear_end_ratio = 3.25f;
			g.wedge = 0.48f;
			g.left_weight = 0.542f;
			g.nose_weight = 0.512f;
			g.fuel_level = 22;
			g.trim = 0;
			g.trackbar_l = 0;
			g.trackbar_r = 0;
			// As in the Miami AI setups, tilt is 1.5 here and 0 in both player setups.
			g.tilt = 1.5f;
			g.reserved0 = 0;
			g.reserved1 = 0;
			g.qualify_time = 0;
			

            return g;
        }
    }
}
