/*
 * Supplies Las Vegas dirt settings through ID2DConvertedTrackData. Two methods apply shared dirt
 * helpers and then fixed values to the passed AI and Physics objects. A third returns the dirt
 * setup class, and a fourth maps difficulty to a skill table. No method reads the league argument.
 */
namespace GarneVio
{
	internal class LasVegasDirt : ID2DConvertedTrackData
	{
		void ID2DConvertedTrackData.TweakAI(AI dst, global::DORNEMEX.LeagueType lt)
		{
			// The helpers run before the literals, so any field set by both keeps the value
			// written below.
			dst.SetAI_SharedParams_Dirt_AllTypes();
			
			dst.SetDirtSeriesNeverPit_Fuel();
			dst.bump_aftershock = 0.2f;
			dst.crash_aftershock = 0.5f;
			dst.magic_grip = 1.01f;
			dst.max_lookahead = 1f;
			dst.min_lookahead = 0.5f;
			dst.nearcar_speedf_at_min_curvature = 0.9f;
			dst.pit_speed = 30f;
			dst.push_lat_sens = 1f;
			dst.push_sensitivity = 1f;
			dst.pushout_factor = 1f;
			dst.tirewear_25_lap = 250f;
			dst.tirewear_25_speed = 0.9f;
			dst.wall_approach_lat_grip_f = 1.8f;
			dst.highline_enabled = true;
			dst.highline_decide_on_back_straight = true;
			dst.highline_inhibited_after_greenflag_t = 10f;
		}

		void ID2DConvertedTrackData.TweakPhysics(Physics dst, global::DORNEMEX.LeagueType lt)
		{
			dst.SetAidsAndCompounds_Dirt_Banked();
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
			dst.magic_grip_height = 0.06f;
			dst.sim_lite_fuel_factor = 1.27f;
			dst.sim_lite_grip = 1.3f;
			dst.sim_lite_lateral_grip = 1.25f;
		}

		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(global::DORNEMEX.LeagueType lt)
		{
			return new LasVegasDirtDirtTrackData();
		}

		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, global::DORNEMEX.LeagueType lt)
		{
			// With each step up in difficulty, the first two arguments rise and the third falls by
			// about 1.095: 18.141, then 17.046, then 15.95.
			switch (s)
			{
				case Skill.Easy:
					return SkillTable.MakeMinMaxWithSRO(0.75f, 0.86f, 18.140999f);
				case Skill.Medium:
					return SkillTable.MakeMinMaxWithSRO(0.8f, 0.93f, 17.046f);
				case Skill.Hard:
					return SkillTable.MakeMinMaxWithSRO(0.9f, 1f, 15.95f);
				// Any other Skill value yields null, which the caller must handle.
				default:
					return null;
			}
		}
	}
}
