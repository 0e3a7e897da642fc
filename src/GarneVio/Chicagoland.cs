/*
 * Configures Chicagoland for three leagues through ID2DConvertedTrackData. TweakAI and
 * TweakPhysics apply shared speedway presets to the passed AI and Physics objects, set common
 * values, then branch on the league to change a few numbers. GetLeagueSpecificTrackData picks the
 * Cup, Xfinity or Truck setup class, and GetSkillTable builds a per-difficulty table that also
 * takes the league. A league other than those three gets no league-specific values and a null
 * setup provider.
 */
using DORNEMEX;
using NHostData;

namespace GarneVio
{
    class Chicagoland: ID2DConvertedTrackData
    {
        void ID2DConvertedTrackData.TweakAI(AI dst, LeagueType lt)
        {
            // The presets run first, so the direct assignments below override any field the
            // presets also touch.
            dst.SetAI_SharedParams_Speedway();
            dst.SetAI_AllowThreeWide_Speedway();
            dst.SetAI_EnableBumpBuddies();
            dst.SetAI_TireLifeSpeedFalloff(30.8f, 31.8f);
            dst.fastlane_caution = 0.7f;
            dst.fuel_per_lap = 1.349472f;
            dst.max_lookahead = 1.0f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.pitexit_max_speed_mph = 135;
            dst.pitfork_edge_time = 2.0f;
            dst.pitfork_max_time = 7.0f;
            dst.pit_speed = 45;
            dst.tirewear_25_lap = 64;
            dst.tirewear_25_speed = 0.935f;

            // Pit Offsets
            dst.pit_offset1 = 1.48f;
            dst.pitlane_cnt1 = 2;
            dst.force_lane1_entry = -1000000;
            dst.pit_lane2_max_nlon = 1000000;

            // Highline
            dst.highline_enabled = true;
            dst.highline_decide_on_back_straight = true;
            dst.highline_inhibited_after_greenflag_t = 20.0f;
            dst.contact_extra_left_lanes = 5;

            // Only TRUCK changes anything here, raising fuel_per_lap from 1.349472 to 1.7637. CUP,
            // XFINITY and unlisted leagues keep the base value.
            switch(lt)
            {
                case LeagueType.CUP:
                    break;
                case LeagueType.TRUCK:
                    dst.fuel_per_lap = 1.7637f;
                    break;

                case LeagueType.XFINITY:
                    break;
            }
        }

        void ID2DConvertedTrackData.TweakPhysics(Physics dst, LeagueType lt)
        {
            // Three separate checks fill in the blackbox figures for each league. In every case
            // the desired laps per fuel and per set of tires are below the recorded ones; for the
            // truck league, 49.6 vs 55.96563 and 53.6 vs 111.5645. Other leagues leave these
            // fields untouched.
            if (lt == LeagueType.TRUCK)
            {
                dst.blackbox_recorded_laps_per_fuel = 55.96563f;
                dst.blackbox_recorded_laps_per_set_of_tires = 111.5645f;
                dst.blackbox_desired_laps_per_fuel = 49.600002f;
                dst.blackbox_desired_laps_per_set_of_tires = 53.600002f;
            }
            if (lt == LeagueType.XFINITY)
            {
                dst.blackbox_recorded_laps_per_fuel = 66.10884f;
                dst.blackbox_recorded_laps_per_set_of_tires = 94.54296f;
                dst.blackbox_desired_laps_per_fuel = 55.8f;
                dst.blackbox_desired_laps_per_set_of_tires = 60.3f;
            }
            if (lt == LeagueType.CUP)
            {
                dst.blackbox_recorded_laps_per_fuel = 64.40099f;
                dst.blackbox_recorded_laps_per_set_of_tires = 90.04094f;
                dst.blackbox_desired_laps_per_fuel = 62f;
                dst.blackbox_desired_laps_per_set_of_tires = 67f;
            }

            // The presets come before the literal assignments, so the values below take effect
            // over any the presets also set.
            dst.SetCamberPenalty_Speedway_Flat();
            dst.SetTireWearCurve_InvertSmallDrop();
            dst.SetPlayerGripFalloff_StdGrip_StdDrag();

            dst.arcade_grip = 0.2f;
            dst.arcade_grip_min = 0.0f;
            dst.arcade_total_yaw_force = 0.8f;
            dst.arcade_off_throttle = 0.5f;
            dst.arcade_brake_oversteer = 0.5f;
            dst.arcade_sludge = 1.0f;
            dst.arcade_off_sludge = 1.0f;
            dst.arcade_drag = 10.0f;
            dst.arcade_antiwall_effect_f = 1.0f;
            dst.arcade_antiwall_slowdown_f = 7.5f;
            dst.compound_l = 0.76f;
            dst.compound_r = 0.76f;
            // All four corners share one grip value (1.47) and one stiffness value (1.2).
            dst.grip_lf = 1.47f;
            dst.grip_lr = 1.47f;
            dst.grip_rf = 1.47f;
            dst.grip_rr = 1.47f;
            dst.stiff_lf = 1.2f;
            dst.stiff_lr = 1.2f;
            dst.stiff_rr = 1.2f;
            dst.stiff_rf = 1.2f;
            dst.lcamber = 1.5f;
            // The camber offsets have opposite signs: left 1.5 and right -1.8.
            dst.rcamber = -1.8f;
            dst.heat_lf = 0.9f;
            dst.heat_rf = 0.6f;
            dst.heat_lr = 0.9f;
            dst.heat_rr = 0.9f;
            dst.wear_factor = 0.8f;
            dst.normal_tire_pressure_l = 17.1f;
            dst.normal_tire_pressure_r = 41.399998f;
            dst.spotter_time_to_beat = 33.5f;
            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.10f;
            // Each listed league gets its own sim_lite_fuel_factor (CUP 1.25, XFINITY 1.125, TRUCK
            // 1.086957), and only CUP adds the restrictor preset. With no default branch, other
            // leagues keep whatever value was already set.
            switch (lt)
            {
                case LeagueType.CUP:
                    dst.SetRestrictorPackage_Speedway_WithDucts();
                    dst.sim_lite_fuel_factor = 1.25f;
                    break;
                case LeagueType.XFINITY:
                    dst.sim_lite_fuel_factor = 1.125f;
                    break;
                case LeagueType.TRUCK:
                    dst.sim_lite_fuel_factor = 1.086957f;
                    break;

            }


            // This is set after the switch, so every league ends with arcade_power 1.1.
            dst.arcade_power = 1.1f;
        }

        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            // Each league gets a new instance of its own setup class, and unlisted league types
            // return null.
            switch(lt)
            {
                case LeagueType.CUP:
                    return new ChicagolandCupTrackData();

                case LeagueType.XFINITY:
                    return new ChicagolandXfinityTrackData();

                case LeagueType.TRUCK:
                    return new ChicagolandTruckTrackData();

                default: return null;
            }
        }

        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, LeagueType lt)
        {
            // Unlike CharlotteDirt, the league is forwarded to the table builder, with the duct
            // package and no difficulty modifier in every case. The third argument falls from
            // 33.727 to 31.258 as skill rises, and an unknown Skill returns null.
            switch(s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.82f, 0.92f, 33.727f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.NONE, lt);

                case Skill.Medium:
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.88f, 0.955f, 32.647003f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.NONE, lt);

                case Skill.Hard:
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.94f, 1.0f, 31.258f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.NONE, lt);

                default: return null;
            }
            
        }
    }
}
