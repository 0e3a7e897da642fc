/*
 * Adjusts AI and physics parameters for Dover_Downs according to the league, and hands out
 * league-specific track data and skill ranges. TweakAI and TweakPhysics first apply shared
 * short-track helpers on the object passed in, then overwrite individual fields, a few of them
 * with league-dependent values. GetLeagueSpecificTrackData maps the league to a return value, and
 * GetSkillTable maps the skill to one.
 */
namespace GarneVio
{
	internal class Dover_Downs : ID2DConvertedTrackData
	{
		/// <summary>
		/// The shared helper calls run before the direct assignments, so if they write any of the
		/// same fields, the values below take precedence.
		/// </summary>
		void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
		{
			dst.SetAI_SharedParams_ShortTrack();
			dst.SetAI_TireLifeSpeedFalloff(23.4f, 23.8f);
			dst.bump_aftershock = 0.25f;
			dst.crash_aftershock = 1f;
			dst.fastlane_caution = 2f;
			dst.fuel_per_lap = 1.1f;
			dst.max_lookahead = 0.7f;
			dst.min_lookahead = 0.3f;
			dst.nearcar_speedf_at_min_curvature = 0.8f;
			dst.pitentry_max_speed_mph = 100f;
			dst.pitexit_max_speed_mph = 115f;
			dst.pitfork_edge_time = 1f;
			dst.pitfork_max_time = 5f;
			dst.pit_speed = 35f;
			dst.rightwall = 0.5f;
			dst.tirewear_25_lap = 72f;
			dst.tirewear_25_speed = 0.95f;
			dst.pit_offset1 = 2f;
			dst.pitlane_cnt1 = 2f;
			dst.force_lane1_entry = -1000000f;
			dst.pit_lane2_max_nlon = 1000000f;
			dst.highline_enabled = true;
			dst.highline_inhibited_after_greenflag_t = 15f;
			dst.highline_wall_margin = 0.6096f;
			// Cup and Xfinity keep the fuel_per_lap of 1.1 set above. Only trucks get 1.211594,
			// and any other league value also keeps 1.1.
			switch (lt)
			{
			case DORNEMEX.LeagueType.CUP:
				break;
			case DORNEMEX.LeagueType.XFINITY:
				break;
			case DORNEMEX.LeagueType.TRUCK:
				dst.fuel_per_lap = 1.211594f;
				break;
			}
		}
		void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
		{
			// The three league checks are independent ifs, so for a league matching none of them
			// the blackbox fields keep whatever values dst already held.
			if (lt == DORNEMEX.LeagueType.TRUCK)
			{
				dst.blackbox_recorded_laps_per_fuel = 85.32734f;
				dst.blackbox_recorded_laps_per_set_of_tires = 198.6531f;
				dst.blackbox_desired_laps_per_fuel = 65.6f;
				dst.blackbox_desired_laps_per_set_of_tires = 76f;
			}
			if (lt == DORNEMEX.LeagueType.XFINITY)
			{
				dst.blackbox_recorded_laps_per_fuel = 98.24625f;
				dst.blackbox_recorded_laps_per_set_of_tires = 169.4126f;
				dst.blackbox_desired_laps_per_fuel = 73.799995f;
				dst.blackbox_desired_laps_per_set_of_tires = 85.5f;
			}
			if (lt == DORNEMEX.LeagueType.CUP)
			{
				dst.blackbox_recorded_laps_per_fuel = 97.66605f;
				dst.blackbox_recorded_laps_per_set_of_tires = 174.2594f;
				dst.blackbox_desired_laps_per_fuel = 82f;
				dst.blackbox_desired_laps_per_set_of_tires = 95f;
			}
			dst.SetAidsAndCompounds_ShortTrack();
			dst.arcade_grip_min = 0.125f;
			dst.arcade_drag = 10f;
			dst.SetCamberPenalty_ShortTrack_Banked();
			dst.SetTireWearCurve_InvertSmallDrop();
			dst.SetPlayerGripFalloff_StdGrip_MaxDrag();
			dst.lcamber = 2f;
			dst.rcamber = -2.5f;
			dst.heat_lf = 0.7f;
			dst.heat_rf = 0.4f;
			dst.heat_lr = 0.7f;
			dst.heat_rr = 0.7f;
			dst.wear_factor = 0.7f;
			dst.normal_tire_pressure_l = 17.1f;
			dst.normal_tire_pressure_r = 42.3f;
			dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
			dst.spotter_time_to_beat = 24.2f;
			dst.sim_lite_grip = 1f;
			dst.sim_lite_lateral_grip = 1.4f;
			// As with the blackbox values, a league outside these three cases leaves
			// sim_lite_fuel_factor unchanged.
			switch (lt)
			{
			case DORNEMEX.LeagueType.CUP:
				dst.sim_lite_fuel_factor = 1.27f;
				break;
			case DORNEMEX.LeagueType.XFINITY:
				dst.sim_lite_fuel_factor = 1.128889f;
				break;
			case DORNEMEX.LeagueType.TRUCK:
				dst.sim_lite_fuel_factor = 1.195294f;
				break;
			}
			dst.arcade_on_throttle = 0f;
			dst.arcade_oversteer_bias = 0f;
			dst.arcade_power = 0.92f;
		}
		/// <summary>
		/// Returns a new instance on each call. Any league other than the three listed yields null,
		/// which callers must handle.
		/// </summary>
		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
		{
			switch (lt)
			{
			case DORNEMEX.LeagueType.CUP:
				return new Dover_DownsCupTrackData();
			case DORNEMEX.LeagueType.XFINITY:
				return new Dover_DownsXfinityTrackData();
			case DORNEMEX.LeagueType.TRUCK:
				return new Dover_DownsTruckTrackData();
			default:
				return null;
			}
		}
		/// <summary>
		/// The league argument is not used, so every league gets the same ranges. The ranges
		/// overlap: 0.9 falls inside both Easy (0.82 to 0.92) and Medium (0.88 to 0.97). Any other
		/// skill value returns null.
		/// </summary>
		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
		{
			switch (s)
			{
			case Skill.Easy:
				return SkillTable.MakeMinMax(0.82f, 0.92f);
			case Skill.Medium:
				return SkillTable.MakeMinMax(0.88f, 0.97f);
			case Skill.Hard:
				return SkillTable.MakeMinMax(0.93f, 1f);
			default:
				return null;
			}
		}
	}
}
