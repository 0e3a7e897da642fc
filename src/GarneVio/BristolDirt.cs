/*
 * Supplies the per-track tuning for one dirt oval: it adjusts an AI object and a Physics object in
 * place, returns the setup provider and builds a difficulty table. Each tweak method first calls
 * shared dirt helpers and then overwrites individual fields. None of the four methods reads the
 * league type, so every league gets the same values.
 */
using UnityEngine;

namespace GarneVio
{
    class BristolDirt : ID2DConvertedTrackData
    {
        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        {
            // The shared helper calls come first, so any field they also assign ends with the
            // explicit value below. Reordering these steps would change the result.
            dst.SetAI_SharedParams_Dirt_AllTypes();
            dst.SetDirtSeriesNeverPit_Fuel();
            dst.checks = 2f;
            dst.cl_max_point_dist = 3f;
            dst.bump_aftershock = 2f;
            dst.crash_aftershock = 1f;
            dst.max_lookahead = 1f;
            dst.min_lookahead = 0.8f;
            dst.nearcar_speedf_at_min_curvature = 0.9f;
            dst.pushout_factor = 1f;
            dst.push_lat_sens = 1f;
            dst.tirewear_25_lap = 250f;
            dst.tirewear_25_speed = 0.9f;
            dst.rightwall = 1f;
            dst.wall_approach_lat_grip_f = 1.8f;
            dst.highline_enabled = true;
            dst.highline_decide_on_back_straight = true;
            dst.highline_inhibited_after_greenflag_t = 10f;
        }

        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        {
            dst.SetAidsAndCompounds_Dirt_Banked();
            dst.SetStagger_Dirt();
            dst.SetDirtSeriesNeverPit_Wear();
            dst.lcamber = 1.5f;
            dst.rcamber = -1.5f;
            dst.heat_lf = 1f;
            dst.heat_rf = 0.7f;
            dst.heat_lr = 1f;
            dst.heat_rr = 1f;
            dst.wear_factor = 0.05f;
            // Right-side pressure sits above the left (9.9 against about 8.1), in line with the
            // right-higher tire pressures in BristolDirtDirtTrackData's setups.
            dst.normal_tire_pressure_l = 8.099999f;
            dst.normal_tire_pressure_r = 9.9f;
            dst.spotter_time_to_beat = 24.2f;
            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
            dst.sim_lite_fuel_factor = 1.27f;
            dst.sim_lite_grip = 1.3f;
            dst.sim_lite_lateral_grip = 1.4f;
            dst.lite_hangout_effect_enabled = false;
        }
        
        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            // A new instance is returned on every call, whatever league is passed.
            return new BristolDirtDirtTrackData();
        }

        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
        {
            // The third argument drops by about 1.17 per level (19.211, 18.037, 16.864), and the
            // first two bounds rise with difficulty. Any Skill value other than the three listed
            // yields null.
            switch (s)
            {
                case Skill.Easy: return SkillTable.MakeMinMaxWithSRO(0.75f, 0.86f, 19.211f);
                case Skill.Medium: return SkillTable.MakeMinMaxWithSRO(0.8f, 0.93f, 18.037f);
                case Skill.Hard: return SkillTable.MakeMinMaxWithSRO(0.9f, 1f, 16.864f);
                default: return null;
            }
        }
    }
}
