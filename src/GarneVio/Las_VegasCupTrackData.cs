/*
 * Holds three fixed garage setups for the Las Vegas Cup track. Each explicit ID2DCarSetups method
 * fills a new NHostData.GarageSetup wholly from literals and returns it, keeping no state between
 * calls. The default and advanced setups share most values, while the AI setup changes nearly
 * every chassis field. Las_VegasTruckTrackData and Las_VegasXfinityTrackData repeat these numbers
 * except rear_end_ratio in the first two setups and tilt in the AI one. An edit meant for all
 * three series therefore has to be made in each class.
 */
namespace GarneVio
{
    public class Las_VegasCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Baseline setup, with reserved0, reserved1 and qualify_time zeroed as in the other two.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            var temp = new NHostData.GarageSetup();

            // Front swaybar is 0.5074226 in the default and advanced setups and 0.435806 in the AI
            // setup.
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
            // The right-side pressures of 52 and 51.75 are more than double the left-side 21.75
            // and 22. The AI setup narrows this to 29.75 against 26.25 and 26.75.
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
            // This is 3.45 here and in the advanced setup. The AI setup uses 3.33, the value the
            // Truck and Xfinity classes use in all three setups.
            temp.rear_end_ratio = 3.45f;
            temp.wedge = 0.5f;
            temp.left_weight = 0.542f;
            temp.nose_weight = 0.5f;
            temp.fuel_level = 22f;
            temp.trim = 0.125f;
            // Trackbar 2.5 and 4.5. The advanced setup lifts both by 1.5, to 4 and 6, keeping a
            // gap of 2.
            temp.trackbar_l = 2.5f;
            temp.trackbar_r = 4.5f;
            temp.tilt = 0f;
            temp.reserved0 = 0f;
            temp.reserved1 = 0f;
            temp.qualify_time = 0f;

            return temp;
        }

        /// <summary>
        /// Differs from the default only in three springs, nose_weight 0.485 instead of 0.5, and
        /// the trackbar pair. The springs change as RF 0.5 to 0.425, LR 0.3 to 0.55 and RR 0.55 to
        /// 0.8.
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
            temp.rear_end_ratio = 3.45f;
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
        /// AI setup. Both heights and both trackbars are 0, the rear swaybar becomes nonzero, and
        /// brake_bias rises to 0.78. Wheel_lock becomes 0.610865, wedge 0.465 and trim 0, and tilt
        /// is 1.5 where the other two setups use 0.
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
            // The gearbox values and fuel_level 22 match the other two setups.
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
            temp.tilt = 1.5f;
            temp.reserved0 = 0f;
            temp.reserved1 = 0f;
            temp.qualify_time = 0f;

            return temp;
        }
    }
}
