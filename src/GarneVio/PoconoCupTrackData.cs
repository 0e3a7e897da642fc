/*
 * Supplies the Cup league's three garage setups at this track. Each method creates a new
 * GarageSetup, fills it from literal values and returns it, so no state is shared between calls.
 * The default and advanced setups differ only in nose weight and trackbars. The AI setup changes
 * springs, dampers, camber, pressures, gearing and heights much further, and it uses a different
 * rear_end_ratio from the player setups.
 */
using NHostData;

/// <summary>
/// Pocono Cup Garage Setups
/// </summary>
namespace GarneVio
{
    /// <summary>
    /// Created by the track's league lookup for Cup. Because the setup methods are explicit
    /// interface implementations, callers reach them only through an ID2DCarSetups reference.
    /// </summary>
    public class PoconoCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Player starting setup. A new object per call means a caller's edits to one result never
        /// affect another.
        /// </summary>
        GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            GarageSetup t = new GarageSetup();

            // Ride Height: 15 total (Weight Jack: 6.5 LB RF + 6.5 LB LR).
            // 20 - 5 (chassis weight (NA4S)) - 0 LBs Fuel = 15.
            t.front.swaybar = 0.4358063f;
            t.front.toe = 0.5125f;
            t.front.height = 0.03125f; // 8 - 6.5 weight jacks RF (Chassis dependent) = 1.5" on scales.
            // The front spoiler is 0.35 in both player setups and 0.4 in the AI setup.
            t.front.spoiler = 0.35f;
            t.rear.swaybar = 0.0f;
            t.rear.toe = 0.5f;
            t.rear.height = 0.03125f;
            t.rear.spoiler = 1.0f;
            t.wheel_lf.spring = 0.6f;       // 1500
            t.wheel_lf.bump = 0.5f;
            t.wheel_lf.rebound = 0.375f;
            t.wheel_lf.camber = 0.61f;
            // Left pressures are 18.0 and right pressures 40.0 in both player setups. These are
            // absolute pressure figures, unlike the fractional spring, damper and camber values
            // around them.
            t.wheel_lf.tire_pressure = 18.0f;
            t.wheel_rf.spring = 0.375f;      // 1600
            t.wheel_rf.bump = 0.5f;
            t.wheel_rf.rebound = 0.375f;
            t.wheel_rf.camber = 0.37f;
            t.wheel_rf.tire_pressure = 40.0f;
            t.wheel_lr.spring = 0.4f;      // 1315
            t.wheel_lr.bump = 0.375f;
            t.wheel_lr.rebound = 0.5f;
            t.wheel_lr.camber = 0.56f;
            t.wheel_lr.tire_pressure = 18.0f;
            t.wheel_rr.spring = 0.5f;      // 1600
            t.wheel_rr.bump = 0.375f;
            t.wheel_rr.rebound = 0.5f;
            t.wheel_rr.camber = 0.375f;
            t.wheel_rr.tire_pressure = 40.0f;
            // wheel_lock 0.285714 and brake_bias 0.7 are shared by the default and advanced
            // setups; the AI keeps brake_bias 0.7 but uses wheel_lock 0.610865.
            t.wheel_lock = 0.285714f;
            t.brake_bias = 0.7f;
            t.gearbox_0 = 3.0f;                 // Same                    
            // Second and third gears are 2.0 and 1.4 in all three Cup setups here. The remaining
            // gear values run 3.0, 1.0, 0.6, 0.2 and 0.5 for gearbox_0 and gearbox_3 through
            // gearbox_6.
            t.gearbox_1 = 2.0f;
            t.gearbox_2 = 1.4f;
            t.gearbox_3 = 1.0f;
            t.gearbox_4 = 0.6f;
            t.gearbox_5 = 0.2f;
            t.gearbox_6 = 0.5f;
            t.rear_end_ratio = 3.33f;           // 3.66 diff elsewhere
            t.wedge = 0.5f;
            t.left_weight = 0.542f;             // Same
            t.nose_weight = 0.5f;               // Same
            t.fuel_level = 22.0f;               // Same
            t.trim = 0.125f;                    // Same
            // The trackbars leave a 2.0 gap, with trackbar_r at 6.5 over trackbar_l at 4.5.
            t.trackbar_l = 4.5f;
            t.trackbar_r = 6.5f;
            t.tilt = 0.0f;
            t.reserved0 = 0.0f;
            t.reserved1 = 0.0f;
            t.qualify_time = 0.0f;

            return t;
        }

        /// <summary>
        /// Line for line the same as the default, except nose_weight 0.49 instead of 0.5 and
        /// trackbars 6.0 and 8.0 instead of 4.5 and 6.5. A change meant for both player setups must
        /// be written into both methods.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            GarageSetup t = new GarageSetup();

            t.front.swaybar = 0.4358063f;   // 6 Total. NO DELTA
            t.front.toe = 0.5125f;
            t.front.height = 0.03125f;      // 1.5" - Res'd same (includes wajacks, no need for different)
            t.front.spoiler = 0.35f;
            t.rear.swaybar = 0.0f;
            t.rear.toe = 0.5f;
            t.rear.height = 0.03125f;
            t.rear.spoiler = 1.0f;
            t.wheel_lf.spring = 0.6f;       // 1500
            t.wheel_lf.bump = 0.5f;
            t.wheel_lf.rebound = 0.375f;
            t.wheel_lf.camber = 0.61f;
            t.wheel_lf.tire_pressure = 18.0f;
            t.wheel_rf.spring = 0.375f;     // 1600
            t.wheel_rf.bump = 0.5f;
            t.wheel_rf.rebound = 0.375f;
            t.wheel_rf.camber = 0.37f;
            t.wheel_rf.tire_pressure = 40.0f;
            t.wheel_lr.spring = 0.4f;       // 1315
            t.wheel_lr.bump = 0.375f;
            t.wheel_lr.rebound = 0.5f;
            t.wheel_lr.camber = 0.56f;
            t.wheel_lr.tire_pressure = 18.0f;
            t.wheel_rr.spring = 0.5f;       // 1600
            t.wheel_rr.bump = 0.375f;
            t.wheel_rr.rebound = 0.5f;
            t.wheel_rr.camber = 0.375f;
            t.wheel_rr.tire_pressure = 40.0f;
            t.wheel_lock = 0.285714f;       // Right
            t.brake_bias = 0.7f;
            t.gearbox_0 = 3.0f;             // Same                    
            t.gearbox_1 = 2.0f;
            t.gearbox_2 = 1.4f;
            t.gearbox_3 = 1.0f;
            t.gearbox_4 = 0.6f;
            t.gearbox_5 = 0.2f;
            t.gearbox_6 = 0.5f;
            t.rear_end_ratio = 3.33f;
            t.wedge = 0.5f;
            t.left_weight = 0.542f;         // Same
            t.nose_weight = 0.49f;
            t.fuel_level = 22.0f;           // Same
            t.trim = 0.125f;
            // Both trackbars sit 1.5 higher than in the default, and the 2.0 gap between them is
            // kept.
            t.trackbar_l = 6.0f;
            t.trackbar_r = 8.0f;
            t.tilt = 0.0f;
            t.reserved0 = 0.0f;
            t.reserved1 = 0.0f;
            t.qualify_time = 0.0f;

            return t;
        }

        /// <summary>
        /// Setup for computer-driven cars. Its springs run from 0.8 to 0.975, much stiffer than the
        /// player values of 0.375 to 0.6, while its bump values are lower, between 0.089744 and
        /// 0.192308.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAISetup()
        {
            GarageSetup t = new GarageSetup();

            t.front.swaybar = 0.316406f;
            t.front.toe = 0.5125f;
            // Ride heights are 0.0 for the AI against 0.03125 in both player setups.
            t.front.height = 0.0f;
            t.front.spoiler = 0.4f;
            t.rear.swaybar = 0.178506f;
            t.rear.toe = 0.5f;
            t.rear.height = 0.0f;
            t.rear.spoiler = 1.0f;
            t.wheel_lf.spring = 0.8f;
            t.wheel_lf.bump = 0.128205f;
            t.wheel_lf.rebound = 0.512821f;
            t.wheel_lf.camber = 0.64f;
            // All four AI pressures fall between 26.25 and 31.5, a much narrower left-right spread
            // than the player's 18.0 against 40.0.
            t.wheel_lf.tire_pressure = 26.25f;
            t.wheel_rf.spring = 0.975f;
            t.wheel_rf.bump = 0.192308f;
            t.wheel_rf.rebound = 0.576923f;
            t.wheel_rf.camber = 0.33f;
            t.wheel_rf.tire_pressure = 31.5f;
            t.wheel_lr.spring = 0.825f;
            t.wheel_lr.bump = 0.089744f;
            t.wheel_lr.rebound = 0.282051f;
            t.wheel_lr.camber = 0.633333f;
            t.wheel_lr.tire_pressure = 27.25f;
            t.wheel_rr.spring = 0.975f;
            t.wheel_rr.bump = 0.141026f;
            t.wheel_rr.rebound = 0.282051f;
            t.wheel_rr.camber = 0.3f;
            t.wheel_rr.tire_pressure = 31.25f;
            t.wheel_lock = 0.610865f;
            t.brake_bias = 0.7f;
            t.gearbox_0 = 3.0f;
            t.gearbox_1 = 2.0f;
            t.gearbox_2 = 1.4f;
            t.gearbox_3 = 1.0f;
            t.gearbox_4 = 0.6f;
            t.gearbox_5 = 0.2f;
            t.gearbox_6 = 0.5f; // Same
            // The AI's rear_end_ratio is 3.25, while both player setups use 3.33.
            t.rear_end_ratio = 3.25f;
            t.wedge = 0.48f;
            t.left_weight = 0.542f;
            t.nose_weight = 0.512f;
            t.fuel_level = 22.0f;  // Same
            // Trim and both trackbars are zero for the AI, and tilt is 1.5 where the player setups
            // use 0.0.
            t.trim = 0.0f;
            t.trackbar_l = 0.0f;
            t.trackbar_r = 0.0f;
            t.tilt = 1.5f;
            t.reserved0 = 0.0f;
            t.reserved1 = 0.0f;
            t.qualify_time = 0.0f;

            return t;
        }
    }
}
