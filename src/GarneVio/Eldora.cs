/*
 * Adjusts AI and physics parameters for one converted track, and supplies league-specific track
 * data and AI skill tables for the truck and dirt leagues. TweakAI and TweakPhysics first write a
 * common set of values for any league; for DIRT only, they then call apply_dirt_ai or
 * apply_dirt_physics to write a second set over the first. GetLeagueSpecificTrackData and
 * GetSkillTable branch on the league, and any league other than TRUCK or DIRT gets null.
 */
using DORNEMEX;

namespace GarneVio
{
	internal class Eldora : ID2DConvertedTrackData
	{
		/// <summary>
		/// Dirt-only AI pass, run after TweakAI's common values. It repeats the two shared setup
		/// calls and then overwrites magic_grip, both lookaheads, nearcar_speedf_at_min_curvature,
		/// push_lat_sens and wall_approach_lat_grip_f, and it also sets pushout_factor and
		/// rightwall.
		/// </summary>
		private static void apply_dirt_ai(AI dst)
		{
			dst.SetAI_SharedParams_Dirt_AllTypes();
			dst.SetDirtSeriesNeverPit_Fuel();
			dst.magic_grip = 1.01f;
			dst.min_lookahead = 0.7f;
			dst.max_lookahead = 1f;
			dst.nearcar_speedf_at_min_curvature = 1f;
			dst.pushout_factor = 1f;
			dst.push_lat_sens = 1f;
			dst.rightwall = 3f;
			dst.wall_approach_lat_grip_f = 2f;
			dst.highline_enabled = true;
			dst.highline_decide_on_back_straight = true;
			dst.highline_inhibited_after_greenflag_t = 10f;
		}

		/// <summary>
		/// Dirt-only physics pass. It matches TweakPhysics's common values except
		/// magic_grip_height, so on DIRT the net change is 0.5 becoming 0.15.
		/// </summary>
		private static void apply_dirt_physics(Physics dst)
		{
			dst.SetAidsAndCompounds_Dirt_Flat();
			dst.SetStagger_Dirt();
			dst.SetDirtSeriesNeverPit_Wear();
			dst.SetPlayerGripFalloff_Dirt();
			dst.SetTireWearCurve_Flat();
			dst.lcamber = 1.5f;
			dst.rcamber = -1.9f;
			dst.heat_lf = 1f;
			dst.heat_rf = 0.7f;
			dst.heat_lr = 1f;
			dst.heat_rr = 0.9f;
			dst.wear_factor = 0.05f;
			dst.normal_tire_pressure_l = 7.2f;
			dst.normal_tire_pressure_r = 9.9f;
			dst.spotter_time_to_beat = 24.2f;
			dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
			dst.magic_grip_height = 0.15f;
			dst.sim_lite_fuel_factor = 1.27f;
			dst.sim_lite_grip = 1.3f;
			dst.sim_lite_lateral_grip = 1.5f;
		}

		void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
		{
			dst.SetAI_SharedParams_Dirt_AllTypes();
			dst.SetDirtSeriesNeverPit_Fuel();
			dst.magic_grip = 1f;
			dst.max_lookahead = 1.5f;
			dst.min_lookahead = 0.8f;
			dst.nearcar_speedf_at_min_curvature = 0f;
			dst.pit_speed = 30f;
			dst.tirewear_25_lap = 250f;
			dst.tirewear_25_speed = 0.9f;
			dst.leftwall = 8f;
			dst.wall_approach_lat_grip_f = 1f;
			dst.push_lat_sens = 1.1f;
			dst.highline_enabled = true;
			dst.highline_decide_on_back_straight = true;
			dst.highline_inhibited_after_greenflag_t = 10f;
			dst.highline_wall_margin = 0.6096f;
			// Other leagues keep the values above. DIRT continues to the dirt pass, so its
			// magic_grip ends at 1.01 and its lookahead range at 0.7 to 1.
			if (lt != DORNEMEX.LeagueType.DIRT)
			{
				return;
			}
			apply_dirt_ai(dst);
		}

		void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
		{
			dst.SetAidsAndCompounds_Dirt_Flat();
			dst.SetStagger_Dirt();
			dst.SetDirtSeriesNeverPit_Wear();
			dst.SetPlayerGripFalloff_Dirt();
			dst.SetTireWearCurve_Flat();
			dst.lcamber = 1.5f;
			dst.rcamber = -1.9f;
			dst.heat_lf = 1f;
			dst.heat_rf = 0.7f;
			dst.heat_lr = 1f;
			dst.heat_rr = 0.9f;
			dst.wear_factor = 0.05f;
			dst.normal_tire_pressure_l = 7.2f;
			dst.normal_tire_pressure_r = 9.9f;
			dst.spotter_time_to_beat = 24.2f;
			dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
			dst.magic_grip_height = 0.5f;
			dst.sim_lite_fuel_factor = 1.27f;
			dst.sim_lite_grip = 1.3f;
			dst.sim_lite_lateral_grip = 1.5f;
			// Only DIRT continues, and the second pass rewrites the same fields with the same
			// values apart from magic_grip_height.
			if (lt != DORNEMEX.LeagueType.DIRT)
			{
				return;
			}
			apply_dirt_physics(dst);
		}

		/// <summary>
		/// Returns a new object on each call. Leagues other than TRUCK and DIRT get null, which
		/// callers have to allow for.
		/// </summary>
		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
		{
			switch (lt)
			{
			case DORNEMEX.LeagueType.TRUCK:
				return new EldoraTruckTrackData();
			case DORNEMEX.LeagueType.DIRT:
				return new EldoraDirtTrackData();
			default:
				return null;
			}
		}

		/// <summary>
		/// From Easy to Hard the first two arguments rise and the third falls: 0.77, 0.88 and
		/// 22.428 up to 0.89, 1 and 20.025. Any other Skill value gives null.
		/// </summary>
		private static SkillTable truck_skill(Skill s)
		{
			switch (s)
			{
			case Skill.Easy:
				return SkillTable.MakeMinMaxWithSRO(0.77f, 0.88f, 22.428f);
			case Skill.Medium:
				return SkillTable.MakeMinMaxWithSRO(0.84f, 0.95f, 21.026f);
			case Skill.Hard:
				return SkillTable.MakeMinMaxWithSRO(0.89f, 1f, 20.025f);
			default:
				return null;
			}
		}

		/// <summary>
		/// Same pattern as the truck table: 0.75, 0.86 and 18.381 for Easy up to 0.9, 1 and 16.148
		/// for Hard, and null for any other Skill.
		/// </summary>
		private static SkillTable dirt_skill(Skill s)
		{
			switch (s)
			{
			case Skill.Easy:
				return SkillTable.MakeMinMaxWithSRO(0.75f, 0.86f, 18.381f);
			case Skill.Medium:
				return SkillTable.MakeMinMaxWithSRO(0.8f, 0.93f, 17.264f);
			case Skill.Hard:
				return SkillTable.MakeMinMaxWithSRO(0.9f, 1f, 16.148f);
			default:
				return null;
			}
		}

		/// <summary>
		/// Chooses the table by league first, then by skill. Null comes back for a league other
		/// than TRUCK or DIRT, or for a Skill outside Easy, Medium and Hard.
		/// </summary>
		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
		{
			switch (lt)
			{
			case DORNEMEX.LeagueType.TRUCK:
				return truck_skill(s);
			case DORNEMEX.LeagueType.DIRT:
				return dirt_skill(s);
			default:
				return null;
			}
		}
	}
}
