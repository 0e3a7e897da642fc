/*
 * Tunes AI and physics parameters for this track and supplies its league data and skill tables
 * through ID2DConvertedTrackData. TweakAI and TweakPhysics first call preset methods on dst, then
 * assign track values to single fields; GetLeagueSpecificTrackData returns a new
 * SoleburyDirtTrackData, and GetSkillTable builds one SkillTable per skill level. None of the
 * methods reads lt, so each league type gets the same results.
 */
using UnityEngine;

namespace GarneVio
{
    class Solebury : ID2DConvertedTrackData
    {
        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        {
            // The preset calls come before the field assignments, so those assignments win over
            // any value the presets write to the same fields.
            dst.SetAI_SharedParams_Dirt_AllTypes();
            dst.SetDirtSeriesNeverPit_Fuel();
            dst.bump_aftershock = 2f;
            dst.crash_aftershock = 1f;
            dst.magic_grip = 1.01f;
            dst.max_lookahead = 1.3f;
            dst.min_lookahead = 0.9f;
            dst.nearcar_speedf_at_min_curvature = 0.9f;
            dst.pushout_factor = 0.5f;
            dst.push_lat_sens = 1f;
            dst.tirewear_25_lap = 250f;
            dst.tirewear_25_speed = 0.9f;
            dst.rightwall = 1f;
            dst.highline_enabled = true;
            dst.highline_decide_on_back_straight = true;
            dst.highline_inhibited_after_greenflag_t = 10f;
        }

        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        {
            dst.SetAidsAndCompounds_Dirt_Banked();


            dst.arcade_sludge = 0.175f;
            dst.arcade_off_sludge = 0.075f;
            dst.SetStagger_Dirt();
            dst.SetDirtSeriesNeverPit_Wear();
            dst.lcamber = 1.5f;
            dst.rcamber = -1.9f;
            dst.heat_lf = 1f;
            dst.heat_rf = 0.7f;
            dst.heat_lr = 1f;
            dst.heat_rr = 0.9f;
            dst.wear_factor = 0.05f;
            dst.normal_tire_pressure_l = 8.099999f;
            dst.normal_tire_pressure_r = 9.9f;
            dst.spotter_time_to_beat = 24.2f;
            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
            dst.magic_grip_height = 0.05f;
            dst.sim_lite_fuel_factor = 1.27f;
            dst.sim_lite_grip = 1.3f;
            dst.sim_lite_lateral_grip = 1.3f;
        }

        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            return new SoleburyDirtTrackData();
        }

        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
        {
            switch (s)
            {
                case Skill.Easy:
                    // Harder levels raise the first two arguments and lower the third: 0.74, 0.85,
                    // 21.442 for Easy, up to 0.89, 0.99, 18.87 for Hard.
                    return SkillTable.MakeMinMaxWithSRO(0.74f, 0.85f, 21.44200f);
                case Skill.Medium:
                    return SkillTable.MakeMinMaxWithSRO(0.79f, 0.92f, 20.156f);
                case Skill.Hard:
                    return SkillTable.MakeMinMaxWithSRO(0.89f, 0.99f, 18.87f);
            }

            // Any other Skill value falls through to null, so callers must handle a missing table.
            return null;
        }
    }
}
