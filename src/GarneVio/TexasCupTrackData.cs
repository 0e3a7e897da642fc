/*
 * Holds three league-specific setup providers, one per league, each returning three garage setups:
 * default, advanced and AI. Every method allocates a new GarageSetup, assigns the same list of
 * fields in the same order, and returns it. No state is shared between calls or classes, so a
 * caller can change a returned setup without affecting later calls. The providers are near-copies:
 * most values match, and the differences lie in a few fields such as rear_end_ratio, nose_weight,
 * the trackbar pair and tilt. Because values are duplicated rather than shared, a change meant for
 * all leagues must be repeated in each copy.
 */
using NHostData;

namespace GarneVio {
    /// <summary>
    /// Returned by Texas.GetLeagueSpecificTrackData for CUP. Its default and advanced setups match
    /// the XFINITY ones field for field, and its AI setup differs from the other leagues' AI setups
    /// only in tilt.
    /// </summary>
    public class TexasCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups {
        /// <summary>
        /// Builds a new baseline setup on every call. The advanced setup below starts from
        /// identical values and changes only nose_weight and the trackbar pair.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() {
            NHostData.GarageSetup ret = new NHostData.GarageSetup();

            // The front swaybar is 0.5074 and the rear 0 in all nine setups in this file.
            ret.front.swaybar = 0.5074f;
            ret.front.toe = 0.5f;
            // Ride heights are 0.03125 at both ends in every default and advanced setup, and 0 in
            // every AI setup.
            ret.front.height = 0.03125f;
            ret.front.spoiler = 0.3f;

            ret.rear.swaybar = 0.0f;
            ret.rear.toe = 0.5f;
            ret.rear.height = 0.03125f;
            ret.rear.spoiler = 1.0f;

            ret.wheel_lf.spring = 0.625f;
            ret.wheel_lf.bump = 0.5f;
            ret.wheel_lf.rebound = 0.375f;
            ret.wheel_lf.camber = 0.605f;
            // Pressures are split by side rather than by axle: 22 on both left tires and 52 on
            // both right tires, in every default and advanced setup here.
            ret.wheel_lf.tire_pressure = 22f;

            ret.wheel_rf.spring = 0.55f;
            ret.wheel_rf.bump = 0.5f;
            ret.wheel_rf.rebound = 0.375f;
            ret.wheel_rf.camber = 0.38f;
            ret.wheel_rf.tire_pressure = 52f;

            ret.wheel_lr.spring = 0.325f;
            ret.wheel_lr.bump = 0.375f;
            ret.wheel_lr.rebound = 0.5f;
            ret.wheel_lr.camber = 0.366667f;
            ret.wheel_lr.tire_pressure = 22f;

            ret.wheel_rr.spring = 0.475f;
            ret.wheel_rr.bump = 0.375f;
            ret.wheel_rr.rebound = 0.5f;
            ret.wheel_rr.camber = 0.3f;
            ret.wheel_rr.tire_pressure = 52f;

            ret.wheel_lock = 0.285714f;
            ret.brake_bias = 0.6f;
            // The seven gearbox values, wheel_lock and brake_bias are identical in every setup in
            // this file, so a gearing change has to be made in all nine methods.
            ret.gearbox_0 = 3f;
            ret.gearbox_1 = 2f;
            ret.gearbox_2 = 1.4f;
            ret.gearbox_3 = 1f;
            ret.gearbox_4 = 0.6f;
            ret.gearbox_5 = 0.2f;
            ret.gearbox_6 = 0.5f;
            // 3.33 here and in every Cup and XFINITY setup; only the TRUCK default and advanced
            // setups use 3.4.
            ret.rear_end_ratio = 3.33f;
            ret.wedge = 0.5f;
            ret.left_weight = 0.542f;
            ret.nose_weight = 0.5f;
            // fuel_level 22, wedge 0.5, trim 0.15 and left_weight 0.542 are shared by all nine
            // setups.
            ret.fuel_level = 22f;
            ret.trim = 0.15f;
            ret.trackbar_l = 5f;
            ret.trackbar_r = 6f;
            ret.tilt = 0f;
            // reserved0, reserved1 and qualify_time are set to zero explicitly in every setup
            // rather than left to the constructor.
            ret.reserved0 = 0f;
            ret.reserved1 = 0f;
            ret.qualify_time = 0f;

            return ret;
        }

        /// <summary>
        /// Identical to the default setup except nose_weight 0.49 instead of 0.5 and trackbar 6/7
        /// instead of 5/6.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() {
            NHostData.GarageSetup ret = new NHostData.GarageSetup();

            ret.front.swaybar = 0.5074f;
            ret.front.toe = 0.5f;
            ret.front.height = 0.03125f;
            ret.front.spoiler = 0.3f;

            ret.rear.swaybar = 0.0f;
            ret.rear.toe = 0.5f;
            ret.rear.height = 0.03125f;
            ret.rear.spoiler = 1.0f;

            ret.wheel_lf.spring = 0.625f;
            ret.wheel_lf.bump = 0.5f;
            ret.wheel_lf.rebound = 0.375f;
            ret.wheel_lf.camber = 0.605f;
            ret.wheel_lf.tire_pressure = 22f;

            ret.wheel_rf.spring = 0.55f;
            ret.wheel_rf.bump = 0.5f;
            ret.wheel_rf.rebound = 0.375f;
            ret.wheel_rf.camber = 0.38f;
            ret.wheel_rf.tire_pressure = 52f;

            ret.wheel_lr.spring = 0.325f;
            ret.wheel_lr.bump = 0.375f;
            ret.wheel_lr.rebound = 0.5f;
            ret.wheel_lr.camber = 0.366667f;
            ret.wheel_lr.tire_pressure = 22f;

            ret.wheel_rr.spring = 0.475f;
            ret.wheel_rr.bump = 0.375f;
            ret.wheel_rr.rebound = 0.5f;
            ret.wheel_rr.camber = 0.3f;
            ret.wheel_rr.tire_pressure = 52f;

            ret.wheel_lock = 0.285714f;
            ret.brake_bias = 0.6f;
            ret.gearbox_0 = 3f;
            ret.gearbox_1 = 2f;
            ret.gearbox_2 = 1.4f;
            ret.gearbox_3 = 1f;
            ret.gearbox_4 = 0.6f;
            ret.gearbox_5 = 0.2f;
            ret.gearbox_6 = 0.5f;
            ret.rear_end_ratio = 3.33f;
            ret.wedge = 0.5f;
            ret.left_weight = 0.542f;
            ret.nose_weight = 0.49f;
            ret.fuel_level = 22f;
            ret.trim = 0.15f;
            // Both trackbar values sit one above the default's, so the left-right gap stays at 1
            // (7 - 6 = 6 - 5).
            ret.trackbar_l =  6f;
            ret.trackbar_r =  7f;
            ret.tilt = 0f;
            ret.reserved0 = 0f;
            ret.reserved1 = 0f;
            ret.qualify_time = 0f;

            return ret;
        }

        /// <summary>
        /// Differs most from the other two setups. Ride heights drop to 0, all four corners share
        /// bump 0.583 and rebound 0.417, and springs, cambers and pressures change per corner.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup() {
            NHostData.GarageSetup ret = new NHostData.GarageSetup();

            ret.front.swaybar = 0.5074f;
            ret.front.toe = 0.5f;
            ret.front.height = 0.00f;
            ret.front.spoiler = 0.3f;

            ret.rear.swaybar = 0.00f;
            ret.rear.toe = 0.5f;
            ret.rear.height = 0.00f;
            ret.rear.spoiler = 1.0f;

            ret.wheel_lf.spring = 0.625f;
            ret.wheel_lf.bump = 0.583f;
            ret.wheel_lf.rebound = 0.417f;
            ret.wheel_lf.camber = 0.575f;
            // Per-corner pressures of 26.5, 33.5, 27.5 and 30.0 replace the side split of 22/52.
            // The right side is still higher, but by 7 at the front (33.5 - 26.5) and 2.5 at the
            // rear (30.0 - 27.5) instead of 30.
            ret.wheel_lf.tire_pressure = 26.5f;

            ret.wheel_rf.spring = 0.6f;
            ret.wheel_rf.bump = 0.583f;
            ret.wheel_rf.rebound = 0.417f;
            ret.wheel_rf.camber = 0.375f;
            ret.wheel_rf.tire_pressure = 33.5f;

            ret.wheel_lr.spring = 0.5f;
            ret.wheel_lr.bump = 0.583f;
            ret.wheel_lr.rebound = 0.417f;
            ret.wheel_lr.camber = 0.366667f;
            ret.wheel_lr.tire_pressure = 27.5f;

            ret.wheel_rr.spring = 0.55f;
            ret.wheel_rr.bump = 0.583f;
            ret.wheel_rr.rebound = 0.417f;
            ret.wheel_rr.camber = 0.3f;
            ret.wheel_rr.tire_pressure = 30.0f;

            ret.wheel_lock = 0.285714f;
            ret.brake_bias = 0.6f;
            ret.gearbox_0 = 3f;
            ret.gearbox_1 = 2f;
            ret.gearbox_2 = 1.4f;
            ret.gearbox_3 = 1f;
            ret.gearbox_4 = 0.6f;
            ret.gearbox_5 = 0.2f;
            ret.gearbox_6 = 0.5f;
            ret.rear_end_ratio = 3.33f;
            ret.wedge = 0.5f;
            ret.left_weight = 0.542f;
            // nose_weight 0.502 is slightly above the default's 0.5, the reverse of the advanced
            // setup's move to 0.49.
            ret.nose_weight = 0.502f;
            ret.fuel_level = 22f;
            ret.trim = 0.15f;
            // The trackbar pair is 0 and 3, a gap of 3 against the gap of 1 in the default and
            // advanced setups.
            ret.trackbar_l = 0f;
            ret.trackbar_r = 3f;
            // tilt 1.5 appears only in this Cup AI setup; every other setup in the file, including
            // the TRUCK and XFINITY AI ones, uses 0.
            ret.tilt = 1.5f;
            ret.reserved0 = 0f;
            ret.reserved1 = 0f;
            ret.qualify_time = 0f;

            return ret;
        }
    }
    /// <summary>
    /// Returned for TRUCK. Its default and advanced setups equal the Cup ones except for
    /// rear_end_ratio 3.4, and its AI setup matches the XFINITY AI setup exactly.
    /// </summary>
    public class TexasTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups {
        /// <summary>
        /// The same values as the Cup default setup, apart from the rear end ratio set below.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() {
            NHostData.GarageSetup ret = new NHostData.GarageSetup();

            ret.front.swaybar = 0.5074f;
            ret.front.toe = 0.5f;
            ret.front.height = 0.03125f;
            ret.front.spoiler = 0.3f;

            ret.rear.swaybar = 0.0f;
            ret.rear.toe = 0.5f;
            ret.rear.height = 0.03125f;
            ret.rear.spoiler = 1.0f;

            ret.wheel_lf.spring = 0.625f;
            ret.wheel_lf.bump = 0.5f;
            ret.wheel_lf.rebound = 0.375f;
            ret.wheel_lf.camber = 0.605f;
            ret.wheel_lf.tire_pressure = 22f;

            ret.wheel_rf.spring = 0.55f;
            ret.wheel_rf.bump = 0.5f;
            ret.wheel_rf.rebound = 0.375f;
            ret.wheel_rf.camber = 0.38f;
            ret.wheel_rf.tire_pressure = 52f;

            ret.wheel_lr.spring = 0.325f;
            ret.wheel_lr.bump = 0.375f;
            ret.wheel_lr.rebound = 0.5f;
            ret.wheel_lr.camber = 0.366667f;
            ret.wheel_lr.tire_pressure = 22f;

            ret.wheel_rr.spring = 0.475f;
            ret.wheel_rr.bump = 0.375f;
            ret.wheel_rr.rebound = 0.5f;
            ret.wheel_rr.camber = 0.3f;
            ret.wheel_rr.tire_pressure = 52f;

            ret.wheel_lock = 0.285714f;
            ret.brake_bias = 0.6f;
            ret.gearbox_0 = 3f;
            ret.gearbox_1 = 2f;
            ret.gearbox_2 = 1.4f;
            ret.gearbox_3 = 1f;
            ret.gearbox_4 = 0.6f;
            ret.gearbox_5 = 0.2f;
            ret.gearbox_6 = 0.5f;
            // 3.4 differs from the 3.33 used by every Cup and XFINITY setup.
            ret.rear_end_ratio = 3.4f;
            ret.wedge = 0.5f;
            ret.left_weight = 0.542f;
            ret.nose_weight = 0.5f;
            ret.fuel_level = 22f;
            ret.trim = 0.15f;
            ret.trackbar_l = 5f;
            ret.trackbar_r = 6f;
            ret.tilt = 0f;
            ret.reserved0 = 0f;
            ret.reserved1 = 0f;
            ret.qualify_time = 0f;

            return ret;
        }

        /// <summary>
        /// Same pattern as the Cup pair: against this class's default, only nose_weight and the
        /// trackbar pair change, and rear_end_ratio stays at 3.4.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() {
            NHostData.GarageSetup ret = new NHostData.GarageSetup();

            ret.front.swaybar = 0.5074f;
            ret.front.toe = 0.5f;
            ret.front.height = 0.03125f;
            ret.front.spoiler = 0.3f;

            ret.rear.swaybar = 0.0f;
            ret.rear.toe = 0.5f;
            ret.rear.height = 0.03125f;
            ret.rear.spoiler = 1.0f;

            ret.wheel_lf.spring = 0.625f;
            ret.wheel_lf.bump = 0.5f;
            ret.wheel_lf.rebound = 0.375f;
            ret.wheel_lf.camber = 0.605f;
            ret.wheel_lf.tire_pressure = 22f;

            ret.wheel_rf.spring = 0.55f;
            ret.wheel_rf.bump = 0.5f;
            ret.wheel_rf.rebound = 0.375f;
            ret.wheel_rf.camber = 0.38f;
            ret.wheel_rf.tire_pressure = 52f;

            ret.wheel_lr.spring = 0.325f;
            ret.wheel_lr.bump = 0.375f;
            ret.wheel_lr.rebound = 0.5f;
            ret.wheel_lr.camber = 0.366667f;
            ret.wheel_lr.tire_pressure = 22f;

            ret.wheel_rr.spring = 0.475f;
            ret.wheel_rr.bump = 0.375f;
            ret.wheel_rr.rebound = 0.5f;
            ret.wheel_rr.camber = 0.3f;
            ret.wheel_rr.tire_pressure = 52f;

            ret.wheel_lock = 0.285714f;
            ret.brake_bias = 0.6f;
            ret.gearbox_0 = 3f;
            ret.gearbox_1 = 2f;
            ret.gearbox_2 = 1.4f;
            ret.gearbox_3 = 1f;
            ret.gearbox_4 = 0.6f;
            ret.gearbox_5 = 0.2f;
            ret.gearbox_6 = 0.5f;
            ret.rear_end_ratio = 3.4f;
            ret.wedge = 0.5f;
            ret.left_weight = 0.542f;
            ret.nose_weight = 0.49f;
            ret.fuel_level = 22f;
            ret.trim = 0.15f;
            ret.trackbar_l =  6f;
            ret.trackbar_r =  7f;
            ret.tilt = 0f;
            ret.reserved0 = 0f;
            ret.reserved1 = 0f;
            ret.qualify_time = 0f;

            return ret;
        }

        /// <summary>
        /// Every value equals the XFINITY AI setup, and against the Cup AI setup only tilt differs.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup() {
            NHostData.GarageSetup ret = new NHostData.GarageSetup();

            ret.front.swaybar = 0.5074f;
            ret.front.toe = 0.5f;
            ret.front.height = 0.00f;
            ret.front.spoiler = 0.3f;

            ret.rear.swaybar = 0.00f;
            ret.rear.toe = 0.5f;
            ret.rear.height = 0.00f;
            ret.rear.spoiler = 1.0f;

            ret.wheel_lf.spring = 0.625f;
            ret.wheel_lf.bump = 0.583f;
            ret.wheel_lf.rebound = 0.417f;
            ret.wheel_lf.camber = 0.575f;
            ret.wheel_lf.tire_pressure = 26.5f;

            ret.wheel_rf.spring = 0.6f;
            ret.wheel_rf.bump = 0.583f;
            ret.wheel_rf.rebound = 0.417f;
            ret.wheel_rf.camber = 0.375f;
            ret.wheel_rf.tire_pressure = 33.5f;

            ret.wheel_lr.spring = 0.5f;
            ret.wheel_lr.bump = 0.583f;
            ret.wheel_lr.rebound = 0.417f;
            ret.wheel_lr.camber = 0.366667f;
            ret.wheel_lr.tire_pressure = 27.5f;

            ret.wheel_rr.spring = 0.55f;
            ret.wheel_rr.bump = 0.583f;
            ret.wheel_rr.rebound = 0.417f;
            ret.wheel_rr.camber = 0.3f;
            ret.wheel_rr.tire_pressure = 30.0f;

            ret.wheel_lock = 0.285714f;
            ret.brake_bias = 0.6f;
            ret.gearbox_0 = 3f;
            ret.gearbox_1 = 2f;
            ret.gearbox_2 = 1.4f;
            ret.gearbox_3 = 1f;
            ret.gearbox_4 = 0.6f;
            ret.gearbox_5 = 0.2f;
            ret.gearbox_6 = 0.5f;
            // 3.33 here, not the 3.4 of this class's default and advanced setups, so a truck
            // gearing change must handle this method separately.
            ret.rear_end_ratio = 3.33f;
            ret.wedge = 0.5f;
            ret.left_weight = 0.542f;
            ret.nose_weight = 0.502f;
            ret.fuel_level = 22f;
            ret.trim = 0.15f;
            ret.trackbar_l = 0f;
            ret.trackbar_r = 3f;
            // tilt stays 0, unlike the Cup AI setup's 1.5.
            ret.tilt = 0f;
            ret.reserved0 = 0f;
            ret.reserved1 = 0f;
            ret.qualify_time = 0f;

            return ret;
        }
    }
    /// <summary>
    /// Returned for XFINITY. Each of its three setups copies the matching Cup setup field for
    /// field, except that the AI setup keeps tilt at 0.
    /// </summary>
    public class TexasXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups {
        /// <summary>
        /// The same values as the Cup default setup, including rear_end_ratio 3.33.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() {
            NHostData.GarageSetup ret = new NHostData.GarageSetup();

            ret.front.swaybar = 0.5074f;
            ret.front.toe = 0.5f;
            ret.front.height = 0.03125f;
            ret.front.spoiler = 0.3f;

            ret.rear.swaybar = 0.0f;
            ret.rear.toe = 0.5f;
            ret.rear.height = 0.03125f;
            ret.rear.spoiler = 1.0f;

            ret.wheel_lf.spring = 0.625f;
            ret.wheel_lf.bump = 0.5f;
            ret.wheel_lf.rebound = 0.375f;
            ret.wheel_lf.camber = 0.605f;
            ret.wheel_lf.tire_pressure = 22f;

            ret.wheel_rf.spring = 0.55f;
            ret.wheel_rf.bump = 0.5f;
            ret.wheel_rf.rebound = 0.375f;
            ret.wheel_rf.camber = 0.38f;
            ret.wheel_rf.tire_pressure = 52f;

            ret.wheel_lr.spring = 0.325f;
            ret.wheel_lr.bump = 0.375f;
            ret.wheel_lr.rebound = 0.5f;
            ret.wheel_lr.camber = 0.366667f;
            ret.wheel_lr.tire_pressure = 22f;

            ret.wheel_rr.spring = 0.475f;
            ret.wheel_rr.bump = 0.375f;
            ret.wheel_rr.rebound = 0.5f;
            ret.wheel_rr.camber = 0.3f;
            ret.wheel_rr.tire_pressure = 52f;

            ret.wheel_lock = 0.285714f;
            ret.brake_bias = 0.6f;
            ret.gearbox_0 = 3f;
            ret.gearbox_1 = 2f;
            ret.gearbox_2 = 1.4f;
            ret.gearbox_3 = 1f;
            ret.gearbox_4 = 0.6f;
            ret.gearbox_5 = 0.2f;
            ret.gearbox_6 = 0.5f;
            ret.rear_end_ratio = 3.33f;
            ret.wedge = 0.5f;
            ret.left_weight = 0.542f;
            ret.nose_weight = 0.5f;
            ret.fuel_level = 22f;
            ret.trim = 0.15f;
            ret.trackbar_l = 5f;
            ret.trackbar_r = 6f;
            ret.tilt = 0f;
            ret.reserved0 = 0f;
            ret.reserved1 = 0f;
            ret.qualify_time = 0f;

            return ret;
        }

        /// <summary>
        /// The same values as the Cup advanced setup: nose_weight 0.49 and trackbar 6/7, against
        /// the default's 0.5 and 5/6.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() {
            NHostData.GarageSetup ret = new NHostData.GarageSetup();

            ret.front.swaybar = 0.5074f;
            ret.front.toe = 0.5f;
            ret.front.height = 0.03125f;
            ret.front.spoiler = 0.3f;

            ret.rear.swaybar = 0.0f;
            ret.rear.toe = 0.5f;
            ret.rear.height = 0.03125f;
            ret.rear.spoiler = 1.0f;

            ret.wheel_lf.spring = 0.625f;
            ret.wheel_lf.bump = 0.5f;
            ret.wheel_lf.rebound = 0.375f;
            ret.wheel_lf.camber = 0.605f;
            ret.wheel_lf.tire_pressure = 22f;

            ret.wheel_rf.spring = 0.55f;
            ret.wheel_rf.bump = 0.5f;
            ret.wheel_rf.rebound = 0.375f;
            ret.wheel_rf.camber = 0.38f;
            ret.wheel_rf.tire_pressure = 52f;

            ret.wheel_lr.spring = 0.325f;
            ret.wheel_lr.bump = 0.375f;
            ret.wheel_lr.rebound = 0.5f;
            ret.wheel_lr.camber = 0.366667f;
            ret.wheel_lr.tire_pressure = 22f;

            ret.wheel_rr.spring = 0.475f;
            ret.wheel_rr.bump = 0.375f;
            ret.wheel_rr.rebound = 0.5f;
            ret.wheel_rr.camber = 0.3f;
            ret.wheel_rr.tire_pressure = 52f;

            ret.wheel_lock = 0.285714f;
            ret.brake_bias = 0.6f;
            ret.gearbox_0 = 3f;
            ret.gearbox_1 = 2f;
            ret.gearbox_2 = 1.4f;
            ret.gearbox_3 = 1f;
            ret.gearbox_4 = 0.6f;
            ret.gearbox_5 = 0.2f;
            ret.gearbox_6 = 0.5f;
            ret.rear_end_ratio = 3.33f;
            ret.wedge = 0.5f;
            ret.left_weight = 0.542f;
            ret.nose_weight = 0.49f;
            ret.fuel_level = 22f;
            ret.trim = 0.15f;
            ret.trackbar_l =  6f;
            ret.trackbar_r =  7f;
            ret.tilt = 0f;
            ret.reserved0 = 0f;
            ret.reserved1 = 0f;
            ret.qualify_time = 0f;

            return ret;
        }

        /// <summary>
        /// Matches the TRUCK AI setup exactly, and the Cup AI setup except for tilt.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup() {
            NHostData.GarageSetup ret = new NHostData.GarageSetup();

            ret.front.swaybar = 0.5074f;
            ret.front.toe = 0.5f;
            ret.front.height = 0.00f;
            ret.front.spoiler = 0.3f;

            ret.rear.swaybar = 0.00f;
            ret.rear.toe = 0.5f;
            ret.rear.height = 0.00f;
            ret.rear.spoiler = 1.0f;

            ret.wheel_lf.spring = 0.625f;
            ret.wheel_lf.bump = 0.583f;
            ret.wheel_lf.rebound = 0.417f;
            ret.wheel_lf.camber = 0.575f;
            ret.wheel_lf.tire_pressure = 26.5f;

            ret.wheel_rf.spring = 0.6f;
            ret.wheel_rf.bump = 0.583f;
            ret.wheel_rf.rebound = 0.417f;
            ret.wheel_rf.camber = 0.375f;
            ret.wheel_rf.tire_pressure = 33.5f;

            ret.wheel_lr.spring = 0.5f;
            ret.wheel_lr.bump = 0.583f;
            ret.wheel_lr.rebound = 0.417f;
            ret.wheel_lr.camber = 0.366667f;
            ret.wheel_lr.tire_pressure = 27.5f;

            ret.wheel_rr.spring = 0.55f;
            ret.wheel_rr.bump = 0.583f;
            ret.wheel_rr.rebound = 0.417f;
            ret.wheel_rr.camber = 0.3f;
            ret.wheel_rr.tire_pressure = 30.0f;

            ret.wheel_lock = 0.285714f;
            ret.brake_bias = 0.6f;
            ret.gearbox_0 = 3f;
            ret.gearbox_1 = 2f;
            ret.gearbox_2 = 1.4f;
            ret.gearbox_3 = 1f;
            ret.gearbox_4 = 0.6f;
            ret.gearbox_5 = 0.2f;
            ret.gearbox_6 = 0.5f;
            ret.rear_end_ratio = 3.33f;
            ret.wedge = 0.5f;
            ret.left_weight = 0.542f;
            ret.nose_weight = 0.502f;
            ret.fuel_level = 22f;
            ret.trim = 0.15f;
            ret.trackbar_l = 0f;
            ret.trackbar_r = 3f;
            // tilt 0 is the one field where this differs from the Cup AI setup's 1.5.
            ret.tilt = 0f;
            ret.reserved0 = 0f;
            ret.reserved1 = 0f;
            ret.qualify_time = 0f;

            return ret;
        }
    }
}
