/*
 * Supplies fixed, hard-coded track data: complete garage setups for the MichiganTruckTrackData,
 * MichiganXfinityTrackData and MidOhioCupTrackData league classes, plus the MidOhio object that
 * adjusts AI and physics parameters, picks a league-specific data object and hands out skill
 * ranges. A caller holding MidOhio as an ID2DConvertedTrackData calls GetLeagueSpecificTrackData
 * for a league; for CUP the result also implements ID2DCarSetups and returns the setups below. No
 * class here has fields or shared state, and every value comes from a literal. All members are
 * explicit interface implementations, so they can only be reached through an interface-typed
 * reference, never through the concrete class type.
 */
using DORNEMEX;

namespace GarneVio {
    /// <summary>
    /// Garage setups for one league at this track, with no fields. The default and advanced setups
    /// match MichiganXfinityTrackData value for value, and the AI setups differ only in
    /// rear_end_ratio, so a change meant for both leagues has to be made in both classes.
    /// </summary>
    public class MichiganTruckTrackData: ID2DLeagueSpecificTrackData, ID2DCarSetups {
        /// <summary>
        /// A new GarageSetup is built on every call and every field is assigned a literal. Callers
        /// can therefore change the returned setup without affecting what the next call returns.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() {
            NHostData.GarageSetup result = new NHostData.GarageSetup ();
            // The front swaybar is the first of the values that separate this setup from
            // GetAdvancedSetup, where it is 0.4358063.
            result.front.swaybar = 0.5861816f;
            result.front.toe = 0.5125f;
            result.front.height = 0.0625f;
            result.front.spoiler = 0.35f;
            result.rear.swaybar = 0f;
            result.rear.toe = 0.5f;
            result.rear.height = 0.0625f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.625f;
            result.wheel_lf.bump = 0.5f;
            result.wheel_lf.rebound = 0.375f;
            result.wheel_lf.camber = 0.605f;
            // Tire pressures are uneven side to side: the left tires get 21.5 and 22, the right
            // tires 52 and 51.5. GetAdvancedSetup uses the same pressures.
            result.wheel_lf.tire_pressure = 21.5f;
            result.wheel_rf.spring = 0.575f;
            result.wheel_rf.bump = 0.5f;
            result.wheel_rf.rebound = 0.375f;
            result.wheel_rf.camber = 0.385f;
            result.wheel_rf.tire_pressure = 52f;
            result.wheel_lr.spring = 0.575f;
            result.wheel_lr.bump = 0.375f;
            result.wheel_lr.rebound = 0.5f;
            result.wheel_lr.camber = 0.633333f;
            result.wheel_lr.tire_pressure = 22f;
            result.wheel_rr.spring = 0.675f;
            result.wheel_rr.bump = 0.375f;
            result.wheel_rr.rebound = 0.5f;
            result.wheel_rr.camber = 0.3f;
            result.wheel_rr.tire_pressure = 51.5f;
            result.wheel_lock = 0.285714f;
            result.brake_bias = 0.66f;
            // gearbox_0 through gearbox_6 (3, 2, 1.4, 1, 0.6, 0.2, 0.5) are the same in all three
            // Michigan setups of both classes.
            result.gearbox_0 = 3f;
            result.gearbox_1 = 2f;
            result.gearbox_2 = 1.4f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 3.1f;
            result.wedge = 0.5f;
            result.left_weight = 0.542f;
            result.nose_weight = 0.5f;
            result.fuel_level = 22f;
            result.trim = 0.075f;
            // Both trackbars are 4.5 here and 5 in GetAdvancedSetup.
            result.trackbar_l = 4.5f;
            result.trackbar_r = 4.5f;
            result.tilt = 0f;
            // The reserved fields and qualify_time are set to 0 explicitly rather than left to the
            // constructor, in every setup in this file.
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }

        /// <summary>
        /// Matches GetDefaultSetup except for front swaybar (0.4358063), the springs (lf 0.575, rf
        /// 0.525, lr 0.65, rr 0.75), rf camber 0.39, nose_weight 0.49, trim 0.15 and trackbars 5.
        /// With these springs the rear is stiffer than the front, where the default has lf 0.625
        /// above both rears.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() {
            NHostData.GarageSetup result = new NHostData.GarageSetup ();
            result.front.swaybar = 0.4358063f;
            result.front.toe = 0.5125f;
            result.front.height = 0.0625f;
            result.front.spoiler = 0.35f;
            result.rear.swaybar = 0f;
            result.rear.toe = 0.5f;
            result.rear.height = 0.0625f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.575f;
            result.wheel_lf.bump = 0.5f;
            result.wheel_lf.rebound = 0.375f;
            result.wheel_lf.camber = 0.605f;
            result.wheel_lf.tire_pressure = 21.5f;
            result.wheel_rf.spring = 0.525f;
            result.wheel_rf.bump = 0.5f;
            result.wheel_rf.rebound = 0.375f;
            result.wheel_rf.camber = 0.39f;
            result.wheel_rf.tire_pressure = 52f;
            result.wheel_lr.spring = 0.65f;
            result.wheel_lr.bump = 0.375f;
            result.wheel_lr.rebound = 0.5f;
            result.wheel_lr.camber = 0.633333f;
            result.wheel_lr.tire_pressure = 22f;
            result.wheel_rr.spring = 0.75f;
            result.wheel_rr.bump = 0.375f;
            result.wheel_rr.rebound = 0.5f;
            result.wheel_rr.camber = 0.3f;
            result.wheel_rr.tire_pressure = 51.5f;
            result.wheel_lock = 0.285714f;
            result.brake_bias = 0.66f;
            result.gearbox_0 = 3f;
            result.gearbox_1 = 2f;
            result.gearbox_2 = 1.4f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 3.1f;
            result.wedge = 0.5f;
            result.left_weight = 0.542f;
            result.nose_weight = 0.49f;
            result.fuel_level = 22f;
            result.trim = 0.15f;
            result.trackbar_l = 5f;
            result.trackbar_r = 5f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }

        /// <summary>
        /// Setup handed to AI cars. Unlike the player setups it zeroes both ride heights, trim and
        /// both trackbars, and it uses wheel_lock 0.610865 in place of 0.285714 and brake_bias 0.7
        /// in place of 0.66. It also gives the rear a nonzero swaybar (0.178506).
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup() {
            NHostData.GarageSetup result = new NHostData.GarageSetup ();
            result.front.swaybar = 0.316406f;
            result.front.toe = 0.5125f;
            result.front.height = 0f;
            result.front.spoiler = 0.4f;
            result.rear.swaybar = 0.178506f;
            result.rear.toe = 0.5f;
            result.rear.height = 0f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.8f;
            result.wheel_lf.bump = 0.128205f;
            result.wheel_lf.rebound = 0.512821f;
            result.wheel_lf.camber = 0.64f;
            // AI tire pressures are much closer across the car than the player's 21.5 to 52
            // spread: the left side gets 26.25 and 27.25, the right side 31.5 and 31.25.
            result.wheel_lf.tire_pressure = 26.25f;
            result.wheel_rf.spring = 0.975f;
            result.wheel_rf.bump = 0.192308f;
            result.wheel_rf.rebound = 0.576923f;
            result.wheel_rf.camber = 0.33f;
            result.wheel_rf.tire_pressure = 31.5f;
            result.wheel_lr.spring = 0.825f;
            result.wheel_lr.bump = 0.089744f;
            result.wheel_lr.rebound = 0.282051f;
            result.wheel_lr.camber = 0.633333f;
            result.wheel_lr.tire_pressure = 27.25f;
            result.wheel_rr.spring = 0.975f;
            result.wheel_rr.bump = 0.141026f;
            result.wheel_rr.rebound = 0.282051f;
            result.wheel_rr.camber = 0.3f;
            result.wheel_rr.tire_pressure = 31.25f;
            result.wheel_lock = 0.610865f;
            result.brake_bias = 0.7f;
            result.gearbox_0 = 3f;
            result.gearbox_1 = 2f;
            result.gearbox_2 = 1.4f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            // 3.25 is the only value in which this AI setup differs from
            // MichiganXfinityTrackData's AI setup, which uses 3.1.
            result.rear_end_ratio = 3.25f;
            result.wedge = 0.48f;
            result.left_weight = 0.542f;
            result.nose_weight = 0.512f;
            result.fuel_level = 22f;
            result.trim = 0f;
            result.trackbar_l = 0f;
            result.trackbar_r = 0f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }
    }
    /// <summary>
    /// Same shape as MichiganTruckTrackData. Its default and advanced setups are identical to that
    /// class's, and its AI setup differs only in using a rear_end_ratio of 3.1.
    /// </summary>
    public class MichiganXfinityTrackData: ID2DLeagueSpecificTrackData, ID2DCarSetups {
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() {
            NHostData.GarageSetup result = new NHostData.GarageSetup ();
            result.front.swaybar = 0.5861816f;
            result.front.toe = 0.5125f;
            result.front.height = 0.0625f;
            result.front.spoiler = 0.35f;
            result.rear.swaybar = 0f;
            result.rear.toe = 0.5f;
            result.rear.height = 0.0625f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.625f;
            result.wheel_lf.bump = 0.5f;
            result.wheel_lf.rebound = 0.375f;
            result.wheel_lf.camber = 0.605f;
            result.wheel_lf.tire_pressure = 21.5f;
            result.wheel_rf.spring = 0.575f;
            result.wheel_rf.bump = 0.5f;
            result.wheel_rf.rebound = 0.375f;
            result.wheel_rf.camber = 0.385f;
            result.wheel_rf.tire_pressure = 52f;
            result.wheel_lr.spring = 0.575f;
            result.wheel_lr.bump = 0.375f;
            result.wheel_lr.rebound = 0.5f;
            result.wheel_lr.camber = 0.633333f;
            result.wheel_lr.tire_pressure = 22f;
            result.wheel_rr.spring = 0.675f;
            result.wheel_rr.bump = 0.375f;
            result.wheel_rr.rebound = 0.5f;
            result.wheel_rr.camber = 0.3f;
            result.wheel_rr.tire_pressure = 51.5f;
            result.wheel_lock = 0.285714f;
            result.brake_bias = 0.66f;
            result.gearbox_0 = 3f;
            result.gearbox_1 = 2f;
            result.gearbox_2 = 1.4f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 3.1f;
            result.wedge = 0.5f;
            result.left_weight = 0.542f;
            result.nose_weight = 0.5f;
            result.fuel_level = 22f;
            result.trim = 0.075f;
            result.trackbar_l = 4.5f;
            result.trackbar_r = 4.5f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }

        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() {
            NHostData.GarageSetup result = new NHostData.GarageSetup ();
            result.front.swaybar = 0.4358063f;
            result.front.toe = 0.5125f;
            result.front.height = 0.0625f;
            result.front.spoiler = 0.35f;
            result.rear.swaybar = 0f;
            result.rear.toe = 0.5f;
            result.rear.height = 0.0625f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.575f;
            result.wheel_lf.bump = 0.5f;
            result.wheel_lf.rebound = 0.375f;
            result.wheel_lf.camber = 0.605f;
            result.wheel_lf.tire_pressure = 21.5f;
            result.wheel_rf.spring = 0.525f;
            result.wheel_rf.bump = 0.5f;
            result.wheel_rf.rebound = 0.375f;
            result.wheel_rf.camber = 0.39f;
            result.wheel_rf.tire_pressure = 52f;
            result.wheel_lr.spring = 0.65f;
            result.wheel_lr.bump = 0.375f;
            result.wheel_lr.rebound = 0.5f;
            result.wheel_lr.camber = 0.633333f;
            result.wheel_lr.tire_pressure = 22f;
            result.wheel_rr.spring = 0.75f;
            result.wheel_rr.bump = 0.375f;
            result.wheel_rr.rebound = 0.5f;
            result.wheel_rr.camber = 0.3f;
            result.wheel_rr.tire_pressure = 51.5f;
            result.wheel_lock = 0.285714f;
            result.brake_bias = 0.66f;
            result.gearbox_0 = 3f;
            result.gearbox_1 = 2f;
            result.gearbox_2 = 1.4f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 3.1f;
            result.wedge = 0.5f;
            result.left_weight = 0.542f;
            result.nose_weight = 0.49f;
            result.fuel_level = 22f;
            result.trim = 0.15f;
            result.trackbar_l = 5f;
            result.trackbar_r = 5f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }

        /// <summary>
        /// AI setup. It shares every value with the truck AI setup except rear_end_ratio.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup() {
            NHostData.GarageSetup result = new NHostData.GarageSetup ();
            result.front.swaybar = 0.316406f;
            result.front.toe = 0.5125f;
            result.front.height = 0f;
            result.front.spoiler = 0.4f;
            result.rear.swaybar = 0.178506f;
            result.rear.toe = 0.5f;
            result.rear.height = 0f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.8f;
            result.wheel_lf.bump = 0.128205f;
            result.wheel_lf.rebound = 0.512821f;
            result.wheel_lf.camber = 0.64f;
            result.wheel_lf.tire_pressure = 26.25f;
            result.wheel_rf.spring = 0.975f;
            result.wheel_rf.bump = 0.192308f;
            result.wheel_rf.rebound = 0.576923f;
            result.wheel_rf.camber = 0.33f;
            result.wheel_rf.tire_pressure = 31.5f;
            result.wheel_lr.spring = 0.825f;
            result.wheel_lr.bump = 0.089744f;
            result.wheel_lr.rebound = 0.282051f;
            result.wheel_lr.camber = 0.633333f;
            result.wheel_lr.tire_pressure = 27.25f;
            result.wheel_rr.spring = 0.975f;
            result.wheel_rr.bump = 0.141026f;
            result.wheel_rr.rebound = 0.282051f;
            result.wheel_rr.camber = 0.3f;
            result.wheel_rr.tire_pressure = 31.25f;
            result.wheel_lock = 0.610865f;
            result.brake_bias = 0.7f;
            result.gearbox_0 = 3f;
            result.gearbox_1 = 2f;
            result.gearbox_2 = 1.4f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 3.1f;
            result.wedge = 0.48f;
            result.left_weight = 0.542f;
            result.nose_weight = 0.512f;
            result.fuel_level = 22f;
            result.trim = 0f;
            result.trackbar_l = 0f;
            result.trackbar_r = 0f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }
    }
    /// <summary>
    /// Track-level adjustments for Mid-Ohio, declared without public, so it is visible only inside
    /// its assembly. It keeps no state: each method writes literals into the object it is given or
    /// returns a newly built object.
    /// </summary>
    class MidOhio: ID2DConvertedTrackData {
        /// <summary>
        /// Writes the same AI values for every league, since lt is never read. The road-course
        /// preset runs first and the explicit assignments follow, so any field the preset also sets
        /// ends up with the value assigned below.
        /// </summary>
        void ID2DConvertedTrackData.TweakAI(AI dst, LeagueType lt) {
            dst.SetAI_SharedParams_RoadCourse ();
            // Passes the two tire-life speed falloff figures, 85.2 and 86.2, to the AI as one
            // pair.
            dst.SetAI_TireLifeSpeedFalloff (85.2f, 86.2f);
            dst.bump_aftershock = 0.5f;
            dst.checks = 2f;
            dst.fuel_per_lap = 2.186195f;
            dst.max_speedfactor_when_checking = 0.95f;
            dst.max_lookahead = 0.8f;
            dst.min_lookahead = 0.1f;
            dst.moveout_factor = 0.5f;
            dst.moveout_timer_f = 0.5f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            // Pit behaviour: the pit speed is 40, the exit cap is 150 mph, pit_side_2 is -1, and
            // departure jets are turned on for the pit stalls.
            dst.pitexit_max_speed_mph = 150f;
            dst.pitfork_edge_time = 2f;
            dst.pitfork_max_time = 6f;
            dst.pit_offset1 = 2f;
            dst.pit_side_2 = -1f;
            dst.pit_speed = 40f;
            dst.pit_turnin = 0.25f;
            dst.enable_pitstall_departure_jets = true;
            dst.push_lat_sens = 1.15f;
            dst.push_sensitivity = 1.15f;
            dst.pushout_factor = 0.5f;
            dst.tirewear_25_lap = 58f;
            dst.tirewear_25_speed = 0.93f;
            dst.yellow_moveout_f = 0.2f;
            dst.zone_margin_factor = 0.8f;
            // Minimum and desired spacing for cl_: a forcible minimum of 0.1 and a desired
            // distance of 1.5.
            dst.cl_forcible_min_dist = 0.1f;
            dst.cl_desired_dist = 1.5f;
        }

        /// <summary>
        /// Sets the league-dependent black-box lap counts first, then road-course presets, then
        /// explicit tire, grip and arcade values that are the same for every league.
        /// </summary>
        void ID2DConvertedTrackData.TweakPhysics(Physics dst, LeagueType lt) {
            // There is no default branch, so any league other than these three leaves the four
            // blackbox fields as they were on dst.
            switch (lt) {
            case LeagueType.CUP:
                dst.blackbox_recorded_laps_per_fuel = 33.52434f;
                dst.blackbox_recorded_laps_per_set_of_tires = 46.78904f;
                // Desired laps are scaled down from CUP for the other leagues: XFINITY uses 0.9
                // times CUP (19 to 17.1 for fuel, 23 to 20.7 for tires) and TRUCK uses 0.8 times
                // (15.2 and 18.4). The recorded figures do not follow that pattern.
                dst.blackbox_desired_laps_per_fuel = 19f;
                dst.blackbox_desired_laps_per_set_of_tires = 23f;
                break;
            case LeagueType.XFINITY:
                dst.blackbox_recorded_laps_per_fuel = 35.58957f;
                dst.blackbox_recorded_laps_per_set_of_tires = 50.23017f;
                dst.blackbox_desired_laps_per_fuel = 17.1f;
                dst.blackbox_desired_laps_per_set_of_tires = 20.7f;
                break;
            case LeagueType.TRUCK:
                dst.blackbox_recorded_laps_per_fuel = 29.83251f;
                dst.blackbox_recorded_laps_per_set_of_tires = 48.3283f;
                dst.blackbox_desired_laps_per_fuel = 15.2f;
                dst.blackbox_desired_laps_per_set_of_tires = 18.4f;
                break;
            }
            // The preset calls come after the blackbox switch and before the explicit values
            // below. Any preset field that is assigned again below ends up with the literal.
            dst.SetAidsAndCompounds_RoadCourse ();
            dst.SetRearCamberAndStagger_RoadCourse ();
            dst.SetCamberPenalty_RoadCourse ();
            dst.SetTireWearCurve_Linear ();
            dst.SetPlayerGripFalloff_MaxGrip_StdDrag ();
            // Rear tires get a heat factor of 1.7 against 1 at the front. Left and right match, as
            // do the normal tire pressures of 17.
            dst.heat_lf = 1f;
            dst.heat_rf = 1f;
            dst.heat_lr = 1.7f;
            dst.heat_rr = 1.7f;
            dst.wear_factor = 0.9f;
            dst.normal_tire_pressure_l = 17f;
            dst.normal_tire_pressure_r = 17f;
            dst.SetTrackType (PhysDLLTrackType.TT_ROAD_COURSE);
            // Spotter target time, sim-lite scaling and wear factor are applied alike to every
            // league.
            dst.spotter_time_to_beat = 85f;
            dst.sim_lite_fuel_factor = 1.25f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.3f;
            dst.wear_factor = 0.9f;
            switch (lt) {
            case LeagueType.CUP:
                break;
            case LeagueType.XFINITY:
                break;
            case LeagueType.TRUCK:
                break;
            }
            // The arcade settings are applied last and are the same for all leagues.
            dst.arcade_on_throttle = 0.5f;
            dst.arcade_power = 0.95f;
        }

        /// <summary>
        /// Returns a new league object on every call, matched to lt. Any other value returns null,
        /// so callers must check the result before casting it or calling through it.
        /// </summary>
        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(LeagueType lt) {
            switch (lt) {
            case LeagueType.CUP:
                return new MidOhioCupTrackData();
            case LeagueType.XFINITY:
                return new MidOhioXfinityTrackData();
            case LeagueType.TRUCK:
                return new MidOhioTruckTrackData();
            default:
                return null;
            }
        }

        /// <summary>
        /// Skill ranges depend only on s, since lt is never read. A skill value outside the three
        /// cases returns null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, LeagueType lt) {
            switch (s) {
            case Skill.Easy:
                // The ranges overlap: Medium's floor of 0.825 is below Easy's ceiling of 0.900,
                // and Hard starts exactly at 0.900. A value of 0.9 therefore lies in all three
                // ranges.
                return SkillTable.MakeMinMax (0.725f, 0.900f);
            case Skill.Medium:
                return SkillTable.MakeMinMax (0.825f, 0.955f);
            case Skill.Hard:
                return SkillTable.MakeMinMax (0.900f, 1.000f);
            default:
                return null;
            }
        }
    }

    /// <summary>
    /// Mid-Ohio garage setups for the CUP league, returned by MidOhio.GetLeagueSpecificTrackData.
    /// Its player setups are left-right symmetric, unlike the Michigan ones.
    /// </summary>
    public class MidOhioCupTrackData: ID2DLeagueSpecificTrackData, ID2DCarSetups {
        /// <summary>
        /// Each wheel pair mirrors the other: the fronts share spring 0.55, rebound 0.3333333,
        /// camber 0.41 and pressure 21.5, and the rears share spring 0.35, camber 0.466667 and
        /// pressure 20. left_weight is 0.499998.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() {
            NHostData.GarageSetup result = new NHostData.GarageSetup ();
            result.front.swaybar = 0.5861816f;
            result.front.toe = 0.525f;
            result.front.height = 0.0625f;
            result.front.spoiler = 0.300f;
            result.rear.swaybar = 0.0625f;
            result.rear.toe = 0.600f;
            result.rear.height = 0.0625f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.550f;
            result.wheel_lf.bump = 0.500f;
            result.wheel_lf.rebound = 0.3333333f;
            result.wheel_lf.camber = 0.410f;
            result.wheel_lf.tire_pressure = 21.5f;
            result.wheel_rf.spring = 0.550f;
            result.wheel_rf.bump = 0.500f;
            result.wheel_rf.rebound = 0.3333333f;
            result.wheel_rf.camber = 0.410f;
            result.wheel_rf.tire_pressure = 21.5f;
            result.wheel_lr.spring = 0.350f;
            result.wheel_lr.bump = 0.3333333f;
            result.wheel_lr.rebound = 0.500f;
            result.wheel_lr.camber = 0.466667f;
            result.wheel_lr.tire_pressure = 20f;
            result.wheel_rr.spring = 0.350f;
            result.wheel_rr.bump = 0.3333333f;
            result.wheel_rr.rebound = 0.500f;
            result.wheel_rr.camber = 0.466667f;
            result.wheel_rr.tire_pressure = 20f;
            result.wheel_lock = 0.28571f;
            result.brake_bias = 0.85f;

            // Uses a different gear set from the Michigan classes (2.35, 1.9, 1.45, 1.05, 0.6,
            // 0.2, 0.5) with a rear_end_ratio of 3.7 in place of 3.1. GetAdvancedSetup uses the
            // same gears.
            result.gearbox_0 = 2.35f;
            result.gearbox_1 = 1.9f;
            result.gearbox_2 = 1.45f;
            result.gearbox_3 = 1.05f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 3.7f;

            result.wedge = 0.5f;

            result.left_weight = 0.499998f;
            result.nose_weight = 0.51f;

            result.fuel_level = 22f;
            result.trim = 0f;
            // Trackbars of 2 here become 4 in GetAdvancedSetup.
            result.trackbar_l = 2f;
            result.trackbar_r = 2f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }

        /// <summary>
        /// Differs from GetDefaultSetup in only three values: front swaybar 0.4358063, which is the
        /// same change as in the Michigan pair, nose_weight 0.5 in place of 0.51, and trackbars 4
        /// in place of 2.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() {
            NHostData.GarageSetup result = new NHostData.GarageSetup ();
            result.front.swaybar = 0.4358063f;
            result.front.toe = 0.525f;
            result.front.height = 0.0625f;
            result.front.spoiler = 0.300f;
            result.rear.swaybar = 0.0625f;
            result.rear.toe = 0.600f;
            result.rear.height = 0.0625f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.550f;
            result.wheel_lf.bump = 0.500f;
            result.wheel_lf.rebound = 0.3333333f;
            result.wheel_lf.camber = 0.410f;
            result.wheel_lf.tire_pressure = 21.5f;
            result.wheel_rf.spring = 0.550f;
            result.wheel_rf.bump = 0.500f;
            result.wheel_rf.rebound = 0.3333333f;
            result.wheel_rf.camber = 0.410f;
            result.wheel_rf.tire_pressure = 21.5f;
            result.wheel_lr.spring = 0.350f;
            result.wheel_lr.bump = 0.3333333f;
            result.wheel_lr.rebound = 0.500f;
            result.wheel_lr.camber = 0.466667f;
            result.wheel_lr.tire_pressure = 20f;
            result.wheel_rr.spring = 0.350f;
            result.wheel_rr.bump = 0.3333333f;
            result.wheel_rr.rebound = 0.500f;
            result.wheel_rr.camber = 0.466667f;
            result.wheel_rr.tire_pressure = 20f;
            result.wheel_lock = 0.28571f;
            result.brake_bias = 0.85f;
            result.gearbox_0 = 2.35f;
            result.gearbox_1 = 1.9f;
            result.gearbox_2 = 1.45f;
            result.gearbox_3 = 1.05f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 3.7f;
            result.wedge = 0.5f;
            result.left_weight = 0.499998f;
            result.nose_weight = 0.5f;
            result.fuel_level = 22f;
            result.trim = 0f;
            result.trackbar_l = 4f;
            result.trackbar_r = 4f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }

        /// <summary>
        /// AI setup. It zeroes both ride heights, the rear swaybar, trim and the trackbars, raises
        /// the front spoiler to 0.45 and stiffens the springs to 0.9375 front and 0.475 rear, while
        /// keeping brake_bias 0.85.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup() {
            NHostData.GarageSetup result = new NHostData.GarageSetup ();
            result.front.swaybar = 0.316406f;
            result.front.toe = 0.525f;
            result.front.height = 0.0000f;
            result.front.spoiler = 0.45f;
            result.rear.swaybar = 0.00f;
            result.rear.toe = 0.600f;
            result.rear.height = 0.0000f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.9375f;
            result.wheel_lf.bump = 0.371795f;
            result.wheel_lf.rebound = 0.320513f;
            // Unlike the player setups, the AI front is not quite symmetric: lf camber is 0.335
            // and rf camber 0.35, and the pressures are 27.5 and 27 at the front and 26.25 and 26
            // at the rear.
            result.wheel_lf.camber = 0.335f;
            result.wheel_lf.tire_pressure = 27.5f;
            result.wheel_rf.spring = 0.9375f;
            result.wheel_rf.bump = 0.371795f;
            result.wheel_rf.rebound = 0.320513f;
            result.wheel_rf.camber = 0.35f;
            result.wheel_rf.tire_pressure = 27f;
            result.wheel_lr.spring = 0.475f;
            result.wheel_lr.bump = 0.205128f;
            result.wheel_lr.rebound = 0.205128f;
            result.wheel_lr.camber = 0.466667f;
            result.wheel_lr.tire_pressure = 26.25f;
            result.wheel_rr.spring = 0.475f;
            result.wheel_rr.bump = 0.205128f;
            result.wheel_rr.rebound = 0.205128f;
            result.wheel_rr.camber = 0.466667f;
            result.wheel_rr.tire_pressure = 26f;
            result.wheel_lock = 0.610865f;
            result.brake_bias = 0.85f;

            result.gearbox_0 = 2.35f;
            result.gearbox_1 = 1.9f;
            result.gearbox_2 = 1.45f;
            // gearbox_3 is 1.1 here against 1.05 in the player setups. It is the only gear that
            // differs.
            result.gearbox_3 = 1.1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 3.7f;

            result.wedge = 0.5f;

            result.left_weight = 0.499998f;
            result.nose_weight = 0.495f;

            result.fuel_level = 22f;
            result.trim = 0f;
            result.trackbar_l = 0f;
            result.trackbar_r = 0f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }
    }
}
