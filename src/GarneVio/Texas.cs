/*
 * Supplies the per-league tuning for this track. TweakAI and TweakPhysics write settings into the
 * AI and Physics objects they are given. GetLeagueSpecificTrackData picks a setup provider for the
 * league, and GetSkillTable builds difficulty tables. Each Tweak method first calls shared Set...
 * presets and then assigns single fields, so a field assigned later overrides anything a preset
 * wrote to it. League-specific changes sit in switches placed after the shared assignments. A
 * league other than CUP, XFINITY or TRUCK gets no provider, and a Skill outside Easy, Medium and
 * Hard gets no table; both cases return null.
 */
using NHostData;
using DORNEMEX;
namespace GarneVio {
    class Texas : ID2DConvertedTrackData {
        /// <summary>
        /// Mutates dst in place and returns nothing. Of the values written here, only fuel_per_lap
        /// depends on lt, and calling again rewrites the same fields with the same values.
        /// </summary>
        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt) {
            dst.SetAI_SharedParams_Speedway();
            dst.SetAI_EnableBumpBuddies();
            dst.SetAI_TireLifeSpeedFalloff(29.8f, 30.4f);
            dst.fuel_per_lap = 1.484688f;
            dst.max_lookahead = 0.9f;
            dst.min_lookahead = 0.3f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.pitexit_max_speed_mph = 115f;
            dst.pitfork_edge_time = 0.0f;
            dst.pitfork_max_time = 5f;
            dst.pit_speed = 45f;
            dst.pit_turnin = 2.5f;
            dst.tirewear_25_lap = 72f;
            dst.tirewear_25_speed = 0.96f;
            dst.pit_offset1 = 2f;
            dst.pitlane_cnt1 = 2f;
            dst.force_lane1_entry = 0.0f;
            dst.pit_lane2_max_nlon = 1000000f;
            dst.highline_enabled = true;
            dst.highline_inhibited_after_greenflag_t = 20f;
            dst.highline_wall_margin = 1.8288f;

            // CUP and XFINITY keep the shared values assigned above. Only TRUCK changes a field,
            // and any other league passes through the switch with nothing changed.
            switch (lt) {
                case LeagueType.CUP: {
                    break;
                }

                case LeagueType.XFINITY: {
                    break;
                }

                case LeagueType.TRUCK: {
                    // Overwrites the 1.484688 assigned earlier, so TRUCK ends up with 1.732136 per
                    // lap. This works only because the switch runs after the shared assignment;
                    // moved above it, the shared value would win.
                    dst.fuel_per_lap = 1.732136f;
                    break;
                }
            }

            // Placed after the switch, so it applies to every league, including ones the switch
            // does not name.
            dst.contact_extra_left_lanes = 2f;
        }

        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt) { 
            // The three blackbox blocks each match one league, so at most one runs. For any other
            // league none runs, and the blackbox fields keep whatever dst already held. Example:
            // CUP gets recorded 67.88246 and desired 62.0 laps per fuel.
            if (lt == LeagueType.TRUCK)
            {
                dst.blackbox_recorded_laps_per_fuel = 58.17029f;
                dst.blackbox_recorded_laps_per_set_of_tires = 108.5134f;
                dst.blackbox_desired_laps_per_fuel = 49.600002f;
                dst.blackbox_desired_laps_per_set_of_tires = 57.600002f;
            }
            if (lt == LeagueType.XFINITY)
            {
                dst.blackbox_recorded_laps_per_fuel = 70.29723f;
                dst.blackbox_recorded_laps_per_set_of_tires = 111.3017f;
                dst.blackbox_desired_laps_per_fuel = 55.799999f;
                dst.blackbox_desired_laps_per_set_of_tires = 64.799995f;
            }
            if (lt == LeagueType.CUP)
            {
                dst.blackbox_recorded_laps_per_fuel = 67.88246f;
                dst.blackbox_recorded_laps_per_set_of_tires = 101.629f;
                dst.blackbox_desired_laps_per_fuel = 62.0f;
                dst.blackbox_desired_laps_per_set_of_tires = 72.0f;
            }

            // The preset calls come before the explicit camber, heat, wear and pressure
            // assignments below, so those assignments take effect even if a preset writes the same
            // fields.
            dst.SetAidsAndCompounds_Speedway();
            dst.arcade_antiwall_slowdown_f = 5f;
            dst.SetCamberPenalty_Speedway_Banked();
            dst.SetTireWearCurve_InvertSmallDrop();
            dst.SetPlayerGripFalloff_StdGrip_StdDrag();
            dst.lcamber = 1.8f;
            dst.rcamber = -2.2f;
            dst.heat_lf = 0.9f;
            dst.heat_rf = 0.5f;
            dst.heat_lr = 0.9f;
            dst.heat_rr = 0.9f;
            dst.wear_factor = 0.9f;
            dst.normal_tire_pressure_l = 19.8f;
            dst.normal_tire_pressure_r = 46.8f;
            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
            dst.spotter_time_to_beat = 29.7f;
            dst.sim_lite_fuel_factor = 1.15f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.15f;

            // Only CUP receives the restrictor package call. XFINITY, TRUCK and unnamed leagues
            // leave those settings as the earlier steps left them.
            switch (lt) {
                case LeagueType.CUP: {
                    dst.SetRestrictorPackage_Speedway_WithDucts();
                    break;
                }

                case LeagueType.XFINITY: {
                    break;
                }

                case LeagueType.TRUCK: {
                    break;
                }
            }

            dst.arcade_on_throttle = -1.5f;
            dst.arcade_oversteer_bias = -0.5f;

        }

        /// <summary>
        /// Creates a new provider object on each call, chosen by league. An unrecognised league
        /// yields null, so callers must check the result before using it.
        /// </summary>
        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(
              DORNEMEX.LeagueType lt) {
            switch (lt) {
                case LeagueType.CUP: {
                    return new TexasCupTrackData();
                }

                case LeagueType.XFINITY: {
                    return new TexasXfinityTrackData();
                }

                case LeagueType.TRUCK: {
                    return new TexasTruckTrackData();
                }

                default: {
                    return null;
                }
            }
        }

        /// <summary>
        /// lt does not choose a case; it is only passed on to the factory. Easy and Medium add
        /// 2.2505 to a base, giving 32.507 and 31.462, while Hard passes 30.267 as is. All three
        /// use WITH_DUCTS and DifficultyMod.NONE.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt) {
            switch (s) {
                case Skill.Easy: {
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.825f, 0.925f, 30.2565f + 2.2505f, 
                                                                  SkillTable.DuctPackage.WITH_DUCTS,
                                                                  SkillTable.DifficultyMod.NONE, lt);
                }

                case Skill.Medium: {
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.88f, 0.96f, 29.2115f + 2.2505f, 
                                                                  SkillTable.DuctPackage.WITH_DUCTS,
                                                                  SkillTable.DifficultyMod.NONE, lt);
                }

                case Skill.Hard: {
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.94f, 1.0f, 30.267f, 
                                                                  SkillTable.DuctPackage.WITH_DUCTS,
                                                                  SkillTable.DifficultyMod.NONE, lt);
                }

                // Any Skill value outside the three cases yields null rather than a table.
                default: {
                    return null;
                }
            }
        }
    }
}
