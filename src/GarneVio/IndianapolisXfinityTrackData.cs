/*
 * Supplies the three garage setups for the Xfinity league at this track, each reached through an
 * explicit ID2DCarSetups implementation. Field by field, the default and advanced methods return
 * the same values as the truck league's default and advanced setups at the same track. The AI
 * setup matches the truck AI setup except for rear_end_ratio (3.25 here, 3.33 there). Because the
 * values are repeated literals rather than shared code, tuning one league leaves the other
 * unchanged. Each call builds and returns a new GarageSetup, and the class holds no state.
 */
using DORNEMEX;

namespace GarneVio
{
    //XFINITY ===========================================================================================================
    public class IndianapolisXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Empty constructor; the object has no fields, so any instance returns the same setups.
        /// </summary>
        public IndianapolisXfinityTrackData() { }

        /// <summary>
        /// Beginner setup. Both ride heights are 0.03125, the front spoiler is 0.35 and the rear
        /// spoiler 1, and tyre pressures are 18 on the left against 40 and 39.75 on the right.
        /// Since these are separate literals, editing them here does not change the truck default.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()//"Balanced - beginner - trucks copy
        {
            NHostData.GarageSetup s = new NHostData.GarageSetup();
            s.front.swaybar = 0.5074226f;
            s.front.toe = 0.5125f;
            s.front.height = 0.03125f;
            s.front.spoiler = 0.35f;
            s.rear.swaybar = 0f;
            s.rear.toe = 0.5f;
            s.rear.height = 0.03125f;
            s.rear.spoiler = 1f;
            s.wheel_lf.spring = 0.625f;
            s.wheel_lf.bump = 0.5f;
            s.wheel_lf.rebound = 0.375f;
            s.wheel_lf.camber = 0.61f;
            s.wheel_lf.tire_pressure = 18f;
            s.wheel_rf.spring = 0.5f;
            s.wheel_rf.bump = 0.5f;
            s.wheel_rf.rebound = 0.375f;
            s.wheel_rf.camber = 0.38f;
            s.wheel_rf.tire_pressure = 40f;
            // The left-rear spring (0.3) is the lowest of the four, and the rear wheels swap the
            // front's bump/rebound pair: 0.375/0.5 instead of 0.5/0.375.
            s.wheel_lr.spring = 0.3f;
            s.wheel_lr.bump = 0.375f;
            s.wheel_lr.rebound = 0.5f;
            s.wheel_lr.camber = 0.633333f;
            s.wheel_lr.tire_pressure = 18f;
            s.wheel_rr.spring = 0.55f;
            s.wheel_rr.bump = 0.375f;
            s.wheel_rr.rebound = 0.5f;
            s.wheel_rr.camber = 0.3f;
            s.wheel_rr.tire_pressure = 39.75f;
            s.wheel_lock = 0.285714f; //Brake 
            s.brake_bias = 0.7f;
            s.gearbox_0 = 3f;
            s.gearbox_1 = 2f;
            s.gearbox_2 = 1.4f;
            s.gearbox_3 = 1f;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5f;
            // rear_end_ratio is 3.25 in all three setups of this class.
            s.rear_end_ratio = 3.25f;
            // The advanced setup lowers wedge to 0.498 and nose_weight to 0.495, and keeps
            // left_weight at 0.542.
            s.wedge = 0.5f;
            s.left_weight = 0.542f;
            s.nose_weight = 0.5f;
            s.fuel_level = 22f;
            s.trim = 0.15f;
            s.trackbar_l = 5.5f;
            s.trackbar_r = 6.5f;
            s.tilt = 0f;
            s.reserved0 = 0f;
            s.reserved1 = 0f;
            s.qualify_time = 0f;

            return s;
        }

        /// <summary>
        /// Advanced setup. Compared with the beginner one above, it lowers the left-front spring to
        /// 0.6 and the right-front spring to 0.3875, raises the right-rear spring to 0.6, and moves
        /// trackbar_l/trackbar_r from 5.5/6.5 to 6/7.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()//"Balanced - advanced - trucks copy
        {
            NHostData.GarageSetup s = new NHostData.GarageSetup();
            s.front.swaybar = 0.5074226f;
            s.front.toe = 0.5125f;
            s.front.height = 0.03125f;
            s.front.spoiler = 0.35f;
            s.rear.swaybar = 0f;
            s.rear.toe = 0.5f;
            s.rear.height = 0.03125f;
            s.rear.spoiler = 1f;
            s.wheel_lf.spring = 0.6f;
            s.wheel_lf.bump = 0.5f;
            s.wheel_lf.rebound = 0.375f;
            s.wheel_lf.camber = 0.61f;
            s.wheel_lf.tire_pressure = 18f;
            s.wheel_rf.spring = 0.3875f;
            s.wheel_rf.bump = 0.5f;
            s.wheel_rf.rebound = 0.375f;
            s.wheel_rf.camber = 0.38f;
            s.wheel_rf.tire_pressure = 40f;
            s.wheel_lr.spring = 0.3f;
            s.wheel_lr.bump = 0.375f;
            s.wheel_lr.rebound = 0.5f;
            s.wheel_lr.camber = 0.633333f;
            s.wheel_lr.tire_pressure = 18f;
            s.wheel_rr.spring = 0.6f;
            s.wheel_rr.bump = 0.375f;
            s.wheel_rr.rebound = 0.5f;
            s.wheel_rr.camber = 0.3f;
            s.wheel_rr.tire_pressure = 39.75f;
            s.wheel_lock = 0.285714f; //Brake 
            s.brake_bias = 0.7f;
            s.gearbox_0 = 3f;
            s.gearbox_1 = 2f;
            s.gearbox_2 = 1.4f;
            s.gearbox_3 = 1f;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5f;
            s.rear_end_ratio = 3.25f;
            s.wedge = 0.498f;
            s.left_weight = 0.542f;
            s.nose_weight = 0.495f;
            s.fuel_level = 22f;
            s.trim = 0.15f;
            s.trackbar_l = 6f;
            s.trackbar_r = 7f;
            s.tilt = 0f;
            s.reserved0 = 0f;
            s.reserved1 = 0f;
            s.qualify_time = 0f;
            return s;
        }

        /// <summary>
        /// Computer-driver setup. It zeroes both ride heights, sets all four tyre pressures to 27
        /// and bump to 0.6 on every wheel, uses rebound 0.417 at the front and 0.292 at the rear,
        /// and sets trackbars to 0 and 3. Its tilt of 1.5 is the only non-zero tilt in this class.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()//"Balanced - Computer - rear drive - custom
        {
            NHostData.GarageSetup s = new NHostData.GarageSetup();
            s.front.swaybar = 0.6752603f;
            s.front.toe = 0.5125f;
            s.front.height = 0f;
            s.front.spoiler = 0.35f;
            s.rear.swaybar = 0f;
            s.rear.toe = 0.5f;
            s.rear.height = 0f;
            s.rear.spoiler = 1f;
            s.wheel_lf.spring = 0.75f;
            s.wheel_lf.bump = 0.6f;
            s.wheel_lf.rebound = 0.417f;
            s.wheel_lf.camber = 0.63f;
            s.wheel_lf.tire_pressure = 27f;
            s.wheel_rf.spring = 0.625f;
            s.wheel_rf.bump = 0.6f;
            s.wheel_rf.rebound = 0.417f;
            s.wheel_rf.camber = 0.33f;
            s.wheel_rf.tire_pressure = 27f;
            s.wheel_lr.spring = 0.5f;
            s.wheel_lr.bump = 0.6f;
            s.wheel_lr.rebound = 0.292f;
            s.wheel_lr.camber = 0.633333f;
            s.wheel_lr.tire_pressure = 27f;
            s.wheel_rr.spring = 0.625f;
            s.wheel_rr.bump = 0.6f;
            s.wheel_rr.rebound = 0.292f;
            s.wheel_rr.camber = 0.3f;
            s.wheel_rr.tire_pressure = 27f;
            s.wheel_lock = 0.285714f; //Brake 
            s.brake_bias = 0.7f;
            s.gearbox_0 = 3f;
            s.gearbox_1 = 2f;
            s.gearbox_2 = 1.4f;
            s.gearbox_3 = 1f;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5f;
            // Kept at the same 3.25 as the player setups, whereas the truck AI setup at this track
            // uses 3.33.
            s.rear_end_ratio = 3.25f;
            s.wedge = 0.5f;
            s.left_weight = 0.542f;
            s.nose_weight = 0.503f;
            s.fuel_level = 22f;
            // trim is 0.075, half the 0.15 used by the default and advanced setups.
            s.trim = 0.075f;
            s.trackbar_l = 0f;
            s.trackbar_r = 3f;
            s.tilt = 1.5f;
            s.reserved0 = 0f;
            s.reserved1 = 0f;
            s.qualify_time = 0f;
            return s;
        }
    }
}
