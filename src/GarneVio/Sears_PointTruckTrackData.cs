/*
 * Provides the default, advanced and AI garage setups for this track through ID2DCarSetups, each
 * method filling a new GarageSetup with literal values and returning it without reading or keeping
 * any state. Every value matches Sears_PointCupTrackData except rear_end_ratio, which is 3.75 in
 * all three setups here instead of 3.7. Within the class, the advanced setup raises front and rear
 * height above the default, and the AI setup changes springs, dampers, tire pressures, brakes,
 * weight split and trackbars.
 */
using UnityEngine;

namespace GarneVio
{
    /// <summary>
    /// The three methods are explicit interface members; code holding a Sears_PointTruckTrackData
    /// reference must cast it to ID2DCarSetups to call them.
    /// </summary>
    public class Sears_PointTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Calls are independent: each one constructs and returns its own setup, so repeated calls
        /// yield equal values and changes to one result do not reach another.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.7724762f;
            setup.front.toe = 0.525f;
            // A height of 0.03125 is 1/32, set the same at front and rear.
            setup.front.height = 0.03125f;
            setup.front.spoiler = 0.3f;
            setup.rear.swaybar = 0.0625f;
            setup.rear.toe = 0.6f;
            setup.rear.height = 0.03125f;
            setup.rear.spoiler = 1;
            // Left and right wheels on each axle get identical settings in this setup.
            setup.wheel_lf.spring = 0.5625f;
            setup.wheel_lf.bump = 0.6666667f;
            setup.wheel_lf.rebound = 0.5f;
            setup.wheel_lf.camber = 0.375f;
            setup.wheel_lf.tire_pressure = 17;
            setup.wheel_rf.spring = 0.5625f;
            setup.wheel_rf.bump = 0.6666667f;
            setup.wheel_rf.rebound = 0.5f;
            setup.wheel_rf.camber = 0.375f;
            setup.wheel_rf.tire_pressure = 17;
            // Rear spring 0.375 is two thirds of the front 0.5625.
            setup.wheel_lr.spring = 0.375f;
            setup.wheel_lr.bump = 0.25f;
            setup.wheel_lr.rebound = 0.4166667f;
            setup.wheel_lr.camber = 0.466667f;
            setup.wheel_lr.tire_pressure = 17;
            setup.wheel_rr.spring = 0.375f;
            setup.wheel_rr.bump = 0.25f;
            setup.wheel_rr.rebound = 0.4166667f;
            setup.wheel_rr.camber = 0.466667f;
            setup.wheel_rr.tire_pressure = 17;
            // wheel_lock 0.3428572 and brake_bias 0.75 are shared by the default and advanced
            // setups.
            setup.wheel_lock = 0.3428572f;
            setup.brake_bias = 0.75f;
            setup.gearbox_0 = 2.35f;
            setup.gearbox_1 = 1.9f;
            setup.gearbox_2 = 1.45f;
            setup.gearbox_3 = 1.1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            // 3.75 is the one value in this class that departs from the matching Cup and Xfinity
            // setups, which use 3.7.
            setup.rear_end_ratio = 3.75f;
            setup.wedge = 0.5f;
            setup.left_weight = 0.499998f;
            setup.nose_weight = 0.51f;
            setup.fuel_level = 22;
            setup.trim = 0;
            setup.trackbar_l = 4;
            setup.trackbar_r = 4;
            setup.tilt = 0;
            setup.reserved0 = 0;
            setup.reserved1 = 0;
            setup.qualify_time = 0;
            return (NHostData.GarageSetup)setup;
        }

        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.7724762f;
            setup.front.toe = 0.525f;
            // Height 0.09375 is 3/32, three times the default's 1/32.
            setup.front.height = 0.09375f;
            setup.front.spoiler = 0.3f;
            setup.rear.swaybar = 0.0625f;
            setup.rear.toe = 0.6f;
            setup.rear.height = 0.09375f;
            setup.rear.spoiler = 1;
            setup.wheel_lf.spring = 0.5625f;
            setup.wheel_lf.bump = 0.6666667f;
            setup.wheel_lf.rebound = 0.5f;
            setup.wheel_lf.camber = 0.375f;
            setup.wheel_lf.tire_pressure = 17;
            setup.wheel_rf.spring = 0.5625f;
            setup.wheel_rf.bump = 0.6666667f;
            setup.wheel_rf.rebound = 0.5f;
            setup.wheel_rf.camber = 0.375f;
            setup.wheel_rf.tire_pressure = 17;
            setup.wheel_lr.spring = 0.375f;
            setup.wheel_lr.bump = 0.25f;
            setup.wheel_lr.rebound = 0.4166667f;
            setup.wheel_lr.camber = 0.466667f;
            setup.wheel_lr.tire_pressure = 17;
            setup.wheel_rr.spring = 0.375f;
            setup.wheel_rr.bump = 0.25f;
            setup.wheel_rr.rebound = 0.4166667f;
            setup.wheel_rr.camber = 0.466667f;
            setup.wheel_rr.tire_pressure = 17;
            setup.wheel_lock = 0.3428572f;
            setup.brake_bias = 0.75f;
            setup.gearbox_0 = 2.35f;
            setup.gearbox_1 = 1.9f;
            setup.gearbox_2 = 1.45f;
            setup.gearbox_3 = 1.1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.75f;
            setup.wedge = 0.5f;
            setup.left_weight = 0.499998f;
            setup.nose_weight = 0.51f;
            setup.fuel_level = 22;
            setup.trim = 0;
            setup.trackbar_l = 4;
            setup.trackbar_r = 4;
            setup.tilt = 0;
            setup.reserved0 = 0;
            setup.reserved1 = 0;
            setup.qualify_time = 0;

            return (NHostData.GarageSetup)setup;
        }

        /// <summary>
        /// Toe, rear swaybar, rear spoiler, gearbox, rear_end_ratio, wedge and fuel stay as in the
        /// other two setups; the rest changes as below.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {

            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            // Front swaybar 0.43580627 is lower than the 0.7724762 of the other setups, and front
            // spoiler rises to 0.45 from 0.3.
            setup.front.swaybar = 0.43580627f;
            setup.front.toe = 0.525f;
            setup.front.height = 0;
            setup.front.spoiler = 0.45f;
            setup.rear.swaybar = 0.0625f;
            setup.rear.toe = 0.6f;
            setup.rear.height = 0;
            setup.rear.spoiler = 1;
            // Springs rise to 0.875 front and 0.475 rear; bump 0.5833 and rebound 0.4166 at the
            // front are swapped at the rear, and both are four-digit forms of 7/12 and 5/12.
            setup.wheel_lf.spring = 0.875f;
            setup.wheel_lf.bump = 0.5833f;
            setup.wheel_lf.rebound = 0.4166f;
            // Only the front camber is split by side: 0.335 left, 0.35 right.
            setup.wheel_lf.camber = 0.335f;
            // Pressures are 27 front and 26 rear, up from 17 on every wheel.
            setup.wheel_lf.tire_pressure = 27;
            setup.wheel_rf.spring = 0.875f;
            setup.wheel_rf.bump = 0.5833f;
            setup.wheel_rf.rebound = 0.4166f;
            setup.wheel_rf.camber = 0.35f;
            setup.wheel_rf.tire_pressure = 27;
            setup.wheel_lr.spring = 0.475f;
            setup.wheel_lr.bump = 0.4166f;
            setup.wheel_lr.rebound = 0.5833f;
            setup.wheel_lr.camber = 0.466667f;
            setup.wheel_lr.tire_pressure = 26;
            setup.wheel_rr.spring = 0.475f;
            setup.wheel_rr.bump = 0.4166f;
            setup.wheel_rr.rebound = 0.5833f;
            setup.wheel_rr.camber = 0.466667f;
            setup.wheel_rr.tire_pressure = 26;
            // wheel_lock and brake_bias are raised to 0.610865 and 0.85.
            setup.wheel_lock = 0.610865f;
            setup.brake_bias = 0.85f;
            setup.gearbox_0 = 2.35f;
            setup.gearbox_1 = 1.9f;
            setup.gearbox_2 = 1.45f;
            setup.gearbox_3 = 1.1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.75f;
            setup.wedge = 0.5f;
            // left_weight is exactly 0.5 here against 0.499998 in the other setups, and
            // nose_weight 0.53 against 0.51.
            setup.left_weight = 0.5f;
            setup.nose_weight = 0.53f;
            setup.fuel_level = 22;
            setup.trim = 0;
            // Trackbars drop from 4 to 0 on both sides.
            setup.trackbar_l = 0;
            setup.trackbar_r = 0;
            setup.tilt = 0;
            setup.reserved0 = 0;
            setup.reserved1 = 0;
            setup.qualify_time = 0;

            return (NHostData.GarageSetup)setup;
        }

    }
}
