/*
 * Provides the garage setups that Charlotte.GetLeagueSpecificTrackData returns for
 * DORNEMEX.LeagueType.CUP. Each of the three explicit ID2DCarSetups methods creates a new
 * GarageSetup, fills every field from constants and returns it, with no shared state. Unlike the
 * Canadian Tire classes, these setups are asymmetric left to right: in the player setups left tire
 * pressures are near 20 and right ones near 50, and camber, springs and trackbars also differ by
 * side.
 */
namespace GarneVio
{
using NHostData;

public class CharlotteCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
{
    /// <summary>
    /// Player baseline; the advanced setup changes only the right-front, left-rear and right-rear
    /// springs and the two trackbars.
    /// </summary>
    GarageSetup ID2DCarSetups.GetDefaultSetup()
    {
        GarageSetup setup = new GarageSetup();
        // Front swaybar is the same in all three setups of this class, and the rear swaybar is 0
        // in each.
        setup.front.swaybar    = 0.7724762f;
        setup.front.toe        = 0.5f;
        setup.front.height     = 1.0f/16.0f;
        setup.front.spoiler    = 0.35f;
        setup.rear.swaybar     = 0.0f;
        setup.rear.toe         = 0.5f;
        setup.rear.height      = 1.0f/16.0f;
        setup.rear.spoiler     = 1f;
        // Left-front spring 0.65 exceeds right-front 0.475, while at the rear the right (0.575)
        // exceeds the left (0.375).
        setup.wheel_lf.spring = 0.6500000f;
        setup.wheel_lf.bump = 0.4583333f;
        setup.wheel_lf.rebound = 0.3750000f;
        setup.wheel_lf.camber = 0.6150000f;
        // Left pressures (20 front, 20.25 rear) are far below the right ones (50.5 and 50).
        setup.wheel_lf.tire_pressure = 20.0000000f;
        setup.wheel_rf.spring = 0.4750000f;
        setup.wheel_rf.bump = 0.4583333f;
        setup.wheel_rf.rebound = 0.3750000f;
        setup.wheel_rf.camber = 0.3750000f;
        setup.wheel_rf.tire_pressure = 50.5000000f;
        setup.wheel_lr.spring = 0.3750000f;
        setup.wheel_lr.bump = 0.3333333f;
        setup.wheel_lr.rebound = 0.5833333f;
        setup.wheel_lr.camber = 0.6875000f;
        setup.wheel_lr.tire_pressure = 20.2500000f;
        setup.wheel_rr.spring = 0.5750000f;
        setup.wheel_rr.bump = 0.3333333f;
        setup.wheel_rr.rebound = 0.5833333f;
        setup.wheel_rr.camber = 0.2500000f;
        setup.wheel_rr.tire_pressure = 50.0000000f;
        // 2.4/7 is about 0.342857, the same in all three setups here.
        setup.wheel_lock = 2.4f/7f;
        setup.brake_bias = 0.7f;
        setup.gearbox_0 = 3.0000000f;
        setup.gearbox_1 = 2.0000000f;
        setup.gearbox_2 = 1.4000000f;
        setup.gearbox_3 = 1.0000000f;
        setup.gearbox_4 = 0.6000000f;
        setup.gearbox_5 = 0.2000000f;
        setup.gearbox_6 = 0.5000000f;
        setup.rear_end_ratio = 3.3300000f;
        setup.wedge = 0.495f;
        // left_weight 0.542 is above one half, unlike the 0.499998 of the Canadian Tire setups.
        setup.left_weight = 0.542f;
        setup.nose_weight = 0.500f;
        setup.fuel_level = 22.0000000f;
        // trim is 0.15 here and in the advanced setup; the AI setup sets 0.
        setup.trim = 0.1500000f;
        // The right trackbar is 2 higher than the left: 3/5 here and 5/7 in the advanced setup,
        // while the AI setup uses 4/4.
        setup.trackbar_l = 3.0000000f;
        setup.trackbar_r = 5.0000000f;
        setup.tilt = 0.0000000f;
        setup.reserved0 = 0.0000000f;
        setup.reserved1 = 0.0000000f;
        setup.qualify_time = 0.0000000f;

        return setup;
    }

    /// <summary>
    /// Same as the default apart from springs rf 0.45, lr 0.5 and rr 0.7, and trackbars 5 and 7.
    /// </summary>
    GarageSetup ID2DCarSetups.GetAdvancedSetup()
    {
        GarageSetup setup = new GarageSetup();
        setup.front.swaybar    = 0.7724762f;
        setup.front.toe        = 0.5f;
        setup.front.height     = 1.0f/16.0f;
        setup.front.spoiler    = 0.35f;
        setup.rear.swaybar     = 0.0f;
        setup.rear.toe         = 0.5f;
        setup.rear.height      = 1.0f/16.0f;
        setup.rear.spoiler     = 1f;
        setup.wheel_lf.spring = 0.6500000f;
        setup.wheel_lf.bump = 0.4583333f;
        setup.wheel_lf.rebound = 0.3750000f;
        setup.wheel_lf.camber = 0.6150000f;
        setup.wheel_lf.tire_pressure = 20.0000000f;
        setup.wheel_rf.spring = 0.4500000f;
        setup.wheel_rf.bump = 0.4583333f;
        setup.wheel_rf.rebound = 0.3750000f;
        setup.wheel_rf.camber = 0.3750000f;
        setup.wheel_rf.tire_pressure = 50.5000000f;
        setup.wheel_lr.spring = 0.5000000f;
        setup.wheel_lr.bump = 0.3333333f;
        setup.wheel_lr.rebound = 0.5833333f;
        setup.wheel_lr.camber = 0.6875000f;
        setup.wheel_lr.tire_pressure = 20.2500000f;
        setup.wheel_rr.spring = 0.7000000f;
        setup.wheel_rr.bump = 0.3333333f;
        setup.wheel_rr.rebound = 0.5833333f;
        setup.wheel_rr.camber = 0.2500000f;
        setup.wheel_rr.tire_pressure = 50.0000000f;
        setup.wheel_lock = 2.4f/7f;
        setup.brake_bias = 0.7f;
        setup.gearbox_0 = 3.0000000f;
        setup.gearbox_1 = 2.0000000f;
        setup.gearbox_2 = 1.4000000f;
        setup.gearbox_3 = 1.0000000f;
        setup.gearbox_4 = 0.6000000f;
        setup.gearbox_5 = 0.2000000f;
        setup.gearbox_6 = 0.5000000f;
        setup.rear_end_ratio = 3.3300000f;
        setup.wedge = 0.495f;
        setup.left_weight = 0.542f;
        setup.nose_weight = 0.500f;
        setup.fuel_level = 22.0000000f;
        setup.trim = 0.1500000f;
        setup.trackbar_l = 5.0000000f;
        setup.trackbar_r = 7.0000000f;
        setup.tilt = 0.0000000f;
        setup.reserved0 = 0.0000000f;
        setup.reserved1 = 0.0000000f;
        setup.qualify_time = 0.0000000f;

        return setup;
    }

    /// <summary>
    /// AI setup with its own values: zero front toe, lower pressures (15 left, 25 right), a tilt of
    /// 1.5 and a wedge of exactly 0.5.
    /// </summary>
    GarageSetup ID2DCarSetups.GetAISetup()
    {
        GarageSetup setup = new GarageSetup();
        setup.front.swaybar    = 0.7724762f;
        setup.front.toe        = 0.0f;
        // 1.5/16 = 0.09375 front and 1.875/16 = 0.1171875 rear, both above the 0.0625 ride heights
        // of the player setups.
        setup.front.height     = 1.5f/16.0f;
        setup.front.spoiler    = 0.35f;
        setup.rear.swaybar     = 0.0f;
        setup.rear.toe         = 0.5f;
        setup.rear.height      = 1.875f/16.0f;
        setup.rear.spoiler     = 1f;
        // Bump and rebound are equal on each AI wheel (0.4583333 on the left front, for example),
        // unlike the player setups, where they differ.
        setup.wheel_lf.spring = 0.7500000f;
        setup.wheel_lf.bump = 0.4583333f;
        setup.wheel_lf.rebound = 0.4583333f;
        setup.wheel_lf.camber = 0.640f;
        setup.wheel_lf.tire_pressure = 15.0000000f;
        setup.wheel_rf.spring = 0.6000000f;
        setup.wheel_rf.bump = 0.3750000f;
        setup.wheel_rf.rebound = 0.3750000f;
        setup.wheel_rf.camber = 0.275f;
        setup.wheel_rf.tire_pressure = 25.0000000f;
        setup.wheel_lr.spring = 0.4000000f;
        setup.wheel_lr.bump = 0.25f;
        setup.wheel_lr.rebound = 0.25f;
        setup.wheel_lr.camber = 0.6875000f;
        setup.wheel_lr.tire_pressure = 15.0000000f;
        setup.wheel_rr.spring = 0.7000000f;
        setup.wheel_rr.bump = 0.3750000f;
        setup.wheel_rr.rebound = 0.3750000f;
        setup.wheel_rr.camber = 0.2500000f;
        setup.wheel_rr.tire_pressure = 25.0000000f;
        setup.wheel_lock = 2.4f/7f;
        setup.brake_bias = 0.7f;
        setup.gearbox_0 = 3.0000000f;
        setup.gearbox_1 = 2.0000000f;
        setup.gearbox_2 = 1.4000000f;
        setup.gearbox_3 = 1.0000000f;
        setup.gearbox_4 = 0.6000000f;
        setup.gearbox_5 = 0.2000000f;
        setup.gearbox_6 = 0.5000000f;
        setup.rear_end_ratio = 3.3300000f;
        setup.wedge = 0.5000f;
        setup.left_weight = 0.542f;
        setup.nose_weight = 0.500f;
        setup.fuel_level = 22.0000000f;
        setup.trim = 0.0000000f;
        setup.trackbar_l = 4f;
        setup.trackbar_r = 4f;
        // Only the AI setup sets a non-zero tilt; both player setups keep it at 0.
        setup.tilt = 1.5f;
        setup.reserved0 = 0.0000000f;
        setup.reserved1 = 0.0000000f;
        setup.qualify_time = 0.0000000f;

        return setup;
    }
}
}
