/*
 * Supplies tuning for the dirt layout. TweakAI and TweakPhysics each start from shared dirt
 * presets and then assign single fields, so the later assignments take precedence over anything a
 * preset wrote. Neither method reads lt, so every league gets the same AI and physics values.
 * GetLeagueSpecificTrackData returns a new TexasDirtDirtTrackData whatever the league, and
 * GetSkillTable maps each difficulty to a table built from three numbers.
 */
using NHostData;
namespace GarneVio {
    class TexasDirt : ID2DConvertedTrackData {
        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt) {
            dst.SetAI_SharedParams_Dirt_AllTypes();
            // The matching SetDirtSeriesNeverPit_Wear call is made in TweakPhysics rather than
            // here, so the pair is split across the two Tweak methods.
            dst.SetDirtSeriesNeverPit_Fuel();
            dst.bump_aftershock = 0.2f;
            dst.crash_aftershock = 0.5f;
            dst.magic_grip = 1.01f;
            dst.max_lookahead = 1.0f;
            dst.min_lookahead = 0.5f;
            dst.nearcar_speedf_at_min_curvature = 0.9f;
            dst.pit_speed = 30f;
            dst.push_lat_sens = 1.0f;
            dst.push_sensitivity = 1.0f;
            dst.pushout_factor = 1.0f;
            dst.tirewear_25_lap = 250f;
            dst.tirewear_25_speed = 0.9f;
            dst.wall_approach_lat_grip_f = 1.8f;
            dst.highline_enabled = true;
            dst.highline_decide_on_back_straight = true;
            dst.highline_inhibited_after_greenflag_t = 10f;
        }
        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt) {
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

        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(
              DORNEMEX.LeagueType lt) {
            // lt is ignored, so unlike Texas this never returns null for an unnamed league.
            return( new TexasDirtDirtTrackData() );
        }

        /// <summary>
        /// Unlike Texas.GetSkillTable, this uses MakeMinMaxWithSRO without lt. Each third argument
        /// subtracts an offset: Easy 20.0 - 1.859 = 18.141, Medium 19.0 - 1.954 = 17.046, Hard 18.0
        /// - 2.05 = 15.95.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt) {
            switch (s) {
                case Skill.Easy: {
                    return SkillTable.MakeMinMaxWithSRO(0.75f, 0.86f, 20.0f - 1.859f);
                }

                case Skill.Medium: {
                    return SkillTable.MakeMinMaxWithSRO(0.8f, 0.93f, 19.0f - 1.954f);
                }

                case Skill.Hard: {
                    return SkillTable.MakeMinMaxWithSRO(0.9f, 1.0f, 18.0f - 2.05f);
                }

                // Unrecognised Skill values yield null.
                default: {
                    return null;
                }
            }
        }
    }
}
