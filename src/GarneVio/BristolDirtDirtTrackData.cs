/*
 * Provides three fixed garage setups for the dirt track: a default, an advanced and an AI variant,
 * each built as a new GarageSetup with every field assigned explicitly.
 * BristolDirt.GetLeagueSpecificTrackData returns this type for every league. The default and
 * advanced setups are identical except for wedge and nose weight. The AI setup departs further in
 * ride height, springs, dampers, tire pressures, steering lock, brake bias and final drive, while
 * the gearbox values are shared by all three.
 */
using UnityEngine;

namespace GarneVio
{
    public class BristolDirtDirtTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Builds a new setup on each call, so a caller that edits the returned object does not
        /// change later results. Every field is set, including the zeroed trim, trackbar, tilt,
        /// reserved and qualify_time fields, so nothing is left to the type's defaults.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
            garageSetup.front.swaybar = 0.27f;
            garageSetup.front.toe = 0.475f;
            garageSetup.front.height = 0.125f;
            garageSetup.front.spoiler = 0f;
            garageSetup.rear.swaybar = 0f;
            garageSetup.rear.toe = 0.475f;
            garageSetup.rear.height = 0.2f;
            garageSetup.rear.spoiler = 1f;
            garageSetup.wheel_lf.spring = 0.7f;
            garageSetup.wheel_lf.bump = 0.25f;
            garageSetup.wheel_lf.rebound = 0.25f;
            garageSetup.wheel_lf.camber = 0.8f;
            // Left-side pressures are 9 and right-side 11 here and in the advanced setup; the AI
            // setup raises them to 23 and 28, keeping the right side higher.
            garageSetup.wheel_lf.tire_pressure = 9f;
            garageSetup.wheel_rf.spring = 0.775f;
            garageSetup.wheel_rf.bump = 0.4166667f;
            garageSetup.wheel_rf.rebound = 0.25f;
            garageSetup.wheel_rf.camber = 0.1f;
            garageSetup.wheel_rf.tire_pressure = 11f;
            garageSetup.wheel_lr.spring = 0.625f;
            garageSetup.wheel_lr.bump = 0.25f;
            garageSetup.wheel_lr.rebound = 0.25f;
            garageSetup.wheel_lr.camber = 0.5f;
            garageSetup.wheel_lr.tire_pressure = 9f;
            garageSetup.wheel_rr.spring = 0.8f;
            garageSetup.wheel_rr.bump = 0.4166667f;
            garageSetup.wheel_rr.rebound = 0.25f;
            garageSetup.wheel_rr.camber = 0.333333f;
            garageSetup.wheel_rr.tire_pressure = 11f;
            garageSetup.wheel_lock = 0.5714286f;
            garageSetup.brake_bias = 0.5f;
            // The gearbox values 2, 1, 1.4, 1, 0.6, 0.2, 0.5 repeat unchanged in the advanced and
            // AI setups, so a gearing change made here is not picked up by the other two.
            garageSetup.gearbox_0 = 2f;
            garageSetup.gearbox_1 = 1f;
            garageSetup.gearbox_2 = 1.4f;
            garageSetup.gearbox_3 = 1f;
            garageSetup.gearbox_4 = 0.6f;
            garageSetup.gearbox_5 = 0.2f;
            garageSetup.gearbox_6 = 0.5f;
            garageSetup.rear_end_ratio = 4.5f;
            // Wedge and nose_weight are the only fields that differ from the advanced setup (0.5
            // and 0.5 here against 0.46 and 0.48).
            garageSetup.wedge = 0.5f;
            garageSetup.left_weight = 0.5f;
            garageSetup.nose_weight = 0.5f;
            garageSetup.fuel_level = 22f;
            garageSetup.trim = 0f;
            garageSetup.trackbar_l = 0f;
            garageSetup.trackbar_r = 0f;
            garageSetup.tilt = 0f;
            garageSetup.reserved0 = 0f;
            garageSetup.reserved1 = 0f;
            garageSetup.qualify_time = 0f;
            return garageSetup;
        }

        /// <summary>
        /// A copy of the default setup with wedge lowered from 0.5 to 0.46 and nose_weight from 0.5
        /// to 0.48. All other fields match, so any shared value has to be edited in both methods.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
            garageSetup.front.swaybar = 0.27f;
            garageSetup.front.toe = 0.475f;
            garageSetup.front.height = 0.125f;
            garageSetup.front.spoiler = 0f;
            garageSetup.rear.swaybar = 0f;
            garageSetup.rear.toe = 0.475f;
            garageSetup.rear.height = 0.2f;
            garageSetup.rear.spoiler = 1f;
            garageSetup.wheel_lf.spring = 0.7f;
            garageSetup.wheel_lf.bump = 0.25f;
            garageSetup.wheel_lf.rebound = 0.25f;
            garageSetup.wheel_lf.camber = 0.8f;
            garageSetup.wheel_lf.tire_pressure = 9f;
            garageSetup.wheel_rf.spring = 0.775f;
            garageSetup.wheel_rf.bump = 0.4166667f;
            garageSetup.wheel_rf.rebound = 0.25f;
            garageSetup.wheel_rf.camber = 0.1f;
            garageSetup.wheel_rf.tire_pressure = 11f;
            garageSetup.wheel_lr.spring = 0.625f;
            garageSetup.wheel_lr.bump = 0.25f;
            garageSetup.wheel_lr.rebound = 0.25f;
            garageSetup.wheel_lr.camber = 0.5f;
            garageSetup.wheel_lr.tire_pressure = 9f;
            garageSetup.wheel_rr.spring = 0.8f;
            garageSetup.wheel_rr.bump = 0.4166667f;
            garageSetup.wheel_rr.rebound = 0.25f;
            garageSetup.wheel_rr.camber = 0.333333f;
            garageSetup.wheel_rr.tire_pressure = 11f;
            garageSetup.wheel_lock = 0.5714286f;
            garageSetup.brake_bias = 0.5f;
            garageSetup.gearbox_0 = 2f;
            garageSetup.gearbox_1 = 1f;
            garageSetup.gearbox_2 = 1.4f;
            garageSetup.gearbox_3 = 1f;
            garageSetup.gearbox_4 = 0.6f;
            garageSetup.gearbox_5 = 0.2f;
            garageSetup.gearbox_6 = 0.5f;
            garageSetup.rear_end_ratio = 4.5f;
            garageSetup.wedge = 0.46f;
            garageSetup.left_weight = 0.5f;
            garageSetup.nose_weight = 0.48f;
            garageSetup.fuel_level = 22f;
            garageSetup.trim = 0f;
            garageSetup.trackbar_l = 0f;
            garageSetup.trackbar_r = 0f;
            garageSetup.tilt = 0f;
            garageSetup.reserved0 = 0f;
            garageSetup.reserved1 = 0f;
            garageSetup.qualify_time = 0f;
            return garageSetup;
        }

        /// <summary>
        /// The AI variant drops both ride heights (front 0.125 to 0, rear 0.2 to 0.05) and softens
        /// the left springs from 0.7 and 0.625 to 0.125. Every damper setting rises to 0.375,
        /// except the right-side bump at 0.45833.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
            garageSetup.front.swaybar = 0.27f;
            garageSetup.front.toe = 0.475f;
            garageSetup.front.height = 0f;
            garageSetup.front.spoiler = 0f;
            garageSetup.rear.swaybar = 0f;
            garageSetup.rear.toe = 0.475f;
            garageSetup.rear.height = 0.05f;
            garageSetup.rear.spoiler = 1f;
            garageSetup.wheel_lf.spring = 0.125f;
            garageSetup.wheel_lf.bump = 0.375f;
            garageSetup.wheel_lf.rebound = 0.375f;
            garageSetup.wheel_lf.camber = 0.8f;
            // The AI pressures of 23 left and 28 right are far above the 9 and 11 used in the
            // player setups.
            garageSetup.wheel_lf.tire_pressure = 23f;
            garageSetup.wheel_rf.spring = 0.8f;
            garageSetup.wheel_rf.bump = 0.45833f;
            garageSetup.wheel_rf.rebound = 0.375f;
            garageSetup.wheel_rf.camber = 0.1f;
            garageSetup.wheel_rf.tire_pressure = 28f;
            garageSetup.wheel_lr.spring = 0.125f;
            garageSetup.wheel_lr.bump = 0.375f;
            garageSetup.wheel_lr.rebound = 0.375f;
            garageSetup.wheel_lr.camber = 0.5f;
            garageSetup.wheel_lr.tire_pressure = 23f;
            garageSetup.wheel_rr.spring = 0.8f;
            garageSetup.wheel_rr.bump = 0.45833f;
            garageSetup.wheel_rr.rebound = 0.375f;
            garageSetup.wheel_rr.camber = 0.333333f;
            garageSetup.wheel_rr.tire_pressure = 28f;
            // Steering lock, brake bias and final drive also differ from the player setups: 0.43
            // against 0.5714286, 0.55 against 0.5, and 3.89 against 4.5.
            garageSetup.wheel_lock = 0.43f;
            garageSetup.brake_bias = 0.55f;
            garageSetup.gearbox_0 = 2f;
            garageSetup.gearbox_1 = 1f;
            garageSetup.gearbox_2 = 1.4f;
            garageSetup.gearbox_3 = 1f;
            garageSetup.gearbox_4 = 0.6f;
            garageSetup.gearbox_5 = 0.2f;
            garageSetup.gearbox_6 = 0.5f;
            garageSetup.rear_end_ratio = 3.89f;
            // Wedge 0.48 sits between the default 0.5 and the advanced 0.46, while nose_weight
            // matches the advanced 0.48.
            garageSetup.wedge = 0.48f;
            garageSetup.left_weight = 0.5f;
            garageSetup.nose_weight = 0.48f;
            garageSetup.fuel_level = 22f;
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
