/*
 * Supplies three fixed garage setups for one league's car at one track: a default, an advanced and
 * an AI setup. Each method builds a new GarageSetup, assigns every field it touches from literal
 * values and returns it. The methods share no state and can be called in any order and any number
 * of times. The two player setups differ in only a few fields, while the AI setup departs from
 * them much more widely.
 */
using NHostData;

/// <summary>
/// Truck Series Garage Setup.
/// </summary>
namespace GarneVio
{
    /// <summary>
    /// Implements both interfaces, so the same object can be passed on as league-specific track
    /// data and then asked for setups. The setup methods are explicit interface implementations and
    /// can only be called through an ID2DCarSetups reference.
    /// </summary>
    public class PhoenixTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Builds the player's starting setup. A fresh object is returned on each call, so a caller
        /// that edits the result does not change what the next call returns.
        /// </summary>
        GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            GarageSetup t = new GarageSetup();
            
            // Ride Height: 15 total (Weight Jack: 6.5 LB RF + 6.5 LB LR).
            // 20 - 5 (chassis weight (NA4S)) - 0 LBs Fuel = 15.
            t.front.swaybar = 0.507f;       // 6 Total.
            t.front.toe = 0.52f;
            t.front.height = 0.03125f;      // 8 - 6.5 weight jacks RF (Chassis dependent) = 1.5" on scales.
            t.front.spoiler = 0.4f;
            t.rear.swaybar = 0.0f;
            t.rear.toe = 0.5f;
            t.rear.height = 0.03125f;
            t.rear.spoiler = 1.0f;
            t.wheel_lf.spring = 0.625f;     // 1500
            t.wheel_lf.bump = 0.5f;
            t.wheel_lf.rebound = 0.375f;
            t.wheel_lf.camber = 0.6f;
            // Tire pressures are absolute figures: 14.0 on the left side against 34.5 front and
            // 34.0 rear on the right. They are unlike the sub-1 fractions used here for springs,
            // dampers and camber.
            t.wheel_lf.tire_pressure = 14.0f;            
            t.wheel_rf.spring = 0.5f;       // 1600
            t.wheel_rf.bump = 0.5f;
            t.wheel_rf.rebound = 0.375f;
            t.wheel_rf.camber = 0.38f;
            t.wheel_rf.tire_pressure = 34.5f;
            t.wheel_lr.spring = 0.3f;       // 1315
            t.wheel_lr.bump = 0.375f;
            t.wheel_lr.rebound = 0.5f;
            t.wheel_lr.camber = 0.4f;
            t.wheel_lr.tire_pressure = 14.0f;
            t.wheel_rr.spring = 0.5f;       // 1600
            t.wheel_rr.bump = 0.375f;
            t.wheel_rr.rebound = 0.5f;
            t.wheel_rr.camber = 0.25f;
            t.wheel_rr.tire_pressure = 34.0f;
            // wheel_lock and brake_bias are the same in the default and advanced setups; only the
            // AI setup uses other values.
            t.wheel_lock = 0.3428572f;
            t.brake_bias = 0.7f;
            // Gear values fall from 3.0 in gearbox_0 to 0.2 in gearbox_5, and gearbox_6 is 0.5 in
            // all three setups of this class.
            t.gearbox_0 = 3.0f;
            t.gearbox_1 = 2.2f;
            t.gearbox_2 = 1.6f;
            t.gearbox_3 = 1.0f;
            t.gearbox_4 = 0.6f;
            t.gearbox_5 = 0.2f;
            t.gearbox_6 = 0.5f;             // Same                    
            t.rear_end_ratio = 4.0f;
            t.wedge = 0.5f;
            t.left_weight = 0.542f;
            t.nose_weight = 0.5f;
            // fuel_level 22.0 and left_weight 0.542 are used unchanged in every setup this class
            // returns.
            t.fuel_level = 22.0f;
            t.trim = 0.125f;                // Same
            t.trackbar_l = 4.0f;
            t.trackbar_r = 5.5f;
            t.tilt = 0.0f;
            // The two reserved fields and qualify_time are set to zero explicitly in all three
            // setups.
            t.reserved0 = 0.0f;
            t.reserved1 = 0.0f;
            t.qualify_time = 0.0f;

            return t;
        }

        /// <summary>
        /// Matches the default except for three things: right-rear camber is 0.166667 instead of
        /// 0.25, nose_weight is 0.495 instead of 0.5, and the trackbars are 5.0 and 7.0 instead of
        /// 4.0 and 5.5. A change meant for both player setups has to be made in both methods.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            GarageSetup t = new GarageSetup();
            
            t.front.swaybar = 0.507f;   
            t.front.toe = 0.52f;
            t.front.height = 0.03125f; 
            t.front.spoiler = 0.4f;
            t.rear.swaybar = 0.0f;        // 0 Total. Open
            t.rear.toe = 0.5f;
            t.rear.height = 0.03125f;
            t.rear.spoiler = 1.0f;
            t.wheel_lf.spring = 0.625f;
            t.wheel_lf.bump = 0.5f;
            t.wheel_lf.rebound = 0.375f;
            t.wheel_lf.camber = 0.6f;
            t.wheel_lf.tire_pressure = 14.0f;            
            t.wheel_rf.spring = 0.5f;
            t.wheel_rf.bump = 0.5f;
            t.wheel_rf.rebound = 0.375f;
            t.wheel_rf.camber = 0.38f;
            t.wheel_rf.tire_pressure = 34.5f;
            t.wheel_lr.spring = 0.3f;
            t.wheel_lr.bump = 0.375f;
            t.wheel_lr.rebound = 0.5f;
            t.wheel_lr.camber = 0.4f;
            t.wheel_lr.tire_pressure = 14.0f;
            t.wheel_rr.spring = 0.5f;
            t.wheel_rr.bump = 0.375f;
            t.wheel_rr.rebound = 0.5f;
            t.wheel_rr.camber = 0.166667f;
            t.wheel_rr.tire_pressure = 34.0f;
            t.wheel_lock = 0.3428572f;
            t.brake_bias = 0.7f;
            t.gearbox_0 = 3.0f;
            t.gearbox_1 = 2.2f;
            t.gearbox_2 = 1.6f;
            t.gearbox_3 = 1.0f;
            t.gearbox_4 = 0.6f;
            t.gearbox_5 = 0.2f;
            t.gearbox_6 = 0.5f;            
            t.rear_end_ratio = 4.0f;
            t.wedge = 0.5f;
            t.left_weight = 0.542f;
            t.nose_weight = 0.495f;
            t.fuel_level = 22.0f;
            t.trim = 0.125f;
            // Here trackbar_r sits 2.0 above trackbar_l (5.0 to 7.0), against a gap of 1.5 in the
            // default (4.0 to 5.5).
            t.trackbar_l = 5.0f;
            t.trackbar_r = 7.0f;
            t.tilt = 0.0f;
            t.reserved0 = 0.0f;
            t.reserved1 = 0.0f;
            t.qualify_time = 0.0f;

            return t;
        }

        /// <summary>
        /// Setup for computer-driven cars, built the same way as the others but with its own
        /// values. It uses unequal front and rear swaybars, and all four tire pressures fall
        /// between 26.0 and 30.0.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAISetup()
        {
            GarageSetup t = new GarageSetup();
            
            t.front.swaybar = 0.435806f;
            t.front.toe = 0.5125f;
            // Both ride heights are 0.0 here, where the two player setups use 0.03125.
            t.front.height = 0.0f;
            t.front.spoiler = 0.5f;
            t.rear.swaybar = 0.4096f;
            t.rear.toe = 0.5f;
            t.rear.height = 0.0f;
            t.rear.spoiler = 1.0f;
            t.wheel_lf.spring = 0.5f;
            t.wheel_lf.bump = 0.346154f;
            t.wheel_lf.rebound = 0.423077f;
            t.wheel_lf.camber = 0.68f;
            t.wheel_lf.tire_pressure = 26.0f;
            t.wheel_rf.spring = 0.875f;
            t.wheel_rf.bump = 0.448718f;
            t.wheel_rf.rebound = 0.512821f;
            t.wheel_rf.camber = 0.3f;
            t.wheel_rf.tire_pressure = 30.0f;
            t.wheel_lr.spring = 0.5f;
            t.wheel_lr.bump = 0.166667f;
            t.wheel_lr.rebound = 0.294872f;
            t.wheel_lr.camber = 0.4f;
            t.wheel_lr.tire_pressure = 26.25f;
            t.wheel_rr.spring = 0.675f;
            t.wheel_rr.bump = 0.153846f;
            t.wheel_rr.rebound = 0.217949f;
            t.wheel_rr.camber = 0.166667f;
            t.wheel_rr.tire_pressure = 28.75f;
            t.wheel_lock = 0.610865f;
            t.brake_bias = 0.77f;
            t.gearbox_0 = 3.0f;
            t.gearbox_1 = 2.2f;
            t.gearbox_2 = 1.6f;
            t.gearbox_3 = 1.0f;
            t.gearbox_4 = 0.6f;
            t.gearbox_5 = 0.2f;
            t.gearbox_6 = 0.5f;       // same
            t.rear_end_ratio = 4.0f;
            t.wedge = 0.493f;
            t.left_weight = 0.542f;
            t.nose_weight = 0.51f;
            t.fuel_level = 22.0f;     // Same
            // For the AI, trim and both trackbars are 0.0, and tilt is 1.5 where the player setups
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
