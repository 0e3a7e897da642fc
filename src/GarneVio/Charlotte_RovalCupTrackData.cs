/*
 * Gives the Cup league three garage setups for this track, each built fresh as an
 * NHostData.GarageSetup with every field set from literals. The default and advanced setups are
 * left-right symmetric on all four wheels, while the AI setup is not. No method reads input or
 * shared state, so call order does not matter. The implementations are explicit, so access is only
 * through ID2DCarSetups.
 */
namespace GarneVio
{
    /// <summary>
    /// Charlotte_Roval.GetLeagueSpecificTrackData returns a new instance of this class for
    /// DORNEMEX.LeagueType.CUP.
    /// </summary>
    public class Charlotte_RovalCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Front springs are 0.875 and rear 0.425. Spring, bump, rebound, camber and tire pressure
        /// are equal left and right, with pressures of 20 front and 17 rear. brake_bias 0.85 is
        /// above the 0.75 the AI setup uses.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup rv = new NHostData.GarageSetup();
            rv.front.swaybar = 0.5074226f;
            rv.front.toe = 0.525f;
            rv.front.height = 0.0625f;
            rv.front.spoiler = 0.35f;
            rv.rear.swaybar = 0f;
            // Rear toe 0.6 and front toe 0.525 are shared with the advanced setup; the AI setup
            // uses 0.5 at both ends.
            rv.rear.toe = 0.6f;
            rv.rear.height = 0.0625f;
            rv.rear.spoiler = 1f;
            rv.wheel_lf.spring = 0.875f;
            rv.wheel_lf.bump = 0.2916667f;
            rv.wheel_lf.rebound = 0.4166667f;
            rv.wheel_lf.camber = 0.41f;
            rv.wheel_lf.tire_pressure = 20f;
            rv.wheel_rf.spring = 0.875f;
            rv.wheel_rf.bump = 0.2916667f;
            rv.wheel_rf.rebound = 0.4166667f;
            rv.wheel_rf.camber = 0.41f;
            rv.wheel_rf.tire_pressure = 20f;
            rv.wheel_lr.spring = 0.425f;
            rv.wheel_lr.bump = 0.2916667f;
            rv.wheel_lr.rebound = 0.4166667f;
            rv.wheel_lr.camber = 0.466667f;
            rv.wheel_lr.tire_pressure = 17f;
            rv.wheel_rr.spring = 0.425f;
            rv.wheel_rr.bump = 0.2916667f;
            rv.wheel_rr.rebound = 0.4166667f;
            rv.wheel_rr.camber = 0.466667f;
            rv.wheel_rr.tire_pressure = 17f;
            rv.wheel_lock = 0.3428572f;
            rv.brake_bias = 0.85f;
            // Gear ratios 2.8, 1.8 and 1.3 and rear_end_ratio 3.7 are shared by all three setups
            // in this class. They differ from the 3, 2 and 1.4 ratios used by the truck and
            // Xfinity setups.
            rv.gearbox_0 = 2.8f;
            rv.gearbox_1 = 1.8f;
            rv.gearbox_2 = 1.3f;
            rv.gearbox_3 = 1f;
            rv.gearbox_4 = 0.6f;
            rv.gearbox_5 = 0.2f;
            rv.gearbox_6 = 0.5f;
            rv.rear_end_ratio = 3.7f;
            rv.wedge = 0.5f;
            rv.left_weight = 0.5f;
            rv.nose_weight = 0.51f;
            rv.fuel_level = 22f;
            // trim and both track bars are 0 in every setup of this class.
            rv.trim = 0f;
            rv.trackbar_l = 0f;
            rv.trackbar_r = 0f;
            rv.tilt = 0f;
            rv.reserved0 = 0f;
            rv.reserved1 = 0f;
            rv.qualify_time = 0f;
            return rv;
        }

        /// <summary>
        /// Changes from the default: front swaybar drops from 0.5074226 to 0.1001129 and rear
        /// swaybar rises from 0 to 0.0625. Front springs go from 0.875 to 0.75, rear springs from
        /// 0.425 to 0.5, and nose_weight from 0.51 to 0.5. Every other field matches the default,
        /// so this setup stays symmetric side to side.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup rv = new NHostData.GarageSetup();
            rv.front.swaybar = 0.1001129f;
            rv.front.toe = 0.525f;
            rv.front.height = 0.0625f;
            rv.front.spoiler = 0.35f;
            rv.rear.swaybar = 0.0625f;
            rv.rear.toe = 0.6f;
            rv.rear.height = 0.0625f;
            rv.rear.spoiler = 1f;
            rv.wheel_lf.spring = 0.75f;
            rv.wheel_lf.bump = 0.2916667f;
            rv.wheel_lf.rebound = 0.4166667f;
            rv.wheel_lf.camber = 0.41f;
            rv.wheel_lf.tire_pressure = 20f;
            rv.wheel_rf.spring = 0.75f;
            rv.wheel_rf.bump = 0.2916667f;
            rv.wheel_rf.rebound = 0.4166667f;
            rv.wheel_rf.camber = 0.41f;
            rv.wheel_rf.tire_pressure = 20f;
            rv.wheel_lr.spring = 0.5f;
            rv.wheel_lr.bump = 0.2916667f;
            rv.wheel_lr.rebound = 0.4166667f;
            rv.wheel_lr.camber = 0.466667f;
            rv.wheel_lr.tire_pressure = 17f;
            rv.wheel_rr.spring = 0.5f;
            rv.wheel_rr.bump = 0.2916667f;
            rv.wheel_rr.rebound = 0.4166667f;
            rv.wheel_rr.camber = 0.466667f;
            rv.wheel_rr.tire_pressure = 17f;
            rv.wheel_lock = 0.3428572f;
            rv.brake_bias = 0.85f;
            rv.gearbox_0 = 2.8f;
            rv.gearbox_1 = 1.8f;
            rv.gearbox_2 = 1.3f;
            rv.gearbox_3 = 1f;
            rv.gearbox_4 = 0.6f;
            rv.gearbox_5 = 0.2f;
            rv.gearbox_6 = 0.5f;
            rv.rear_end_ratio = 3.7f;
            rv.wedge = 0.5f;
            rv.left_weight = 0.5f;
            rv.nose_weight = 0.5f;
            rv.fuel_level = 22f;
            rv.trim = 0f;
            rv.trackbar_l = 0f;
            rv.trackbar_r = 0f;
            rv.tilt = 0f;
            rv.reserved0 = 0f;
            rv.reserved1 = 0f;
            rv.qualify_time = 0f;
            return rv;
        }

        /// <summary>
        /// Shares its suspension, tire pressure and weight values with the AI setups of
        /// CharlotteTruckTrackData and CharlotteXfinityTrackData. It uses this class's gearing
        /// (2.8, 1.8, 1.3 with rear_end_ratio 3.7) and a wheel_lock of 0.8 instead of 0.610865.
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
            // Unlike the two player setups here, the AI sides differ. Left-front camber is 0.655
            // against 0.335 on the right, and pressures are 26 and 27.25 on the left against 31.75
            // on the right.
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
            rv.wheel_lock = 0.8f;
            rv.brake_bias = 0.75f;
            rv.gearbox_0 = 2.8f;
            rv.gearbox_1 = 1.8f;
            rv.gearbox_2 = 1.3f;
            rv.gearbox_3 = 1f;
            rv.gearbox_4 = 0.6f;
            rv.gearbox_5 = 0.2f;
            rv.gearbox_6 = 0.5f;
            rv.rear_end_ratio = 3.7f;
            // wedge 0.456 and left_weight 0.542 replace the even 0.5 values used by the default
            // and advanced setups.
            rv.wedge = 0.456f;
            rv.left_weight = 0.542f;
            rv.nose_weight = 0.51f;
            rv.fuel_level = 22f;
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
