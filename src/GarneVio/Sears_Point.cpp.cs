/*
 * Supplies the Sears_Point track's AI and physics tuning, per-league setup providers and skill
 * ranges through explicit ID2DConvertedTrackData members. TweakAI and TweakPhysics write into the
 * object passed in, and the getters build new objects on each call. The skill ranges match Road
 * America's, while the AI and physics values differ.
 */
namespace GarneVio
{
    class Sears_Point : ID2DConvertedTrackData
    {
        public Sears_Point()
        {
        }

        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        {
            // Shared road-course defaults are applied first, so the assignments after this call
            // override any field it also sets. The tire-life falloff pair here is 95 and 96,
            // against 130 and 131 at Road America.
            dst.SetAI_SharedParams_RoadCourse();
            dst.SetAI_TireLifeSpeedFalloff(95f, 96f);
            dst.checks = 2f;
            dst.bump_aftershock = 0.25f;
            dst.crash_aftershock = 0.2f;
            dst.crash_force = 15000f;
            // The force_lane1_entry value is 150 here, where Road America uses -5. Unlike Road
            // America, this track sets pit_side_2 rather than pit_side and adds crash and
            // aftershock values.
            dst.force_lane1_entry = 150f;
            dst.fuel_per_lap = 2.186195f;
            dst.max_speedfactor_when_checking = 0.95f;
            dst.max_lookahead = 0.6f;
            dst.min_lookahead = 0.1f;
            dst.moveout_factor = 0.25f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.pitfork_edge_time = 1f;
            dst.pitfork_max_time = 5f;
            dst.pit_offset1 = 0f;
            dst.pit_side_2 = -1f;
            dst.pit_speed = 40f;
            dst.pit_turnin = 1.5f;
            dst.push_lat_sens = 1.15f;
            dst.pushout_factor = 0.35f;
            dst.push_sensitivity = 1.3f;
            dst.tirewear_25_lap = 58f;
            dst.tirewear_25_speed = 0.93f;
            dst.yellow_moveout_f = 0.2f;
            dst.zone_margin_factor = 0.8f;
        }

        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        {
            // Only TRUCK, XFINITY and CUP set blackbox values; any other league keeps whatever dst
            // already held. Except for TRUCK tires, the desired laps here exceed the recorded
            // ones; for example, CUP fuel has 38 desired against 29.63767 recorded.
            if (lt == DORNEMEX.LeagueType.TRUCK)
            {
                dst.blackbox_recorded_laps_per_fuel = 26.10919f;
                dst.blackbox_recorded_laps_per_set_of_tires = 40.42904f;
                dst.blackbox_desired_laps_per_fuel = 30.4f;
                dst.blackbox_desired_laps_per_set_of_tires = 34.4f;
            }
            if (lt == DORNEMEX.LeagueType.XFINITY)
            {
                dst.blackbox_recorded_laps_per_fuel = 31.17225f;
                dst.blackbox_recorded_laps_per_set_of_tires = 38.66656f;
                dst.blackbox_desired_laps_per_fuel = 34.2f;
                dst.blackbox_desired_laps_per_set_of_tires = 38.7f;
            }
            if (lt == DORNEMEX.LeagueType.CUP)
            {
                dst.blackbox_recorded_laps_per_fuel = 29.63767f;
                dst.blackbox_recorded_laps_per_set_of_tires = 40.15395f;
                dst.blackbox_desired_laps_per_fuel = 38f;
                dst.blackbox_desired_laps_per_set_of_tires = 43f;
            }
            // The helpers run after the league block and before the per-track assignments, so
            // those assignments take precedence over any field the helpers also set.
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
            // Unlike Road America, no magic_grip_height is set here, and sim_lite_fuel_factor is
            // 1.25 instead of 1.
            dst.spotter_time_to_beat = 85f;
            dst.sim_lite_fuel_factor = 1.25f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.35f;
            dst.arcade_on_throttle = 0.7f;
            dst.arcade_power = 0.95f;
        }

        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            // Returns a new setup provider on each call, and leagues other than the three listed
            // get null.
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    return new Sears_PointCupTrackData();
                case DORNEMEX.LeagueType.XFINITY:
                    return new Sears_PointXfinityTrackData();
                case DORNEMEX.LeagueType.TRUCK:
                    return new Sears_PointTruckTrackData();
            }
            return null;
        }
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
        {
            // The league argument is ignored, and a Skill outside Easy, Medium and Hard gets null.
            switch (s)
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
