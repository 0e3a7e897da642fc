/*
 * Holds three fixed garage setups for the Las Vegas Xfinity series. Each explicit ID2DCarSetups
 * method fills a new NHostData.GarageSetup from literals and returns it, keeping nothing between
 * calls. Every value equals the one in Las_VegasTruckTrackData. The set differs from
 * Las_VegasCupTrackData only in rear_end_ratio (3.33 here, 3.45 in the Cup default and advanced
 * setups) and AI tilt (0 here, 1.5 in Cup). Edits meant for all series must therefore be repeated
 * in those classes.
 */
namespace GarneVio
{
    public class Las_VegasXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Baseline setup with every field written, including the reserved ones and qualify_time as
        /// 0.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            var temp = new NHostData.GarageSetup();

            // Front swaybar, toe and heights are shared with the advanced setup. The AI setup uses
            // a 0.435806 swaybar and zero heights.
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
            temp.gearbox_0 = 3f;
            temp.gearbox_1 = 2f;
            temp.gearbox_2 = 1.4f;
            temp.gearbox_3 = 1f;
            temp.gearbox_4 = 0.6f;
            temp.gearbox_5 = 0.2f;
            temp.gearbox_6 = 0.5f;
            // This is 3.33 in all three setups here, while Cup uses 3.45 outside its AI setup.
            temp.rear_end_ratio = 3.33f;
            temp.wedge = 0.5f;
            temp.left_weight = 0.542f;
            temp.nose_weight = 0.5f;
            temp.fuel_level = 22f;
            temp.trim = 0.125f;
            // Trackbar 2.5 and 4.5. The advanced setup lifts each by 1.5, to 4 and 6, so the right
            // side stays 2 above the left.
            temp.trackbar_l = 2.5f;
            temp.trackbar_r = 4.5f;
            temp.tilt = 0f;
            temp.reserved0 = 0f;
            temp.reserved1 = 0f;
            temp.qualify_time = 0f;

            return temp;
        }

        /// <summary>
        /// Matches the default except for the RF, LR and RR springs (0.425, 0.55 and 0.8 against
        /// 0.5, 0.3 and 0.55), nose_weight 0.485 and the trackbar pair.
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
        /// AI setup. Heights and trackbars are zero and the rear swaybar is 0.091506. Brake_bias is
        /// 0.78 against 0.7, wheel_lock is 0.610865 against 0.285714, wedge is 0.465 and trim is 0.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            var temp = new NHostData.GarageSetup();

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
            // Pressures of 26.25, 29.75, 26.75 and 29.75 leave a right-left split of 3 to 3.5,
            // against about 30 in the other two setups.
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
            // The gearbox values and fuel_level 22 are the same across all three setups.
            temp.gearbox_0 = 3f;
            temp.gearbox_1 = 2f;
            temp.gearbox_2 = 1.4f;
            temp.gearbox_3 = 1f;
            temp.gearbox_4 = 0.6f;
            temp.gearbox_5 = 0.2f;
            temp.gearbox_6 = 0.5f;
            temp.rear_end_ratio = 3.33f;
            temp.wedge = 0.465f;
            temp.left_weight = 0.542f;
            temp.nose_weight = 0.51f;
            temp.fuel_level = 22f;
            temp.trim = 0f;
            temp.trackbar_l = 0f;
            temp.trackbar_r = 0f;
            // Tilt is 0 here, where the Cup AI setup uses 1.5.
            temp.tilt = 0f;
            temp.reserved0 = 0f;
            temp.reserved1 = 0f;
            temp.qualify_time = 0f;

            return temp;
        }
    }
}
