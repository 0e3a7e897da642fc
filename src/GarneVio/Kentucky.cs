/*
 * Applies track-specific adjustments through ID2DConvertedTrackData. TweakAI and TweakPhysics
 * overwrite fields on the AI and Physics objects they receive, and the two getters return
 * per-league setup data and per-skill tables. Both tweak methods combine speedway preset calls and
 * common values with league branches that touch only the fields that differ, so a league outside
 * CUP, XFINITY and TRUCK gets only the common values. Each getter builds its result anew and
 * returns null for a league or skill it does not handle.
 */
using NHostData;

namespace GarneVio
{
	internal class Kentucky : ID2DConvertedTrackData
	{
		public Kentucky() {

		}

		void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
		{
			// If a preset writes any field assigned below, the later assignment wins, so the
			// preset calls must stay ahead of the direct assignments.
			dst.SetAI_SharedParams_Speedway();
			dst.SetAI_EnableBumpBuddies();
			dst.SetAI_TireLifeSpeedFalloff(31.1f, 31.7f);
			dst.fastlane_caution = 0.7f;
			dst.fuel_per_lap = 1.349472f;
			dst.max_lookahead = 0.9f;
			dst.nearcar_speedf_at_min_curvature = 0.8f;
			dst.tirewear_25_lap = 64f;
			dst.tirewear_25_speed = 0.935f;
			dst.pit_speed = 45f;
			dst.pitfork_edge_time = 2f;
			dst.pitfork_max_time = 7f;
			dst.pit_offset1 = 1.48f;
			dst.pitlane_cnt1 = 2f;
			dst.force_lane1_entry = -1000000f;
			dst.pit_lane2_max_nlon = 1000000f;
			dst.highline_enabled = true;
			dst.highline_decide_on_back_straight = true;
			dst.highline_inhibited_after_greenflag_t = 20f;

			// CUP and XFINITY keep the base fuel_per_lap of 1.349472. TRUCK replaces it with
			// 1.689969, about 25% more.
			switch (lt) {
			case DORNEMEX.LeagueType.CUP:
				break;
			case DORNEMEX.LeagueType.XFINITY:
				break;
			case DORNEMEX.LeagueType.TRUCK:
				dst.fuel_per_lap = 1.689969f;
				break;
			}

			// Sits after the switch, so it applies to every league.
			dst.contact_extra_left_lanes = 2;
		}

		void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
		{
			// Each league pairs a recorded and a desired figure. The desired values scale from
			// CUP: TRUCK uses 0.8 times CUP (63 to 50.4 laps per fuel, 73 to 58.4 laps per set of
			// tires) and XFINITY uses 0.9 times (56.7 and 65.7).
			if (lt == DORNEMEX.LeagueType.TRUCK) {
				dst.blackbox_recorded_laps_per_fuel = 61.05158f;
				dst.blackbox_recorded_laps_per_set_of_tires = 145.6046f;
				dst.blackbox_desired_laps_per_fuel = 50.4f;
				dst.blackbox_desired_laps_per_set_of_tires = 58.4f;
			}

			if (lt == DORNEMEX.LeagueType.XFINITY) {
				dst.blackbox_recorded_laps_per_fuel = 71.90741f;
				dst.blackbox_recorded_laps_per_set_of_tires = 134.1382f;
				dst.blackbox_desired_laps_per_fuel = 56.7f;
				dst.blackbox_desired_laps_per_set_of_tires = 65.7f;
			}

			if (lt == DORNEMEX.LeagueType.CUP) {
				dst.blackbox_recorded_laps_per_fuel = 67.79081f;
				dst.blackbox_recorded_laps_per_set_of_tires = 121.2168f;
				dst.blackbox_desired_laps_per_fuel = 63f;
				dst.blackbox_desired_laps_per_set_of_tires = 73f;
			}

			// These calls run after the blackbox branches and before the tire and camber values,
			// so any overlap with the fields assigned below is settled by those later lines.
			dst.SetAidsAndCompounds_Speedway();
			dst.arcade_drag = 32f;
			dst.SetCamberPenalty_Speedway_Flat();
			dst.SetTireWearCurve_InvertSmallDrop();
			dst.SetPlayerGripFalloff_StdGrip_StdDrag();
			dst.lcamber = 1.5f;
			dst.rcamber = -1.8f;
			dst.heat_lf = 1f;
			dst.heat_rf = 0.5f;
			dst.heat_lr = 1.1f;
			dst.heat_rr = 1f;
			dst.wear_factor = 0.8f;
			dst.normal_tire_pressure_l = 20.68f;
			dst.normal_tire_pressure_r = 47f;
			dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);

			//!dlmode_start
			// These are Identical in all 3
			dst.spotter_time_to_beat = 50;
			dst.sim_lite_grip = 1.15f;
			dst.sim_lite_lateral_grip = 1.15f;

			// Only CUP gets the restrictor package call. XFINITY and TRUCK change just their
			// sim_lite_fuel_factor.
			switch (lt) {
			case DORNEMEX.LeagueType.CUP:
				dst.SetRestrictorPackage_Speedway_WithDucts();
				dst.sim_lite_fuel_factor = 1.3f;
				break;
			case DORNEMEX.LeagueType.XFINITY:
				dst.sim_lite_fuel_factor = 1.21875f;
				break;
			case DORNEMEX.LeagueType.TRUCK:
				dst.sim_lite_fuel_factor = 1.164583f;
				break;
			}

			//!dlmode_end
			dst.arcade_on_throttle = 0.2f;
			// These arcade values follow the league switch and apply to every league.
			dst.arcade_oversteer_bias = -0.3f;
			dst.arcade_power = 1.1f;
		}

		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
		{
			// Each call returns a new instance for the matched league. Any other league value
			// falls through to null, so callers must handle a null result.
			switch (lt) {
			case DORNEMEX.LeagueType.CUP:
				return new KentuckyCupTrackData();
			case DORNEMEX.LeagueType.TRUCK:
				return new KentuckyTruckTrackData();
			case DORNEMEX.LeagueType.XFINITY:
				return new KentuckyXfinityTrackData();
			}
			return null;
		}

		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
		{
			// The league argument is passed through unchanged, and only the skill picks the
			// numbers. Both bounds and the third value move with difficulty: the third value drops
			// in near-even steps of about 1.25, from 34.185 to 32.938 to 31.69.
			switch (s) {
			case Skill.Easy:
				return SkillTable.MakeMinMaxWithSRO_2019Rules(0.82f, 0.92f, 34.185f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.NONE, lt);
			case Skill.Medium:
				return SkillTable.MakeMinMaxWithSRO_2019Rules(0.88f, 0.96f, 32.938f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.NONE, lt);
			case Skill.Hard:
				return SkillTable.MakeMinMaxWithSRO_2019Rules(0.945f, 1f, 31.69f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.NONE, lt);
			}
			// Reached for any Skill value other than Easy, Medium or Hard.
			return null;
		}
	}
}
