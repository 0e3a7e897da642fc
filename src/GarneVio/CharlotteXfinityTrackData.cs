/*
 * Returns fixed garage setups for the Xfinity league at this track: one default, one advanced and
 * one for AI cars. Every method creates a new NHostData.GarageSetup, fills each field with a
 * literal and hands it back, with no inputs, shared state or failure paths. The three methods are
 * implemented explicitly, so they are reachable only through an ID2DCarSetups reference.
 */
namespace GarneVio
{
    /// <summary>
    /// Its setups match CharlotteTruckTrackData field for field except rear_end_ratio in the
    /// default and advanced setups (3.33 here, 3.4 there). A tuning change meant for both leagues
    /// therefore has to be made in both classes.
    /// </summary>
    public class CharlotteXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Right tires run 50.5 and 50 against 20 and 20.25 on the left, and right-front camber is
        /// 0.375 against 0.615 on the left front. The 0.0625 ride heights and the 0.35 front and 1
        /// rear spoiler are shared with the advanced setup.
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
            // wheel_lock 0.3428572 and brake_bias 0.7 are the same in default and advanced, while
            // the AI setup uses 0.610865 and 0.75.
            rv.wheel_lock = 0.3428572f;
            rv.brake_bias = 0.7f;
            rv.gearbox_0 = 3f;
            rv.gearbox_1 = 2f;
            rv.gearbox_2 = 1.4f;
            rv.gearbox_3 = 1f;
            rv.gearbox_4 = 0.6f;
            rv.gearbox_5 = 0.2f;
            rv.gearbox_6 = 0.5f;
            // 3.33 is used in all three setups of this class.
            rv.rear_end_ratio = 3.33f;
            rv.wedge = 0.495f;
            rv.left_weight = 0.542f;
            rv.nose_weight = 0.5f;
            rv.fuel_level = 22f;
            rv.trim = 0.15f;
            // The track bars are the only non-spring fields that differ between the default and
            // advanced setups.
            rv.trackbar_l = 3f;
            rv.trackbar_r = 5f;
            rv.tilt = 0f;
            rv.reserved0 = 0f;
            rv.reserved1 = 0f;
            rv.qualify_time = 0f;
            return rv;
        }

        /// <summary>
        /// Springs are the main change from the default. Right front goes from 0.475 to 0.45, left
        /// rear rises from 0.375 to 0.5, and right rear from 0.575 to 0.7. Both track bars go up by
        /// 2, and every other field, including tire pressures and gearing, equals the default's.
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
            rv.rear_end_ratio = 3.33f;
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
        /// Set independently of the player setups: front and rear ride heights are 0, front spoiler
        /// is 0.45 and rear swaybar is 0.178506. The tire pressure gap shrinks to 26 and 27.25 on
        /// the left against 31.75 on the right. This method's values are identical to the truck
        /// class's AI setup.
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
            // wedge 0.456 and nose_weight 0.51 replace the player setups' 0.495 and 0.5, while
            // left_weight remains 0.542.
            rv.wedge = 0.456f;
            rv.left_weight = 0.542f;
            rv.nose_weight = 0.51f;
            rv.fuel_level = 22f;
            // trim and both track bars are 0 for AI cars, against 0.15 and nonzero track bars in
            // the default and advanced setups.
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
