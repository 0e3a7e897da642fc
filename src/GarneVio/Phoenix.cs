/*
 * Adjusts shared AI and physics objects for one track, and picks per-league setup data and
 * per-skill tables. TweakAI and TweakPhysics each apply short-track presets first and then
 * overwrite individual fields, ending with league-specific values. GetLeagueSpecificTrackData and
 * GetSkillTable return null for any enum value they do not list.
 */
using UnityEngine;

namespace GarneVio {
	class Phoenix : ID2DConvertedTrackData {

		void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt) {
			// The preset runs before the assignments below, so any field it sets that is also
			// assigned here ends up with this method's value.
			dst.SetAI_SharedParams_ShortTrack();
			dst.SetAI_TireLifeSpeedFalloff(26.5f,27f);
			dst.crash_aftershock = 1.0f;
			dst.force_lane1_entry = 20f;
			dst.fuel_per_lap = 1.085838f;
			dst.nearcar_speedf_at_min_curvature = 0.8f;
			dst.pitfork_edge_time = 1.0f;
			dst.pitfork_max_time = 5f;
			dst.pit_offset1 = 1.5f;
			dst.pit_speed = 45f;
			dst.tirewear_25_lap = 94f;
			dst.tirewear_25_speed = 0.93f;
			dst.yellow_moveout_f = 0.5f;
			dst.pitlane_cnt1 = 2;
			dst.force_lane1_entry = -1000000f;
			dst.pit_lane2_max_nlon = 1000000f;
			// Only TRUCK changes anything here: its fuel use per lap becomes 1.2146829, about 12%
			// above the 1.085838 used by CUP and XFINITY.
			switch(lt) {
				case DORNEMEX.LeagueType.CUP: break;
				case DORNEMEX.LeagueType.XFINITY: break;
				case DORNEMEX.LeagueType.TRUCK: dst.fuel_per_lap = 1.2146829f; break;
			}
		}

		void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt) {
			// Desired laps per fuel and per tire set are 64.8 for TRUCK, 72.9 for XFINITY and 81
			// for CUP, which is 80%, 90% and 100% of the CUP figure. A league matching none of the
			// three leaves all four fields unchanged.
			if(lt == DORNEMEX.LeagueType.TRUCK) {
				dst.blackbox_recorded_laps_per_fuel = 79.73353f;
				dst.blackbox_recorded_laps_per_set_of_tires = 146.6061f;
				dst.blackbox_desired_laps_per_fuel = 64.8f;
				dst.blackbox_desired_laps_per_set_of_tires = 64.8f;
			}
			if(lt == DORNEMEX.LeagueType.XFINITY) {
				dst.blackbox_recorded_laps_per_fuel = 97.00735f;
				dst.blackbox_recorded_laps_per_set_of_tires = 141.3858f;
				dst.blackbox_desired_laps_per_fuel = 72.9f;
				dst.blackbox_desired_laps_per_set_of_tires = 72.9f;
			}
			if(lt == DORNEMEX.LeagueType.CUP) {
				dst.blackbox_recorded_laps_per_fuel = 87.15764f;
				dst.blackbox_recorded_laps_per_set_of_tires = 128.9144f;
				dst.blackbox_desired_laps_per_fuel = 81f;
				dst.blackbox_desired_laps_per_set_of_tires = 81f;
			}
			// The field assignments below come after these presets, so they take precedence for
			// any field that both set.
			dst.SetAidsAndCompounds_ShortTrack();
			dst.SetCamberPenalty_ShortTrack_Flat();
			dst.SetTireWearCurve_InvertSmallDrop();
			dst.SetPlayerGripFalloff_StdGrip_StdDrag();
			dst.lcamber = 1.5f;
			dst.rcamber = -2.0f;
			// It's a short track, but it's a pretty antagonistic one. Increase heat management penalty.
			dst.heat_lf = 1.2f;
			dst.heat_rf = 0.5f;
			dst.heat_lr = 1.4f;
			dst.heat_rr = 1.4f;
			dst.wear_factor = 0.9f;
			dst.normal_tire_pressure_l = 12.46f;
			dst.normal_tire_pressure_r = 30.26f;
			dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
			dst.spotter_time_to_beat = 28.7f;
			dst.sim_lite_fuel_factor = 1.2f;
			dst.sim_lite_grip = 1.2f;
			dst.sim_lite_lateral_grip = 1.35f;
			switch(lt) {
				case DORNEMEX.LeagueType.CUP: break;
				case DORNEMEX.LeagueType.XFINITY: break;
				case DORNEMEX.LeagueType.TRUCK: dst.sim_lite_fuel_factor = 1.0545454f;break;
			}
			dst.arcade_on_throttle = 0.5f;
		}

		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt) {
			switch(lt) {
				case DORNEMEX.LeagueType.CUP: return new PhoenixCupTrackData();
				case DORNEMEX.LeagueType.XFINITY: return new PhoenixXfinityTrackData();
				case DORNEMEX.LeagueType.TRUCK: return new PhoenixTruckTrackData();
			}
			return null;
		}

		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt) {
			// No league differences, everything is a function of skill.
			switch(s) {
			// The lt argument is not read. The ranges overlap between levels: Medium's 0.89
			// minimum is below Easy's 0.92 maximum, and Hard's 0.94 minimum is below Medium's 0.96
			// maximum.
			case Skill.Easy: return SkillTable.MakeMinMax(0.8f, 0.92f);
			case Skill.Medium: return SkillTable.MakeMinMax(0.89f, 0.96f);
			case Skill.Hard: return SkillTable.MakeMinMax(0.94f, 1.00f);
			}
			return null;
		}
	}

}
