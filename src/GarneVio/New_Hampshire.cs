/*
 * Applies New Hampshire adjustments to an AI object and a Physics object, and hands out per-league
 * setup data and per-difficulty skill ranges, all through explicit ID2DConvertedTrackData
 * implementations. TweakAI and TweakPhysics each start from shared short-track presets and then
 * overwrite individual fields, so the later assignments decide the final values. The league choice
 * affects the physics blackbox figures, the sim_lite_fuel_factor and which league data class is
 * created. The AI tweaks are the same for every league.
 */
using DORNEMEX;

using UnityEngine;

namespace GarneVio
{
	class New_Hampshire : ID2DConvertedTrackData
	{
		/// <summary>
		/// Every LeagueType gets the same AI values, because the switch below has only empty cases.
		/// </summary>
		void ID2DConvertedTrackData.TweakAI(AI dst, LeagueType lt)
		{
			dst.SetAI_SharedParams_ShortTrack();
			dst.SetAI_TireLifeSpeedFalloff(29.6f, 30.1f);
			dst.pit_turnin = 2f;
			dst.bump_aftershock = 1f;
			dst.crash_aftershock = 11f;
			dst.fastlane_caution = 2f;
			dst.fuel_per_lap = 1.15f;
			dst.pitfork_edge_time = 1f;
			dst.pitfork_max_time = 3f;
			dst.pitexit_max_speed_mph = 95f;
			dst.pit_speed = 45f;
			dst.tirewear_25_lap = 105f;
			dst.tirewear_25_speed = 0.95f;
			dst.rightwall = 1.5f;
			dst.pit_offset1 = 1.5f;
			dst.pitlane_cnt1 = 2f;
			dst.force_lane1_entry = -70f;
			dst.pit_lane2_max_nlon = 40f;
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

		void ID2DConvertedTrackData.TweakPhysics(Physics dst, LeagueType lt)
		{
			// Each of the three leagues sets its own recorded and desired blackbox figures. Any
			// other LeagueType leaves all four fields as they were.
			if (lt == LeagueType.TRUCK)
			{
				dst.blackbox_recorded_laps_per_fuel = 80.0532f;
				dst.blackbox_recorded_laps_per_set_of_tires = 99.58755f;
				dst.blackbox_desired_laps_per_fuel = 69.6f;
				dst.blackbox_desired_laps_per_set_of_tires = 75.200005f;
			}

			if (lt == LeagueType.XFINITY)
			{
				dst.blackbox_recorded_laps_per_fuel = 98.05409f;
				dst.blackbox_recorded_laps_per_set_of_tires = 136.1758f;
				dst.blackbox_desired_laps_per_fuel = 78.299995f;
				dst.blackbox_desired_laps_per_set_of_tires = 84.6f;
			}

			if (lt == LeagueType.CUP)
			{
				dst.blackbox_recorded_laps_per_fuel = 86.46411f;
				dst.blackbox_recorded_laps_per_set_of_tires = 99.14645f;
				dst.blackbox_desired_laps_per_fuel = 87f;
				dst.blackbox_desired_laps_per_set_of_tires = 94f;
			}

			dst.SetAidsAndCompounds_ShortTrack();
			dst.arcade_drag = 40f;
			dst.arcade_antiwall_slowdown_f = 20f;
			dst.SetCamberPenalty_ShortTrack_Flat();
			dst.SetTireWearCurve_InvertSmallDrop();
			dst.SetPlayerGripFalloff_StdGrip_StdDrag();
			dst.lcamber = 1.5f;
			dst.rcamber = -1.8f;
			dst.heat_lf = 1.8f;
			dst.heat_rf = 0.6f;
			dst.heat_lr = 1.8f;
			dst.heat_rr = 1.8f;
			dst.wear_factor = 0.8f;
			dst.normal_tire_pressure_l = 10.68f;
			dst.normal_tire_pressure_r = 24.92f;
			dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
			dst.spotter_time_to_beat = 30.2f;
			dst.sim_lite_fuel_factor = 1.066f;
			// The 1.27 overwrites the 1.066 immediately. CUP and XFINITY therefore end with 1.27,
			// and TRUCK ends with 1.164936 from the switch below.
			dst.sim_lite_fuel_factor = 1.27f;
			dst.sim_lite_lateral_grip = 1.4f;
			dst.sim_lite_grip = 1.4f;
			switch (lt)
			{
				case LeagueType.CUP:
					break;
				case LeagueType.XFINITY:
					break;
				case LeagueType.TRUCK:
					dst.sim_lite_fuel_factor = 1.164936f;
					break;
			}
			dst.arcade_on_throttle = 0.5f;
			dst.arcade_power = 1f;
		}

		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(LeagueType lt)
		{
			// Returns a new instance on each call. Any other LeagueType yields null, which callers
			// must handle.
			switch (lt)
			{
				case LeagueType.CUP:
					return new New_HampshireCupTrackData();
				case LeagueType.XFINITY:
					return new New_HampshireXfinityTrackData();
				case LeagueType.TRUCK:
					return new New_HampshireTruckTrackData();
				default:
					return null;
			}
		}

		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, LeagueType lt)
		{
			// lt is not used, so every league gets the same ranges. The ranges overlap: Easy tops
			// out at 0.92, above Medium's 0.89 minimum. An unlisted Skill returns null.
			switch (s)
			{
				case Skill.Easy:
					return SkillTable.MakeMinMax(0.8f, 0.92f);
				case Skill.Medium:
					return SkillTable.MakeMinMax(0.89f, 0.96f);
				case Skill.Hard:
					return SkillTable.MakeMinMax(0.94f, 1f);
				default:
					return null;
			}
		}
	}
}
