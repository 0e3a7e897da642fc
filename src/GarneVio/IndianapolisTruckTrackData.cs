/*
 * Supplies three fixed garage setups for the truck league at this track: a beginner default, an
 * advanced variant and one for computer drivers. Each method is an explicit implementation of
 * ID2DCarSetups, so callers can reach it only through that interface. Each call builds a new
 * GarageSetup from literal values and returns it. The class has no fields, so the three methods
 * share no state and can be called in any order and any number of times.
 */
using DORNEMEX;

namespace GarneVio
{
    //LEAGUE SPECIFIC === TRUCK =============================================================================================
    public class IndianapolisTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Empty parameterless constructor; an instance carries no data, so one object can answer
        /// any number of setup requests.
        /// </summary>
        public IndianapolisTruckTrackData() { }

        /// <summary>
        /// Beginner setup. Left-side tyre pressures (18) are well below the right side's (40 front,
        /// 39.75 rear). The advanced setup below differs from this one only in three spring values,
        /// wedge, nose_weight and the two trackbar values.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()//"Balanced - beginner - trucks default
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
            // Seven gearbox slots are filled. Slots 0 to 5 descend 3, 2, 1.4, 1, 0.6, 0.2, while
            // gearbox_6 is 0.5, so code here should not assume the slots are sorted.
            s.gearbox_0 = 3f;
            s.gearbox_1 = 2f;
            s.gearbox_2 = 1.4f;
            s.gearbox_3 = 1f;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5f;
            s.rear_end_ratio = 3.25f;
            s.wedge = 0.5f;
            s.left_weight = 0.542f;
            s.nose_weight = 0.5f;
            s.fuel_level = 22f;
            s.trim = 0.15f;
            // trackbar_r sits 1 above trackbar_l (5.5 vs 6.5); the advanced setup raises both by
            // 0.5, to 6 and 7, and keeps the same gap.
            s.trackbar_l = 5.5f;
            s.trackbar_r = 6.5f;
            s.tilt = 0f;
            s.reserved0 = 0f;
            s.reserved1 = 0f;
            s.qualify_time = 0f;

            return s;
        }

        /// <summary>
        /// Advanced variant of the beginner setup. Traced against it: left-front spring goes from
        /// 0.625 to 0.6, right-front spring from 0.5 to 0.3875, right-rear spring from 0.55 to 0.6,
        /// wedge from 0.5 to 0.498, nose_weight from 0.5 to 0.495, and trackbars from 5.5/6.5 to
        /// 6/7. Every other value is the same, so a change meant for both setups must be made in
        /// both methods.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()//"Balanced - advanced - trucks default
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
            // wedge and nose_weight are each lowered slightly from the beginner's 0.5, while
            // left_weight stays at 0.542.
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
        /// Setup for computer-driven trucks. Unlike the two player setups, it zeroes both ride
        /// heights and uses 27 for all four tyre pressures. It raises the front swaybar to
        /// 0.6752603, uses 0.075 trim (half of 0.15) and trackbars of 0 and 3, and is the only one
        /// of the three with a non-zero tilt (1.5).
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
            // Every wheel gets bump 0.6; rebound is 0.417 on the front wheels and 0.292 on the
            // rear.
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
            // This is 3.33, against 3.25 in the player setups. The Xfinity AI setup at this track
            // uses 3.25, and that is the only value that separates the two AI setups.
            s.rear_end_ratio = 3.33f;
            s.wedge = 0.5f;
            s.left_weight = 0.542f;
            s.nose_weight = 0.503f;
            s.fuel_level = 22f;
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
