/*
 * Configures the Michigan track for the Cup, Xfinity and truck leagues. TweakAI and TweakPhysics
 * each apply shared speedway presets, then set individual fields, then run a league switch, so a
 * later step overrides an earlier one wherever both touch a field. GetLeagueSpecificTrackData
 * picks the per-league setup class, and GetSkillTable builds a difficulty table per skill level.
 * Both return null for values they do not list. The class keeps no state, and its methods are
 * explicit interface implementations reached through ID2DConvertedTrackData.
 */
using UnityEngine;


namespace GarneVio
{
    class Michigan : ID2DConvertedTrackData
    {
        public Michigan()
        { }


        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        {
            // The presets run first, so the direct assignments below override anything these
            // helpers set on the same fields.
            dst.SetAI_SharedParams_Speedway();
            dst.SetAI_AllowThreeWide_Speedway();

            dst.SetAI_EnableBumpBuddies();
            dst.SetAI_TireLifeSpeedFalloff(39.4f, 40.0f);

            dst.force_lane1_entry = 30.0f;
            dst.fuel_per_lap = 1.991989f;

            dst.max_lookahead = 1.0f;
            dst.min_lookahead = 0.3f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;

            dst.tirewear_25_lap = 52.0f;
            dst.tirewear_25_speed = 0.95f;

            dst.pit_speed = 55.0f;
            dst.pitfork_edge_time = 4.0f;
            dst.pitfork_max_time = 8.0f;
            dst.pit_offset1 = 1.0f;
            dst.pitlane_cnt1 = 2.0f;
            dst.force_lane1_entry = -1000000.0f;
            dst.pit_lane2_max_nlon = 120.0f;

            dst.highline_enabled = true;
            dst.highline_decide_on_back_straight = true;
            dst.highline_inhibited_after_greenflag_t = 20.0f;

            // Only trucks change anything here: fuel_per_lap rises from 1.991989 to 2.343516. Cup
            // and Xfinity keep the shared value, and a league outside these cases matches nothing.
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    break;
                case DORNEMEX.LeagueType.XFINITY:
                    break;
                case DORNEMEX.LeagueType.TRUCK:
                    dst.fuel_per_lap = 2.343516f;
                    break;
            }

            // Runs after the league switch, for every league.
            dst.AddExtraInfieldCrashAvoidanceLanes();
        }


        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        {
            // Each league gets its own recorded and desired blackbox laps. In all three, desired
            // laps per set of tires are 11/9 of desired laps per fuel (36→44, 40.5→49.5, 45→55).
            // Desired fuel laps are 0.8, 0.9 and 1.0 of the Cup's 45. A league not matched by
            // these three blocks leaves the blackbox fields untouched.
            if (lt == DORNEMEX.LeagueType.TRUCK)
            {
                dst.blackbox_recorded_laps_per_fuel = 46.75708f;
                dst.blackbox_recorded_laps_per_set_of_tires = 91.45073f;
                dst.blackbox_desired_laps_per_fuel = 36.0f;
                dst.blackbox_desired_laps_per_set_of_tires = 44.0f;
            }

            if (lt == DORNEMEX.LeagueType.XFINITY)
            {
                dst.blackbox_recorded_laps_per_fuel = 54.31572f;
                dst.blackbox_recorded_laps_per_set_of_tires = 82.63454f;
                dst.blackbox_desired_laps_per_fuel = 40.5f;
                dst.blackbox_desired_laps_per_set_of_tires = 49.5f;
            }

            if (lt == DORNEMEX.LeagueType.CUP)
            {
                dst.blackbox_recorded_laps_per_fuel = 53.01857f;
                dst.blackbox_recorded_laps_per_set_of_tires = 91.7269f;
                dst.blackbox_desired_laps_per_fuel = 45.0f;
                dst.blackbox_desired_laps_per_set_of_tires = 55.0f;
            }

            // These presets run after the blackbox values and before the field assignments below,
            // which win over them on shared fields.
            dst.SetAidsAndCompounds_Speedway();
            dst.SetCamberPenalty_Speedway_Banked();

            dst.SetTireWearCurve_InvertSmallDrop();
            dst.SetPlayerGripFalloff_StdGrip_StdDrag();

            // The sides are tuned apart: left camber 1.6 against right -1.9, and normal pressures
            // 19.8 against 46.8. heat_rf is half of the other three corners.
            dst.lcamber = 1.6f;
            dst.rcamber = -1.9f;
            dst.heat_lf = 1.0f;
            dst.heat_rf = 0.5f;
            dst.heat_lr = 1.0f;
            dst.heat_rr = 1.0f;
            dst.wear_factor = 0.9f;
            dst.normal_tire_pressure_l = 19.8f;
            dst.normal_tire_pressure_r = 46.8f;
            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
            dst.spotter_time_to_beat = 40.2f;

            dst.sim_lite_fuel_factor = 1.22f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.15f;

            // Runs last so its changes stand. Trucks cut sim_lite_fuel_factor from 1.22 to
            // 1.15222, and Cup applies the ducted restrictor package over any earlier value it
            // also sets.
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    dst.SetRestrictorPackage_Speedway_WithDucts();
                    break;
                case DORNEMEX.LeagueType.XFINITY:
                    break;
                case DORNEMEX.LeagueType.TRUCK:
                    dst.sim_lite_fuel_factor = 1.15222f;
                    break;
            }
        }


        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            // Each call returns a new per-league object, and any league other than these three
            // yields null.
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP: return new MichiganCupTrackData();
                case DORNEMEX.LeagueType.XFINITY: return new MichiganXfinityTrackData();
                case DORNEMEX.LeagueType.TRUCK: return new MichiganTruckTrackData();
            }

            return null;
        }


        // Post SRO Rules
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
        {
            // Each skill passes a min/max pair that rises with difficulty, plus a third value that
            // falls: Easy 0.82–0.92 with 42.8220, Medium 0.88–0.955 with 41.4410, Hard 0.94–1.00
            // with 39.6650. All three use the ducted package and no difficulty modifier, and pass
            // the league through. An unlisted skill returns null.
            switch (s)
            {
                case Skill.Easy: return SkillTable.MakeMinMaxWithSRO_2019Rules(0.82f, 0.92f, 42.8220f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.NONE, lt);
                case Skill.Medium: return SkillTable.MakeMinMaxWithSRO_2019Rules(0.88f, 0.955f, 41.4410f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.NONE, lt);
                case Skill.Hard: return SkillTable.MakeMinMaxWithSRO_2019Rules(0.94f, 1.00f, 39.6650f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.NONE, lt);
            }

            return null;
        }
    }
}
