/*
 * Supplies fixed default, advanced and AI car setups for one track and league combination. Each
 * method builds a new GarageSetup from literals alone and returns it, with no shared state or
 * inputs, so repeated or reordered calls give identical results. The methods are explicit
 * ID2DCarSetups implementations and are only callable through that interface type. All values
 * equal those in CaliforniaTruckTrackData, so the two classes must be edited together to keep the
 * leagues in step.
 */
using NHostData;

namespace GarneVio
{
    /// <summary>
    /// Stateless. Every setup method assigns the same sequence of GarageSetup fields, so the three
    /// can be diffed line against line.
    /// </summary>
    public class CaliforniaXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Baseline human setup. Compared with it, the advanced setup changes springs, bump and
        /// rebound, nose weight and the right trackbar, and leaves everything else as it is.
        /// </summary>
        GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            GarageSetup setup = new GarageSetup();
            // The front spoiler is 0.4 and the rear 1. Front and rear heights match at 0.015625.
            setup.front.swaybar = 0.3164f;
            setup.front.toe = 0.5f;
            setup.front.height = 0.015625f;
            setup.front.spoiler = 0.4f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0.015625f;
            setup.rear.spoiler = 1f;
            // Every corner uses 0.417 for both bump and rebound here. The right side runs higher
            // pressure than the left: 32.25 against 26.25 in front, and 30.5 against 27.75 at the
            // rear.
            setup.wheel_lf.spring = 0.75f;
            setup.wheel_lf.bump = 0.417f;
            setup.wheel_lf.rebound = 0.417f;
            setup.wheel_lf.camber = 0.6f;
            setup.wheel_lf.tire_pressure = 26.25f;
            setup.wheel_rf.spring = 0.6875f;
            setup.wheel_rf.bump = 0.417f;
            setup.wheel_rf.rebound = 0.417f;
            setup.wheel_rf.camber = 0.375f;
            setup.wheel_rf.tire_pressure = 32.25f;
            setup.wheel_lr.spring = 0.575f;
            setup.wheel_lr.bump = 0.417f;
            setup.wheel_lr.rebound = 0.417f;
            setup.wheel_lr.camber = 0.633333f;
            setup.wheel_lr.tire_pressure = 27.75f;
            setup.wheel_rr.spring = 0.625f;
            setup.wheel_rr.bump = 0.417f;
            setup.wheel_rr.rebound = 0.417f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 30.5f;
            // wheel_lock 0.285714 and brake_bias 0.7 are the same in the advanced setup.
            setup.wheel_lock = 0.285714f;
            setup.brake_bias = 0.7f;
            setup.gearbox_0 = 3f;
            setup.gearbox_1 = 2f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            // rear_end_ratio 3.25 holds for all three setups in this class.
            setup.rear_end_ratio = 3.25f;
            setup.wedge = 0.5f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.508f;
            setup.fuel_level = 22f;
            setup.trim = 0.1f;
            setup.trackbar_l = 0f;
            // The right trackbar is 4 here and 0.125 in the advanced setup. The left is 0 in both.
            setup.trackbar_r = 4f;
            setup.tilt = 0f;
            // Set explicitly to 0 in every setup instead of relying on the constructor's initial
            // values.
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// Keeps the default's aero, cambers, pressures and gears. Left corners get rebound
        /// 0.2083333, about half the 0.4166667 used for rebound on the right, and right corners get
        /// that same 0.2083333 as bump.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            GarageSetup setup = new GarageSetup();
            setup.front.swaybar = 0.3164f;
            setup.front.toe = 0.5f;
            setup.front.height = 0.015625f;
            setup.front.spoiler = 0.4f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0.015625f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.625f;
            setup.wheel_lf.bump = 0.417f;
            setup.wheel_lf.rebound = 0.2083333f;
            setup.wheel_lf.camber = 0.6f;
            setup.wheel_lf.tire_pressure = 26.25f;
            // The right front spring is 0.25 against 0.6875 in the default. The rear springs go
            // the other way, 0.9 on the left and 1 on the right.
            setup.wheel_rf.spring = 0.25f;
            setup.wheel_rf.bump = 0.2083333f;
            setup.wheel_rf.rebound = 0.4166667f;
            setup.wheel_rf.camber = 0.375f;
            setup.wheel_rf.tire_pressure = 32.25f;
            setup.wheel_lr.spring = 0.9f;
            setup.wheel_lr.bump = 0.417f;
            setup.wheel_lr.rebound = 0.2083333f;
            setup.wheel_lr.camber = 0.633333f;
            setup.wheel_lr.tire_pressure = 27.75f;
            setup.wheel_rr.spring = 1f;
            setup.wheel_rr.bump = 0.2083333f;
            setup.wheel_rr.rebound = 0.4166667f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 30.5f;
            setup.wheel_lock = 0.285714f;
            setup.brake_bias = 0.7f;
            setup.gearbox_0 = 3f;
            setup.gearbox_1 = 2f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.25f;
            setup.wedge = 0.5f;
            setup.left_weight = 0.542f;
            // 0.505 replaces the default's 0.508 nose weight.
            setup.nose_weight = 0.505f;
            setup.fuel_level = 22f;
            setup.trim = 0.1f;
            setup.trackbar_l = 0f;
            setup.trackbar_r = 0.125f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// AI car setup. Ride heights drop to 0, the rear swaybar becomes 0.1296 and pressures fall
        /// slightly. Gearing, wheel_lock and brake_bias are its own values.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAISetup()
        {
            GarageSetup setup = new GarageSetup();
            setup.front.swaybar = 0.316406f;
            setup.front.toe = 0.525f;
            setup.front.height = 0f;
            setup.front.spoiler = 0.5f;
            setup.rear.swaybar = 0.1296f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.9f;
            setup.wheel_lf.bump = 0.179487f;
            setup.wheel_lf.rebound = 0.192308f;
            setup.wheel_lf.camber = 0.665f;
            setup.wheel_lf.tire_pressure = 25f;
            setup.wheel_rf.spring = 0.975f;
            setup.wheel_rf.bump = 0.384615f;
            setup.wheel_rf.rebound = 0.423077f;
            setup.wheel_rf.camber = 0.32f;
            setup.wheel_rf.tire_pressure = 29.5f;
            setup.wheel_lr.spring = 0.7f;
            setup.wheel_lr.bump = 0.205128f;
            setup.wheel_lr.rebound = 0.192308f;
            setup.wheel_lr.camber = 0.733333f;
            setup.wheel_lr.tire_pressure = 27f;
            setup.wheel_rr.spring = 0.8f;
            setup.wheel_rr.bump = 0.179487f;
            setup.wheel_rr.rebound = 0.192308f;
            setup.wheel_rr.camber = 0.2f;
            setup.wheel_rr.tire_pressure = 31f;
            // wheel_lock rises to 0.610865 and brake_bias to 0.85, from 0.285714 and 0.7 in the
            // human setups.
            setup.wheel_lock = 0.610865f;
            setup.brake_bias = 0.85f;
            // These are the only gears in this class that differ from the 3, 2, 1.4, 1, 0.6, 0.2,
            // 0.5 set.
            setup.gearbox_0 = 2.7f;
            setup.gearbox_1 = 1.9f;
            setup.gearbox_2 = 1.3f;
            setup.gearbox_3 = 0.9f;
            setup.gearbox_4 = 1f;
            setup.gearbox_5 = 0.75f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.25f;
            // Wedge is 0.493 and trim 0, where the human setups use 0.5 and 0.1.
            setup.wedge = 0.493f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 22f;
            setup.trim = 0f;
            setup.trackbar_l = 0f;
            setup.trackbar_r = 0f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }
    }
}
