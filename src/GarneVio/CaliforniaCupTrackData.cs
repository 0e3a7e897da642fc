/*
 * Provides the cup car's three fixed garage setups at the speedway;
 * California.GetLeagueSpecificTrackData returns this type for the CUP league. Each method
 * allocates a new GarageSetup and assigns every field explicitly. The default and advanced setups
 * are identical apart from the trackbars. The AI setup is a distinct tune with stiffer springs,
 * higher brake bias, different gearing, and a nonzero tilt and rear swaybar.
 */
using UnityEngine;

namespace GarneVio
{
    public class CaliforniaCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Returns a fresh object on each call with all fields written, so callers can modify the
        /// result without affecting the next request.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
            garageSetup.front.swaybar = 0.5861816f;
            garageSetup.front.toe = 0.5f;
            garageSetup.front.height = 0.0625f;
            garageSetup.front.spoiler = 0.4f;
            garageSetup.rear.swaybar = 0f;
            garageSetup.rear.toe = 0.5f;
            garageSetup.rear.height = 0.0625f;
            garageSetup.rear.spoiler = 1f;
            garageSetup.wheel_lf.spring = 0.625f;
            garageSetup.wheel_lf.bump = 0.375f;
            garageSetup.wheel_lf.rebound = 0.3333333f;
            garageSetup.wheel_lf.camber = 0.6f;
            // The player setups run the left pressures at 19 and the right at 40.25 front and 40
            // rear. The AI setup narrows this to 25 and 27 on the left against 29.5 and 31 on the
            // right.
            garageSetup.wheel_lf.tire_pressure = 19f;
            garageSetup.wheel_rf.spring = 0.425f;
            garageSetup.wheel_rf.bump = 0.375f;
            garageSetup.wheel_rf.rebound = 0.3333333f;
            garageSetup.wheel_rf.camber = 0.39f;
            garageSetup.wheel_rf.tire_pressure = 40.25f;
            garageSetup.wheel_lr.spring = 0.25f;
            garageSetup.wheel_lr.bump = 0.3333333f;
            garageSetup.wheel_lr.rebound = 0.375f;
            garageSetup.wheel_lr.camber = 0.633333f;
            garageSetup.wheel_lr.tire_pressure = 19f;
            garageSetup.wheel_rr.spring = 0.55f;
            garageSetup.wheel_rr.bump = 0.3333333f;
            garageSetup.wheel_rr.rebound = 0.375f;
            garageSetup.wheel_rr.camber = 0.3f;
            garageSetup.wheel_rr.tire_pressure = 40f;
            // wheel_lock 0.285714 and brake_bias 0.65 are shared by the default and advanced
            // setups; the AI setup uses 0.610865 and 0.85.
            garageSetup.wheel_lock = 0.285714f;
            garageSetup.brake_bias = 0.65f;
            garageSetup.gearbox_0 = 3f;
            garageSetup.gearbox_1 = 2f;
            garageSetup.gearbox_2 = 1.4f;
            garageSetup.gearbox_3 = 1f;
            garageSetup.gearbox_4 = 0.6f;
            garageSetup.gearbox_5 = 0.2f;
            garageSetup.gearbox_6 = 0.5f;
            garageSetup.rear_end_ratio = 3.33f;
            garageSetup.wedge = 0.5f;
            // left_weight 0.542 is the same in all three setups.
            garageSetup.left_weight = 0.542f;
            garageSetup.nose_weight = 0.5f;
            garageSetup.fuel_level = 22f;
            garageSetup.trim = 0.15f;
            // The trackbars are the only fields that differ from the advanced setup. That setup
            // raises both by 1.5 (to 6.5 and 8.5) and keeps the 2.0 gap between left and right.
            garageSetup.trackbar_l = 5f;
            garageSetup.trackbar_r = 7f;
            garageSetup.tilt = 0f;
            garageSetup.reserved0 = 0f;
            garageSetup.reserved1 = 0f;
            garageSetup.qualify_time = 0f;
            return garageSetup;
        }

        /// <summary>
        /// Same as the default except trackbar_l 6.5 and trackbar_r 8.5. Every other value is
        /// duplicated, so edits to shared fields must be repeated in both methods.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
            garageSetup.front.swaybar = 0.5861816f;
            garageSetup.front.toe = 0.5f;
            garageSetup.front.height = 0.0625f;
            garageSetup.front.spoiler = 0.4f;
            garageSetup.rear.swaybar = 0f;
            garageSetup.rear.toe = 0.5f;
            garageSetup.rear.height = 0.0625f;
            garageSetup.rear.spoiler = 1f;
            garageSetup.wheel_lf.spring = 0.625f;
            garageSetup.wheel_lf.bump = 0.375f;
            garageSetup.wheel_lf.rebound = 0.3333333f;
            garageSetup.wheel_lf.camber = 0.6f;
            garageSetup.wheel_lf.tire_pressure = 19f;
            garageSetup.wheel_rf.spring = 0.425f;
            garageSetup.wheel_rf.bump = 0.375f;
            garageSetup.wheel_rf.rebound = 0.3333333f;
            garageSetup.wheel_rf.camber = 0.39f;
            garageSetup.wheel_rf.tire_pressure = 40.25f;
            garageSetup.wheel_lr.spring = 0.25f;
            garageSetup.wheel_lr.bump = 0.3333333f;
            garageSetup.wheel_lr.rebound = 0.375f;
            garageSetup.wheel_lr.camber = 0.633333f;
            garageSetup.wheel_lr.tire_pressure = 19f;
            garageSetup.wheel_rr.spring = 0.55f;
            garageSetup.wheel_rr.bump = 0.3333333f;
            garageSetup.wheel_rr.rebound = 0.375f;
            garageSetup.wheel_rr.camber = 0.3f;
            garageSetup.wheel_rr.tire_pressure = 40f;
            garageSetup.wheel_lock = 0.285714f;
            garageSetup.brake_bias = 0.65f;
            garageSetup.gearbox_0 = 3f;
            garageSetup.gearbox_1 = 2f;
            garageSetup.gearbox_2 = 1.4f;
            garageSetup.gearbox_3 = 1f;
            garageSetup.gearbox_4 = 0.6f;
            garageSetup.gearbox_5 = 0.2f;
            garageSetup.gearbox_6 = 0.5f;
            garageSetup.rear_end_ratio = 3.33f;
            garageSetup.wedge = 0.5f;
            garageSetup.left_weight = 0.542f;
            garageSetup.nose_weight = 0.5f;
            garageSetup.fuel_level = 22f;
            garageSetup.trim = 0.15f;
            garageSetup.trackbar_l = 6.5f;
            garageSetup.trackbar_r = 8.5f;
            garageSetup.tilt = 0f;
            garageSetup.reserved0 = 0f;
            garageSetup.reserved1 = 0f;
            garageSetup.qualify_time = 0f;
            return garageSetup;
        }

        /// <summary>
        /// The AI tune drops both ride heights to 0 and adds a rear swaybar of 0.1296. It stiffens
        /// every spring (lf 0.9, rf 0.975, lr 0.7, rr 0.8 against 0.625, 0.425, 0.25 and 0.55).
        /// Three corners get damper values near 0.18 to 0.21, well below the rf at 0.384615 and
        /// 0.423077.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
            garageSetup.front.swaybar = 0.316406f;
            garageSetup.front.toe = 0.525f;
            garageSetup.front.height = 0f;
            garageSetup.front.spoiler = 0.5f;
            garageSetup.rear.swaybar = 0.1296f;
            garageSetup.rear.toe = 0.5f;
            garageSetup.rear.height = 0f;
            garageSetup.rear.spoiler = 1f;
            garageSetup.wheel_lf.spring = 0.9f;
            garageSetup.wheel_lf.bump = 0.179487f;
            garageSetup.wheel_lf.rebound = 0.192308f;
            garageSetup.wheel_lf.camber = 0.665f;
            garageSetup.wheel_lf.tire_pressure = 25f;
            garageSetup.wheel_rf.spring = 0.975f;
            garageSetup.wheel_rf.bump = 0.384615f;
            garageSetup.wheel_rf.rebound = 0.423077f;
            garageSetup.wheel_rf.camber = 0.32f;
            garageSetup.wheel_rf.tire_pressure = 29.5f;
            garageSetup.wheel_lr.spring = 0.7f;
            garageSetup.wheel_lr.bump = 0.205128f;
            garageSetup.wheel_lr.rebound = 0.192308f;
            garageSetup.wheel_lr.camber = 0.733333f;
            garageSetup.wheel_lr.tire_pressure = 27f;
            garageSetup.wheel_rr.spring = 0.8f;
            garageSetup.wheel_rr.bump = 0.179487f;
            garageSetup.wheel_rr.rebound = 0.192308f;
            garageSetup.wheel_rr.camber = 0.2f;
            garageSetup.wheel_rr.tire_pressure = 31f;
            garageSetup.wheel_lock = 0.610865f;
            garageSetup.brake_bias = 0.85f;
            // gearbox_0 to gearbox_3 are 2.7, 1.9, 1.3 and 0.9 against 3, 2, 1.4 and 1 in the
            // player setups, with gearbox_4 raised to 1 and gearbox_5 to 0.75. The final drive
            // stays 3.33.
            garageSetup.gearbox_0 = 2.7f;
            garageSetup.gearbox_1 = 1.9f;
            garageSetup.gearbox_2 = 1.3f;
            garageSetup.gearbox_3 = 0.9f;
            garageSetup.gearbox_4 = 1f;
            garageSetup.gearbox_5 = 0.75f;
            garageSetup.gearbox_6 = 0.5f;
            garageSetup.rear_end_ratio = 3.33f;
            garageSetup.wedge = 0.493f;
            garageSetup.left_weight = 0.542f;
            garageSetup.nose_weight = 0.5f;
            garageSetup.fuel_level = 22f;
            garageSetup.trim = 0f;
            garageSetup.trackbar_l = 0f;
            garageSetup.trackbar_r = 0f;
            // A tilt of 1.5 is the only nonzero tilt in this class's setups, while trim and both
            // trackbars are zeroed for the AI.
            garageSetup.tilt = 1.5f;
            garageSetup.reserved0 = 0f;
            garageSetup.reserved1 = 0f;
            garageSetup.qualify_time = 0f;
            return garageSetup;
        }
    }
}
