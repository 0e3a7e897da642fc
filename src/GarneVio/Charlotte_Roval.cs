/*
 * Supplies per-track data through ID2DConvertedTrackData: it adjusts an AI object and a Physics
 * object, picks a league-specific setup class, and returns skill ranges. TweakAI and TweakPhysics
 * first apply shared road-course helpers and then overwrite individual fields, so assignments
 * after a helper call win over anything that helper set. Both factory-style methods return null
 * for leagues or skills they do not list.
 */
namespace GarneVio
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly, unlike the public
    /// league setup classes.
    /// </summary>
    class Charlotte_Roval : ID2DConvertedTrackData
    {
        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        {
            // Called first so that the field assignments below take precedence over any of the
            // same fields this helper sets.
            dst.SetAI_SharedParams_RoadCourse();
            dst.SetAI_TireLifeSpeedFalloff(77.4f, 78.4f);
            dst.checks = 2f;
            dst.bump_aftershock = 0.5f;
            dst.crash_aftershock = 0.5f;
            dst.crash_force = 15000f;
            dst.fastlane_caution = 2f;
            dst.laps_per_tank = 34f;
            dst.max_speedfactor_when_checking = 0.95f;
            dst.max_lookahead = 0.75f;
            dst.min_lookahead = 0.1f;
            dst.moveout_factor = 0.35f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.push_lat_sens = 1.15f;
            dst.push_sensitivity = 1.15f;
            dst.pushout_factor = 0.35f;
            dst.tirewear_25_lap = 45f;
            dst.tirewear_25_speed = 0.9f;
            dst.ym_restart_intercar = 7f;
            dst.ym_restart_offset = 5f;
            dst.pit_speed = 45f;
            dst.pit_offset1 = -2f;
            dst.pitfork_edge_time = 2f;
            dst.pitfork_max_time = 6f;
            dst.pitlane_cnt1 = 2f;
            dst.force_lane1_entry = -1000000f;
            dst.pit_lane2_max_nlon = 1000000f;
        }

        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        {
            // Only CUP, XFINITY and TRUCK set the four blackbox fields; any other league leaves
            // them as they were. The desired figures scale from Cup's: Xfinity is 90% (36 × 0.9 =
            // 32.4 fuel, 41 × 0.9 = 36.9 tires) and Truck 80% (28.8 and 32.8).
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    dst.blackbox_recorded_laps_per_fuel = 36.17039f;
                    dst.blackbox_recorded_laps_per_set_of_tires = 60.21659f;
                    dst.blackbox_desired_laps_per_fuel = 36f;
                    dst.blackbox_desired_laps_per_set_of_tires = 41f;
                    break;
                case DORNEMEX.LeagueType.XFINITY:
                    dst.blackbox_recorded_laps_per_fuel = 38.16085f;
                    dst.blackbox_recorded_laps_per_set_of_tires = 55.48694f;
                    dst.blackbox_desired_laps_per_fuel = 32.4f;
                    dst.blackbox_desired_laps_per_set_of_tires = 36.9f;
                    break;
                case DORNEMEX.LeagueType.TRUCK:
                    dst.blackbox_recorded_laps_per_fuel = 32.32886f;
                    dst.blackbox_recorded_laps_per_set_of_tires = 55.72456f;
                    dst.blackbox_desired_laps_per_fuel = 28.8f;
                    dst.blackbox_desired_laps_per_set_of_tires = 32.8f;
                    break;
            }
            // These helpers run after the league switch and before the per-field tire values. The
            // heat, wear and pressure lines below therefore replace any of those fields the
            // helpers set.
            dst.SetAidsAndCompounds_RoadCourse();
            dst.SetRearCamberAndStagger_RoadCourse();
            dst.SetCamberPenalty_RoadCourse();
            dst.SetTireWearCurve_Linear();
            dst.SetPlayerGripFalloff_MaxGrip_StdDrag();
            // Rear heat factors are 1.7 against 1 on the front, applied for every league.
            dst.heat_lf = 1f;
            dst.heat_rf = 1f;
            dst.heat_lr = 1.7f;
            dst.heat_rr = 1.7f;
            dst.wear_factor = 0.7f;
            dst.normal_tire_pressure_l = 17f;
            dst.normal_tire_pressure_r = 17f;
            dst.SetTrackType(PhysDLLTrackType.TT_ROAD_COURSE);
            dst.spotter_time_to_beat = 30.3f;
            dst.sim_lite_fuel_factor = 1.32f;
            dst.sim_lite_grip = 1.25f;
            dst.sim_lite_lateral_grip = 1.2f;
            dst.arcade_power = 0.9f;
        }

        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            // Builds a new league data object on each call. Any league other than the three listed
            // yields null, so callers must check before use.
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    return new Charlotte_RovalCupTrackData();
                case DORNEMEX.LeagueType.XFINITY:
                    return new Charlotte_RovalXfinityTrackData();
                case DORNEMEX.LeagueType.TRUCK:
                    return new Charlotte_RovalTruckTrackData();
                default:
                    return null;
            }
        }

        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
        {
            // The same bounds apply to every league. Ranges overlap: Easy 0.73–0.9, Medium
            // 0.825–0.955, Hard 0.9–1, so Easy's top equals Hard's bottom. Any other skill returns
            // null.
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.73f, 0.9f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.825f, 0.955f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.9f, 1f);
                default:
                    return null;
            }
        }
    }
}
