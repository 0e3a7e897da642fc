/*
 * Adapts this track for each league. TweakAI and TweakPhysics change a passed-in AI or Physics
 * object in place: they apply shared helper presets and then override single fields.
 * GetLeagueSpecificTrackData and GetSkillTable return per-league setup providers and
 * per-difficulty skill tables. Every member is an explicit ID2DConvertedTrackData implementation.
 */
using DORNEMEX;

namespace GarneVio
{
	class Indianapolis :ID2DConvertedTrackData
	{
		public Indianapolis()
		{
		}

		void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
		{
			// The shared speedway AI presets run first, so the field assignments below override
			// any value they set for the same field.
			dst.SetAI_SharedParams_Speedway();
			dst.SetAI_EnableBumpBuddies();
			dst.SetAI_TireLifeSpeedFalloff(51.3f, 52);
			dst.fuel_per_lap = 2.1f;
			dst.max_lookahead = 0.6f;
			dst.min_lookahead = 0.3f;
			dst.nearcar_speedf_at_min_curvature = 0.8f;
			dst.tirewear_25_lap = 52;
			dst.tirewear_25_speed = 0.95f;
			dst.pit_speed = 55;
			dst.pitexit_max_speed_mph = 145;
			dst.pit_offset1 = 0;
			dst.pitfork_edge_time = 1;
			dst.pitfork_max_time = 5;
			dst.pitlane_cnt1 = 2;
			dst.force_lane1_entry = -1000000;
			dst.pit_lane2_max_nlon = 60f;

			switch (lt)
			{
				case LeagueType.CUP:
					break;

				case LeagueType.XFINITY:
					break;

				case LeagueType.TRUCK:
					break;
			}
		}

		void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
		{
			// Only the blackbox fuel and tire figures depend on the league. Desired laps per fuel
			// are 32, 36 and 40 for TRUCK, XFINITY and CUP. For any other league these fields keep
			// whatever dst already held.
			if (lt == LeagueType.TRUCK)
			{
				dst.blackbox_recorded_laps_per_fuel = 34.93454f;
				dst.blackbox_recorded_laps_per_set_of_tires = 73.46709f;
				dst.blackbox_desired_laps_per_fuel = 32;
				dst.blackbox_desired_laps_per_set_of_tires = 40;
			}

			if (lt == LeagueType.XFINITY)
			{
				dst.blackbox_recorded_laps_per_fuel = 41.86142f;
				dst.blackbox_recorded_laps_per_set_of_tires = 69.21165f;
				dst.blackbox_desired_laps_per_fuel = 36;
				dst.blackbox_desired_laps_per_set_of_tires = 45;
			}

			if (lt == LeagueType.CUP)
			{
				dst.blackbox_recorded_laps_per_fuel = 42.5357f;
				dst.blackbox_recorded_laps_per_set_of_tires = 70.79591f;
				dst.blackbox_desired_laps_per_fuel = 40;
				dst.blackbox_desired_laps_per_set_of_tires = 50;
			}

			// The shared presets run after the league block. The camber, heat and pressure
			// assignments that follow override any values the presets set for those fields.
			dst.SetAidsAndCompounds_Speedway();
			dst.SetCamberPenalty_Speedway_Flat();
			dst.SetTireWearCurve_InvertSmallDrop();
			dst.SetPlayerGripFalloff_StdGrip_StdDrag();
			dst.lcamber = 1.5f;
			dst.rcamber = -1.8f;
			dst.heat_lf = 1.2f;
			dst.heat_rf = 0.5f;
			dst.heat_lr = 1.1f;
			dst.heat_rr = 1.1f;
			dst.wear_factor = 0.9f;
			dst.normal_tire_pressure_l = 16.2f;
			dst.normal_tire_pressure_r = 36f;

			dst.spotter_time_to_beat = 55f;

			dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
			dst.sim_lite_grip = 1.15f;
			dst.sim_lite_fuel_factor = 1.125f;
			dst.sim_lite_lateral_grip = 1.35f;

			switch (lt)
			{
				case LeagueType.CUP:
					// Only CUP gets the ducted restrictor package. It is called last, so whatever
					// it writes takes precedence over the shared settings above.
					dst.SetRestrictorPackage_Speedway_WithDucts();
					break;

				case LeagueType.XFINITY:
					break;

				case LeagueType.TRUCK:
					break;
			}
		}
			
		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(LeagueType lt)
		{
			switch (lt)
			{
				case LeagueType.CUP:
					return new IndianapolisCupTrackData();

				case LeagueType.XFINITY:
					return new IndianapolisXfinityTrackData();

				case LeagueType.TRUCK:
					return new IndianapolisTruckTrackData();

				// Any other league value returns null, so callers must check the result before
				// using it.
				default:
					return null;
			}
		}

		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, LeagueType lt)
		{
			// Harder skill raises both of the first two arguments (0.77–0.92, 0.87–0.97,
			// 0.94–1.00) and lowers the third (56.204, 54.665, 52.100), while lt is passed through
			// unchanged. Any other Skill value falls through to null.
			switch (s)
			{
				case Skill.Easy:	return SkillTable.MakeMinMaxWithSRO_2019Rules(0.77f, 0.92f, 56.204f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.DECREASE, lt);
				case Skill.Medium:	return SkillTable.MakeMinMaxWithSRO_2019Rules(0.87f, 0.97f, 54.665f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.DECREASE, lt);
				case Skill.Hard:	return SkillTable.MakeMinMaxWithSRO_2019Rules(0.94f, 1.00f, 52.100f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.DECREASE, lt);
			}

			return null;
		}
	}
}
