/*
 * Supplies three fixed garage setups for the truck league at this track through ID2DCarSetups: a
 * default, an advanced and an AI setup. Each method builds a new NHostData.GarageSetup, assigns
 * every field from literals and returns it. The methods take no input and share no state, so they
 * can be called in any order. They are explicit interface implementations, so callers reach them
 * only through an ID2DCarSetups reference.
 */
namespace GarneVio
{
    /// <summary>
    /// Implements the same two interfaces as the other league setup classes, and has no members
    /// beyond the three setup builders.
    /// </summary>
    public class CharlotteTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Left and right sides are not mirrored. Left tires get 20 and 20.25 pressure against 50.5
        /// and 50 on the right, and camber and spring also differ side to side. Because each call
        /// constructs a fresh setup, a caller that edits the returned object changes only that one.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup rv = new NHostData.GarageSetup();
            rv.front.swaybar = 0.7724762f;
            rv.front.toe = 0.5f;
            rv.front.height = 0.0625f;
            rv.front.spoiler = 0.35f;
            rv.rear.swaybar = 0f;
            rv.rear.toe = 0.5f;
            rv.rear.height = 0.0625f;
            rv.rear.spoiler = 1f;
            rv.wheel_lf.spring = 0.65f;
            rv.wheel_lf.bump = 0.4583333f;
            rv.wheel_lf.rebound = 0.375f;
            rv.wheel_lf.camber = 0.615f;
            rv.wheel_lf.tire_pressure = 20f;
            rv.wheel_rf.spring = 0.475f;
            rv.wheel_rf.bump = 0.4583333f;
            rv.wheel_rf.rebound = 0.375f;
            rv.wheel_rf.camber = 0.375f;
            rv.wheel_rf.tire_pressure = 50.5f;
            rv.wheel_lr.spring = 0.375f;
            rv.wheel_lr.bump = 0.3333333f;
            rv.wheel_lr.rebound = 0.5833333f;
            rv.wheel_lr.camber = 0.6875f;
            rv.wheel_lr.tire_pressure = 20.25f;
            rv.wheel_rr.spring = 0.575f;
            rv.wheel_rr.bump = 0.3333333f;
            rv.wheel_rr.rebound = 0.5833333f;
            rv.wheel_rr.camber = 0.25f;
            rv.wheel_rr.tire_pressure = 50f;
            rv.wheel_lock = 0.3428572f;
            rv.brake_bias = 0.7f;
            // gearbox_0 through gearbox_5 step down from 3 to 0.2, while gearbox_6 is 0.5 and
            // breaks that order. The same seven values appear in all three setups in this file.
            rv.gearbox_0 = 3f;
            rv.gearbox_1 = 2f;
            rv.gearbox_2 = 1.4f;
            rv.gearbox_3 = 1f;
            rv.gearbox_4 = 0.6f;
            rv.gearbox_5 = 0.2f;
            rv.gearbox_6 = 0.5f;
            // Default and advanced use 3.4 here. This is the only field in which those two setups
            // differ from CharlotteXfinityTrackData, while the AI setup uses 3.33 like Xfinity.
            rv.rear_end_ratio = 3.4f;
            rv.wedge = 0.495f;
            rv.left_weight = 0.542f;
            rv.nose_weight = 0.5f;
            rv.fuel_level = 22f;
            rv.trim = 0.15f;
            // The default track bar pair is 3 and 5. The advanced setup raises both by 2 to 5 and
            // 7, and the AI setup sets both to 0.
            rv.trackbar_l = 3f;
            rv.trackbar_r = 5f;
            rv.tilt = 0f;
            // reserved0, reserved1 and qualify_time are zeroed explicitly, so every field of the
            // returned setup has a stated value whatever the constructor leaves.
            rv.reserved0 = 0f;
            rv.reserved1 = 0f;
            rv.qualify_time = 0f;
            return rv;
        }

        /// <summary>
        /// Matches the default setup except for three springs and the track bars. Right-front
        /// spring goes from 0.475 to 0.45, left-rear from 0.375 to 0.5, right-rear from 0.575 to
        /// 0.7, and the track bars from 3/5 to 5/7. The two methods hold separate literals, so
        /// editing a shared value in one does not change the other.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup rv = new NHostData.GarageSetup();
            rv.front.swaybar = 0.7724762f;
            rv.front.toe = 0.5f;
            rv.front.height = 0.0625f;
            rv.front.spoiler = 0.35f;
            rv.rear.swaybar = 0f;
            rv.rear.toe = 0.5f;
            rv.rear.height = 0.0625f;
            rv.rear.spoiler = 1f;
            rv.wheel_lf.spring = 0.65f;
            rv.wheel_lf.bump = 0.4583333f;
            rv.wheel_lf.rebound = 0.375f;
            rv.wheel_lf.camber = 0.615f;
            rv.wheel_lf.tire_pressure = 20f;
            rv.wheel_rf.spring = 0.45f;
            rv.wheel_rf.bump = 0.4583333f;
            rv.wheel_rf.rebound = 0.375f;
            rv.wheel_rf.camber = 0.375f;
            rv.wheel_rf.tire_pressure = 50.5f;
            rv.wheel_lr.spring = 0.5f;
            rv.wheel_lr.bump = 0.3333333f;
            rv.wheel_lr.rebound = 0.5833333f;
            rv.wheel_lr.camber = 0.6875f;
            rv.wheel_lr.tire_pressure = 20.25f;
            rv.wheel_rr.spring = 0.7f;
            rv.wheel_rr.bump = 0.3333333f;
            rv.wheel_rr.rebound = 0.5833333f;
            rv.wheel_rr.camber = 0.25f;
            rv.wheel_rr.tire_pressure = 50f;
            rv.wheel_lock = 0.3428572f;
            rv.brake_bias = 0.7f;
            rv.gearbox_0 = 3f;
            rv.gearbox_1 = 2f;
            rv.gearbox_2 = 1.4f;
            rv.gearbox_3 = 1f;
            rv.gearbox_4 = 0.6f;
            rv.gearbox_5 = 0.2f;
            rv.gearbox_6 = 0.5f;
            rv.rear_end_ratio = 3.4f;
            rv.wedge = 0.495f;
            rv.left_weight = 0.542f;
            rv.nose_weight = 0.5f;
            rv.fuel_level = 22f;
            rv.trim = 0.15f;
            rv.trackbar_l = 5f;
            rv.trackbar_r = 7f;
            rv.tilt = 0f;
            rv.reserved0 = 0f;
            rv.reserved1 = 0f;
            rv.qualify_time = 0f;
            return rv;
        }

        /// <summary>
        /// Differs from both player setups in most fields: both ride heights are 0, front spoiler
        /// is 0.45 against 0.35, and rear swaybar is nonzero. The tire pressure split narrows to 26
        /// and 27.25 left against 31.75 right. wheel_lock is 0.610865, brake_bias 0.75 and
        /// rear_end_ratio 3.33.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup rv = new NHostData.GarageSetup();
            rv.front.swaybar = 0.435806f;
            rv.front.toe = 0.5f;
            rv.front.height = 0f;
            rv.front.spoiler = 0.45f;
            rv.rear.swaybar = 0.178506f;
            rv.rear.toe = 0.5f;
            rv.rear.height = 0f;
            rv.rear.spoiler = 1f;
            rv.wheel_lf.spring = 0.725f;
            rv.wheel_lf.bump = 0.269231f;
            rv.wheel_lf.rebound = 0.410256f;
            rv.wheel_lf.camber = 0.655f;
            rv.wheel_lf.tire_pressure = 26f;
            rv.wheel_rf.spring = 0.95f;
            rv.wheel_rf.bump = 0.333333f;
            rv.wheel_rf.rebound = 0.474359f;
            rv.wheel_rf.camber = 0.335f;
            rv.wheel_rf.tire_pressure = 31.75f;
            rv.wheel_lr.spring = 0.55f;
            rv.wheel_lr.bump = 0.230769f;
            rv.wheel_lr.rebound = 0.358974f;
            rv.wheel_lr.camber = 0.366667f;
            rv.wheel_lr.tire_pressure = 27.25f;
            rv.wheel_rr.spring = 0.85f;
            rv.wheel_rr.bump = 0.230769f;
            rv.wheel_rr.rebound = 0.358974f;
            rv.wheel_rr.camber = 0.3f;
            rv.wheel_rr.tire_pressure = 31.75f;
            rv.wheel_lock = 0.610865f;
            rv.brake_bias = 0.75f;
            rv.gearbox_0 = 3f;
            rv.gearbox_1 = 2f;
            rv.gearbox_2 = 1.4f;
            rv.gearbox_3 = 1f;
            rv.gearbox_4 = 0.6f;
            rv.gearbox_5 = 0.2f;
            rv.gearbox_6 = 0.5f;
            rv.rear_end_ratio = 3.33f;
            // wedge 0.456 and nose_weight 0.51 differ from the player setups' 0.495 and 0.5, while
            // left_weight stays at 0.542 in all three.
            rv.wedge = 0.456f;
            rv.left_weight = 0.542f;
            rv.nose_weight = 0.51f;
            rv.fuel_level = 22f;
            // trim and both track bars are 0 for the AI, against 0.15 and nonzero track bars in
            // the player setups.
            rv.trim = 0f;
            rv.trackbar_l = 0f;
            rv.trackbar_r = 0f;
            rv.tilt = 0f;
            rv.reserved0 = 0f;
            rv.reserved1 = 0f;
            rv.qualify_time = 0f;
            return rv;
        }
    }
}
