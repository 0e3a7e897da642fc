/*
 * Supplies three fixed garage setups for this track through ID2DCarSetups, returned by
 * GetDefaultSetup, GetAdvancedSetup and GetAISetup. Each method constructs a new GarageSetup,
 * writes literal values into its front and rear groups, its four wheel groups and its gear,
 * balance and fuel fields, and returns it. None of them reads input or keeps state, so they may be
 * called in any order. The default and advanced setups differ only in front and rear height, while
 * the AI setup departs from them in suspension, tires, brakes, weight split and trackbars.
 */
using UnityEngine;

namespace GarneVio
{
    /// <summary>
    /// The setup methods are explicit interface implementations, so callers reach them only through
    /// an ID2DCarSetups reference.
    /// </summary>
    public class Sears_PointCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Each call builds a new setup from literals, so editing a returned setup never changes
        /// what a later call returns.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            // Front swaybar 0.7724762 and rear 0.0625 are the same in the default and advanced
            // setups; only the AI setup lowers the front one.
            setup.front.swaybar = 0.7724762f;
            setup.front.toe = 0.525f;
            // Height 0.03125 is 1/32, the same at front and rear.
            setup.front.height = 0.03125f;
            setup.front.spoiler = 0.3f;
            setup.rear.swaybar = 0.0625f;
            setup.rear.toe = 0.6f;
            setup.rear.height = 0.03125f;
            setup.rear.spoiler = 1;
            // Both front wheels share one set of spring, bump, rebound, camber and pressure
            // values, and both rear wheels share another, so this setup is mirrored left to right.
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
            // Gear values run 2.35, 1.9, 1.45, 1.1, 0.6, 0.2 for gearbox_0 to gearbox_5, then 0.5
            // for gearbox_6, in all three setups.
            setup.gearbox_0 = 2.35f;
            setup.gearbox_1 = 1.9f;
            setup.gearbox_2 = 1.45f;
            setup.gearbox_3 = 1.1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            // Sears_PointTruckTrackData matches these values except that it uses 3.75 here.
            setup.rear_end_ratio = 3.7f;
            setup.wedge = 0.5f;
            // 0.499998 is used in the default and advanced setups; GetAISetup writes exactly 0.5.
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
            // 0.09375 is 3/32, three times the default's 0.03125 at both ends.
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
            setup.rear_end_ratio = 3.7f;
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
        /// Keeps toe, rear swaybar and spoiler, gearbox, rear_end_ratio, wedge and fuel from the
        /// other two setups; the differences follow.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {

            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            // Front swaybar drops to 0.43580627 and front spoiler rises to 0.45.
            setup.front.swaybar = 0.43580627f;
            setup.front.toe = 0.525f;
            // Both heights are 0, under the 1/32 and 3/32 of the other setups.
            setup.front.height = 0;
            setup.front.spoiler = 0.45f;
            setup.rear.swaybar = 0.0625f;
            setup.rear.toe = 0.6f;
            setup.rear.height = 0;
            setup.rear.spoiler = 1;
            // Springs are 0.875 front and 0.475 rear; the front wheels take bump 0.5833 and
            // rebound 0.4166, and the rear wheels the reverse.
            setup.wheel_lf.spring = 0.875f;
            setup.wheel_lf.bump = 0.5833f;
            setup.wheel_lf.rebound = 0.4166f;
            // The front camber differs by side, 0.335 left and 0.35 right.
            setup.wheel_lf.camber = 0.335f;
            // Pressures are 27 front and 26 rear, against 17 on every wheel in the other setups.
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
            // wheel_lock and brake_bias go up to 0.610865 and 0.85 from 0.3428572 and 0.75.
            setup.wheel_lock = 0.610865f;
            setup.brake_bias = 0.85f;
            setup.gearbox_0 = 2.35f;
            setup.gearbox_1 = 1.9f;
            setup.gearbox_2 = 1.45f;
            setup.gearbox_3 = 1.1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.7f;
            setup.wedge = 0.5f;
            setup.left_weight = 0.5f;
            // nose_weight 0.53 against 0.51 in the other setups.
            setup.nose_weight = 0.53f;
            setup.fuel_level = 22;
            setup.trim = 0;
            // Trackbars drop from 4 to 0.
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
