/*
 * Tunes the shared AI and physics objects for one speedway-style track and hands out its
 * per-league data. TweakAI and TweakPhysics each apply preset calls first and then assign
 * individual fields, so a later assignment replaces whatever a preset wrote to the same field. A
 * final switch on the league then adjusts a few values on top. GetLeagueSpecificTrackData and
 * GetSkillTable build a new object on each call and return null for league or skill values they do
 * not list.
 */
using UnityEngine;
using NHostData;

namespace GarneVio
{
    internal class Miami : ID2DConvertedTrackData {

    	/// <summary>
    	/// Mutates dst in place. The SetAI_ preset calls come before the field assignments, so any
    	/// field that a preset also writes ends up with the value assigned here.
    	/// </summary>
    	void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt) {

            dst.SetAI_SharedParams_Speedway();
            dst.SetAI_AllowThreeWide_Speedway();
            dst.SetAI_EnableBumpBuddies();
            dst.SetAI_TireLifeSpeedFalloff(32.1f, 32.9f);

            dst.fastlane_caution = 0.5f;
            dst.fuel_per_lap = 1.380768f;
            dst.min_lookahead = 0.3f;
            dst.max_lookahead = 1.0f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.pitexit_max_speed_mph = 120.0f;
            dst.pitfork_edge_time = 2.0f;
            dst.pitfork_max_time = 7.0f;
            dst.pit_speed = 45.0f;
            dst.tirewear_25_lap = 56.0f;
            dst.tirewear_25_speed = 0.93f;
            dst.pit_offset1 = 1.0f;
            dst.pitlane_cnt1 = 2.0f;
            dst.pit_lane2_max_nlon = 50.0f;
            dst.force_lane1_entry = -1e+06f;
            dst.highline_enabled = true;
            dst.highline_decide_on_back_straight = true;
            dst.highline_inhibited_after_greenflag_t = 15.0f;
            // Runs after the shared values so league overrides win: for TRUCK, fuel_per_lap ends
            // at 1.69 instead of 1.380768. CUP, XFINITY and any unlisted league keep the shared
            // values.
            switch(lt) {
                case DORNEMEX.LeagueType.CUP:
                    //nothing for now
                    break;
                case DORNEMEX.LeagueType.XFINITY:
                    //nothing for now
                    break;
                case DORNEMEX.LeagueType.TRUCK:
                    dst.fuel_per_lap = 1.69f;
                    break;
            }
			
		}

		void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt) {

            // There are three separate checks, one per league. A league value that matches none of
            // them leaves all four blackbox fields as dst already had them.
            if (lt == DORNEMEX.LeagueType.TRUCK) {
                dst.blackbox_recorded_laps_per_fuel = 60.99026f;
                dst.blackbox_recorded_laps_per_set_of_tires = 115.7097f;
                dst.blackbox_desired_laps_per_fuel = 49.6f;
                dst.blackbox_desired_laps_per_set_of_tires = 57.6f;
            }
            if (lt == DORNEMEX.LeagueType.XFINITY) {
                dst.blackbox_recorded_laps_per_fuel = 74.08892f;
                dst.blackbox_recorded_laps_per_set_of_tires = 104.2726f;
                dst.blackbox_desired_laps_per_fuel = 55.8f;
                dst.blackbox_desired_laps_per_set_of_tires = 64.8f;
            }
            if (lt == DORNEMEX.LeagueType.CUP) {
                dst.blackbox_recorded_laps_per_fuel = 72.04683f;
                dst.blackbox_recorded_laps_per_set_of_tires = 92.7048f;
                dst.blackbox_desired_laps_per_fuel = 62f;
                dst.blackbox_desired_laps_per_set_of_tires = 72.0f;
            }

			// Must stay before the arcade_drag line. This preset sets arcade_drag to 20 and grip
			// and stiffness to 1.47 and 1.2 on every corner, and the next line lowers the drag to
			// 12.
			dst.SetAidsAndCompounds_Speedway();
			dst.arcade_drag = 12f;
			dst.SetCamberPenalty_Speedway_Banked();
			dst.SetTireWearCurve_InvertLargeDrop();
			// Sets min_wear_grip to 0.55 and max_tirewear_drag to 0.04, or to 0.4675 and 0.034 if
			// competition mode is on at the moment of this call.
			dst.SetPlayerGripFalloff_StdGrip_StdDrag();
			dst.lcamber = 1.5f;
			dst.rcamber = -1.8f;
			dst.heat_lf = 0.9f;
            dst.heat_rf = 0.6f;
            dst.heat_lr = 1f;
            dst.heat_rr = 0.95f;

			dst.wear_factor = 0.8f;
			
			dst.normal_tire_pressure_l = 17.67f;
            dst.normal_tire_pressure_r = 42.78f;
			
			dst.spotter_time_to_beat = 36.0f;
            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
			
			dst.sim_lite_fuel_factor = 1.1f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.15f;
            // CUP also gets the speedway restrictor engines and draft widths. TRUCK replaces the
            // 1.1 fuel factor set just above with 1.054167. XFINITY keeps the shared values.
            switch(lt) {
                case DORNEMEX.LeagueType.CUP:
                    dst.SetRestrictorPackage_Speedway_NoDucts();
                    break;
                case DORNEMEX.LeagueType.XFINITY:
                    break;
                case DORNEMEX.LeagueType.TRUCK:
                    dst.sim_lite_fuel_factor = 1.054167f;
                    break;
            }
            // Set after the switch, so every league gets 0.82. None of the Physics presets called
            // above write arcade_power.
            dst.arcade_power = 0.82f;
        }

		/// <summary>
		/// Returns a fresh object on each call. A league outside the three listed yields null, so
		/// callers must check the result before use.
		/// </summary>
		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt) {
            switch(lt) {
                case DORNEMEX.LeagueType.CUP:
                    return new MiamiCupTrackData();
                case DORNEMEX.LeagueType.XFINITY:
                    return new MiamiXfinityTrackData();
                case DORNEMEX.LeagueType.TRUCK:
                    return new MiamiTruckTrackData();
                default:
                    return null;
            }
        }

		/// <summary>
		/// Each difficulty passes a min, a max and a third value to the same factory, along with
		/// the league. From Easy to Hard the range rises from 0.82–0.92 to 0.94–1.0, while the
		/// third value drops from 35.042 to 32.47. Any other Skill yields null.
		/// </summary>
		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt) {
            switch(s) {
                case Skill.Easy:
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.82f, 0.92f, 35.042f,
                        SkillTable.DuctPackage.NO_DUCTS,
                        SkillTable.DifficultyMod.DECREASE, lt);
                case Skill.Medium:
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.89f, 0.96f, 33.756f,
                        SkillTable.DuctPackage.NO_DUCTS,
                        SkillTable.DifficultyMod.DECREASE, lt);
                case Skill.Hard:
                    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.94f, 1.0f, 32.47f,
                        SkillTable.DuctPackage.NO_DUCTS,
                        SkillTable.DifficultyMod.DECREASE, lt);
                default:
                    return null;
            }
        }
    }
}
