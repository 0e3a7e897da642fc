/*
 * Supplies three fixed garage setups through explicit ID2DCarSetups implementations, so they can
 * only be reached through an interface reference. Each method allocates a new GarageSetup, assigns
 * every field from literals and returns it. No state is shared between calls, and the calls can be
 * made in any order. The default and advanced setups differ only in front swaybar, nose weight and
 * trackbars, while the AI setup differs in most fields.
 */
namespace GarneVio
{
using NHostData;

public class CanadianTireTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
{
    /// <summary>
    /// Every field is written, including the zeroed trim, tilt, reserved and qualify_time fields,
    /// so none of these values rely on GarageSetup's starting values.
    /// </summary>
    GarageSetup ID2DCarSetups.GetDefaultSetup()
    {
        GarageSetup setup = new GarageSetup();
        setup.front.swaybar = 0.5861816f;
        // 30/800 = 0.0375, so times 14 gives a front toe of 0.525; the rear line uses 16 and gives
        // 0.6.
        setup.front.toe = 30.0f/800.0f*14.0f;
        // 1/16 = 0.0625, the same ride height used front and rear.
        setup.front.height = 1.0f / 16.0f;
        setup.front.spoiler = 0.35f;
        setup.rear.swaybar = 1.0f / 16.0f;
        setup.rear.toe = 30.0f / 800.0f * 16.0f;
        setup.rear.height = 1.0f/16.0f;
        setup.rear.spoiler = 1f;
        // Left and right wheels on each axle get identical values, and the front springs (0.55)
        // sit above the rears (0.35).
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
        // All seven gearbox slots hold the same values in all three setups of this class.
        setup.gearbox_0 = 2.800f;
        setup.gearbox_1 = 1.800f;
        setup.gearbox_2 = 1.300f;
        setup.gearbox_3 = 1.000f;
        setup.gearbox_4 = 0.600f;
        setup.gearbox_5 = 0.200f;
        setup.gearbox_6 = 0.500f;
        setup.rear_end_ratio = 3.82f;
        // 50/100 = 0.5 wedge; nose_weight 5100/10000 = 0.51, compared with 0.5 in the advanced
        // setup.
        setup.wedge = 50.0f / 100.0f;
        setup.left_weight = 0.4999980f;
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
    /// Same as the default except front swaybar 0.4358063 instead of 0.5861816, nose_weight 0.5
    /// instead of 0.51, and both trackbars at 4 instead of 2.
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
        setup.rear_end_ratio = 3.82f;
        // 5000/10000 = 0.5, the same wedge the default reaches through 50/100.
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
    /// Used for AI cars; unlike the player setups, the front wheels are not mirrored: left front
    /// has camber 0.39 and pressure 29.75, right front has 0.41 and 29.00.
    /// </summary>
    GarageSetup ID2DCarSetups.GetAISetup()
    {
        GarageSetup setup = new GarageSetup();
        setup.front.swaybar = 0.772476f;
        setup.front.toe = 30.0f/800.0f*14.0f;
        // 4/16 = 0.25 ride height and 4/10 = 0.4 front spoiler, both above the 0.0625 and 0.35 of
        // the player setups.
        setup.front.height = 4.0f/16.0f;
        setup.front.spoiler = 4.0f/10.0f;
        // 0/100*100 evaluates to 0, so the AI rear swaybar is zero; rear toe is a plain 0.5 rather
        // than the 30/800 formula.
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
        // Rear springs 0.775 and rear pressures 28 stay below the front values of 0.875 and 29 to
        // 29.75.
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
        setup.rear_end_ratio = 3.82f;
        setup.wedge = 0.499997f;
        setup.left_weight = 0.499998f;
        setup.nose_weight = 0.502f;
        setup.fuel_level = 22.000f;
        setup.trim = 0.000f;
        // Trackbars are 0 here, compared with 2 in the default setup and 4 in the advanced setup.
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
