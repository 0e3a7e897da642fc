/*
 * Holds three fixed garage setups for the Las Vegas dirt track. Each method fills a new
 * NHostData.GarageSetup entirely from literals and returns it, and nothing is cached or shared
 * between calls. The methods are explicit ID2DCarSetups implementations, so they can only be
 * reached through that interface. LasVegasDirt.GetLeagueSpecificTrackData is the shown path that
 * creates this class. The default and advanced setups match except in a handful of fields, while
 * the AI setup departs from both in springs, dampers, tire pressures and brake bias.
 */
namespace GarneVio
{
    public class LasVegasDirtDirtTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Baseline setup in which every field is assigned, with reserved0, reserved1 and
        /// qualify_time set to 0.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            var temp = new NHostData.GarageSetup();

            // Front swaybar is 0.55 here, against 0.09 in the advanced setup and 0.27 in the AI
            // setup.
            temp.front.swaybar = 0.55f;
            temp.front.toe = 0.475f;
            temp.front.height = 0.03125f;
            temp.front.spoiler = 0f;
            temp.rear.swaybar = 0f;
            temp.rear.toe = 0.475f;
            temp.rear.height = 0.125f;
            temp.rear.spoiler = 1f;
            temp.wheel_lf.spring = 0.6875f;
            temp.wheel_lf.bump = 0.2083333f;
            temp.wheel_lf.rebound = 0.2083333f;
            temp.wheel_lf.camber = 0.9f;
            temp.wheel_lf.tire_pressure = 9f;
            temp.wheel_rf.spring = 0.625f;
            temp.wheel_rf.bump = 0.5f;
            temp.wheel_rf.rebound = 0.2083333f;
            temp.wheel_rf.camber = 0f;
            temp.wheel_rf.tire_pressure = 11f;
            temp.wheel_lr.spring = 0.225f;
            temp.wheel_lr.bump = 0.2083333f;
            temp.wheel_lr.rebound = 0.5f;
            temp.wheel_lr.camber = 0.5f;
            temp.wheel_lr.tire_pressure = 9f;
            temp.wheel_rr.spring = 0.375f;
            temp.wheel_rr.bump = 0.3333333f;
            temp.wheel_rr.rebound = 0.2083333f;
            temp.wheel_rr.camber = 0.333333f;
            temp.wheel_rr.tire_pressure = 11f;
            // The AI setup shares this wheel_lock of 0.5142857, and the advanced setup raises it
            // to 0.6857143.
            temp.wheel_lock = 0.5142857f;
            temp.brake_bias = 0.45f;
            // The gearbox values, rear_end_ratio 5.43 and fuel_level 22 are the same in all three
            // setups.
            temp.gearbox_0 = 2f;
            temp.gearbox_1 = 1f;
            temp.gearbox_2 = 1.4f;
            temp.gearbox_3 = 1f;
            temp.gearbox_4 = 0.6f;
            temp.gearbox_5 = 0.2f;
            temp.gearbox_6 = 0.5f;
            temp.rear_end_ratio = 5.43f;
            temp.wedge = 0.495f;
            temp.left_weight = 0.5f;
            temp.nose_weight = 0.5f;
            temp.fuel_level = 22f;
            temp.trim = 0f;
            // The trackbar pair is 2 and 3.75. The advanced setup raises both by 2, to 4 and 5.75,
            // so the right side stays 1.75 above the left.
            temp.trackbar_l = 2f;
            temp.trackbar_r = 3.75f;
            temp.tilt = 0f;
            temp.reserved0 = 0f;
            temp.reserved1 = 0f;
            temp.qualify_time = 0f;

            return temp;
        }

        /// <summary>
        /// Differs from the default only in front swaybar, rear height (0.25 against 0.125),
        /// wheel_lock, wedge (0.45 against 0.495), nose_weight (0.49 against 0.5) and the trackbar
        /// pair. A shared value changed in one method has to be changed in the other to keep that
        /// relation.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            var temp = new NHostData.GarageSetup();

            temp.front.swaybar = 0.09f;
            temp.front.toe = 0.475f;
            temp.front.height = 0.03125f;
            temp.front.spoiler = 0f;
            temp.rear.swaybar = 0f;
            temp.rear.toe = 0.475f;
            temp.rear.height = 0.25f;
            temp.rear.spoiler = 1f;
            temp.wheel_lf.spring = 0.6875f;
            temp.wheel_lf.bump = 0.2083333f;
            temp.wheel_lf.rebound = 0.2083333f;
            temp.wheel_lf.camber = 0.9f;
            temp.wheel_lf.tire_pressure = 9f;
            temp.wheel_rf.spring = 0.625f;
            temp.wheel_rf.bump = 0.5f;
            temp.wheel_rf.rebound = 0.2083333f;
            temp.wheel_rf.camber = 0f;
            temp.wheel_rf.tire_pressure = 11f;
            temp.wheel_lr.spring = 0.225f;
            temp.wheel_lr.bump = 0.2083333f;
            temp.wheel_lr.rebound = 0.5f;
            temp.wheel_lr.camber = 0.5f;
            temp.wheel_lr.tire_pressure = 9f;
            temp.wheel_rr.spring = 0.375f;
            temp.wheel_rr.bump = 0.3333333f;
            temp.wheel_rr.rebound = 0.2083333f;
            temp.wheel_rr.camber = 0.333333f;
            temp.wheel_rr.tire_pressure = 11f;
            temp.wheel_lock = 0.6857143f;
            temp.brake_bias = 0.45f;
            temp.gearbox_0 = 2f;
            temp.gearbox_1 = 1f;
            temp.gearbox_2 = 1.4f;
            temp.gearbox_3 = 1f;
            temp.gearbox_4 = 0.6f;
            temp.gearbox_5 = 0.2f;
            temp.gearbox_6 = 0.5f;
            temp.rear_end_ratio = 5.43f;
            temp.wedge = 0.45f;
            temp.left_weight = 0.5f;
            temp.nose_weight = 0.49f;
            temp.fuel_level = 22f;
            temp.trim = 0f;
            temp.trackbar_l = 4f;
            temp.trackbar_r = 5.75f;
            temp.tilt = 0f;
            temp.reserved0 = 0f;
            temp.reserved1 = 0f;
            temp.qualify_time = 0f;

            return temp;
        }

        /// <summary>
        /// AI setup. Tire pressures are 20, 24, 22 and 24 (LF, RF, LR, RR) against 9, 11, 9 and 11
        /// in the other two. Both left springs drop to 0.1875 while both right springs rise to
        /// 0.875, and brake_bias is 0.55 instead of 0.45.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            var temp = new NHostData.GarageSetup();

            temp.front.swaybar = 0.27f;
            temp.front.toe = 0.475f;
            temp.front.height = 0.03125f;
            temp.front.spoiler = 0f;
            temp.rear.swaybar = 0f;
            temp.rear.toe = 0.475f;
            temp.rear.height = 0.125f;
            temp.rear.spoiler = 1f;
            temp.wheel_lf.spring = 0.1875f;
            temp.wheel_lf.bump = 0.2916f;
            temp.wheel_lf.rebound = 0.2916f;
            temp.wheel_lf.camber = 0.85f;
            temp.wheel_lf.tire_pressure = 20f;
            temp.wheel_rf.spring = 0.875f;
            temp.wheel_rf.bump = 0.625f;
            temp.wheel_rf.rebound = 0.2916f;
            temp.wheel_rf.camber = 0.1f;
            temp.wheel_rf.tire_pressure = 24f;
            temp.wheel_lr.spring = 0.1875f;
            temp.wheel_lr.bump = 0.2916f;
            temp.wheel_lr.rebound = 0.625f;
            temp.wheel_lr.camber = 0.5f;
            temp.wheel_lr.tire_pressure = 22f;
            temp.wheel_rr.spring = 0.875f;
            temp.wheel_rr.bump = 0.4166f;
            temp.wheel_rr.rebound = 0.2916f;
            temp.wheel_rr.camber = 0.333333f;
            temp.wheel_rr.tire_pressure = 24f;
            temp.wheel_lock = 0.5142857f;
            temp.brake_bias = 0.55f;
            temp.gearbox_0 = 2f;
            temp.gearbox_1 = 1f;
            temp.gearbox_2 = 1.4f;
            temp.gearbox_3 = 1f;
            temp.gearbox_4 = 0.6f;
            temp.gearbox_5 = 0.2f;
            temp.gearbox_6 = 0.5f;
            temp.rear_end_ratio = 5.43f;
            temp.wedge = 0.48f;
            temp.left_weight = 0.5f;
            temp.nose_weight = 0.49f;
            temp.fuel_level = 22f;
            temp.trim = 0f;
            temp.trackbar_l = 2f;
            // Trackbar 2 and 6 gives a gap of 4, wider than the 1.75 used by the other two setups.
            temp.trackbar_r = 6f;
            temp.tilt = 0f;
            temp.reserved0 = 0f;
            temp.reserved1 = 0f;
            temp.qualify_time = 0f;

            return temp;
        }
    }
}
