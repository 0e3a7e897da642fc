/*
 * Supplies default, advanced and AI garage setups through explicit ID2DCarSetups methods, and each
 * method returns a newly built GarageSetup. Every value matches CanadianTireTruckTrackData field
 * for field, except rear_end_ratio, which is 3.75 in all three setups instead of 3.82. Calls share
 * no state and can run in any order.
 */
namespace GarneVio
{
using NHostData;

public class CanadianTireXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
{
    /// <summary>
    /// Every field is assigned, and each call creates its own instance, so a caller that edits the
    /// result does not change what later calls return.
    /// </summary>
    GarageSetup ID2DCarSetups.GetDefaultSetup()
    {
        GarageSetup setup = new GarageSetup();
        setup.front.swaybar = 0.5861816f;
        // 30/800*14 = 0.525 front toe and 30/800*16 = 0.6 rear toe; both sides of each axle match
        // in the lines below.
        setup.front.toe = 30.0f/800.0f*14.0f;
        setup.front.height = 1.0f / 16.0f;
        setup.front.spoiler = 0.35f;
        setup.rear.swaybar = 1.0f / 16.0f;
        setup.rear.toe = 30.0f / 800.0f * 16.0f;
        setup.rear.height = 1.0f/16.0f;
        setup.rear.spoiler = 1f;
        setup.wheel_lf.spring = 0.550f;
        setup.wheel_lf.bump = 0.500f;
        setup.wheel_lf.rebound = 0.33333333f;
        setup.wheel_lf.camber = 0.410f;
        // Front tire pressure is 21.5 against 20 at the rear, with identical left and right
        // values.
        setup.wheel_lf.tire_pressure = 21.500f;
        setup.wheel_rf.spring = 0.550f;
        setup.wheel_rf.bump = 0.500f;
        setup.wheel_rf.rebound = 0.33333333f;
        setup.wheel_rf.camber = 0.410f;
        setup.wheel_rf.tire_pressure = 21.500f;
        setup.wheel_lr.spring = 0.350f;
        setup.wheel_lr.bump = 0.3333333f;
        setup.wheel_lr.rebound = 0.500f;
        setup.wheel_lr.camber = 0.466667f;
        setup.wheel_lr.tire_pressure = 20.000f;
        setup.wheel_rr.spring = 0.350f;
        setup.wheel_rr.bump = 0.3333333f;
        setup.wheel_rr.rebound = 0.500f;
        setup.wheel_rr.camber = 0.466667f;
        setup.wheel_rr.tire_pressure = 20.000f;
        setup.wheel_lock = 0.28571f;
        setup.brake_bias = 0.85f;
        setup.gearbox_0 = 2.800f;
        setup.gearbox_1 = 1.800f;
        setup.gearbox_2 = 1.300f;
        setup.gearbox_3 = 1.000f;
        setup.gearbox_4 = 0.600f;
        setup.gearbox_5 = 0.200f;
        setup.gearbox_6 = 0.500f;
        // The one value that differs from the truck class: 3.75 rather than 3.82. It repeats in
        // the advanced and AI setups, so changing it means editing all three.
        setup.rear_end_ratio = 3.75f;
        setup.wedge = 50.0f / 100.0f;
        setup.left_weight = 0.4999980f;
        // 5100/10000 = 0.51, slightly above the 0.5 of the advanced setup.
        setup.nose_weight = 5100.000f/10000;
        setup.fuel_level = 22.0f;
        setup.trim = 0.000f;
        setup.trackbar_l = 2.0f;
        setup.trackbar_r = 2.0f;
        setup.tilt = 0.000f;
        setup.reserved0 = 0.000f;
        setup.reserved1 = 0.000f;
        setup.qualify_time = 0.000f;

        return setup;
    }

    /// <summary>
    /// Differs from the default only in front swaybar (0.4358063), nose_weight (0.5) and trackbars
    /// (4 each).
    /// </summary>
    GarageSetup ID2DCarSetups.GetAdvancedSetup()
    {
        GarageSetup setup = new GarageSetup();
        setup.front.swaybar = 0.4358063f;
        setup.front.toe = 30.0f/800.0f*14.0f;
        setup.front.height = 1.0f/16.0f;
        setup.front.spoiler = 0.35f;
        setup.rear.swaybar = 1.0f/16.0f;
        setup.rear.toe = 30.0f/800.0f*16.0f;
        setup.rear.height = 1.0f/16.0f;
        setup.rear.spoiler = 1f;
        setup.wheel_lf.spring = 0.550f;
        setup.wheel_lf.bump = 0.500f;
        setup.wheel_lf.rebound = 0.33333333f;
        setup.wheel_lf.camber = 0.410f;
        setup.wheel_lf.tire_pressure = 21.500f;
        setup.wheel_rf.spring = 0.550f;
        setup.wheel_rf.bump = 0.500f;
        setup.wheel_rf.rebound = 0.33333333f;
        setup.wheel_rf.camber = 0.410f;
        setup.wheel_rf.tire_pressure = 21.500f;
        setup.wheel_lr.spring = 0.350f;
        setup.wheel_lr.bump = 0.3333333f;
        setup.wheel_lr.rebound = 0.500f;
        setup.wheel_lr.camber = 0.466667f;
        setup.wheel_lr.tire_pressure = 20.000f;
        setup.wheel_rr.spring = 0.350f;
        setup.wheel_rr.bump = 0.3333333f;
        setup.wheel_rr.rebound = 0.500f;
        setup.wheel_rr.camber = 0.466667f;
        setup.wheel_rr.tire_pressure = 20.000f; 
        setup.wheel_lock = 0.28571f;
        setup.brake_bias = 0.85f;
        setup.gearbox_0 = 2.800f;
        setup.gearbox_1 = 1.800f;
        setup.gearbox_2 = 1.300f;
        setup.gearbox_3 = 1.000f;
        setup.gearbox_4 = 0.600f;
        setup.gearbox_5 = 0.200f;
        setup.gearbox_6 = 0.500f;
        setup.rear_end_ratio = 3.75f;
        // 5000/10000 = 0.5, equal to the default's 50/100.
        setup.wedge = 5000.000f/10000;
        setup.left_weight = 0.4999980f;
        setup.nose_weight = 0.500000f;
        setup.fuel_level = 22.000f;
        setup.trim = 0.000f;
        setup.trackbar_l = 4f;
        setup.trackbar_r = 4f;
        setup.tilt = 0.000f;
        setup.reserved0 = 0.000f;
        setup.reserved1 = 0.000f;
        setup.qualify_time = 0.000f;

        return setup;
    }

    /// <summary>
    /// AI values: higher springs (0.875 front, 0.775 rear), pressures from 28 to 29.75, brake_bias
    /// 0.8 and zero trackbars; the left and right front wheels get different camber and pressure.
    /// </summary>
    GarageSetup ID2DCarSetups.GetAISetup()
    {
        GarageSetup setup = new GarageSetup();
        setup.front.swaybar = 0.772476f;
        setup.front.toe = 30.0f/800.0f*14.0f;
        // 4/16 = 0.25 for both ride heights and 4/10 = 0.4 front spoiler; the rear spoiler is
        // 10/10 = 1.
        setup.front.height = 4.0f/16.0f;
        setup.front.spoiler = 4.0f/10.0f;
        // 0/100*100 is 0.
        setup.rear.swaybar = 0.0f/100.0f*100.0f;
        setup.rear.toe = 0.5f;
        setup.rear.height = 4.0f/16.0f;
        setup.rear.spoiler = 10.0f/10.0f;
        setup.wheel_lf.spring = 0.875f;
        setup.wheel_lf.bump = 0.500f;
        setup.wheel_lf.rebound = 0.525641f;
        setup.wheel_lf.camber = 0.39f;
        setup.wheel_lf.tire_pressure = 29.75f;
        setup.wheel_rf.spring = 0.875f;
        setup.wheel_rf.bump = 0.500f;
        setup.wheel_rf.rebound = 0.525641f;
        setup.wheel_rf.camber = 0.41f;
        setup.wheel_rf.tire_pressure = 29.00f;
        setup.wheel_lr.spring = 0.775f;
        setup.wheel_lr.bump = 0.294872f;
        setup.wheel_lr.rebound = 0.333333f;
        setup.wheel_lr.camber = 0.266667f;
        setup.wheel_lr.tire_pressure = 28.000f;
        setup.wheel_rr.spring = 0.775f;
        setup.wheel_rr.bump = 0.294872f;
        setup.wheel_rr.rebound = 0.333333f;
        setup.wheel_rr.camber = 0.266667f;
        setup.wheel_rr.tire_pressure = 28.000f; 
        setup.wheel_lock = 0.610865f;
        setup.brake_bias = 0.8f;
        setup.gearbox_0 = 2.8f;
        setup.gearbox_1 = 1.800f;
        setup.gearbox_2 = 1.300f;
        setup.gearbox_3 = 1.000f;
        setup.gearbox_4 = 0.600f;
        setup.gearbox_5 = 0.200f;
        setup.gearbox_6 = 0.500f;
        // 3.75 again, kept equal to the player setups.
        setup.rear_end_ratio = 3.75f;
        setup.wedge = 0.499997f;
        setup.left_weight = 0.499998f;
        setup.nose_weight = 0.502f;
        setup.fuel_level = 22.000f;
        setup.trim = 0.000f;
        setup.trackbar_l = 0.000f;
        setup.trackbar_r = 0.000f;
        setup.tilt = 0.000f;
        setup.reserved0 = 0.000f;
        setup.reserved1 = 0.000f;
        setup.qualify_time = 0.000f;

        return setup;
    }
}
}
