/*
 * Provides fixed garage setups for one track in the Xfinity league: a default and an advanced
 * setup for human drivers and a separate one for AI cars. Each call constructs a new
 * NHostData.GarageSetup purely from constants, so nothing persists between calls and order does
 * not matter. The two human setups repeat the Cup and truck values exactly. The AI setup differs
 * from the Cup AI only in rear_end_ratio and tilt.
 */
using UnityEngine;

namespace GarneVio
{
    /// <summary>
    /// Stateless. The setup methods are explicit ID2DCarSetups implementations and can only be
    /// invoked through an ID2DCarSetups reference.
    /// </summary>
    public class Dover_DownsXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Default human setup, shared number for number with GetAdvancedSetup apart from three
        /// springs and both trackbars.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
    {
        var garageSetup = new NHostData.GarageSetup();
        garageSetup.front.swaybar = 0.4358063f;
        garageSetup.front.toe = 0.525f;
        garageSetup.front.height = 0.125f;
        garageSetup.front.spoiler = 0.35f;
        garageSetup.rear.swaybar = 0f;
        garageSetup.rear.toe = 0.5f;
        garageSetup.rear.height = 0.125f;
        garageSetup.rear.spoiler = 1f;
        // Default springs run 0.725, 0.425, 0.275 and 0.525 for left front, right front, left rear
        // and right rear.
        garageSetup.wheel_lf.spring = 0.725f;
        garageSetup.wheel_lf.bump = 0.5833333f;
        garageSetup.wheel_lf.rebound = 0.2916667f;
        garageSetup.wheel_lf.camber = 0.625f;
        garageSetup.wheel_lf.tire_pressure = 19f;
        garageSetup.wheel_rf.spring = 0.425f;
        garageSetup.wheel_rf.bump = 0.5f;
        garageSetup.wheel_rf.rebound = 0.375f;
        garageSetup.wheel_rf.camber = 0.36f;
        garageSetup.wheel_rf.tire_pressure = 47.5f;
        garageSetup.wheel_lr.spring = 0.275f;
        garageSetup.wheel_lr.bump = 0.4583333f;
        garageSetup.wheel_lr.rebound = 0.5833333f;
        garageSetup.wheel_lr.camber = 0.5f;
        garageSetup.wheel_lr.tire_pressure = 20f;
        garageSetup.wheel_rr.spring = 0.525f;
        garageSetup.wheel_rr.bump = 0.375f;
        garageSetup.wheel_rr.rebound = 0.5f;
        garageSetup.wheel_rr.camber = 0.333333f;
        garageSetup.wheel_rr.tire_pressure = 47.75f;
        garageSetup.wheel_lock = 0.2857143f;
        garageSetup.brake_bias = 0.7f;
        garageSetup.gearbox_0 = 3f;
        garageSetup.gearbox_1 = 2.3f;
        garageSetup.gearbox_2 = 1.4f;
        garageSetup.gearbox_3 = 0.95f;
        garageSetup.gearbox_4 = 0.6f;
        garageSetup.gearbox_5 = 0.2f;
        garageSetup.gearbox_6 = 0.5f;
        garageSetup.rear_end_ratio = 3.89f;
        garageSetup.wedge = 0.5f;
        garageSetup.left_weight = 0.542f;
        garageSetup.nose_weight = 0.5f;
        garageSetup.fuel_level = 22f;
        garageSetup.trim = 0.125f;
        // Left and right trackbars 3.25 and 5.25, 2 apart. The advanced setup adds 0.5 to each.
        garageSetup.trackbar_l = 3.25f;
        garageSetup.trackbar_r = 5.25f;
        garageSetup.tilt = 0f;
        garageSetup.reserved0 = 0f;
        garageSetup.reserved1 = 0f;
        garageSetup.qualify_time = 0f;
        return garageSetup;
    }

    /// <summary>
    /// Changes from the default: left front spring 0.675, left rear 0.35, right rear 0.55,
    /// trackbars 3.75 and 5.75. Every other field is the same literal written again, so shared
    /// edits go in both methods.
    /// </summary>
    NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
    {
        var garageSetup = new NHostData.GarageSetup();
        garageSetup.front.swaybar = 0.4358063f;
        garageSetup.front.toe = 0.525f;
        garageSetup.front.height = 0.125f;
        garageSetup.front.spoiler = 0.35f;
        garageSetup.rear.swaybar = 0f;
        garageSetup.rear.toe = 0.5f;
        garageSetup.rear.height = 0.125f;
        garageSetup.rear.spoiler = 1f;
        garageSetup.wheel_lf.spring = 0.675f;
        garageSetup.wheel_lf.bump = 0.5833333f;
        garageSetup.wheel_lf.rebound = 0.2916667f;
        garageSetup.wheel_lf.camber = 0.625f;
        garageSetup.wheel_lf.tire_pressure = 19f;
        garageSetup.wheel_rf.spring = 0.425f;
        garageSetup.wheel_rf.bump = 0.5f;
        garageSetup.wheel_rf.rebound = 0.375f;
        garageSetup.wheel_rf.camber = 0.36f;
        garageSetup.wheel_rf.tire_pressure = 47.5f;
        // Left rear 0.35 against the default 0.275, the largest spring change between the two
        // human setups.
        garageSetup.wheel_lr.spring = 0.35f;
        garageSetup.wheel_lr.bump = 0.4583333f;
        garageSetup.wheel_lr.rebound = 0.5833333f;
        garageSetup.wheel_lr.camber = 0.5f;
        garageSetup.wheel_lr.tire_pressure = 20f;
        garageSetup.wheel_rr.spring = 0.55f;
        garageSetup.wheel_rr.bump = 0.375f;
        garageSetup.wheel_rr.rebound = 0.5f;
        garageSetup.wheel_rr.camber = 0.333333f;
        garageSetup.wheel_rr.tire_pressure = 47.75f;
        garageSetup.wheel_lock = 0.2857143f;
        garageSetup.brake_bias = 0.7f;
        garageSetup.gearbox_0 = 3f;
        garageSetup.gearbox_1 = 2.3f;
        garageSetup.gearbox_2 = 1.4f;
        garageSetup.gearbox_3 = 0.95f;
        garageSetup.gearbox_4 = 0.6f;
        garageSetup.gearbox_5 = 0.2f;
        garageSetup.gearbox_6 = 0.5f;
        garageSetup.rear_end_ratio = 3.89f;
        garageSetup.wedge = 0.5f;
        garageSetup.left_weight = 0.542f;
        garageSetup.nose_weight = 0.5f;
        garageSetup.fuel_level = 22f;
        garageSetup.trim = 0.125f;
        garageSetup.trackbar_l = 3.75f;
        garageSetup.trackbar_r = 5.75f;
        garageSetup.tilt = 0f;
        garageSetup.reserved0 = 0f;
        garageSetup.reserved1 = 0f;
        garageSetup.qualify_time = 0f;
        return garageSetup;
    }

    /// <summary>
    /// Setup for AI cars with its own values in nearly every field. Ride heights, trim and
    /// trackbars are all 0.
    /// </summary>
    NHostData.GarageSetup ID2DCarSetups.GetAISetup()
    {
        var garageSetup = new NHostData.GarageSetup();
        garageSetup.front.swaybar = 0.316406f;
        garageSetup.front.toe = 0.525f;
        garageSetup.front.height = 0f;
        garageSetup.front.spoiler = 0.4f;
        garageSetup.rear.swaybar = 0.2401f;
        garageSetup.rear.toe = 0.5f;
        garageSetup.rear.height = 0f;
        garageSetup.rear.spoiler = 1f;
        // Front springs take base × 1.3 and rear springs base × 1. A scale change moves both
        // springs on its axle.
        float frontSpringScale = 1.3f;
        float rearSpringScale = 1f;
        // 0.5 × 1.3 = 0.65.
        garageSetup.wheel_lf.spring = 0.5f * frontSpringScale;
        garageSetup.wheel_lf.bump = 0.410256f;
        garageSetup.wheel_lf.rebound = 0.435897f;
        garageSetup.wheel_lf.camber = 0.665f;
        garageSetup.wheel_lf.tire_pressure = 25.75f;
        // 0.975 × 1.3 = 1.2675.
        garageSetup.wheel_rf.spring = 0.975f * frontSpringScale;
        garageSetup.wheel_rf.bump = 0.51282f;
        garageSetup.wheel_rf.rebound = 0.538462f;
        garageSetup.wheel_rf.camber = 0.31f;
        garageSetup.wheel_rf.tire_pressure = 32.25f;
        // Rear scale 1 keeps the bases: 0.4 here, 0.675 on the right rear.
        garageSetup.wheel_lr.spring = 0.4f * rearSpringScale;
        garageSetup.wheel_lr.bump = 0.179487f;
        garageSetup.wheel_lr.rebound = 0.192308f;
        garageSetup.wheel_lr.camber = 0.5f;
        garageSetup.wheel_lr.tire_pressure = 26.5f;
        garageSetup.wheel_rr.spring = 0.675f * rearSpringScale;
        garageSetup.wheel_rr.bump = 0.205128f;
        garageSetup.wheel_rr.rebound = 0.24359f;
        garageSetup.wheel_rr.camber = 0.333333f;
        garageSetup.wheel_rr.tire_pressure = 32.25f;
        // Wheel lock 0.610865 and brake bias 0.81 are shared by all three AI setups and differ
        // from the human 0.2857143 and 0.7.
        garageSetup.wheel_lock = 0.610865f;
        garageSetup.brake_bias = 0.81f;
        garageSetup.gearbox_0 = 2.4f;
        garageSetup.gearbox_1 = 1.9f;
        garageSetup.gearbox_2 = 1.4f;
        garageSetup.gearbox_3 = 1f;
        garageSetup.gearbox_4 = 0.6f;
        garageSetup.gearbox_5 = 0.2f;
        garageSetup.gearbox_6 = 0.5f;
        // 3.75 here is the lowest rear_end_ratio across the three Dover_Downs AI setups; Cup uses
        // 3.82 and truck 3.89.
        garageSetup.rear_end_ratio = 3.75f;
        garageSetup.wedge = 0.46f;
        garageSetup.left_weight = 0.542f;
        garageSetup.nose_weight = 0.505f;
        garageSetup.fuel_level = 22f;
        garageSetup.trim = 0f;
        garageSetup.trackbar_l = 0f;
        garageSetup.trackbar_r = 0f;
        // Tilt is 0, where the Cup AI setup uses 1.5.
        garageSetup.tilt = 0f;
        garageSetup.reserved0 = 0f;
        garageSetup.reserved1 = 0f;
        garageSetup.qualify_time = 0f;
        return garageSetup;
    }
    }
}
