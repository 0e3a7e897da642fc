/*
 * Holds three fixed garage setups for the Xfinity car at this track, each returned as a new
 * GarageSetup with every field written out. The default and advanced setups share tire pressures,
 * cambers, gearing and final drive. They differ in front swaybar, three corner springs, brake
 * bias, wedge, nose weight and right trackbar. The AI setup is a separate tune with a smaller
 * left-right pressure gap, much softer rear dampers, raised gearbox_1 and gearbox_2, and no trim
 * or trackbar offsets.
 */
using UnityEngine;

namespace GarneVio
{
    public class BristolXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Every call builds a fresh object. All fields are assigned, the zero ones included, so
        /// the result does not depend on GarageSetup defaults.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
            // The front swaybar is 0.7724762 here; the advanced setup uses 0.5861816 and the AI
            // setup 0.435806.
            garageSetup.front.swaybar = 0.7724762f;
            garageSetup.front.toe = 0.5f;
            garageSetup.front.height = 0.09375f;
            garageSetup.front.spoiler = 0.3f;
            garageSetup.rear.swaybar = 0f;
            garageSetup.rear.toe = 0.5f;
            garageSetup.rear.height = 0.15625f;
            garageSetup.rear.spoiler = 1f;
            garageSetup.wheel_lf.spring = 0.7875f;
            garageSetup.wheel_lf.bump = 0.6666667f;
            garageSetup.wheel_lf.rebound = 0.3333333f;
            garageSetup.wheel_lf.camber = 0.625f;
            // The left-to-right pressure gap is large in both player setups (16.25 against 38.25
            // at the front, 18.5 against 35.75 at the rear). The AI setup narrows it to 27.5
            // against 34.5 and 29.75 against 33.75.
            garageSetup.wheel_lf.tire_pressure = 16.25f;
            garageSetup.wheel_rf.spring = 0.425f;
            garageSetup.wheel_rf.bump = 0.5f;
            garageSetup.wheel_rf.rebound = 0.3333333f;
            garageSetup.wheel_rf.camber = 0.325f;
            garageSetup.wheel_rf.tire_pressure = 38.25f;
            garageSetup.wheel_lr.spring = 0.5f;
            garageSetup.wheel_lr.bump = 0.3333333f;
            garageSetup.wheel_lr.rebound = 0.5f;
            garageSetup.wheel_lr.camber = 0.725f;
            garageSetup.wheel_lr.tire_pressure = 18.5f;
            garageSetup.wheel_rr.spring = 0.6f;
            garageSetup.wheel_rr.bump = 0.3333333f;
            garageSetup.wheel_rr.rebound = 0.6666667f;
            garageSetup.wheel_rr.camber = 0.25f;
            garageSetup.wheel_rr.tire_pressure = 35.75f;
            garageSetup.wheel_lock = 0.5142857f;
            // Brake bias is 0.55 here, against 0.5 in the advanced setup and 0.58 for the AI.
            garageSetup.brake_bias = 0.55f;
            garageSetup.gearbox_0 = 3f;
            garageSetup.gearbox_1 = 2.2f;
            garageSetup.gearbox_2 = 1.4f;
            garageSetup.gearbox_3 = 1f;
            garageSetup.gearbox_4 = 1f;
            garageSetup.gearbox_5 = 0.75f;
            garageSetup.gearbox_6 = 0.5f;
            garageSetup.rear_end_ratio = 4.86f;
            garageSetup.wedge = 0.5f;
            // left_weight 0.542 is the same in all three setups of this class.
            garageSetup.left_weight = 0.542f;
            garageSetup.nose_weight = 0.5f;
            garageSetup.fuel_level = 22f;
            garageSetup.trim = 0.075f;
            // Trackbars are 4 and 5 here; the advanced setup raises the right side to 6 and the AI
            // setup zeroes both.
            garageSetup.trackbar_l = 4f;
            garageSetup.trackbar_r = 5f;
            garageSetup.tilt = 0f;
            garageSetup.reserved0 = 0f;
            garageSetup.reserved1 = 0f;
            garageSetup.qualify_time = 0f;
            return garageSetup;
        }

        /// <summary>
        /// Differs from the default only in front swaybar 0.5861816, the lf, lr and rr springs
        /// (0.725, 0.65 and 0.75 against 0.7875, 0.5 and 0.6), brake bias 0.5, wedge and
        /// nose_weight 0.495, and trackbar_r 6. Every other field matches, so shared values must be
        /// edited in both methods.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
            garageSetup.front.swaybar = 0.5861816f;
            garageSetup.front.toe = 0.5f;
            garageSetup.front.height = 0.09375f;
            garageSetup.front.spoiler = 0.3f;
            garageSetup.rear.swaybar = 0f;
            garageSetup.rear.toe = 0.5f;
            garageSetup.rear.height = 0.15625f;
            garageSetup.rear.spoiler = 1f;
            garageSetup.wheel_lf.spring = 0.725f;
            garageSetup.wheel_lf.bump = 0.6666667f;
            garageSetup.wheel_lf.rebound = 0.3333333f;
            garageSetup.wheel_lf.camber = 0.625f;
            garageSetup.wheel_lf.tire_pressure = 16.25f;
            garageSetup.wheel_rf.spring = 0.425f;
            garageSetup.wheel_rf.bump = 0.5f;
            garageSetup.wheel_rf.rebound = 0.3333333f;
            garageSetup.wheel_rf.camber = 0.325f;
            garageSetup.wheel_rf.tire_pressure = 38.25f;
            garageSetup.wheel_lr.spring = 0.65f;
            garageSetup.wheel_lr.bump = 0.3333333f;
            garageSetup.wheel_lr.rebound = 0.5f;
            garageSetup.wheel_lr.camber = 0.725f;
            garageSetup.wheel_lr.tire_pressure = 18.5f;
            garageSetup.wheel_rr.spring = 0.75f;
            garageSetup.wheel_rr.bump = 0.3333333f;
            garageSetup.wheel_rr.rebound = 0.6666667f;
            garageSetup.wheel_rr.camber = 0.25f;
            garageSetup.wheel_rr.tire_pressure = 35.75f;
            garageSetup.wheel_lock = 0.5142857f;
            garageSetup.brake_bias = 0.5f;
            garageSetup.gearbox_0 = 3f;
            garageSetup.gearbox_1 = 2.2f;
            garageSetup.gearbox_2 = 1.4f;
            garageSetup.gearbox_3 = 1f;
            garageSetup.gearbox_4 = 1f;
            garageSetup.gearbox_5 = 0.75f;
            garageSetup.gearbox_6 = 0.5f;
            garageSetup.rear_end_ratio = 4.86f;
            garageSetup.wedge = 0.495f;
            garageSetup.left_weight = 0.542f;
            garageSetup.nose_weight = 0.495f;
            garageSetup.fuel_level = 22f;
            garageSetup.trim = 0.075f;
            garageSetup.trackbar_l = 4f;
            garageSetup.trackbar_r = 6f;
            garageSetup.tilt = 0f;
            garageSetup.reserved0 = 0f;
            garageSetup.reserved1 = 0f;
            garageSetup.qualify_time = 0f;
            return garageSetup;
        }

        /// <summary>
        /// The AI tune changes toe (front 0.525, rear 0.6) and drops front ride height to 0. It
        /// uses far lower rear bump and rebound values (0.038462 to 0.166667) than at the front
        /// corners (0.269231 to 0.346154).
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
            garageSetup.front.swaybar = 0.435806f;
            garageSetup.front.toe = 0.525f;
            garageSetup.front.height = 0f;
            garageSetup.front.spoiler = 0.35f;
            garageSetup.rear.swaybar = 0f;
            garageSetup.rear.toe = 0.6f;
            garageSetup.rear.height = 0.125f;
            garageSetup.rear.spoiler = 1f;
            garageSetup.wheel_lf.spring = 0.825f;
            garageSetup.wheel_lf.bump = 0.269231f;
            garageSetup.wheel_lf.rebound = 0.307692f;
            garageSetup.wheel_lf.camber = 0.665f;
            garageSetup.wheel_lf.tire_pressure = 27.5f;
            garageSetup.wheel_rf.spring = 0.9f;
            garageSetup.wheel_rf.bump = 0.307692f;
            garageSetup.wheel_rf.rebound = 0.346154f;
            garageSetup.wheel_rf.camber = 0.33f;
            garageSetup.wheel_rf.tire_pressure = 34.5f;
            garageSetup.wheel_lr.spring = 0.325f;
            garageSetup.wheel_lr.bump = 0.038462f;
            garageSetup.wheel_lr.rebound = 0.141026f;
            garageSetup.wheel_lr.camber = 0.5f;
            garageSetup.wheel_lr.tire_pressure = 29.75f;
            garageSetup.wheel_rr.spring = 0.375f;
            garageSetup.wheel_rr.bump = 0.064103f;
            garageSetup.wheel_rr.rebound = 0.166667f;
            garageSetup.wheel_rr.camber = 0f;
            garageSetup.wheel_rr.tire_pressure = 33.75f;
            // Steering lock 0.610865 replaces the 0.5142857 shared by the player setups.
            garageSetup.wheel_lock = 0.610865f;
            garageSetup.brake_bias = 0.58f;
            garageSetup.gearbox_0 = 3f;
            // gearbox_1 and gearbox_2 are the only gearbox values that differ from the player
            // setups (2.4 and 1.7 against 2.2 and 1.4); the final drive stays 4.86.
            garageSetup.gearbox_1 = 2.4f;
            garageSetup.gearbox_2 = 1.7f;
            garageSetup.gearbox_3 = 1f;
            garageSetup.gearbox_4 = 1f;
            garageSetup.gearbox_5 = 0.75f;
            garageSetup.gearbox_6 = 0.5f;
            garageSetup.rear_end_ratio = 4.86f;
            garageSetup.wedge = 0.47f;
            garageSetup.left_weight = 0.542f;
            garageSetup.nose_weight = 0.499f;
            garageSetup.fuel_level = 22f;
            // Trim and both trackbars are zeroed for the AI, unlike the 0.075 trim and nonzero
            // trackbars of the player setups.
            garageSetup.trim = 0f;
            garageSetup.trackbar_l = 0f;
            garageSetup.trackbar_r = 0f;
            garageSetup.tilt = 0f;
            garageSetup.reserved0 = 0f;
            garageSetup.reserved1 = 0f;
            garageSetup.qualify_time = 0f;
            return garageSetup;
        }
    }
}
