/*
 * Supplies fixed tuning data for a dirt track and for one road course: garage setups, AI and
 * physics adjustments, and skill ranges. Watkins_Glen ties the road-course pieces together. Its
 * GetLeagueSpecificTrackData picks a per-league setup class, and each setup method builds and
 * returns a freshly filled GarageSetup. TweakAI and TweakPhysics write into AI and Physics objects
 * passed in by the caller, calling shared road-course presets before their own assignments, so any
 * field both touch ends with the assigned value. None of the classes has fields, so every result
 * depends only on the arguments and constants.
 */
namespace GarneVio
{
    /// <summary>
    /// Setups for the dirt track. The three methods are explicit interface implementations, so they
    /// can only be reached through an ID2DCarSetups reference, not through the class type. All
    /// three share the same toe, gearbox, rear end ratio 5.43 and fuel level 22, and differ in
    /// chassis and suspension values.
    /// </summary>
    public class TexasDirtDirtTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Builds a new GarageSetup on every call, so a caller can change the returned setup
        /// without affecting later calls. Zero fields are also assigned explicitly, so the result
        /// does not depend on what the GarageSetup constructor leaves in them. Tire pressures are 9
        /// on the left and 11 on the right.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup result = new NHostData.GarageSetup();
            // Front swaybar is the first of the values the advanced setup changes: 0.55 here
            // against 0.09 there, with the AI setup in between at 0.27.
            result.front.swaybar = 0.55f;
            result.front.toe = 0.475f;
            result.front.height = 0.03125f;
            result.front.spoiler = 0f;
            result.rear.swaybar = 0f;
            result.rear.toe = 0.475f;
            // The AI setup keeps this rear height of 0.125, while the advanced setup doubles it to
            // 0.25.
            result.rear.height = 0.125f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.6875f;
            result.wheel_lf.bump = 0.2083333f;
            result.wheel_lf.rebound = 0.2083333f;
            result.wheel_lf.camber = 0.9f;
            result.wheel_lf.tire_pressure = 9f;
            result.wheel_rf.spring = 0.625f;
            result.wheel_rf.bump = 0.5f;
            result.wheel_rf.rebound = 0.2083333f;
            result.wheel_rf.camber = 0f;
            result.wheel_rf.tire_pressure = 11f;
            result.wheel_lr.spring = 0.225f;
            result.wheel_lr.bump = 0.2083333f;
            result.wheel_lr.rebound = 0.5f;
            result.wheel_lr.camber = 0.5f;
            result.wheel_lr.tire_pressure = 9f;
            result.wheel_rr.spring = 0.375f;
            result.wheel_rr.bump = 0.3333333f;
            result.wheel_rr.rebound = 0.2083333f;
            result.wheel_rr.camber = 0.333333f;
            result.wheel_rr.tire_pressure = 11f;
            // The AI setup keeps this wheel_lock value, and the advanced setup raises it to
            // 0.6857143.
            result.wheel_lock = 0.5142857f;
            result.brake_bias = 0.45f;
            result.gearbox_0 = 2f;
            result.gearbox_1 = 1f;
            result.gearbox_2 = 1.4f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 5.43f;
            // The advanced setup lowers wedge from 0.495 to 0.45 and nose weight from 0.5 to 0.49.
            result.wedge = 0.495f;
            result.left_weight = 0.5f;
            result.nose_weight = 0.5f;
            result.fuel_level = 22f;
            result.trim = 0f;
            // The right trackbar sits 1.75 above the left (2 and 3.75). The advanced setup moves
            // both up by 2, to 4 and 5.75, which keeps that 1.75 gap.
            result.trackbar_l = 2f;
            result.trackbar_r = 3.75f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }

        /// <summary>
        /// Matches the default setup except in front swaybar, rear height, wheel_lock, wedge, nose
        /// weight and both trackbar values. Every other field repeats the default's value, so a
        /// change meant for both setups has to be made in both methods.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup result = new NHostData.GarageSetup();
            result.front.swaybar = 0.09f;
            result.front.toe = 0.475f;
            result.front.height = 0.03125f;
            result.front.spoiler = 0f;
            result.rear.swaybar = 0f;
            result.rear.toe = 0.475f;
            result.rear.height = 0.25f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.6875f;
            result.wheel_lf.bump = 0.2083333f;
            result.wheel_lf.rebound = 0.2083333f;
            result.wheel_lf.camber = 0.9f;
            result.wheel_lf.tire_pressure = 9f;
            result.wheel_rf.spring = 0.625f;
            result.wheel_rf.bump = 0.5f;
            result.wheel_rf.rebound = 0.2083333f;
            result.wheel_rf.camber = 0f;
            result.wheel_rf.tire_pressure = 11f;
            result.wheel_lr.spring = 0.225f;
            result.wheel_lr.bump = 0.2083333f;
            result.wheel_lr.rebound = 0.5f;
            result.wheel_lr.camber = 0.5f;
            result.wheel_lr.tire_pressure = 9f;
            result.wheel_rr.spring = 0.375f;
            result.wheel_rr.bump = 0.3333333f;
            result.wheel_rr.rebound = 0.2083333f;
            result.wheel_rr.camber = 0.333333f;
            result.wheel_rr.tire_pressure = 11f;
            result.wheel_lock = 0.6857143f;
            result.brake_bias = 0.45f;
            result.gearbox_0 = 2f;
            result.gearbox_1 = 1f;
            result.gearbox_2 = 1.4f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 5.43f;
            result.wedge = 0.45f;
            result.left_weight = 0.5f;
            result.nose_weight = 0.49f;
            result.fuel_level = 22f;
            result.trim = 0f;
            result.trackbar_l = 4f;
            result.trackbar_r = 5.75f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }

        /// <summary>
        /// Changes far more than the advanced setup does. Each wheel gets new spring, bump and
        /// rebound values, and tire pressures are 20 and 22 on the left and 24 on the right,
        /// against 9 and 11 in the player setups. It keeps the default's rear height, wheel_lock
        /// and gearing.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup result = new NHostData.GarageSetup();
            result.front.swaybar = 0.27f;
            result.front.toe = 0.475f;
            result.front.height = 0.03125f;
            result.front.spoiler = 0f;
            result.rear.swaybar = 0f;
            result.rear.toe = 0.475f;
            result.rear.height = 0.125f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.1875f;
            result.wheel_lf.bump = 0.2916f;
            result.wheel_lf.rebound = 0.2916f;
            result.wheel_lf.camber = 0.85f;
            result.wheel_lf.tire_pressure = 20f;
            result.wheel_rf.spring = 0.875f;
            result.wheel_rf.bump = 0.625f;
            result.wheel_rf.rebound = 0.2916f;
            result.wheel_rf.camber = 0.1f;
            result.wheel_rf.tire_pressure = 24f;
            result.wheel_lr.spring = 0.1875f;
            result.wheel_lr.bump = 0.2916f;
            result.wheel_lr.rebound = 0.625f;
            result.wheel_lr.camber = 0.5f;
            result.wheel_lr.tire_pressure = 22f;
            result.wheel_rr.spring = 0.875f;
            result.wheel_rr.bump = 0.4166f;
            result.wheel_rr.rebound = 0.2916f;
            result.wheel_rr.camber = 0.333333f;
            result.wheel_rr.tire_pressure = 24f;
            result.wheel_lock = 0.5142857f;
            // Brake bias rises to 0.55 from the 0.45 used by both player setups.
            result.brake_bias = 0.55f;
            result.gearbox_0 = 2f;
            result.gearbox_1 = 1f;
            result.gearbox_2 = 1.4f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 5.43f;
            // Wedge 0.48 lies between the default's 0.495 and the advanced 0.45, and nose weight
            // matches the advanced 0.49.
            result.wedge = 0.48f;
            result.left_weight = 0.5f;
            result.nose_weight = 0.49f;
            result.fuel_level = 22f;
            result.trim = 0f;
            result.trackbar_l = 2f;
            // With the left trackbar at 2, this gives a gap of 4, wider than the 1.75 gap in both
            // player setups.
            result.trackbar_r = 6f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }
    }

    /// <summary>
    /// Conversion data for the road course. Its four methods are explicit implementations, so
    /// callers reach them through an ID2DConvertedTrackData reference.
    /// </summary>
    internal class Watkins_Glen : ID2DConvertedTrackData
    {
        /// <summary>
        /// Applies the shared road-course AI preset and the tire-life falloff first, then assigns
        /// fixed values. Because the assignments come after the preset calls, a field that a preset
        /// also writes ends with the value set here. Moving the preset calls below the assignments
        /// would let the presets overwrite these values.
        /// </summary>
        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        {
            dst.SetAI_SharedParams_RoadCourse();
            dst.SetAI_TireLifeSpeedFalloff(70f, 71f);
            dst.force_lane1_entry = -5f;
            dst.fuel_per_lap = 2.878677f;
            dst.max_speedfactor_when_checking = 0.95f;
            dst.max_lookahead = 0.7f;
            dst.min_lookahead = 0.4f;
            dst.moveout_factor = 0.35f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.pitfork_edge_time = 1f;
            dst.pitfork_max_time = 5f;
            dst.pit_offset1 = 2f;
            dst.pit_side = -1f;
            dst.pit_speed = 40f;
            dst.pit_turnin = 4.5f;
            dst.push_lat_sens = 1.15f;
            dst.pushout_factor = 0.35f;
            dst.push_sensitivity = 1.5f;
            dst.tirewear_25_lap = 42f;
            dst.tirewear_25_speed = 0.93f;
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    break;
                case DORNEMEX.LeagueType.XFINITY:
                    break;
                case DORNEMEX.LeagueType.TRUCK:
                    break;
            }
        }

        /// <summary>
        /// Sets league-specific blackbox lap counts first, then runs the road-course presets, then
        /// assigns values shared by every league. The three league checks are independent ifs on
        /// distinct values, so at most one block runs. For any other league value none runs, and
        /// the four blackbox fields keep whatever dst already held.
        /// </summary>
        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        {
            if (lt == DORNEMEX.LeagueType.TRUCK)
            {
                // For trucks the desired counts are below the recorded ones: 27.2 against 30.82188
                // laps per fuel, and 32 against 44.21223 per set of tires.
                dst.blackbox_recorded_laps_per_fuel = 30.82188f;
                dst.blackbox_recorded_laps_per_set_of_tires = 44.21223f;
                dst.blackbox_desired_laps_per_fuel = 27.2f;
                dst.blackbox_desired_laps_per_set_of_tires = 32f;
            }
            if (lt == DORNEMEX.LeagueType.XFINITY)
            {
                // Xfinity follows the truck pattern, with desired below recorded: 30.599998
                // against 36.35475 for fuel, and 36 against 43.07962 for tires.
                dst.blackbox_recorded_laps_per_fuel = 36.35475f;
                dst.blackbox_recorded_laps_per_set_of_tires = 43.07962f;
                dst.blackbox_desired_laps_per_fuel = 30.599998f;
                dst.blackbox_desired_laps_per_set_of_tires = 36f;
            }
            if (lt == DORNEMEX.LeagueType.CUP)
            {
                // Cup is the only league here whose desired counts exceed the recorded ones: 34
                // against 33.88861 for fuel, and 40 against 35.8906 for tires.
                dst.blackbox_recorded_laps_per_fuel = 33.88861f;
                dst.blackbox_recorded_laps_per_set_of_tires = 35.8906f;
                dst.blackbox_desired_laps_per_fuel = 34f;
                dst.blackbox_desired_laps_per_set_of_tires = 40f;
            }
            // These five preset calls run before the heat, wear, pressure, spotter, sim-lite and
            // arcade assignments below. If a preset writes any of those fields, the value set here
            // wins, so the calls should stay above those assignments.
            dst.SetAidsAndCompounds_RoadCourse();
            dst.SetRearCamberAndStagger_RoadCourse();
            dst.SetCamberPenalty_RoadCourse();
            dst.SetTireWearCurve_Linear();
            dst.SetPlayerGripFalloff_MaxGrip_StdDrag();
            dst.heat_lf = 1f;
            dst.heat_rf = 1f;
            // Rear tire heat is 1.7 against 1 at the front, with the same value on the left and
            // right of each axle.
            dst.heat_lr = 1.7f;
            dst.heat_rr = 1.7f;
            dst.wear_factor = 0.9f;
            dst.normal_tire_pressure_l = 17f;
            dst.normal_tire_pressure_r = 17f;
            dst.SetTrackType(PhysDLLTrackType.TT_ROAD_COURSE);
            dst.spotter_time_to_beat = 76f;
            dst.sim_lite_fuel_factor = 1f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.3f;
            dst.arcade_on_throttle = 0.7f;
            dst.arcade_power = 0.95f;
        }

        /// <summary>
        /// Returns a new per-league data object on each call. Any league value other than the three
        /// listed returns null, so callers must check the result before using it.
        /// </summary>
        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    return new Watkins_GlenCupTrackData();
                case DORNEMEX.LeagueType.XFINITY:
                    return new Watkins_GlenXfinityTrackData();
                case DORNEMEX.LeagueType.TRUCK:
                    return new Watkins_GlenTruckTrackData();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds a min/max pair per skill level with SkillTable.MakeMinMax. The league argument is
        /// never read, so every league gets the same ranges, and a Skill value other than the three
        /// listed returns null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
        {
            switch (s)
            {
                case Skill.Easy:
                    // The ranges overlap. Easy is 0.72 to 0.9, Medium 0.825 to 0.955 and Hard 0.9
                    // to 1, so Medium overlaps both neighbours and Easy's maximum equals Hard's
                    // minimum.
                    return SkillTable.MakeMinMax(0.72f, 0.9f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.825f, 0.955f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.9f, 1f);
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Cup setups for the road course. Default and advanced differ only in front swaybar (0.5861816
    /// against 0.4358063), nose weight (0.51 against 0.5) and trackbars (2 and 2 against 4 and 4).
    /// The truck class repeats all three setups with only the rear end ratio changed, so a change
    /// shared by both leagues must be made in both classes.
    /// </summary>
    public class Watkins_GlenCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Builds a new GarageSetup on each call. Unlike the dirt setups, each axle has identical
        /// left and right values, and the tire pressures are 21.5 at the front and 20 at the rear.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup result = new NHostData.GarageSetup();
            result.front.swaybar = 0.5861816f;
            result.front.toe = 0.525f;
            result.front.height = 0.0625f;
            result.front.spoiler = 0.35f;
            result.rear.swaybar = 0.0625f;
            result.rear.toe = 0.6f;
            result.rear.height = 0.0625f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.55f;
            result.wheel_lf.bump = 0.5f;
            result.wheel_lf.rebound = 0.3333333f;
            result.wheel_lf.camber = 0.41f;
            result.wheel_lf.tire_pressure = 21.5f;
            result.wheel_rf.spring = 0.55f;
            result.wheel_rf.bump = 0.5f;
            result.wheel_rf.rebound = 0.3333333f;
            result.wheel_rf.camber = 0.41f;
            result.wheel_rf.tire_pressure = 21.5f;
            result.wheel_lr.spring = 0.35f;
            result.wheel_lr.bump = 0.3333333f;
            result.wheel_lr.rebound = 0.5f;
            result.wheel_lr.camber = 0.25f;
            result.wheel_lr.tire_pressure = 20f;
            result.wheel_rr.spring = 0.35f;
            result.wheel_rr.bump = 0.3333333f;
            result.wheel_rr.rebound = 0.5f;
            result.wheel_rr.camber = 0.25f;
            result.wheel_rr.tire_pressure = 20f;
            // Wheel_lock 0.2857143 and brake bias 0.85 are shared with the advanced setup. The AI
            // setup changes them to 0.610865 and 0.8.
            result.wheel_lock = 0.2857143f;
            result.brake_bias = 0.85f;
            result.gearbox_0 = 2.8f;
            result.gearbox_1 = 1.8f;
            result.gearbox_2 = 1.3f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 3.7f;
            result.wedge = 0.5f;
            result.left_weight = 0.5f;
            result.nose_weight = 0.51f;
            result.fuel_level = 22f;
            result.trim = 0f;
            // The trackbars are equal on both sides here. The advanced setup raises both to 4, and
            // the AI setup sets both to 0.
            result.trackbar_l = 2f;
            result.trackbar_r = 2f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }

        /// <summary>
        /// Differs from the default only in front swaybar, a nose weight of 0.5 instead of 0.51,
        /// and trackbars of 4 instead of 2. All other fields repeat the default's values.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup result = new NHostData.GarageSetup();
            result.front.swaybar = 0.4358063f;
            result.front.toe = 0.525f;
            result.front.height = 0.0625f;
            result.front.spoiler = 0.35f;
            result.rear.swaybar = 0.0625f;
            result.rear.toe = 0.6f;
            result.rear.height = 0.0625f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.55f;
            result.wheel_lf.bump = 0.5f;
            result.wheel_lf.rebound = 0.3333333f;
            result.wheel_lf.camber = 0.41f;
            result.wheel_lf.tire_pressure = 21.5f;
            result.wheel_rf.spring = 0.55f;
            result.wheel_rf.bump = 0.5f;
            result.wheel_rf.rebound = 0.3333333f;
            result.wheel_rf.camber = 0.41f;
            result.wheel_rf.tire_pressure = 21.5f;
            result.wheel_lr.spring = 0.35f;
            result.wheel_lr.bump = 0.3333333f;
            result.wheel_lr.rebound = 0.5f;
            result.wheel_lr.camber = 0.25f;
            result.wheel_lr.tire_pressure = 20f;
            result.wheel_rr.spring = 0.35f;
            result.wheel_rr.bump = 0.3333333f;
            result.wheel_rr.rebound = 0.5f;
            result.wheel_rr.camber = 0.25f;
            result.wheel_rr.tire_pressure = 20f;
            result.wheel_lock = 0.2857143f;
            result.brake_bias = 0.85f;
            result.gearbox_0 = 2.8f;
            result.gearbox_1 = 1.8f;
            result.gearbox_2 = 1.3f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 3.7f;
            result.wedge = 0.5f;
            result.left_weight = 0.5f;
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
        /// Stiffens the springs to 0.875 at the front and 0.775 at the rear, against 0.55 and 0.35
        /// in the player setups. It also raises the front height to 0.25 and the tire pressures to
        /// 29.75, 29, 28 and 28. The front axle is no longer symmetric: left camber 0.39 against
        /// 0.41, and left pressure 29.75 against 29.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup result = new NHostData.GarageSetup();
            result.front.swaybar = 0.772476f;
            result.front.toe = 0.525f;
            result.front.height = 0.25f;
            result.front.spoiler = 0.4f;
            result.rear.swaybar = 0f;
            // Rear toe drops to 0.5 from the 0.6 of both player setups, and the rear swaybar goes
            // from 0.0625 to 0.
            result.rear.toe = 0.5f;
            result.rear.height = 0.25f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.875f;
            result.wheel_lf.bump = 0.5f;
            result.wheel_lf.rebound = 0.525641f;
            result.wheel_lf.camber = 0.39f;
            result.wheel_lf.tire_pressure = 29.75f;
            result.wheel_rf.spring = 0.875f;
            result.wheel_rf.bump = 0.5f;
            result.wheel_rf.rebound = 0.525641f;
            result.wheel_rf.camber = 0.41f;
            result.wheel_rf.tire_pressure = 29f;
            result.wheel_lr.spring = 0.775f;
            result.wheel_lr.bump = 0.294872f;
            result.wheel_lr.rebound = 0.333333f;
            result.wheel_lr.camber = 0.266667f;
            result.wheel_lr.tire_pressure = 28f;
            result.wheel_rr.spring = 0.775f;
            result.wheel_rr.bump = 0.294872f;
            result.wheel_rr.rebound = 0.333333f;
            result.wheel_rr.camber = 0.266667f;
            result.wheel_rr.tire_pressure = 28f;
            result.wheel_lock = 0.610865f;
            result.brake_bias = 0.8f;
            result.gearbox_0 = 2.8f;
            result.gearbox_1 = 1.8f;
            result.gearbox_2 = 1.3f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            result.rear_end_ratio = 3.7f;
            // Wedge and left weight sit just below 0.5 (0.499997 and 0.499998), and nose weight
            // sits just above it at 0.502. The player setups use 0.5 and 0.5 to 0.51 instead.
            result.wedge = 0.499997f;
            result.left_weight = 0.499998f;
            result.nose_weight = 0.502f;
            result.fuel_level = 22f;
            result.trim = 0f;
            // Both trackbars are 0 here, against 2 in the default setup and 4 in the advanced
            // setup.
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
    /// Truck setups for the road course. Field for field they match the Cup class except for a rear
    /// end ratio of 3.75 instead of 3.7, in all three methods.
    /// </summary>
    public class Watkins_GlenTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Builds a new GarageSetup on each call. Like the Cup default, it has symmetric left and
        /// right values per axle, front pressures of 21.5 and rear pressures of 20.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup result = new NHostData.GarageSetup();
            result.front.swaybar = 0.5861816f;
            result.front.toe = 0.525f;
            result.front.height = 0.0625f;
            result.front.spoiler = 0.35f;
            result.rear.swaybar = 0.0625f;
            result.rear.toe = 0.6f;
            result.rear.height = 0.0625f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.55f;
            result.wheel_lf.bump = 0.5f;
            result.wheel_lf.rebound = 0.3333333f;
            result.wheel_lf.camber = 0.41f;
            result.wheel_lf.tire_pressure = 21.5f;
            result.wheel_rf.spring = 0.55f;
            result.wheel_rf.bump = 0.5f;
            result.wheel_rf.rebound = 0.3333333f;
            result.wheel_rf.camber = 0.41f;
            result.wheel_rf.tire_pressure = 21.5f;
            result.wheel_lr.spring = 0.35f;
            result.wheel_lr.bump = 0.3333333f;
            result.wheel_lr.rebound = 0.5f;
            result.wheel_lr.camber = 0.25f;
            result.wheel_lr.tire_pressure = 20f;
            result.wheel_rr.spring = 0.35f;
            result.wheel_rr.bump = 0.3333333f;
            result.wheel_rr.rebound = 0.5f;
            result.wheel_rr.camber = 0.25f;
            result.wheel_rr.tire_pressure = 20f;
            result.wheel_lock = 0.2857143f;
            result.brake_bias = 0.85f;
            result.gearbox_0 = 2.8f;
            result.gearbox_1 = 1.8f;
            result.gearbox_2 = 1.3f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            // The single value that differs from the Cup default: 3.75 against 3.7.
            result.rear_end_ratio = 3.75f;
            result.wedge = 0.5f;
            result.left_weight = 0.5f;
            result.nose_weight = 0.51f;
            result.fuel_level = 22f;
            result.trim = 0f;
            result.trackbar_l = 2f;
            result.trackbar_r = 2f;
            result.tilt = 0f;
            result.reserved0 = 0f;
            result.reserved1 = 0f;
            result.qualify_time = 0f;
            return result;
        }

        /// <summary>
        /// Differs from this class's default in the same three places as the Cup advanced setup:
        /// front swaybar 0.4358063, nose weight 0.5, and trackbars raised from 2 to 4.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup result = new NHostData.GarageSetup();
            result.front.swaybar = 0.4358063f;
            result.front.toe = 0.525f;
            result.front.height = 0.0625f;
            result.front.spoiler = 0.35f;
            result.rear.swaybar = 0.0625f;
            result.rear.toe = 0.6f;
            result.rear.height = 0.0625f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.55f;
            result.wheel_lf.bump = 0.5f;
            result.wheel_lf.rebound = 0.3333333f;
            result.wheel_lf.camber = 0.41f;
            result.wheel_lf.tire_pressure = 21.5f;
            result.wheel_rf.spring = 0.55f;
            result.wheel_rf.bump = 0.5f;
            result.wheel_rf.rebound = 0.3333333f;
            result.wheel_rf.camber = 0.41f;
            result.wheel_rf.tire_pressure = 21.5f;
            result.wheel_lr.spring = 0.35f;
            result.wheel_lr.bump = 0.3333333f;
            result.wheel_lr.rebound = 0.5f;
            result.wheel_lr.camber = 0.25f;
            result.wheel_lr.tire_pressure = 20f;
            result.wheel_rr.spring = 0.35f;
            result.wheel_rr.bump = 0.3333333f;
            result.wheel_rr.rebound = 0.5f;
            result.wheel_rr.camber = 0.25f;
            result.wheel_rr.tire_pressure = 20f;
            result.wheel_lock = 0.2857143f;
            result.brake_bias = 0.85f;
            result.gearbox_0 = 2.8f;
            result.gearbox_1 = 1.8f;
            result.gearbox_2 = 1.3f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            // As in the default setup, this is the one value that differs from the Cup advanced
            // setup.
            result.rear_end_ratio = 3.75f;
            result.wedge = 0.5f;
            result.left_weight = 0.5f;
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
        /// Matches the Cup AI setup in every field except the rear end ratio. The gearbox values of
        /// 2.8, 1.8, 1.3, 1, 0.6, 0.2 and 0.5 are shared by every setup in both road-course
        /// classes.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup result = new NHostData.GarageSetup();
            result.front.swaybar = 0.772476f;
            result.front.toe = 0.525f;
            result.front.height = 0.25f;
            result.front.spoiler = 0.4f;
            result.rear.swaybar = 0f;
            result.rear.toe = 0.5f;
            result.rear.height = 0.25f;
            result.rear.spoiler = 1f;
            result.wheel_lf.spring = 0.875f;
            result.wheel_lf.bump = 0.5f;
            result.wheel_lf.rebound = 0.525641f;
            result.wheel_lf.camber = 0.39f;
            result.wheel_lf.tire_pressure = 29.75f;
            result.wheel_rf.spring = 0.875f;
            result.wheel_rf.bump = 0.5f;
            result.wheel_rf.rebound = 0.525641f;
            result.wheel_rf.camber = 0.41f;
            result.wheel_rf.tire_pressure = 29f;
            result.wheel_lr.spring = 0.775f;
            result.wheel_lr.bump = 0.294872f;
            result.wheel_lr.rebound = 0.333333f;
            result.wheel_lr.camber = 0.266667f;
            result.wheel_lr.tire_pressure = 28f;
            result.wheel_rr.spring = 0.775f;
            result.wheel_rr.bump = 0.294872f;
            result.wheel_rr.rebound = 0.333333f;
            result.wheel_rr.camber = 0.266667f;
            result.wheel_rr.tire_pressure = 28f;
            result.wheel_lock = 0.610865f;
            result.brake_bias = 0.8f;
            result.gearbox_0 = 2.8f;
            result.gearbox_1 = 1.8f;
            result.gearbox_2 = 1.3f;
            result.gearbox_3 = 1f;
            result.gearbox_4 = 0.6f;
            result.gearbox_5 = 0.2f;
            result.gearbox_6 = 0.5f;
            // The rear end ratio is the only field here that differs from the Cup AI setup, which
            // uses 3.7.
            result.rear_end_ratio = 3.75f;
            result.wedge = 0.499997f;
            result.left_weight = 0.499998f;
            result.nose_weight = 0.502f;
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
