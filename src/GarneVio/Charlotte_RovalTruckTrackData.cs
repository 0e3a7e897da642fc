/*
 * Provides three fixed garage setups for Charlotte_Roval in the truck league through
 * ID2DCarSetups: default, advanced and AI. Each getter allocates a new GarageSetup and assigns
 * literal values, so each call returns a separate object. The human setups are mirror-symmetric
 * left to right, while the AI setup is not. Charlotte_RovalXfinityTrackData repeats these numbers
 * except rear_end_ratio, which is 3.75 here.
 */
using NHostData;

namespace GarneVio
{
    public class Charlotte_RovalTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Every left corner equals its right counterpart here. The fronts share spring 0.875,
        /// camber 0.41 and pressure 20; the rears share spring 0.425, camber 0.466667 and pressure
        /// 17.
        /// </summary>
        GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            GarageSetup setup = new GarageSetup();

            // 0.5074226 is the stiffest front swaybar of the three setups, and the rear swaybar
            // stays at 0.
            setup.front.swaybar = 0.5074226f;
            setup.front.toe = 0.525f;
            setup.front.height = 0.0625f;
            setup.front.spoiler = 0.35f;
            setup.rear.swaybar = 0;
            setup.rear.toe = 0.6f;
            setup.rear.height = 0.0625f;
            setup.rear.spoiler = 1;
            setup.wheel_lf.spring = 0.875f;
            // Bump 0.2916667 and rebound 0.4166667 are shared by every corner and reused in the
            // advanced setup.
            setup.wheel_lf.bump = 0.2916667f;
            setup.wheel_lf.rebound = 0.4166667f;
            setup.wheel_lf.camber = 0.41f;
            setup.wheel_lf.tire_pressure = 20;
            setup.wheel_rf.spring = 0.875f;
            setup.wheel_rf.bump = 0.2916667f;
            setup.wheel_rf.rebound = 0.4166667f;
            setup.wheel_rf.camber = 0.41f;
            setup.wheel_rf.tire_pressure = 20;
            setup.wheel_lr.spring = 0.425f;
            setup.wheel_lr.bump = 0.2916667f;
            setup.wheel_lr.rebound = 0.4166667f;
            setup.wheel_lr.camber = 0.466667f;
            setup.wheel_lr.tire_pressure = 17;
            setup.wheel_rr.spring = 0.425f;
            setup.wheel_rr.bump = 0.2916667f;
            setup.wheel_rr.rebound = 0.4166667f;
            setup.wheel_rr.camber = 0.466667f;
            setup.wheel_rr.tire_pressure = 17;
            // wheel_lock 0.3428572 and brake_bias 0.85 are the same in the advanced setup.
            setup.wheel_lock = 0.3428572f;
            setup.brake_bias = 0.85f;
            setup.gearbox_0 = 2.8f;
            setup.gearbox_1 = 1.8f;
            setup.gearbox_2 = 1.3f;
            setup.gearbox_3 = 1.0f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            // rear_end_ratio 3.75 is repeated in all three setups of this class.
            setup.rear_end_ratio = 3.75f;
            setup.wedge = 0.5f;
            setup.left_weight = 0.5f;
            setup.nose_weight = 0.51f;
            setup.fuel_level = 22;
            setup.trim = 0;
            // Both trackbars and tilt are zero in every setup this class returns.
            setup.trackbar_l = 0;
            setup.trackbar_r = 0;
            setup.tilt = 0;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;

            return setup;
        }

        /// <summary>
        /// Differs from the default only in the front swaybar (0.1001129), a nonzero rear swaybar
        /// (0.0625), the springs (fronts 0.75, rears 0.5) and nose_weight 0.5.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            GarageSetup setup = new GarageSetup();

            setup.front.swaybar = 0.1001129f;
            setup.front.toe = 0.525f;
            setup.front.height = 0.0625f;
            setup.front.spoiler = 0.35f;
            setup.rear.swaybar = 0.0625f;
            setup.rear.toe = 0.6f;
            setup.rear.height = 0.0625f;
            setup.rear.spoiler = 1;
            // Front springs soften from 0.875 to 0.75 while rear springs stiffen from 0.425 to
            // 0.5, keeping left and right equal.
            setup.wheel_lf.spring = 0.75f;
            setup.wheel_lf.bump = 0.2916667f;
            setup.wheel_lf.rebound = 0.4166667f;
            setup.wheel_lf.camber = 0.41f;
            setup.wheel_lf.tire_pressure = 20;
            setup.wheel_rf.spring = 0.75f;
            setup.wheel_rf.bump = 0.2916667f;
            setup.wheel_rf.rebound = 0.4166667f;
            setup.wheel_rf.camber = 0.41f;
            setup.wheel_rf.tire_pressure = 20;
            setup.wheel_lr.spring = 0.5f;
            setup.wheel_lr.bump = 0.2916667f;
            setup.wheel_lr.rebound = 0.4166667f;
            setup.wheel_lr.camber = 0.466667f;
            setup.wheel_lr.tire_pressure = 17;
            setup.wheel_rr.spring = 0.5f;
            setup.wheel_rr.bump = 0.2916667f;
            setup.wheel_rr.rebound = 0.4166667f;
            setup.wheel_rr.camber = 0.466667f;
            setup.wheel_rr.tire_pressure = 17;
            setup.wheel_lock = 0.3428572f;
            setup.brake_bias = 0.85f;
            setup.gearbox_0 = 2.8f;
            setup.gearbox_1 = 1.8f;
            setup.gearbox_2 = 1.3f;
            setup.gearbox_3 = 1.0f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.75f;
            setup.wedge = 0.5f;
            setup.left_weight = 0.5f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 22;
            setup.trim = 0;
            setup.trackbar_l = 0;
            setup.trackbar_r = 0;
            setup.tilt = 0;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;

            return setup;
        }

        /// <summary>
        /// The AI setup breaks the left/right symmetry: right-side springs, tire pressures and
        /// front bump run higher than on the left.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAISetup()
        {
            GarageSetup setup = new GarageSetup();

            // Front and rear toe both become 0.5 and both ride heights become 0, unlike the human
            // setups.
            setup.front.swaybar = 0.435806f;
            setup.front.toe = 0.5f;
            setup.front.height = 0;
            setup.front.spoiler = 0.45f;
            setup.rear.swaybar = 0.178506f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0;
            setup.rear.spoiler = 1;
            setup.wheel_lf.spring = 0.725f;
            setup.wheel_lf.bump = 0.269231f;
            setup.wheel_lf.rebound = 0.410256f;
            setup.wheel_lf.camber = 0.655f;
            // Pressures of 26, 31.75, 27.25 and 31.75 sit well above the 20 and 17 of the other
            // setups.
            setup.wheel_lf.tire_pressure = 26;
            setup.wheel_rf.spring = 0.95f;
            setup.wheel_rf.bump = 0.333333f;
            setup.wheel_rf.rebound = 0.474359f;
            setup.wheel_rf.camber = 0.335f;
            setup.wheel_rf.tire_pressure = 31.75f;
            setup.wheel_lr.spring = 0.55f;
            setup.wheel_lr.bump = 0.230769f;
            setup.wheel_lr.rebound = 0.358974f;
            setup.wheel_lr.camber = 0.366667f;
            setup.wheel_lr.tire_pressure = 27.25f;
            setup.wheel_rr.spring = 0.85f;
            setup.wheel_rr.bump = 0.230769f;
            setup.wheel_rr.rebound = 0.358974f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 31.75f;
            // wheel_lock 0.8 and brake_bias 0.75 replace 0.3428572 and 0.85.
            setup.wheel_lock = 0.8f;
            setup.brake_bias = 0.75f;
            // The gear ratios match the other two setups.
            setup.gearbox_0 = 2.8f;
            setup.gearbox_1 = 1.8f;
            setup.gearbox_2 = 1.3f;
            setup.gearbox_3 = 1.0f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.75f;
            // wedge 0.456 and left_weight 0.542, together with nose_weight 0.51, are the
            // weight-distribution values here that are not 0.5.
            setup.wedge = 0.456f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.51f;
            setup.fuel_level = 22;
            setup.trim = 0;
            setup.trackbar_l = 0;
            setup.trackbar_r = 0;
            setup.tilt = 0;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;

            return setup;
        }
    }
}
