/*
 * Supplies the dirt-track tuning for CharlotteDirt through ID2DConvertedTrackData. It adjusts a
 * passed AI object and Physics object in place, returns a fresh CharlotteDirtDirtTrackData for
 * garage setups, and builds a skill table for each difficulty. None of the members branch on the
 * league type, so every league receives identical values. Nothing is stored on the instance, and
 * each call works only on its arguments.
 */
using DORNEMEX;
using NHostData;

namespace GarneVio
{
    class CharlotteDirt: ID2DConvertedTrackData
    {
        void ID2DConvertedTrackData.TweakAI(AI dst, LeagueType lt)
        {
            // The shared dirt presets run first, so the track-specific assignments below replace
            // any field the presets also set. Keep this order.
            dst.SetAI_SharedParams_Dirt_AllTypes();
            dst.SetDirtSeriesNeverPit_Fuel();
            dst.bump_aftershock = 0.2f;
            dst.crash_aftershock = 0.5f;
            dst.magic_grip = 1.01f;
            dst.max_lookahead = 1.0f;
            dst.min_lookahead = 0.5f;
            dst.nearcar_speedf_at_min_curvature = 0.9f;
            dst.push_lat_sens = 1.0f;
            dst.push_sensitivity = 1.0f;
            dst.pushout_factor = 1.0f;
            dst.tirewear_25_lap = 250;
            dst.tirewear_25_speed = 0.9f;
            dst.wall_approach_lat_grip_f = 1.8f;

            dst.highline_enabled = true;
            dst.highline_decide_on_back_straight = true;
            dst.highline_inhibited_after_greenflag_t = 10.0f;
        }

        void ID2DConvertedTrackData.TweakPhysics(Physics dst, LeagueType lt)
        {
            // The presets come before the per-track values for the same reason as in TweakAI:
            // later assignments win.
            dst.SetAidsAndCompounds_Dirt_Banked();
            dst.SetStagger_Dirt();
            dst.SetDirtSeriesNeverPit_Wear();
            dst.lcamber = 1.5f;
            dst.rcamber = -1.9f;
            dst.heat_lf = 1.0f;
            dst.heat_rf = 0.7f;
            dst.heat_lr = 1.0f;
            dst.heat_rr = 0.9f;
            dst.wear_factor = 0.05f;
            dst.normal_tire_pressure_l = 8.099999f;
            dst.normal_tire_pressure_r = 9.9f;
            dst.spotter_time_to_beat = 24.2f;
            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
            dst.magic_grip_height = 0.06f;
            dst.sim_lite_fuel_factor = 1.27f;
            dst.sim_lite_grip = 1.3f;
            dst.sim_lite_lateral_grip = 1.25f;
        }

        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(LeagueType lt)
        {
            return new CharlotteDirtDirtTrackData();
        }

        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, LeagueType lt)
        {
            // The third argument falls as difficulty rises (18.140999, then 17.046, then 15.95).
            // Any other Skill value yields null, which callers must handle.
            switch(s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMaxWithSRO(0.75f, 0.86f, 18.140999F);

                case Skill.Medium:
                    return SkillTable.MakeMinMaxWithSRO(0.80f, 0.93f, 17.046F);

                case Skill.Hard:
                    return SkillTable.MakeMinMaxWithSRO(0.90f, 1.0f, 15.95F);

                default: return null;
            }
        }
    }
}
