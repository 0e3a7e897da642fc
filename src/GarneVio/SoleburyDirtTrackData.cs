/*
 * Holds the three garage setups that Solebury hands out for every league type: GetDefaultSetup,
 * GetAdvancedSetup and GetAISetup each build a fresh GarageSetup from literals and return it,
 * sharing no state and needing no call order. Unlike the Sears Point setups, these are not
 * mirrored between sides: left and right wheels get different camber, pressure and, in places,
 * spring and damper values. The default and advanced setups match except in brake bias, wedge and
 * trackbar settings.
 */
using UnityEngine;

namespace GarneVio
{
    /// <summary>
    /// As in the other track data classes, the methods are explicit implementations reachable only
    /// through ID2DCarSetups.
    /// </summary>
    public class SoleburyDirtTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Returning a freshly built value means edits by the caller never carry into the next
        /// call.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.09f;
            setup.front.toe = 0.475f;
            setup.front.height = 0.03125f;
            setup.front.spoiler = 0.0f;
            setup.rear.swaybar = 0.0f;
            setup.rear.toe = 0.475f;
            // Rear height 0.25 is eight times the front's 0.03125 (1/32).
            setup.rear.height = 0.25f;
            setup.rear.spoiler = 1;
            setup.wheel_lf.spring = 0.625f;
            // 0.2083333 is 5/24 rounded to float precision and appears as bump or rebound on every
            // wheel.
            setup.wheel_lf.bump = 0.2083333f;
            setup.wheel_lf.rebound = 0.2083333f;
            // Front camber is 0.8 on the left but 0.05 on the right, and rear camber 0.5 left
            // against 0.333333 right.
            setup.wheel_lf.camber = 0.8f;
            // Left tires run pressure 9 and right tires 11, front and rear alike.
            setup.wheel_lf.tire_pressure = 9;
            setup.wheel_rf.spring = 0.5625f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.2083333f;
            setup.wheel_rf.camber = 0.05f;
            setup.wheel_rf.tire_pressure = 11;
            setup.wheel_lr.spring = 0.2f;
            setup.wheel_lr.bump = 0.2083333f;
            setup.wheel_lr.rebound = 0.5f;
            setup.wheel_lr.camber = 0.5f;
            setup.wheel_lr.tire_pressure = 9;
            setup.wheel_rr.spring = 0.325f;
            setup.wheel_rr.bump = 0.3333333f;
            setup.wheel_rr.rebound = 0.2083333f;
            setup.wheel_rr.camber = 0.333333f;
            setup.wheel_rr.tire_pressure = 11;
            // wheel_lock 0.6857143 is twice the 0.3428572 used in the Sears Point default setups.
            setup.wheel_lock = 0.6857143f;
            setup.brake_bias = 0.55f;
            setup.gearbox_0 = 2f;
            setup.gearbox_1 = 1f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            // rear_end_ratio 4.71 is shared by all three setups here.
            setup.rear_end_ratio = 4.71f;
            setup.wedge = 0.51f;
            setup.left_weight = 0.5f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 22;
            setup.trim = 0;
            setup.trackbar_l = 0;
            setup.trackbar_r = 1;
            setup.tilt = 0;
            setup.reserved0 = 0;
            setup.reserved1 = 0;
            setup.qualify_time = 0;
            return (NHostData.GarageSetup)setup;
        }

        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.09f;
            setup.front.toe = 0.475f;
            setup.front.height = 0.03125f;
            setup.front.spoiler = 0.0f;
            setup.rear.swaybar = 0.0f;
            setup.rear.toe = 0.475f;
            setup.rear.height = 0.25f;
            setup.rear.spoiler = 1;
            setup.wheel_lf.spring = 0.625f;
            setup.wheel_lf.bump = 0.2083333f;
            setup.wheel_lf.rebound = 0.2083333f;
            setup.wheel_lf.camber = 0.8f;
            setup.wheel_lf.tire_pressure = 9;
            setup.wheel_rf.spring = 0.5625f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.2083333f;
            setup.wheel_rf.camber = 0.05f;
            setup.wheel_rf.tire_pressure = 11;
            setup.wheel_lr.spring = 0.2f;
            setup.wheel_lr.bump = 0.2083333f;
            setup.wheel_lr.rebound = 0.5f;
            setup.wheel_lr.camber = 0.5f;
            setup.wheel_lr.tire_pressure = 9;
            setup.wheel_rr.spring = 0.325f;
            setup.wheel_rr.bump = 0.3333333f;
            setup.wheel_rr.rebound = 0.2083333f;
            setup.wheel_rr.camber = 0.333333f;
            setup.wheel_rr.tire_pressure = 11;
            setup.wheel_lock = 0.6857143f;
            // Brake bias drops to 0.45 from the default's 0.55; the AI setup uses 0.45 as well.
            setup.brake_bias = 0.45f;
            setup.gearbox_0 = 2f;
            setup.gearbox_1 = 1f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 4.71f;
            // Wedge 0.49 is 0.02 below the default's 0.51.
            setup.wedge = 0.49f;
            setup.left_weight = 0.5f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 22;
            setup.trim = 0;
            // Trackbars 2 and 3 replace the default's 0 and 1.
            setup.trackbar_l = 2;
            setup.trackbar_r = 3;
            setup.tilt = 0;
            setup.reserved0 = 0;
            setup.reserved1 = 0;
            setup.qualify_time = 0;
            return (NHostData.GarageSetup)setup;
        }

        /// <summary>
        /// Unchanged from the other two setups: toe, spoilers, rear swaybar, rear cambers,
        /// left-rear spring, gearbox, rear_end_ratio, left_weight and fuel.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {

            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            // Front swaybar 0.18 doubles the 0.09 used in the other setups, and both heights drop
            // to 0.
            setup.front.swaybar = 0.18f;
            setup.front.toe = 0.475f;
            setup.front.height = 0;
            setup.front.spoiler = 0.0f;
            setup.rear.swaybar = 0.0f;
            setup.rear.toe = 0.475f;
            setup.rear.height = 0;
            setup.rear.spoiler = 1;
            setup.wheel_lf.spring = 0.2625f;
            // Bump is 0.6666667 (2/3) on three wheels and 0.7916667 (19/24) on the right rear,
            // while rebound is 0.25 on all four.
            setup.wheel_lf.bump = 0.6666667f;
            setup.wheel_lf.rebound = 0.25f;
            setup.wheel_lf.camber = 0.85f;
            // Pressures rise to 22 and 24 at the front and 30 at both rear wheels, from 9 and 11.
            setup.wheel_lf.tire_pressure = 22;
            setup.wheel_rf.spring = 0.125f;
            setup.wheel_rf.bump = 0.6666667f;
            setup.wheel_rf.rebound = 0.25f;
            setup.wheel_rf.camber = 0.1f;
            setup.wheel_rf.tire_pressure = 24;
            setup.wheel_lr.spring = 0.2f;
            setup.wheel_lr.bump = 0.6666667f;
            setup.wheel_lr.rebound = 0.25f;
            setup.wheel_lr.camber = 0.5f;
            setup.wheel_lr.tire_pressure = 30;
            setup.wheel_rr.spring = 0.2f;
            setup.wheel_rr.bump = 0.7916667f;
            setup.wheel_rr.rebound = 0.25f;
            setup.wheel_rr.camber = 0.333333f;
            setup.wheel_rr.tire_pressure = 30;
            // wheel_lock falls to 0.5142857 from 0.6857143, and wedge and nose weight drop to
            // 0.485 and 0.48.
            setup.wheel_lock = 0.5142857f;
            setup.brake_bias = 0.45f;
            setup.gearbox_0 = 2f;
            setup.gearbox_1 = 1f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 4.71f;
            setup.wedge = 0.485f;
            setup.left_weight = 0.5f;
            setup.nose_weight = 0.48f;
            setup.fuel_level = 22;
            setup.trim = 0;
            // Both trackbars are 7, above any value in the other two setups.
            setup.trackbar_l = 7;
            setup.trackbar_r = 7;
            setup.tilt = 0;
            setup.reserved0 = 0;
            setup.reserved1 = 0;
            setup.qualify_time = 0;
            return (NHostData.GarageSetup)setup;
        }
    }
}
