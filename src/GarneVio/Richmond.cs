/*
 * Tunes AI and physics objects for one track and maps each league to its own setup data. TweakAI
 * applies shared presets and then overrides individual fields, with identical values for every
 * league. TweakPhysics first picks per-league blackbox fuel and tire figures, then applies presets
 * and fixed values common to all leagues. GetLeagueSpecificTrackData and GetSkillTable return null
 * for a league or skill they don't list.
 */
using UnityEngine;
using DORNEMEX;

namespace GarneVio
{
    internal class Richmond : ID2DConvertedTrackData
    {
        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        {
            // The presets come first so that the explicit assignments after them take precedence
            // for any field both touch.
            dst.SetAI_SharedParams_ShortTrack();
            dst.SetAI_TireLifeSpeedFalloff(20.9f, 21.5f);
            dst.crash_aftershock = 1f;
            dst.fastlane_caution = 1.5f;
            dst.fuel_per_lap = 0.795128f;
            dst.min_lookahead = 0.3f;
            dst.max_lookahead = 0.6f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.pitexit_max_speed_mph = 85f;
            dst.pitfork_edge_time = 2f;
            dst.pitfork_max_time = 8f;
            dst.pit_speed = 40f;
            dst.tirewear_25_lap = 104f;
            dst.tirewear_25_speed = 0.945f;
            dst.pit_offset1 = 2.5f;
            dst.pit_turnin = 3f;
            dst.pitlane_cnt1 = 2f;
            dst.force_lane1_entry = 100f;
            dst.pit_lane2_max_nlon = 1e+06f;
            dst.highline_enabled = true;
            dst.highline_inhibited_after_greenflag_t = 15f;
            dst.highline_wall_margin = 3.6576f;

            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    {
                        break;
                    }
                case DORNEMEX.LeagueType.XFINITY:
                    {
                        break;
                    }
                case DORNEMEX.LeagueType.TRUCK:
                    {
                        break;
                    }
            }

        }


        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        {
            // Each league block sets all four blackbox fields. A league other than TRUCK, XFINITY
            // or CUP leaves them as dst already held them. The recorded and desired counts differ
            // per league; for example, TRUCK records 103.5999 laps per fuel against a desired 88.
            if (lt == LeagueType.TRUCK)
            {
                dst.blackbox_recorded_laps_per_fuel = 103.5999f;
                dst.blackbox_recorded_laps_per_set_of_tires = 145.5084f;

                dst.blackbox_desired_laps_per_fuel = 88f;
                dst.blackbox_desired_laps_per_set_of_tires = 96f;
            }

            if (lt == LeagueType.XFINITY)
            {
                dst.blackbox_recorded_laps_per_fuel = 123.5208f;
                dst.blackbox_recorded_laps_per_set_of_tires = 190.2874f;
                dst.blackbox_desired_laps_per_fuel = 99f;
                dst.blackbox_desired_laps_per_set_of_tires = 108f;
            }

            if (lt == LeagueType.CUP)
            {
                dst.blackbox_recorded_laps_per_fuel = 108.1704f;
                dst.blackbox_recorded_laps_per_set_of_tires = 163.8803f;
                dst.blackbox_desired_laps_per_fuel = 110f;
                dst.blackbox_desired_laps_per_set_of_tires = 120f;
            }


            // These presets run after the league blocks, so a preset that writes a blackbox field
            // would replace the league-specific value.
            dst.SetAidsAndCompounds_ShortTrack();
            dst.SetCamberPenalty_ShortTrack_Flat();
            dst.SetTireWearCurve_InvertLargeDrop();
            dst.SetPlayerGripFalloff_StdGrip_StdDrag();

            dst.lcamber = 1.5f;
            dst.rcamber = -2f;
            dst.heat_lf = 1.1f;
            dst.heat_rf = 0.5f;
            dst.heat_lr = 1.3f;
            dst.heat_rr = 1.3f;
            dst.wear_factor = 0.8f;
            dst.normal_tire_pressure_l = 10.200001f;
            dst.normal_tire_pressure_r = 25.5f;
            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
            dst.spotter_time_to_beat = 23.5f;
            dst.sim_lite_fuel_factor = 1.24f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.15f;
            dst.arcade_on_throttle = 0.5f;
            dst.arcade_power = 0.85f;
        }



        /// <summary>
        /// Builds a new instance per call. Any league other than CUP, XFINITY or TRUCK falls
        /// through to null, which the caller must handle.
        /// </summary>
        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            switch (lt)
			{
				case LeagueType.CUP: 	return new RichmondCupTrackData ();
				case LeagueType.XFINITY:return new RichmondXfinityTrackData ();
				case LeagueType.TRUCK: 	return new RichmondTruckTrackData ();
			}

			return (null);
        }
			

        /// <summary>
        /// The ranges overlap: Easy 0.8–0.92, Medium 0.88–0.96 and Hard 0.94–1.0. lt is not read,
        /// and a Skill outside these three cases returns null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
        {
            switch (s)
            {
                case Skill.Easy:    return SkillTable.MakeMinMax(0.8f, 0.92f);
                case Skill.Medium:  return SkillTable.MakeMinMax(0.88f, 0.96f);
                case Skill.Hard:    return SkillTable.MakeMinMax(0.94f, 1.0f);
            }
            return (null);
        }
    }
}
