/*
 * Supplies the Road America track's tuning for the AI and physics objects passed in, plus
 * per-league setup providers and skill ranges, through explicit ID2DConvertedTrackData members.
 * TweakAI and TweakPhysics change the object they are given and return nothing, while the other
 * two methods build new objects on each call. The league argument only selects values in
 * TweakPhysics and GetLeagueSpecificTrackData; TweakAI and GetSkillTable give the same result for
 * every league.
 */
namespace GarneVio
{
    class RoadAmerica : ID2DConvertedTrackData
    {
        public RoadAmerica()
        {
        }

        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        {
            // The shared road-course call runs first, so if it sets any field assigned below, the
            // track value assigned afterwards is the one that remains.
            dst.SetAI_SharedParams_RoadCourse();
            dst.SetAI_TireLifeSpeedFalloff(130f, 131f);
            dst.checks = 2f;
            dst.force_lane1_entry = -5f;
            dst.fuel_per_lap = 4.174082f;
            dst.magic_grip = 1.01f;
            dst.max_speedfactor_when_checking = 0.95f;
            dst.max_lookahead = 0.7f;
            dst.min_lookahead = 0.1f;
            dst.moveout_factor = 0.35f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.pitentry_max_speed_mph = 150f;
            dst.pitfork_edge_time = 1f;
            dst.pitfork_max_time = 5f;
            dst.pit_offset1 = 2f;
            dst.pit_side = -1f;
            dst.pit_speed = 40f;
            dst.pit_turnin = 1f;
            dst.push_lat_sens = 1.15f;
            dst.pushout_factor = 0.35f;
            dst.push_sensitivity = 1.5f;
            dst.tirewear_25_lap = 42f;
            dst.tirewear_25_speed = 0.93f;

        }

        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        {
            // The three league checks are independent ifs, so a league other than TRUCK, XFINITY
            // or CUP leaves all four blackbox fields as they were on dst. For TRUCK, for example,
            // the recorded 18.08761 laps per fuel sits above the desired 15.2.
            if (lt == DORNEMEX.LeagueType.TRUCK)
            {
                dst.blackbox_recorded_laps_per_fuel = 18.08761f;
                dst.blackbox_recorded_laps_per_set_of_tires = 34.7151f;
                dst.blackbox_desired_laps_per_fuel = 15.2f;
                dst.blackbox_desired_laps_per_set_of_tires = 18.4f;
            }
            if (lt == DORNEMEX.LeagueType.XFINITY)
            {
                dst.blackbox_recorded_laps_per_fuel = 21.42516f;
                dst.blackbox_recorded_laps_per_set_of_tires = 33.40892f;
                dst.blackbox_desired_laps_per_fuel = 17.1f;
                dst.blackbox_desired_laps_per_set_of_tires = 20.699999f;
            }
            if (lt == DORNEMEX.LeagueType.CUP)
            {
                dst.blackbox_recorded_laps_per_fuel = 19.85691f;
                dst.blackbox_recorded_laps_per_set_of_tires = 32.71852f;
                dst.blackbox_desired_laps_per_fuel = 19f;
                dst.blackbox_desired_laps_per_set_of_tires = 23f;
            }
            // These helpers run after the league block and before the per-track fields below, so
            // any field a helper also sets is replaced by the assignments that follow.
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
            dst.magic_grip_height = 0.06f;
            dst.sim_lite_fuel_factor = 1f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.3f;
            dst.wear_factor = 0.9f;
            dst.arcade_on_throttle = 0.5f;
            dst.arcade_power = 0.95f;
        }

        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            // Each call returns a new instance, and any league not listed falls through to null,
            // so callers must check the result.
            switch(lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    return new RoadAmericaCupTrackData();
                case DORNEMEX.LeagueType.XFINITY:
                    return new RoadAmericaXfinityTrackData();
                case DORNEMEX.LeagueType.TRUCK:
                    return new RoadAmericaTruckTrackData();
            }
            return null;
        }
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
        {
            // The league argument is ignored. The bands overlap at their edges: Easy tops out at
            // 0.9, which is where Hard begins, and Medium spans 0.825 to 0.955. A Skill outside
            // the three cases gets null.
            switch(s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMax(0.72f, 0.9f);
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.825f, 0.955f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.9f, 1f);
            }
            return null;
        }
    }
}
