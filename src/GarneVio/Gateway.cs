/*
 * Adjusts AI and physics objects for one short track, and hands out its per-league setup data and
 * skill ranges through explicit ID2DConvertedTrackData members. TweakAI and TweakPhysics write
 * into objects the caller passes in and return nothing. GetLeagueSpecificTrackData and
 * GetSkillTable build new objects, and return null for any league or skill they do not list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using MemTable = System.Collections.Generic.Dictionary<System.String, System.Single>;
using TireCompoundInfoTable = System.Collections.Generic.Dictionary<System.Int32, System.Collections.Generic.Dictionary<System.String, System.Single>>;

namespace GarneVio
{
	class Gateway : ID2DConvertedTrackData
	{
		void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
		{
			// The shared short-track preset runs first, so the assignments after it decide any
			// field it also sets. The league argument is not read in this method.
			dst.SetAI_SharedParams_ShortTrack();
			dst.SetAI_TireLifeSpeedFalloff(32.6f, 33.5f);
			dst.fastlane_caution = 2f;
			dst.force_lane1_entry = 70f;
			dst.fuel_per_lap = 1.15f;
			dst.nearcar_speedf_at_min_curvature = 0.8f;
			dst.pitexit_max_speed_mph = 75f;
			dst.pitfork_edge_time = 2f;
			dst.pitfork_max_time = 7f;
			dst.pit_offset1 = 0f;
			dst.pit_turnin = 2.0f;
			dst.pit_speed = 45f;
			dst.tirewear_25_lap = 105f;
			dst.tirewear_25_speed = 0.95f;
			dst.pitlane_cnt1 = 2;
		}

		void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
		{
			// The three league checks are independent, so a league other than TRUCK, XFINITY or
			// CUP leaves the blackbox figures as they were. For example, TRUCK records about 62.44
			// laps per fuel but asks for 60.
			if (lt == DORNEMEX.LeagueType.TRUCK)
			{
				dst.blackbox_recorded_laps_per_fuel = 62.43889f;
				dst.blackbox_recorded_laps_per_set_of_tires = 123.61300f;
				dst.blackbox_desired_laps_per_fuel = 60.0f;
				dst.blackbox_desired_laps_per_set_of_tires = 68.0f;
			}

			if (lt == DORNEMEX.LeagueType.XFINITY)
			{
				dst.blackbox_recorded_laps_per_fuel = 76.82062f;
				dst.blackbox_recorded_laps_per_set_of_tires = 115.94990f;
				dst.blackbox_desired_laps_per_fuel = 67.5f;
				dst.blackbox_desired_laps_per_set_of_tires = 76.50f;
			}

			if (lt == DORNEMEX.LeagueType.CUP)
			{
				dst.blackbox_recorded_laps_per_fuel = 71.42120f;
				dst.blackbox_recorded_laps_per_set_of_tires = 106.67580f;
				dst.blackbox_desired_laps_per_fuel = 75.0f;
				dst.blackbox_desired_laps_per_set_of_tires = 85.0f;
			}

			// These presets and values run after the league block and apply whatever the league.
			dst.SetAidsAndCompounds_ShortTrack();
			dst.SetCamberPenalty_ShortTrack_Flat();
			dst.SetTireWearCurve_InvertSmallDrop();
			dst.SetPlayerGripFalloff_StdGrip_MaxDrag();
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
			dst.sim_lite_fuel_factor = 1.27f;
			dst.sim_lite_grip = 1.15f;
			dst.sim_lite_lateral_grip = 1.2f;
			dst.arcade_on_throttle = 0.5f;
			dst.arcade_power = 1;
		}

		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
		{
			// Each call returns a new object. The caller gets null for any other league and has to
			// handle it.
			switch (lt)
			{
			case DORNEMEX.LeagueType.CUP: return new GatewayCupTrackData();
			case DORNEMEX.LeagueType.XFINITY: return new GatewayXfinityTrackData();
			case DORNEMEX.LeagueType.TRUCK: return new GatewayTruckTrackData();
			}
			return null;
		}

		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
		{
			// The ranges overlap: 0.90 lies in both Easy (0.82 to 0.92) and Medium (0.88 to 0.97).
			// The league is not consulted.
			switch (s)
			{
			case Skill.Easy: return SkillTable.MakeMinMax(0.82f, 0.92f);
			case Skill.Medium: return SkillTable.MakeMinMax(0.88f, 0.97f);
			case Skill.Hard: return SkillTable.MakeMinMax(0.93f, 1.00f);
			}

			return null;
		}
	}
}
