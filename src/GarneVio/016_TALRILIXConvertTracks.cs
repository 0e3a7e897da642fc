/*
 * Supplies fixed per-track data for two tracks. Three stateless classes hand out garage setups for
 * Chicagoland by league, and the Darlington class does three jobs: it adjusts AI and physics
 * objects in place, maps a league to its track-data object, and maps a skill level to a skill
 * table. Each setup method builds a new GarageSetup from literals, so nothing is shared between
 * calls or instances. In both Darlington tweak methods the shared preset helpers run before the
 * per-league branches that follow them, so those later league values win. League or skill values
 * outside the handled cases make the lookup methods return null.
 */
namespace GarneVio
{
    /// <summary>
    /// Holds no state. Its setup methods are explicit interface implementations, so they can only
    /// be reached through an ID2DCarSetups reference, never through a ChicagolandCupTrackData
    /// variable.
    /// </summary>
    public class ChicagolandCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        public ChicagolandCupTrackData()
        {
        }

        /// <summary>
        /// Builds the default setup by assigning every field from literals. Left tires get 19 and
        /// right tires 46 pressure. trackbar_r sits exactly 1 above trackbar_l (4.75 and 5.75). The
        /// Xfinity default below uses the same numbers, and the truck default differs only in
        /// rear_end_ratio.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            // A fresh GarageSetup is made on each call, so a caller that edits the returned setup
            // cannot change what the next call returns.
            NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
            garageSetup.front.swaybar = 0.7724762f;
            garageSetup.front.toe = 0.5f;
            garageSetup.front.height = 0.0625f;
            garageSetup.front.spoiler = 0.35f;
            garageSetup.rear.swaybar = 0f;
            garageSetup.rear.toe = 0.5f;
            garageSetup.rear.height = 0.0625f;
            garageSetup.rear.spoiler = 1f;
            garageSetup.wheel_lf.spring = 0.625f;
            garageSetup.wheel_lf.bump = 0.5f;
            garageSetup.wheel_lf.rebound = 0.375f;
            garageSetup.wheel_lf.camber = 0.61f;
            garageSetup.wheel_lf.tire_pressure = 19f;
            garageSetup.wheel_rf.spring = 0.325f;
            garageSetup.wheel_rf.bump = 0.5f;
            garageSetup.wheel_rf.rebound = 0.375f;
            garageSetup.wheel_rf.camber = 0.38f;
            garageSetup.wheel_rf.tire_pressure = 46f;
            garageSetup.wheel_lr.spring = 0.25f;
            garageSetup.wheel_lr.bump = 0.375f;
            garageSetup.wheel_lr.rebound = 0.5f;
            // The rear camber pair (0.633333 left, 0.3 right) is the same in all nine setups of
            // this file, while the front camber values vary between setups.
            garageSetup.wheel_lr.camber = 0.633333f;
            garageSetup.wheel_lr.tire_pressure = 19f;
            garageSetup.wheel_rr.spring = 0.525f;
            garageSetup.wheel_rr.bump = 0.375f;
            garageSetup.wheel_rr.rebound = 0.5f;
            garageSetup.wheel_rr.camber = 0.3f;
            garageSetup.wheel_rr.tire_pressure = 46f;
            garageSetup.wheel_lock = 0.285714f;
            garageSetup.brake_bias = 0.65f;
            // gearbox_0 through gearbox_6 carry the same seven values in every setup here, so a
            // gearing change has to be repeated in all nine methods to keep them matching.
            garageSetup.gearbox_0 = 3f;
            garageSetup.gearbox_1 = 2f;
            garageSetup.gearbox_2 = 1.4f;
            garageSetup.gearbox_3 = 1f;
            garageSetup.gearbox_4 = 0.6f;
            garageSetup.gearbox_5 = 0.2f;
            garageSetup.gearbox_6 = 0.5f;
            garageSetup.rear_end_ratio = 3.4f;
            garageSetup.wedge = 0.5f;
            // left_weight 0.542 and fuel_level 22 are also shared by all nine setups.
            garageSetup.left_weight = 0.542f;
            garageSetup.nose_weight = 0.5f;
            garageSetup.fuel_level = 22f;
            garageSetup.trim = 0.125f;
            garageSetup.trackbar_l = 4.75f;
            garageSetup.trackbar_r = 5.75f;
            garageSetup.tilt = 0f;
            garageSetup.reserved0 = 0f;
            garageSetup.reserved1 = 0f;
            garageSetup.qualify_time = 0f;
            return garageSetup;
        }

        /// <summary>
        /// Differs from the default in exactly six fields. front.swaybar drops from 0.7724762 to
        /// 0.6752603, wheel_lr.spring rises from 0.25 to 0.35, and wheel_rr.spring rises from 0.525
        /// to 0.55. wedge goes from 0.5 to 0.49, and the trackbars move from 4.75/5.75 to 5.5/6.5,
        /// keeping the 1.0 gap between the sides. Every other field repeats the default.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
            garageSetup.front.swaybar = 0.6752603f;
            garageSetup.front.toe = 0.5f;
            garageSetup.front.height = 0.0625f;
            garageSetup.front.spoiler = 0.35f;
            garageSetup.rear.swaybar = 0f;
            garageSetup.rear.toe = 0.5f;
            garageSetup.rear.height = 0.0625f;
            garageSetup.rear.spoiler = 1f;
            garageSetup.wheel_lf.spring = 0.625f;
            garageSetup.wheel_lf.bump = 0.5f;
            garageSetup.wheel_lf.rebound = 0.375f;
            garageSetup.wheel_lf.camber = 0.61f;
            garageSetup.wheel_lf.tire_pressure = 19f;
            garageSetup.wheel_rf.spring = 0.325f;
            garageSetup.wheel_rf.bump = 0.5f;
            garageSetup.wheel_rf.rebound = 0.375f;
            garageSetup.wheel_rf.camber = 0.38f;
            garageSetup.wheel_rf.tire_pressure = 46f;
            garageSetup.wheel_lr.spring = 0.35f;
            garageSetup.wheel_lr.bump = 0.375f;
            garageSetup.wheel_lr.rebound = 0.5f;
            garageSetup.wheel_lr.camber = 0.633333f;
            garageSetup.wheel_lr.tire_pressure = 19f;
            garageSetup.wheel_rr.spring = 0.55f;
            garageSetup.wheel_rr.bump = 0.375f;
            garageSetup.wheel_rr.rebound = 0.5f;
            garageSetup.wheel_rr.camber = 0.3f;
            garageSetup.wheel_rr.tire_pressure = 46f;
            garageSetup.wheel_lock = 0.285714f;
            garageSetup.brake_bias = 0.65f;
            garageSetup.gearbox_0 = 3f;
            garageSetup.gearbox_1 = 2f;
            garageSetup.gearbox_2 = 1.4f;
            garageSetup.gearbox_3 = 1f;
            garageSetup.gearbox_4 = 0.6f;
            garageSetup.gearbox_5 = 0.2f;
            garageSetup.gearbox_6 = 0.5f;
            garageSetup.rear_end_ratio = 3.4f;
            garageSetup.wedge = 0.49f;
            garageSetup.left_weight = 0.542f;
            garageSetup.nose_weight = 0.5f;
            garageSetup.fuel_level = 22f;
            garageSetup.trim = 0.125f;
            garageSetup.trackbar_l = 5.5f;
            garageSetup.trackbar_r = 6.5f;
            garageSetup.tilt = 0f;
            garageSetup.reserved0 = 0f;
            garageSetup.reserved1 = 0f;
            garageSetup.qualify_time = 0f;
            return garageSetup;
        }

        /// <summary>
        /// Not derived from the other two setups. Ride heights are 0, trackbars are 0 and 3,
        /// brake_bias is 0.67, and all four corners share bump 0.583 and rebound 0.417. The tire
        /// pressures (25, 32, 27.5, 30) span a much narrower left-right gap than the 19/46 pair
        /// above. Unlike the truck and Xfinity AI setups, which are identical to each other, this
        /// one is specific to this class.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup garageSetup = new NHostData.GarageSetup();
            garageSetup.front.swaybar = 0.316f;
            garageSetup.front.toe = 0.5f;
            garageSetup.front.height = 0f;
            garageSetup.front.spoiler = 0.35f;
            garageSetup.rear.swaybar = 0f;
            garageSetup.rear.toe = 0.5f;
            garageSetup.rear.height = 0f;
            garageSetup.rear.spoiler = 1f;
            garageSetup.wheel_lf.spring = 0.75f;
            garageSetup.wheel_lf.bump = 0.583f;
            garageSetup.wheel_lf.rebound = 0.417f;
            garageSetup.wheel_lf.camber = 0.575f;
            garageSetup.wheel_lf.tire_pressure = 25f;
            garageSetup.wheel_rf.spring = 0.725f;
            garageSetup.wheel_rf.bump = 0.583f;
            garageSetup.wheel_rf.rebound = 0.417f;
            garageSetup.wheel_rf.camber = 0.375f;
            garageSetup.wheel_rf.tire_pressure = 32f;
            garageSetup.wheel_lr.spring = 0.625f;
            garageSetup.wheel_lr.bump = 0.583f;
            garageSetup.wheel_lr.rebound = 0.417f;
            garageSetup.wheel_lr.camber = 0.633333f;
            garageSetup.wheel_lr.tire_pressure = 27.5f;
            garageSetup.wheel_rr.spring = 0.675f;
            garageSetup.wheel_rr.bump = 0.583f;
            garageSetup.wheel_rr.rebound = 0.417f;
            garageSetup.wheel_rr.camber = 0.3f;
            garageSetup.wheel_rr.tire_pressure = 30f;
            garageSetup.wheel_lock = 0.285714f;
            garageSetup.brake_bias = 0.67f;
            garageSetup.gearbox_0 = 3f;
            garageSetup.gearbox_1 = 2f;
            garageSetup.gearbox_2 = 1.4f;
            garageSetup.gearbox_3 = 1f;
            garageSetup.gearbox_4 = 0.6f;
            garageSetup.gearbox_5 = 0.2f;
            garageSetup.gearbox_6 = 0.5f;
            garageSetup.rear_end_ratio = 3.4f;
            garageSetup.wedge = 0.5f;
            garageSetup.left_weight = 0.542f;
            garageSetup.nose_weight = 0.501f;
            garageSetup.fuel_level = 22f;
            garageSetup.trim = 0.075f;
            garageSetup.trackbar_l = 0f;
            garageSetup.trackbar_r = 3f;
            // The only setup in this file with a nonzero tilt.
            garageSetup.tilt = 1.5f;
            garageSetup.reserved0 = 0f;
            garageSetup.reserved1 = 0f;
            garageSetup.qualify_time = 0f;
            return garageSetup;
        }
    }

    /// <summary>
    /// Same shape as the cup class. Its default and advanced setups copy the cup numbers except for
    /// rear_end_ratio, and its AI setup matches the Xfinity class's AI setup value for value.
    /// </summary>
    public class ChicagolandTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        public ChicagolandTruckTrackData()
        {
        }

        /// <summary>
        /// Field for field the cup default, except for the rear end ratio assigned further down.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.7724762f;
            setup.front.toe = 0.5f;
            setup.front.height = 0.0625f;
            setup.front.spoiler = 0.35f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0.0625f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.625f;
            setup.wheel_lf.bump = 0.5f;
            setup.wheel_lf.rebound = 0.375f;
            setup.wheel_lf.camber = 0.61f;
            setup.wheel_lf.tire_pressure = 19f;
            setup.wheel_rf.spring = 0.325f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.375f;
            setup.wheel_rf.camber = 0.38f;
            setup.wheel_rf.tire_pressure = 46f;
            setup.wheel_lr.spring = 0.25f;
            setup.wheel_lr.bump = 0.375f;
            setup.wheel_lr.rebound = 0.5f;
            setup.wheel_lr.camber = 0.633333f;
            setup.wheel_lr.tire_pressure = 19f;
            setup.wheel_rr.spring = 0.525f;
            setup.wheel_rr.bump = 0.375f;
            setup.wheel_rr.rebound = 0.5f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 46f;
            setup.wheel_lock = 0.285714f;
            setup.brake_bias = 0.65f;
            setup.gearbox_0 = 3f;
            setup.gearbox_1 = 2f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            // 3.33 here versus 3.4 in the cup and Xfinity setups is the only difference from the
            // cup default, and the advanced setup below repeats it.
            setup.rear_end_ratio = 3.33f;
            setup.wedge = 0.5f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 22f;
            setup.trim = 0.125f;
            setup.trackbar_l = 4.75f;
            setup.trackbar_r = 5.75f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// The cup advanced setup with rear_end_ratio 3.33. It keeps the same six differences from
        /// this class's default as the cup pair does.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.6752603f;
            setup.front.toe = 0.5f;
            setup.front.height = 0.0625f;
            setup.front.spoiler = 0.35f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0.0625f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.625f;
            setup.wheel_lf.bump = 0.5f;
            setup.wheel_lf.rebound = 0.375f;
            setup.wheel_lf.camber = 0.61f;
            setup.wheel_lf.tire_pressure = 19f;
            setup.wheel_rf.spring = 0.325f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.375f;
            setup.wheel_rf.camber = 0.38f;
            setup.wheel_rf.tire_pressure = 46f;
            setup.wheel_lr.spring = 0.35f;
            setup.wheel_lr.bump = 0.375f;
            setup.wheel_lr.rebound = 0.5f;
            setup.wheel_lr.camber = 0.633333f;
            setup.wheel_lr.tire_pressure = 19f;
            setup.wheel_rr.spring = 0.55f;
            setup.wheel_rr.bump = 0.375f;
            setup.wheel_rr.rebound = 0.5f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 46f;
            setup.wheel_lock = 0.285714f;
            setup.brake_bias = 0.65f;
            setup.gearbox_0 = 3f;
            setup.gearbox_1 = 2f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.33f;
            setup.wedge = 0.49f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 22f;
            setup.trim = 0.125f;
            setup.trackbar_l = 5.5f;
            setup.trackbar_r = 6.5f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// The rear swaybar is nonzero here (0.091506) and front toe is 0.5125. In every setup
        /// except this one and the Xfinity AI setup, rear swaybar is 0 and front toe is 0.5. Trim
        /// and both trackbars are 0, and rear_end_ratio is 3.25, lower than the human setups.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.435806f;
            setup.front.toe = 0.5125f;
            setup.front.height = 0f;
            setup.front.spoiler = 0.5f;
            setup.rear.swaybar = 0.091506f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.55f;
            // Bump and rebound differ per corner here, unlike the other setups where front and
            // rear pairs share them. The rear corners (about 0.24 to 0.31) sit well below the
            // fronts (about 0.45 to 0.58).
            setup.wheel_lf.bump = 0.448718f;
            setup.wheel_lf.rebound = 0.5f;
            setup.wheel_lf.camber = 0.685f;
            setup.wheel_lf.tire_pressure = 26.25f;
            setup.wheel_rf.spring = 0.9f;
            setup.wheel_rf.bump = 0.525641f;
            setup.wheel_rf.rebound = 0.576923f;
            setup.wheel_rf.camber = 0.32f;
            setup.wheel_rf.tire_pressure = 29.75f;
            setup.wheel_lr.spring = 0.35f;
            setup.wheel_lr.bump = 0.25641f;
            setup.wheel_lr.rebound = 0.307692f;
            setup.wheel_lr.camber = 0.633333f;
            setup.wheel_lr.tire_pressure = 26.75f;
            setup.wheel_rr.spring = 0.8f;
            setup.wheel_rr.bump = 0.24359f;
            setup.wheel_rr.rebound = 0.282051f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 29.75f;
            // wheel_lock 0.610865 and brake_bias 0.78 appear only in the two shared AI setups. The
            // other seven setups use 0.285714, with brake_bias 0.65 or 0.67.
            setup.wheel_lock = 0.610865f;
            setup.brake_bias = 0.78f;
            setup.gearbox_0 = 3f;
            setup.gearbox_1 = 2f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.25f;
            setup.wedge = 0.465f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.51f;
            setup.fuel_level = 22f;
            setup.trim = 0f;
            setup.trackbar_l = 0f;
            setup.trackbar_r = 0f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }
    }

    /// <summary>
    /// Its default and advanced setups are identical to the cup class's, rear_end_ratio 3.4
    /// included, and its AI setup is identical to the truck class's.
    /// </summary>
    public class ChicagolandXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        public ChicagolandXfinityTrackData()
        {
        }

        /// <summary>
        /// Same literals as the cup default, field for field.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.7724762f;
            setup.front.toe = 0.5f;
            setup.front.height = 0.0625f;
            setup.front.spoiler = 0.35f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0.0625f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.625f;
            setup.wheel_lf.bump = 0.5f;
            setup.wheel_lf.rebound = 0.375f;
            setup.wheel_lf.camber = 0.61f;
            setup.wheel_lf.tire_pressure = 19f;
            setup.wheel_rf.spring = 0.325f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.375f;
            setup.wheel_rf.camber = 0.38f;
            setup.wheel_rf.tire_pressure = 46f;
            setup.wheel_lr.spring = 0.25f;
            setup.wheel_lr.bump = 0.375f;
            setup.wheel_lr.rebound = 0.5f;
            setup.wheel_lr.camber = 0.633333f;
            setup.wheel_lr.tire_pressure = 19f;
            setup.wheel_rr.spring = 0.525f;
            setup.wheel_rr.bump = 0.375f;
            setup.wheel_rr.rebound = 0.5f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 46f;
            setup.wheel_lock = 0.285714f;
            setup.brake_bias = 0.65f;
            setup.gearbox_0 = 3f;
            setup.gearbox_1 = 2f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.4f;
            setup.wedge = 0.5f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 22f;
            setup.trim = 0.125f;
            setup.trackbar_l = 4.75f;
            setup.trackbar_r = 5.75f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// Same literals as the cup advanced setup, with the same six differences from the default.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.6752603f;
            setup.front.toe = 0.5f;
            setup.front.height = 0.0625f;
            setup.front.spoiler = 0.35f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0.0625f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.625f;
            setup.wheel_lf.bump = 0.5f;
            setup.wheel_lf.rebound = 0.375f;
            setup.wheel_lf.camber = 0.61f;
            setup.wheel_lf.tire_pressure = 19f;
            setup.wheel_rf.spring = 0.325f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.375f;
            setup.wheel_rf.camber = 0.38f;
            setup.wheel_rf.tire_pressure = 46f;
            setup.wheel_lr.spring = 0.35f;
            setup.wheel_lr.bump = 0.375f;
            setup.wheel_lr.rebound = 0.5f;
            setup.wheel_lr.camber = 0.633333f;
            setup.wheel_lr.tire_pressure = 19f;
            setup.wheel_rr.spring = 0.55f;
            setup.wheel_rr.bump = 0.375f;
            setup.wheel_rr.rebound = 0.5f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 46f;
            setup.wheel_lock = 0.285714f;
            setup.brake_bias = 0.65f;
            setup.gearbox_0 = 3f;
            setup.gearbox_1 = 2f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.4f;
            setup.wedge = 0.49f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 22f;
            setup.trim = 0.125f;
            setup.trackbar_l = 5.5f;
            setup.trackbar_r = 6.5f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// Identical to the truck AI setup. Neither is built from the other, so a change to one has
        /// to be made in both to keep them equal.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.435806f;
            setup.front.toe = 0.5125f;
            setup.front.height = 0f;
            setup.front.spoiler = 0.5f;
            setup.rear.swaybar = 0.091506f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.55f;
            setup.wheel_lf.bump = 0.448718f;
            setup.wheel_lf.rebound = 0.5f;
            setup.wheel_lf.camber = 0.685f;
            setup.wheel_lf.tire_pressure = 26.25f;
            setup.wheel_rf.spring = 0.9f;
            setup.wheel_rf.bump = 0.525641f;
            setup.wheel_rf.rebound = 0.576923f;
            setup.wheel_rf.camber = 0.32f;
            setup.wheel_rf.tire_pressure = 29.75f;
            setup.wheel_lr.spring = 0.35f;
            setup.wheel_lr.bump = 0.25641f;
            setup.wheel_lr.rebound = 0.307692f;
            setup.wheel_lr.camber = 0.633333f;
            setup.wheel_lr.tire_pressure = 26.75f;
            setup.wheel_rr.spring = 0.8f;
            setup.wheel_rr.bump = 0.24359f;
            setup.wheel_rr.rebound = 0.282051f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 29.75f;
            setup.wheel_lock = 0.610865f;
            setup.brake_bias = 0.78f;
            setup.gearbox_0 = 3f;
            setup.gearbox_1 = 2f;
            setup.gearbox_2 = 1.4f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.25f;
            setup.wedge = 0.465f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.51f;
            setup.fuel_level = 22f;
            setup.trim = 0f;
            setup.trackbar_l = 0f;
            setup.trackbar_r = 0f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }
    }

    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly. It is stateless:
    /// each interface method either changes the object it is given or returns an object chosen by
    /// the league or skill argument.
    /// </summary>
    class Darlington : ID2DConvertedTrackData
    {
        public Darlington()
        {
        }

        /// <summary>
        /// Adjusts the given AI object in place. The shared speedway preset runs first, so the
        /// assignments after it override whatever it left in the same fields. The league switch
        /// runs last, so its fuel override replaces the common value.
        /// </summary>
        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        {
            dst.SetAI_SharedParams_Speedway();
            dst.pushout_factor = 1f;
            dst.moveout_factor = 1f;
            dst.SetAI_TireLifeSpeedFalloff(29.8f, 30.8f);
            dst.checks = 2f;
            dst.crash_aftershock = 1f;
            dst.fastlane_caution = 2f;
            dst.fuel_per_lap = 1.429871f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.pitexit_max_speed_mph = 115f;
            dst.pitfork_edge_time = 0f;
            dst.pitfork_max_time = 3f;
            dst.pit_speed = 45f;
            dst.prohibit_lane0_lon = -8f;
            dst.tirewear_25_lap = 87f;
            dst.tirewear_25_speed = 0.948f;
            // Runs after the crash and factor settings and before the pit-lane values. The lines
            // after it do not reassign any field set earlier in this method.
            dst.AddExtraInfieldCrashAvoidanceLanes();
            dst.pit_offset1 = 1f;
            dst.pitlane_cnt1 = 2f;
            dst.force_lane1_entry = -1000000f;
            dst.pit_lane2_max_nlon = 1000000f;
            // CUP keeps the common fuel_per_lap of 1.429871. XFINITY lowers it to 1.261651, about
            // 0.882 of that value. TRUCK and any other league fall to default and also keep
            // 1.429871.
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    break;
                case DORNEMEX.LeagueType.XFINITY:
                    dst.fuel_per_lap = 1.261651f;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Three separate if blocks set the blackbox lap figures for truck, Xfinity and cup. A
        /// league outside these three leaves those fields as the caller supplied them. Desired laps
        /// scale by league: 72 for cup, 64.8 (0.9 × 72) for Xfinity and 57.6 (0.8 × 72) for truck.
        /// In each league the desired fuel and tire values are equal, while the recorded values
        /// differ.
        /// </summary>
        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        {
            if (lt == DORNEMEX.LeagueType.TRUCK)
            {
                dst.blackbox_recorded_laps_per_fuel = 63.68674f;
                dst.blackbox_recorded_laps_per_set_of_tires = 84.58048f;
                dst.blackbox_desired_laps_per_fuel = 57.600002f;
                dst.blackbox_desired_laps_per_set_of_tires = 57.600002f;
            }
            if (lt == DORNEMEX.LeagueType.XFINITY)
            {
                dst.blackbox_recorded_laps_per_fuel = 81.87305f;
                dst.blackbox_recorded_laps_per_set_of_tires = 138.0156f;
                dst.blackbox_desired_laps_per_fuel = 64.799995f;
                dst.blackbox_desired_laps_per_set_of_tires = 64.799995f;
            }
            if (lt == DORNEMEX.LeagueType.CUP)
            {
                dst.blackbox_recorded_laps_per_fuel = 75.50966f;
                dst.blackbox_recorded_laps_per_set_of_tires = 102.1786f;
                dst.blackbox_desired_laps_per_fuel = 72f;
                dst.blackbox_desired_laps_per_set_of_tires = 72f;
            }
            // The presets run before the plain assignments that follow them. Any field a preset
            // and a later line both touch ends with the later value, and moving a preset below
            // those lines would discard the track values.
            dst.SetAidsAndCompounds_Speedway();
            dst.arcade_drag = 30f;
            dst.SetCamberPenalty_Speedway_Banked();
            dst.SetTireWearCurve_InvertLargeDrop();
            dst.SetPlayerGripFalloff_StdGrip_StdDrag();
            // The camber limits have opposite signs (1.5 left, -1.8 right). heat_rf is the one
            // corner set below the 0.9 used for the other three.
            dst.lcamber = 1.5f;
            dst.rcamber = -1.8f;
            dst.heat_lf = 0.9f;
            dst.heat_rf = 0.5f;
            dst.heat_lr = 0.9f;
            dst.heat_rr = 0.9f;
            dst.wear_factor = 0.9f;
            dst.normal_tire_pressure_l = 17.1f;
            dst.normal_tire_pressure_r = 45f;
            dst.spotter_time_to_beat = 30.7f;
            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
            // sim_lite_fuel_factor is first set to 1.35 for every league and then replaced for
            // XFINITY with 1.234286, about 0.914 of the base. The override has to stay after the
            // base assignment, or the base value would win.
            dst.sim_lite_lateral_grip = 1.15f;
            dst.sim_lite_fuel_factor = 1.35f;
            if (lt == DORNEMEX.LeagueType.XFINITY)
            {
                dst.sim_lite_fuel_factor = 1.234286f;
            }
            // Only CUP applies the no-duct restrictor package. TRUCK, XFINITY and any other league
            // keep whatever restrictor settings the object already holds. Every skill table below
            // also passes NO_DUCTS.
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    dst.SetRestrictorPackage_Speedway_NoDucts();
                    break;
                default:
                    break;
            }
            // Set last, after every preset call, so no helper in this method can replace it.
            dst.arcade_on_throttle = 0.3f;
        }

        /// <summary>
        /// Returns a new league-specific data object on each call. Any LeagueType other than CUP,
        /// XFINITY or TRUCK gets null, which callers need to check before use.
        /// </summary>
        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    return new DarlingtonCupTrackData();
                case DORNEMEX.LeagueType.XFINITY:
                    return new DarlingtonXfinityTrackData();
                case DORNEMEX.LeagueType.TRUCK:
                    return new DarlingtonTruckTrackData();
            }
            return null;
        }

        /// <summary>
        /// The Skill value alone picks the arguments, and lt is only forwarded to the factory. The
        /// first two floats rise with difficulty (0.82–0.92, 0.87–0.95, 0.92–1.0), so the spread
        /// narrows from 0.10 on Easy to 0.08 on Medium and Hard. The third float falls (32.565,
        /// 31.666, 30.168). Every level uses NO_DUCTS and DifficultyMod.NONE, and any Skill other
        /// than Easy, Medium or Hard returns null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.82f, 0.92f, 32.565002f, SkillTable.DuctPackage.NO_DUCTS, SkillTable.DifficultyMod.NONE, lt);
                case Skill.Medium:
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.87f, 0.95f, 31.666f, SkillTable.DuctPackage.NO_DUCTS, SkillTable.DifficultyMod.NONE, lt);
                case Skill.Hard:
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.92f, 1f, 30.168001f, SkillTable.DuctPackage.NO_DUCTS, SkillTable.DifficultyMod.NONE, lt);
            }
            return null;
        }
    }



}
