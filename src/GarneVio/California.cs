/*
 * Supplies the tuning for one speedway across the truck, Xfinity and cup leagues. TweakAI applies
 * AI settings that ignore the league. TweakPhysics layers per-league fuel and tire figures and,
 * for cup only, a restrictor package on top of the shared physics values.
 * GetLeagueSpecificTrackData maps each of those three leagues to its own setup provider, and
 * GetSkillTable passes the league on to the skill-table builder.
 */
using UnityEngine;

namespace GarneVio
{
    class California : ID2DConvertedTrackData
    {
        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        {
            // Shared helpers run before the explicit field assignments, so any field they set ends
            // with the value written here. The infield crash-avoidance lanes are added last, after
            // all fields are in place.
            dst.SetAI_SharedParams_Speedway();
            dst.SetAI_AllowThreeWide_Speedway();
            dst.SetAI_EnableBumpBuddies();
            dst.SetAI_TireLifeSpeedFalloff(31f, 31.8f);
            dst.fastlane_caution = 2f;
            dst.force_lane1_entry = -50f;
            dst.fuel_per_lap = 1.669548f;
            dst.max_lookahead = 0.8f;
            dst.min_lookahead = 0.5f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.pitexit_max_speed_mph = 135f;
            dst.pitfork_edge_time = 2f;
            dst.pitfork_max_time = 7f;
            dst.pit_offset1 = 2f;
            dst.pit_speed = 55f;
            dst.pit_turnin = 6.5f;
            dst.pitlane_cnt1 = 3f;
            dst.postpits_dontmind_t = 15f;
            dst.tirewear_25_lap = 58f;
            dst.tirewear_25_speed = 0.938f;
            dst.highline_enabled = true;
            dst.highline_decide_on_back_straight = true;
            dst.highline_inhibited_after_greenflag_t = 20f;
            dst.AddExtraInfieldCrashAvoidanceLanes();
        }

        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        {
            // These are three separate if blocks rather than else-if. A league other than these
            // three leaves the four blackbox fields at whatever the Physics object already held.
            // The desired values scale with league: truck 35.2 and Xfinity 39.6 are 0.8 and 0.9 of
            // the cup figure 44.
            if (lt == DORNEMEX.LeagueType.TRUCK)
            {
                dst.blackbox_recorded_laps_per_fuel = 43.03162f;
                dst.blackbox_recorded_laps_per_set_of_tires = 62.91817f;
                dst.blackbox_desired_laps_per_fuel = 35.2f;
                dst.blackbox_desired_laps_per_set_of_tires = 35.2f;
            }
            if (lt == DORNEMEX.LeagueType.XFINITY)
            {
                dst.blackbox_recorded_laps_per_fuel = 53.03835f;
                dst.blackbox_recorded_laps_per_set_of_tires = 82.61938f;
                dst.blackbox_desired_laps_per_fuel = 39.6f;
                dst.blackbox_desired_laps_per_set_of_tires = 39.6f;
            }
            if (lt == DORNEMEX.LeagueType.CUP)
            {
                dst.blackbox_recorded_laps_per_fuel = 49.91216f;
                dst.blackbox_recorded_laps_per_set_of_tires = 67.85962f;
                dst.blackbox_desired_laps_per_fuel = 44f;
                dst.blackbox_desired_laps_per_set_of_tires = 44f;
            }
            dst.SetAidsAndCompounds_Speedway();
            dst.SetCamberPenalty_Speedway_Flat();
            dst.SetTireWearCurve_InvertLargeDrop();
            dst.SetPlayerGripFalloff_StdGrip_StdDrag();
            dst.lcamber = 1.5f;
            dst.rcamber = -2f;
            dst.heat_lf = 1f;
            dst.heat_rf = 0.5f;
            dst.heat_lr = 1.1f;
            dst.heat_rr = 0.8f;
            dst.wear_factor = 0.85f;
            dst.normal_tire_pressure_l = 17.1f;
            dst.normal_tire_pressure_r = 36f;
            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
            dst.spotter_time_to_beat = 50f;
            dst.sim_lite_fuel_factor = 1f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.15f;
            // Only CUP gets the restrictor package. XFINITY and TRUCK break out explicitly, and
            // any other league falls through the switch with no change.
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    dst.SetRestrictorPackage_Speedway_WithDucts();
                    break;
                case DORNEMEX.LeagueType.XFINITY:
                    break;
                case DORNEMEX.LeagueType.TRUCK:
                    break;
            }
            // These two arcade values are set after the league switch, so they apply to every
            // league.
            dst.arcade_oversteer_bias = -1f;
            dst.arcade_on_throttle = 0f;
        }

        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            // Leagues other than the three listed return null, so callers must handle a missing
            // provider.
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP: return new CaliforniaCupTrackData();
                case DORNEMEX.LeagueType.XFINITY: return new CaliforniaXfinityTrackData();
                case DORNEMEX.LeagueType.TRUCK: return new CaliforniaTruckTrackData();
                default: return null;
            }
        }

        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
        {
            // The third argument falls by about 1.62 per level (43.949, 42.328, 40.708). Duct
            // package, difficulty modifier and league are passed identically for every level, and
            // unlisted Skill values return null.
            switch (s)
            {
                case Skill.Easy: return SkillTable.MakeMinMaxWithSRO_2019Rules(0.82f, 0.92f, 43.949f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.INCREASE, lt);
                case Skill.Medium: return SkillTable.MakeMinMaxWithSRO_2019Rules(0.89f, 0.96f, 42.328f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.INCREASE, lt);
                case Skill.Hard: return SkillTable.MakeMinMaxWithSRO_2019Rules(0.945f, 1f, 40.708f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.INCREASE, lt);
                default: return null;
            }
        }
    }
}
