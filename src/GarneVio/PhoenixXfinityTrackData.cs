/*
 * Supplies this league's three garage setups at one track: default, advanced and AI. Each is built
 * as a new GarageSetup from literal values on every call, with no shared state between the
 * methods. Every value matches the corresponding one in PhoenixTruckTrackData, so the two leagues
 * get identical setups here unless one of the classes is edited.
 */
using NHostData;

namespace GarneVio
{
    /// <summary>
    /// Xfinity Series Garage Setup.
    /// </summary>
    public class PhoenixXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {        
        /// <summary>
        /// Returns a new object per call, so edits a caller makes to it never carry over to later
        /// calls. The method is reachable only through an ID2DCarSetups reference because it is an
        /// explicit interface implementation.
        /// </summary>
        GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            // Ride Height: 15 total (Weight Jack: 6.5 LB RF + 6.5 LB LR).
            // 20 - 5 (chassis weight (NA4S)) - 0 Fuel = 15.
            GarageSetup t = new GarageSetup();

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
            // The left tires get 14.0 and the right tires 34.5 front and 34.0 rear. These are
            // plain pressure figures, not the small fractions used for spring, bump, rebound and
            // camber.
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
            // The default and advanced setups share these wheel_lock and brake_bias values; the AI
            // setup uses 0.610865 and 0.77.
            t.wheel_lock = 0.3428572f;
            t.brake_bias = 0.7f;
            // The gear values descend from 3.0 down to 0.2 across gearbox_0 to gearbox_5;
            // gearbox_6 holds 0.5 in every setup here.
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
            // fuel_level 22.0 and left_weight 0.542 are the same in all three setups of this
            // class.
            t.fuel_level = 22.0f;
            t.trim = 0.125f;                // Same
            t.trackbar_l = 4.0f;
            t.trackbar_r = 5.5f;
            t.tilt = 0.0f;
            // The reserved fields and qualify_time are always written as zero rather than left at
            // whatever GarageSetup starts with.
            t.reserved0 = 0.0f;
            t.reserved1 = 0.0f;
            t.qualify_time = 0.0f;

            return t;
        }

        /// <summary>
        /// Differs from the default setup in only four values: right-rear camber 0.166667,
        /// nose_weight 0.495, trackbar_l 5.0 and trackbar_r 7.0. Everything else is copied line for
        /// line, so shared changes must be repeated in both methods.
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
            // The trackbar gap widens to 2.0 (5.0 to 7.0), from 1.5 in the default (4.0 to 5.5).
            t.trackbar_l = 5.0f;
            t.trackbar_r = 7.0f;
            t.tilt = 0.0f;
            t.reserved0 = 0.0f;
            t.reserved1 = 0.0f;
            t.qualify_time = 0.0f;

            return t;
        }

        /// <summary>
        /// Setup handed to computer-driven cars. Compared with the player setups, it stiffens the
        /// right-front spring to 0.875, gives the rear a nonzero swaybar and uses tire pressures
        /// from 26.0 to 30.0 on all four corners.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAISetup()
        {
            GarageSetup t = new GarageSetup();
            
            t.front.swaybar = 0.435806f;
            t.front.toe = 0.5125f;
            // The AI's front and rear ride heights are both 0.0, instead of the 0.03125 used for
            // the player.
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
            // For the AI, trim and trackbars are zero and tilt is 1.5, the only setup in this
            // class with a nonzero tilt.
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
