/*
 * Holds three fixed garage setups for CharlotteDirt, reached through the ID2DCarSetups interface:
 * a default setup, an advanced setup and one for AI cars. Each getter builds a new GarageSetup and
 * fills it field by field. Callers therefore get an independent object they can change without
 * affecting later calls. The default and advanced setups share most numbers, while the AI setup
 * departs from both in springs, dampers, tire pressures and brake bias. No state lives on the
 * instance.
 */
using NHostData;

namespace GarneVio
{
    /// <summary>
    /// The class has no fields; the setups exist only as literals inside the three getters.
    /// Changing a setup means editing its method.
    /// </summary>
    public class CharlotteDirtDirtTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// This is the baseline setup. GetAdvancedSetup repeats it except for front swaybar, rear
        /// height, wheel_lock, wedge, nose_weight and both trackbars.
        /// </summary>
        GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            GarageSetup setup = new GarageSetup();

            setup.front.swaybar = 0.55f;
            setup.front.toe = 0.475f;
            setup.front.height = 0.03125f;
            setup.front.spoiler = 0;
            setup.rear.swaybar = 0;
            setup.rear.toe = 0.475f;
            setup.rear.height = 0.125f;
            setup.rear.spoiler = 1;
            // The corner values are asymmetric: the right front and right rear carry a higher tire
            // pressure (11) than the left side (9).
            setup.wheel_lf.spring = 0.6875f;
            setup.wheel_lf.bump = 0.2083333f;
            setup.wheel_lf.rebound = 0.2083333f;
            setup.wheel_lf.camber = 0.9f;
            setup.wheel_lf.tire_pressure = 9;
            setup.wheel_rf.spring = 0.625f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.2083333f;
            setup.wheel_rf.camber = 0;
            setup.wheel_rf.tire_pressure = 11;
            setup.wheel_lr.spring = 0.225f;
            setup.wheel_lr.bump = 0.2083333f;
            setup.wheel_lr.rebound = 0.5f;
            setup.wheel_lr.camber = 0.5f;
            setup.wheel_lr.tire_pressure = 9;
            setup.wheel_rr.spring = 0.375f;
            setup.wheel_rr.bump = 0.3333333f;
            setup.wheel_rr.rebound = 0.2083333f;
            setup.wheel_rr.camber = 0.333333f;
            setup.wheel_rr.tire_pressure = 11;
            // Brake bias is 0.45 here and in the advanced setup, against 0.55 for AI.
            setup.wheel_lock = 0.5142857f;
            setup.brake_bias = 0.45f;
            setup.gearbox_0 = 2f;
            setup.gearbox_1 = 1f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 5.43f;
            setup.wedge = 0.495f;
            setup.left_weight = 0.5f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 22;
            setup.trim = 0;
            // The trackbar values differ left to right (2 and 3.75). The advanced setup raises
            // both by 2, to 4 and 5.75.
            setup.trackbar_l = 2;
            setup.trackbar_r = 3.75f;
            setup.tilt = 0;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// Variant of the default setup: the front swaybar drops from 0.55 to 0.09 and the rear
        /// height doubles from 0.125 to 0.25.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            GarageSetup setup = new GarageSetup();

            setup.front.swaybar = 0.09f;
            setup.front.toe = 0.475f;
            setup.front.height = 0.03125f;
            setup.front.spoiler = 0;
            setup.rear.swaybar = 0;
            setup.rear.toe = 0.475f;
            setup.rear.height = 0.25f;
            setup.rear.spoiler = 1;
            setup.wheel_lf.spring = 0.6875f;
            setup.wheel_lf.bump = 0.2083333f;
            setup.wheel_lf.rebound = 0.2083333f;
            setup.wheel_lf.camber = 0.9f;
            setup.wheel_lf.tire_pressure = 9;
            setup.wheel_rf.spring = 0.625f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.2083333f;
            setup.wheel_rf.camber = 0;
            setup.wheel_rf.tire_pressure = 11;
            setup.wheel_lr.spring = 0.225f;
            setup.wheel_lr.bump = 0.2083333f;
            setup.wheel_lr.rebound = 0.5f;
            setup.wheel_lr.camber = 0.5f;
            setup.wheel_lr.tire_pressure = 9;
            setup.wheel_rr.spring = 0.375f;
            setup.wheel_rr.bump = 0.3333333f;
            setup.wheel_rr.rebound = 0.2083333f;
            setup.wheel_rr.camber = 0.333333f;
            setup.wheel_rr.tire_pressure = 11;
            // wheel_lock rises to 0.6857143 from the default's 0.5142857.
            setup.wheel_lock = 0.6857143f;
            setup.brake_bias = 0.45f;
            setup.gearbox_0 = 2f;
            setup.gearbox_1 = 1f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 5.43f;
            // Wedge 0.45 and nose_weight 0.49 replace the default's 0.495 and 0.5.
            setup.wedge = 0.45f;
            setup.left_weight = 0.5f;
            setup.nose_weight = 0.49f;
            setup.fuel_level = 22;
            setup.trim = 0;
            setup.trackbar_l = 4;
            setup.trackbar_r = 5.75f;
            setup.tilt = 0;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;

            return setup;
        }

        /// <summary>
        /// Setup given to computer-driven cars. It keeps the gearing, rear_end_ratio and fuel_level
        /// of the other two setups but changes the chassis and corner values.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAISetup()
        {
            GarageSetup setup = new GarageSetup();

            setup.front.swaybar = 0.27f;
            setup.front.toe = 0.475f;
            setup.front.height = 0.03125f;
            setup.front.spoiler = 0;
            setup.rear.swaybar = 0;
            setup.rear.toe = 0.475f;
            setup.rear.height = 0.125f;
            setup.rear.spoiler = 1;
            // Springs here are split by side rather than matching the human setups: left corners
            // 0.1875, right corners 0.875.
            setup.wheel_lf.spring = 0.1875f;
            setup.wheel_lf.bump = 0.2916f;
            setup.wheel_lf.rebound = 0.2916f;
            setup.wheel_lf.camber = 0.85f;
            // Tire pressures of 20, 24, 22 and 24 are far above the 9 and 11 used in the default
            // and advanced setups.
            setup.wheel_lf.tire_pressure = 20;
            setup.wheel_rf.spring = 0.875f;
            setup.wheel_rf.bump = 0.625f;
            setup.wheel_rf.rebound = 0.2916f;
            setup.wheel_rf.camber = 0.1f;
            setup.wheel_rf.tire_pressure = 24;
            setup.wheel_lr.spring = 0.1875f;
            setup.wheel_lr.bump = 0.2916f;
            setup.wheel_lr.rebound = 0.625f;
            setup.wheel_lr.camber = 0.5f;
            setup.wheel_lr.tire_pressure = 22;
            setup.wheel_rr.spring = 0.875f;
            setup.wheel_rr.bump = 0.4166f;
            setup.wheel_rr.rebound = 0.2916f;
            setup.wheel_rr.camber = 0.333333f;
            setup.wheel_rr.tire_pressure = 24;
            // wheel_lock matches the default setup, and brake_bias moves to 0.55.
            setup.wheel_lock = 0.5142857f;
            setup.brake_bias = 0.55f;
            setup.gearbox_0 = 2f;
            setup.gearbox_1 = 1f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 5.43f;
            setup.wedge = 0.48f;
            setup.left_weight = 0.5f;
            setup.nose_weight = 0.49f;
            setup.fuel_level = 22;
            setup.trim = 0;
            // The trackbar pair is 2 and 6, a wider spread than either human setup.
            setup.trackbar_l = 2;
            setup.trackbar_r = 6;
            setup.tilt = 0;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;

            return setup;
        }
    }
}
