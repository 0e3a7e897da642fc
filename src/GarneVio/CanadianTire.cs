/*
 * Holds the per-track tuning for this road course. One internal class adjusts an AI object and a
 * Physics object that the caller passes in, and answers two lookups: league-specific setup data
 * chosen by league type, and a skill range chosen by difficulty. The two tweak methods mutate
 * their argument and return nothing. Both lookups return null for any value their switch does not
 * list.
 */
namespace GarneVio
{
    /// <summary>
    /// Internal by default, since no access modifier is given. All members are explicit
    /// ID2DConvertedTrackData implementations.
    /// </summary>
    class CanadianTire : ID2DConvertedTrackData
    {
        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        {
            // The road-course preset runs first, so the individual AI assignments below take
            // precedence over anything it writes to the same fields. Every league type gets the
            // same AI values.
            dst.SetAI_SharedParams_RoadCourse();
            dst.SetAI_TireLifeSpeedFalloff(82.8f, 83.8f);
            dst.force_lane1_entry = -5f;
            dst.max_speedfactor_when_checking = 0.95f;
            dst.max_lookahead = 0.7f;
            dst.min_lookahead = 0.1f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.pitexit_max_speed_mph = 150f;
            dst.pitfork_edge_time = 1f;
            dst.pitfork_max_time = 5f;
            dst.pit_offset1 = -1.3f;
            dst.pit_side = -1f;
            dst.pit_speed = 40f;
            dst.pit_turnin = -1f;
            dst.push_lat_sens = 1.15f;
            dst.push_sensitivity = 1.15f;
            dst.tirewear_25_lap = 42f;
            dst.tirewear_25_speed = 0.93f;
            dst.ym_restart_intercar = 8f;
            dst.ym_restart_offset = 2f;
            dst.fuel_per_lap = 3.339265f;
            dst.pitlane_cnt1 = 2f;
            dst.force_lane1_entry = -1000000f;
            dst.pit_lane2_max_nlon = 40f;
        }

        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        {
            // The three league checks are separate ifs. A league type other than TRUCK, XFINITY or
            // CUP leaves all four blackbox fields untouched. The desired fuel laps rise 14.4,
            // 16.2, 18 and tire laps 18.4, 20.7, 23 from Truck to Xfinity to Cup.
            if (lt == DORNEMEX.LeagueType.TRUCK)
            {
                dst.blackbox_recorded_laps_per_fuel = 30.04614f;
                dst.blackbox_recorded_laps_per_set_of_tires = 40.18777f;
                dst.blackbox_desired_laps_per_fuel = 14.400001f;
                dst.blackbox_desired_laps_per_set_of_tires = 18.4f;
            }
            if (lt == DORNEMEX.LeagueType.XFINITY)
            {
                dst.blackbox_recorded_laps_per_fuel = 35.45785f;
                dst.blackbox_recorded_laps_per_set_of_tires = 36.26787f;
                dst.blackbox_desired_laps_per_fuel = 16.199999f;
                dst.blackbox_desired_laps_per_set_of_tires = 20.699999f;
            }
            if (lt == DORNEMEX.LeagueType.CUP)
            {
                dst.blackbox_recorded_laps_per_fuel = 33.35916f;
                dst.blackbox_recorded_laps_per_set_of_tires = 41.19136f;
                dst.blackbox_desired_laps_per_fuel = 18f;
                dst.blackbox_desired_laps_per_set_of_tires = 23f;
            }
            // The road-course preset helpers run before the individual assignments below, so those
            // assignments win for any field both touch.
            dst.SetAidsAndCompounds_RoadCourse();
            dst.SetRearCamberAndStagger_RoadCourse();
            dst.SetCamberPenalty_RoadCourse();
            dst.SetTireWearCurve_Linear();
            dst.SetPlayerGripFalloff_MaxGrip_StdDrag();
            dst.heat_lf = 1f;
            dst.heat_rf = 1f;
            dst.heat_lr = 1.7f;
            dst.heat_rr = 1.7f;
            dst.wear_factor = 0.9f;
            dst.normal_tire_pressure_l = 17f;
            dst.normal_tire_pressure_r = 17f;
            dst.SetTrackType(PhysDLLTrackType.TT_ROAD_COURSE);
            dst.spotter_time_to_beat = 76f;
            dst.sim_lite_fuel_factor = 1f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.25f;
            dst.wear_factor = 0.9f;
            dst.arcade_power = 0.95f;
            dst.arcade_on_throttle = 0.5f;
            dst.arcade_oversteer_bias = -0.5f;
        }

        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    // A new instance is created on every call. The CUP branch returns
                    // CanadianTireCupTrackData.
                    return new CanadianTireCupTrackData();
                case DORNEMEX.LeagueType.XFINITY:
                    return new CanadianTireXfinityTrackData();
                case DORNEMEX.LeagueType.TRUCK:
                    return new CanadianTireTruckTrackData();
                default:
                    // Callers must handle null for any league type other than the three listed.
                    return null;
            }
        }

        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
        {
            // The league type does not change the result. For example, Skill.Medium gives 0.825 to
            // 0.955 in every league.
            switch (s)
            {
                case Skill.Easy:
                    // The ranges overlap: Easy reaches 0.9, which is where Hard starts, and Medium
                    // spans 0.825 to 0.955.
                    return SkillTable.MakeMinMax(0.73f, 0.9f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.825f, 0.955f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.9f, 1f);
                default:
                    // Any Skill value other than Easy, Medium or Hard yields null.
                    return null;
            }
        }
    }
}
