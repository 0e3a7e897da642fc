/*
 * Holds three fixed garage setups for the Las Vegas truck series. Each explicit ID2DCarSetups
 * method builds a new NHostData.GarageSetup from literals and returns it without shared state.
 * Field for field, the values match Las_VegasXfinityTrackData. They also match
 * Las_VegasCupTrackData except rear_end_ratio (3.33 here, 3.45 in the Cup default and advanced
 * setups) and AI tilt (0 here, 1.5 in Cup). Keep those classes in mind when changing a value that
 * should stay common.
 */
namespace GarneVio
{
    public class Las_VegasTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Baseline setup, and the starting point the advanced one varies. Every field is set, with
        /// the reserved ones and qualify_time at 0.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            var temp = new NHostData.GarageSetup();

            temp.front.swaybar = 0.5074226f;
            temp.front.toe = 0.5125f;
            temp.front.height = 0.0625f;
            temp.front.spoiler = 0.35f;
            temp.rear.swaybar = 0f;
            temp.rear.toe = 0.5f;
            temp.rear.height = 0.0625f;
            temp.rear.spoiler = 1f;
            temp.wheel_lf.spring = 0.625f;
            temp.wheel_lf.bump = 0.5f;
            temp.wheel_lf.rebound = 0.375f;
            temp.wheel_lf.camber = 0.61f;
            temp.wheel_lf.tire_pressure = 21.75f;
            temp.wheel_rf.spring = 0.5f;
            temp.wheel_rf.bump = 0.5f;
            temp.wheel_rf.rebound = 0.375f;
            temp.wheel_rf.camber = 0.37f;
            // The right-side pressures of 52 and 51.75 sit about 30 above the left-side 21.75 and
            // 22.
            temp.wheel_rf.tire_pressure = 52f;
            temp.wheel_lr.spring = 0.3f;
            temp.wheel_lr.bump = 0.375f;
            temp.wheel_lr.rebound = 0.5f;
            temp.wheel_lr.camber = 0.633333f;
            temp.wheel_lr.tire_pressure = 22f;
            temp.wheel_rr.spring = 0.55f;
            temp.wheel_rr.bump = 0.375f;
            temp.wheel_rr.rebound = 0.5f;
            temp.wheel_rr.camber = 0.3f;
            temp.wheel_rr.tire_pressure = 51.75f;
            temp.wheel_lock = 0.285714f;
            temp.brake_bias = 0.7f;
            // The gearbox values are the same in all three setups and in the Cup and Xfinity
            // classes.
            temp.gearbox_0 = 3f;
            temp.gearbox_1 = 2f;
            temp.gearbox_2 = 1.4f;
            temp.gearbox_3 = 1f;
            temp.gearbox_4 = 0.6f;
            temp.gearbox_5 = 0.2f;
            temp.gearbox_6 = 0.5f;
            // This is the only default value that differs from the Cup class, which uses 3.45.
            temp.rear_end_ratio = 3.33f;
            temp.wedge = 0.5f;
            temp.left_weight = 0.542f;
            temp.nose_weight = 0.5f;
            temp.fuel_level = 22f;
            temp.trim = 0.125f;
            // Trackbar 2.5 and 4.5. The advanced setup raises both by 1.5.
            temp.trackbar_l = 2.5f;
            temp.trackbar_r = 4.5f;
            temp.tilt = 0f;
            temp.reserved0 = 0f;
            temp.reserved1 = 0f;
            temp.qualify_time = 0f;

            return temp;
        }

        /// <summary>
        /// Same as the default except RF spring 0.425, LR spring 0.55, RR spring 0.8, nose_weight
        /// 0.485 and trackbar 4 and 6. A shared field changed in one method must be changed in the
        /// other to keep that relation.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            var temp = new NHostData.GarageSetup();

            temp.front.swaybar = 0.5074226f;
            temp.front.toe = 0.5125f;
            temp.front.height = 0.0625f;
            temp.front.spoiler = 0.35f;
            temp.rear.swaybar = 0f;
            temp.rear.toe = 0.5f;
            temp.rear.height = 0.0625f;
            temp.rear.spoiler = 1f;
            temp.wheel_lf.spring = 0.625f;
            temp.wheel_lf.bump = 0.5f;
            temp.wheel_lf.rebound = 0.375f;
            temp.wheel_lf.camber = 0.61f;
            temp.wheel_lf.tire_pressure = 21.75f;
            temp.wheel_rf.spring = 0.425f;
            temp.wheel_rf.bump = 0.5f;
            temp.wheel_rf.rebound = 0.375f;
            temp.wheel_rf.camber = 0.37f;
            temp.wheel_rf.tire_pressure = 52f;
            temp.wheel_lr.spring = 0.55f;
            temp.wheel_lr.bump = 0.375f;
            temp.wheel_lr.rebound = 0.5f;
            temp.wheel_lr.camber = 0.633333f;
            temp.wheel_lr.tire_pressure = 22f;
            temp.wheel_rr.spring = 0.8f;
            temp.wheel_rr.bump = 0.375f;
            temp.wheel_rr.rebound = 0.5f;
            temp.wheel_rr.camber = 0.3f;
            temp.wheel_rr.tire_pressure = 51.75f;
            temp.wheel_lock = 0.285714f;
            temp.brake_bias = 0.7f;
            temp.gearbox_0 = 3f;
            temp.gearbox_1 = 2f;
            temp.gearbox_2 = 1.4f;
            temp.gearbox_3 = 1f;
            temp.gearbox_4 = 0.6f;
            temp.gearbox_5 = 0.2f;
            temp.gearbox_6 = 0.5f;
            temp.rear_end_ratio = 3.33f;
            temp.wedge = 0.5f;
            temp.left_weight = 0.542f;
            temp.nose_weight = 0.485f;
            temp.fuel_level = 22f;
            temp.trim = 0.125f;
            temp.trackbar_l = 4f;
            temp.trackbar_r = 6f;
            temp.tilt = 0f;
            temp.reserved0 = 0f;
            temp.reserved1 = 0f;
            temp.qualify_time = 0f;

            return temp;
        }

        /// <summary>
        /// AI setup. Ride heights and trackbars are zero, the rear swaybar is nonzero, brake_bias
        /// is 0.78, wheel_lock is 0.610865 and trim is 0. Tire pressures run from 26.25 to 29.75 on
        /// all four wheels instead of the wide left-right split.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            var temp = new NHostData.GarageSetup();

            // Front swaybar is 0.435806 here, against 0.5074226 in the other two setups.
            temp.front.swaybar = 0.435806f;
            temp.front.toe = 0.5125f;
            temp.front.height = 0f;
            temp.front.spoiler = 0.5f;
            temp.rear.swaybar = 0.091506f;
            temp.rear.toe = 0.5f;
            temp.rear.height = 0f;
            temp.rear.spoiler = 1f;
            temp.wheel_lf.spring = 0.55f;
            temp.wheel_lf.bump = 0.448718f;
            temp.wheel_lf.rebound = 0.5f;
            temp.wheel_lf.camber = 0.685f;
            temp.wheel_lf.tire_pressure = 26.25f;
            temp.wheel_rf.spring = 0.9f;
            temp.wheel_rf.bump = 0.525641f;
            temp.wheel_rf.rebound = 0.576923f;
            temp.wheel_rf.camber = 0.32f;
            temp.wheel_rf.tire_pressure = 29.75f;
            temp.wheel_lr.spring = 0.35f;
            temp.wheel_lr.bump = 0.25641f;
            temp.wheel_lr.rebound = 0.307692f;
            temp.wheel_lr.camber = 0.633333f;
            temp.wheel_lr.tire_pressure = 26.75f;
            temp.wheel_rr.spring = 0.8f;
            temp.wheel_rr.bump = 0.24359f;
            temp.wheel_rr.rebound = 0.282051f;
            temp.wheel_rr.camber = 0.3f;
            temp.wheel_rr.tire_pressure = 29.75f;
            temp.wheel_lock = 0.610865f;
            temp.brake_bias = 0.78f;
            temp.gearbox_0 = 3f;
            temp.gearbox_1 = 2f;
            temp.gearbox_2 = 1.4f;
            temp.gearbox_3 = 1f;
            temp.gearbox_4 = 0.6f;
            temp.gearbox_5 = 0.2f;
            temp.gearbox_6 = 0.5f;
            // This matches the 3.33 of the other two setups, unlike Cup, where only the AI setup
            // uses it.
            temp.rear_end_ratio = 3.33f;
            temp.wedge = 0.465f;
            temp.left_weight = 0.542f;
            temp.nose_weight = 0.51f;
            temp.fuel_level = 22f;
            temp.trim = 0f;
            temp.trackbar_l = 0f;
            temp.trackbar_r = 0f;
            // Tilt stays 0 here, where the Cup AI setup uses 1.5.
            temp.tilt = 0f;
            temp.reserved0 = 0f;
            temp.reserved1 = 0f;
            temp.qualify_time = 0f;

            return temp;
        }
    }
}
