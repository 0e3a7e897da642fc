/*
 * Supplies three garage setups for the cup league at this track through ID2DCarSetups: an untuned
 * beginner default, a semi-tuned variant and one for computer drivers.
 * Iowa.GetLeagueSpecificTrackData creates a new instance of this class for the CUP league. Each
 * call builds and returns a new GarageSetup from literals, and the class keeps no fields or shared
 * state between calls.
 */
using DORNEMEX;

namespace GarneVio
{
    //CUP ==================================================================================================================
    public class IowaCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        public IowaCupTrackData() { }

        /// <summary>
        /// Untuned beginner setup. Compared with the truck setups in this document, it uses front
        /// toe 0.525 instead of 0.5125 and front spoiler 0.4 instead of 0.35. Its tyre pressures
        /// are 12 on the left and 30.5/30 on the right, gearbox_1 and gearbox_2 are 2.2 and 1.6
        /// instead of 2 and 1.4, and rear_end_ratio is 3.89.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()//"Balanced - beginner - cup - untuned
        {
            NHostData.GarageSetup s = new NHostData.GarageSetup();
            s.front.swaybar = 0.5074226f;
            s.front.toe = 0.525f;
            s.front.height = 0.03125f;
            s.front.spoiler = 0.4f;
            s.rear.swaybar = 0f;
            s.rear.toe = 0.5f;
            s.rear.height = 0.03125f;
            s.rear.spoiler = 1f;
            s.wheel_lf.spring = 0.625f;
            s.wheel_lf.bump = 0.5f;
            s.wheel_lf.rebound = 0.375f;
            s.wheel_lf.camber = 0.605f;
            s.wheel_lf.tire_pressure = 12f;
            // The right-front spring (0.375) is set well below the left-front (0.625), and the
            // right-rear (0.6) well above the left-rear (0.325).
            s.wheel_rf.spring = 0.375f;
            s.wheel_rf.bump = 0.5f;
            s.wheel_rf.rebound = 0.375f;
            s.wheel_rf.camber = 0.38f;
            s.wheel_rf.tire_pressure = 30.5f;
            s.wheel_lr.spring = 0.325f;
            s.wheel_lr.bump = 0.375f;
            s.wheel_lr.rebound = 0.5f;
            // Left-rear camber is 0.5 here, where the truck setups use 0.633333; right-rear camber
            // is 0.333333.
            s.wheel_lr.camber = 0.5f;
            s.wheel_lr.tire_pressure = 12f;
            s.wheel_rr.spring = 0.6f;
            s.wheel_rr.bump = 0.375f;
            s.wheel_rr.rebound = 0.5f;
            s.wheel_rr.camber = 0.333333f;
            s.wheel_rr.tire_pressure = 30f;
            s.wheel_lock = 0.2857143f; //Brake 
            s.brake_bias = 0.7f;
            s.gearbox_0 = 3f;
            s.gearbox_1 = 2.2f;
            s.gearbox_2 = 1.6f;
            s.gearbox_3 = 1f;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5f;
            s.rear_end_ratio = 3.89f;
            // Of these three weight values, the semi-tuned setup changes only nose_weight,
            // lowering it to 0.495.
            s.wedge = 0.5f;
            s.left_weight = 0.542f;
            s.nose_weight = 0.501f;
            s.fuel_level = 22f;
            s.trim = 0.15f;
            // The trackbars are 3.5 and 5.5, a gap of 2. The semi-tuned setup raises both by 2, to
            // 5.5 and 7.5, and keeps the gap.
            s.trackbar_l = 3.5f;
            s.trackbar_r = 5.5f;
            s.tilt = 0f;
            s.reserved0 = 0f;
            s.reserved1 = 0f;
            s.qualify_time = 0f;
            return s;
        }

        /// <summary>
        /// Semi-tuned setup. It is identical to the untuned one above except for nose_weight (0.501
        /// to 0.495) and trackbar_l/trackbar_r (3.5/5.5 to 5.5/7.5), so any edit meant for both
        /// must be repeated in both methods.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()//"Balanced - beginner - cup - semi-tuned
        {
            NHostData.GarageSetup s = new NHostData.GarageSetup();
            s.front.swaybar = 0.5074226f;
            s.front.toe = 0.525f;
            s.front.height = 0.03125f;
            s.front.spoiler = 0.4f;
            s.rear.swaybar = 0f;
            s.rear.toe = 0.5f;
            s.rear.height = 0.03125f;
            s.rear.spoiler = 1f;
            s.wheel_lf.spring = 0.625f;
            s.wheel_lf.bump = 0.5f;
            s.wheel_lf.rebound = 0.375f;
            s.wheel_lf.camber = 0.605f;
            s.wheel_lf.tire_pressure = 12f;
            s.wheel_rf.spring = 0.375f;
            s.wheel_rf.bump = 0.5f;
            s.wheel_rf.rebound = 0.375f;
            s.wheel_rf.camber = 0.38f;
            s.wheel_rf.tire_pressure = 30.5f;
            s.wheel_lr.spring = 0.325f;
            s.wheel_lr.bump = 0.375f;
            s.wheel_lr.rebound = 0.5f;
            s.wheel_lr.camber = 0.5f;
            s.wheel_lr.tire_pressure = 12f;
            s.wheel_rr.spring = 0.6f;
            s.wheel_rr.bump = 0.375f;
            s.wheel_rr.rebound = 0.5f;
            s.wheel_rr.camber = 0.333333f;
            s.wheel_rr.tire_pressure = 30f;
            s.wheel_lock = 0.2857143f; //Brake 
            s.brake_bias = 0.7f;
            s.gearbox_0 = 3f;
            s.gearbox_1 = 2.2f;
            s.gearbox_2 = 1.6f;
            s.gearbox_3 = 1f;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5f;
            s.rear_end_ratio = 3.89f;
            s.wedge = 0.5f;
            s.left_weight = 0.542f;
            s.nose_weight = 0.495f;
            s.fuel_level = 22f;
            s.trim = 0.15f;
            s.trackbar_l = 5.5f;
            s.trackbar_r = 7.5f;
            s.tilt = 0f;
            s.reserved0 = 0f;
            s.reserved1 = 0f;
            s.qualify_time = 0f;
            return s;
        }

        /// <summary>
        /// Computer-driver setup. It zeroes both ride heights, raises pressures to 27 front and 28
        /// rear, and lowers wheel_lock to 0.2571429 and trim to 0.1. It also sets trackbars to 0
        /// and 3 and keeps tilt at 0.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()//"Balanced - Computer - rear drive - custom
        {
            NHostData.GarageSetup s = new NHostData.GarageSetup();
            s.front.swaybar = 0.5074226f;
            s.front.toe = 0.525f;
            s.front.height = 0f;
            s.front.spoiler = 0.4f;
            s.rear.swaybar = 0f;
            s.rear.toe = 0.5f;
            s.rear.height = 0f;
            s.rear.spoiler = 1f;
            s.wheel_lf.spring = 0.625f;
            s.wheel_lf.bump = 0.6f;
            s.wheel_lf.rebound = 0.417f;
            s.wheel_lf.camber = 0.625f;
            s.wheel_lf.tire_pressure = 27f;
            // On the right-side wheels, bump is 0.4166667 and rebound 0.5833333, while the left
            // front uses 0.6/0.417 and the left rear 0.6/0.4166667.
            s.wheel_rf.spring = 0.375f;
            s.wheel_rf.bump = 0.4166667f;
            s.wheel_rf.rebound = 0.5833333f;
            s.wheel_rf.camber = 0.325f;
            s.wheel_rf.tire_pressure = 27f;
            s.wheel_lr.spring = 0.45f;
            s.wheel_lr.bump = 0.6f;
            s.wheel_lr.rebound = 0.4166667f;
            s.wheel_lr.camber = 0.5f;
            s.wheel_lr.tire_pressure = 28f;
            // Right-rear spring 0.7 is the highest spring value in this class; the left-rear
            // spring here is 0.45, up from 0.325 in the player setups.
            s.wheel_rr.spring = 0.7f;
            s.wheel_rr.bump = 0.4166667f;
            s.wheel_rr.rebound = 0.5833333f;
            s.wheel_rr.camber = 0.333333f;
            s.wheel_rr.tire_pressure = 28f;
            s.wheel_lock = 0.2571429f; //Brake 
            s.brake_bias = 0.7f;
            s.gearbox_0 = 3f;
            s.gearbox_1 = 2.2f;
            s.gearbox_2 = 1.6f;
            s.gearbox_3 = 1f;
            s.gearbox_4 = 0.6f;
            s.gearbox_5 = 0.2f;
            s.gearbox_6 = 0.5f;
            // Gear ratios and rear_end_ratio (3.89) are the same in all three cup setups, so only
            // chassis, tyre and weight values separate them.
            s.rear_end_ratio = 3.89f;
            s.wedge = 0.5f;
            s.left_weight = 0.542f;
            s.nose_weight = 0.505f;
            s.fuel_level = 22f;
            s.trim = 0.1f;
            s.trackbar_l = 0f;
            s.trackbar_r = 3f;
            s.tilt = 0f;
            s.reserved0 = 0f;
            s.reserved1 = 0f;
            s.qualify_time = 0f;
            return s;
        }
    }
}
