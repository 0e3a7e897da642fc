/*
 * Applies the speedway presets to AI and physics, then track values, then league-specific
 * overrides, so where they touch the same field the later assignment wins. It also picks each
 * league's garage setup provider and builds skill tables under the 2019 rules. For leagues other
 * than CUP, XFINITY and TRUCK, physics gets no blackbox values and no sim_lite_fuel_factor, and
 * GetLeagueSpecificTrackData returns null.
 */
namespace GarneVio
{
	// TrackName is Kansas_City
	internal class Kansas_City : ID2DConvertedTrackData
	{
		public Kansas_City()
		{
		}

		void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
		{
			dst.SetAI_SharedParams_Speedway();
			dst.SetAI_EnableBumpBuddies();
			dst.SetAI_TireLifeSpeedFalloff(31.4f, 31.8f);
			dst.fastlane_caution                            = 0.7f;
			dst.fuel_per_lap                                = 1.349472f;
			dst.nearcar_speedf_at_min_curvature             = 0.8f;
			dst.pitexit_max_speed_mph                       = 130f;
			dst.tirewear_25_lap                             = 64;
			dst.tirewear_25_speed                           = 0.935f;
			dst.pit_speed                                   = 45.0f;
			dst.pit_offset1                                 = 1.48f;
			dst.pitfork_edge_time                           = 2.0f;
			dst.pitfork_max_time                            = 7.0f;

			dst.pitlane_cnt1                                = 2.0f;
			dst.force_lane1_entry                           = -1000000.0f;
			dst.pit_lane2_max_nlon                          = 1000000.0f;

			dst.highline_enabled = true;
			dst.highline_decide_on_back_straight = true;
			dst.highline_inhibited_after_greenflag_t = 20.0f;


			// Only TRUCK changes anything here. Its fuel_per_lap becomes 1.725177, about 28% above
			// the 1.349472 that CUP and XFINITY keep from above.
			switch (lt)
			{
				case DORNEMEX.LeagueType.CUP:
					break;
				case DORNEMEX.LeagueType.XFINITY:
					break;
				case DORNEMEX.LeagueType.TRUCK:
					dst.fuel_per_lap = 1.725177f;
					break;
			}

			// Called last, after every field assignment and the league switch, so it works on the
			// fully tuned AI.
			dst.AddExtraInfieldCrashAvoidanceLanes();
		}

		void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
		{
			// Blackbox values are set only for the three known leagues. In each, the desired laps
			// per fuel and per set of tires are below the recorded ones; for trucks, 48 against
			// 57.50139 for fuel and 52 against 146.3209 for tires.
			if (lt == DORNEMEX.LeagueType.TRUCK)
			{
				// Blackbox values for Trucks
				dst.blackbox_recorded_laps_per_fuel             = 57.50139f;
				dst.blackbox_recorded_laps_per_set_of_tires     = 146.3209f;
				dst.blackbox_desired_laps_per_fuel              = 48f;
				dst.blackbox_desired_laps_per_set_of_tires      = 52f;
			}
			if (lt == DORNEMEX.LeagueType.XFINITY)
			{
				// Blackbox values for Xfinity
				dst.blackbox_recorded_laps_per_fuel             = 69.08148f;
				dst.blackbox_recorded_laps_per_set_of_tires     = 136.1441f;
				dst.blackbox_desired_laps_per_fuel              = 54f;
				dst.blackbox_desired_laps_per_set_of_tires      = 58.5f;
			}
			if (lt == DORNEMEX.LeagueType.CUP)
			{
				// Blackbox values for Cup
				dst.blackbox_recorded_laps_per_fuel             = 64.64431f;
				dst.blackbox_recorded_laps_per_set_of_tires     = 131.7356f;
				dst.blackbox_desired_laps_per_fuel              = 60f;
				dst.blackbox_desired_laps_per_set_of_tires      = 65f;
			}
			
			// These presets run after the blackbox values and before the field assignments below,
			// so those assignments override anything the presets set for the same fields.
			dst.SetAidsAndCompounds_Speedway();
			dst.SetCamberPenalty_Speedway_Flat();
			dst.SetTireWearCurve_InvertSmallDrop();
			dst.SetPlayerGripFalloff_StdGrip_StdDrag();

			dst.lcamber 					                = 1.5f;
			dst.rcamber 				                    = -2.4f;
			
			dst.heat_lf                                     = 0.900f;
			dst.heat_rf                                     = 0.500f;
			dst.heat_lr                                     = 0.900f;
			dst.heat_rr                                     = 0.800f;
			dst.wear_factor                                 = 0.8f;
			dst.normal_tire_pressure_l                      = 19.8f;
			dst.normal_tire_pressure_r                      = 45.0f;
			dst.spotter_time_to_beat                        = 50f;
			dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
			dst.sim_lite_grip                               = 1.15f;
			dst.sim_lite_lateral_grip                       = 1.15f;

			// Only CUP gets the ducted restrictor package. Each known league sets its own
			// sim_lite_fuel_factor: 1.25 for Cup, 1.08871 for Xfinity and 1.143617 for Truck.
			switch (lt)
			{
				case DORNEMEX.LeagueType.CUP:
					dst.SetRestrictorPackage_Speedway_WithDucts();
					dst.sim_lite_fuel_factor                = 1.25f;
					break;
				case DORNEMEX.LeagueType.XFINITY:
					dst.sim_lite_fuel_factor                = 1.08871f;
					break;
				case DORNEMEX.LeagueType.TRUCK:
					dst.sim_lite_fuel_factor				= 1.143617f;
					break;
			}

			// The arcade values are set after the league switch and are the same for every league.
			dst.arcade_on_throttle 							= 0.2f;
			dst.arcade_oversteer_bias 						= -0.3f;
			dst.arcade_power 								= 1.1f;
		}

		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
		{
            // Creates a new provider on each call; any league not listed falls through to null.
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    return new Kansas_CityCupTrackData();
                case DORNEMEX.LeagueType.XFINITY:
                    return new Kansas_CityXfinityTrackData();
                case DORNEMEX.LeagueType.TRUCK:
                    return new Kansas_CityTruckTrackData();
            }
            return null;
        }

		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
		{
			// All three levels use the ducted package with no difficulty modifier and pass the
			// league on. Reference lap times fall by 1.259 per step, from 34.197 to 32.938 to
			// 31.679, and the bands overlap, e.g. Medium 0.88 to 0.96 and Hard 0.945 to 1.0. Any
			// other Skill yields null.
			switch (s)
			{
				case Skill.Easy:
					return SkillTable.MakeMinMaxWithSRO_2019Rules(
						min_skill:0.82f, max_skill:0.92f,
						sr_laptime:34.1970024f,
                        dp: SkillTable.DuctPackage.WITH_DUCTS,
                        dm: SkillTable.DifficultyMod.NONE,
                        lt: lt);

				case Skill.Medium:
					return SkillTable.MakeMinMaxWithSRO_2019Rules(
						min_skill:0.88f, max_skill:0.96f,
						sr_laptime:32.938f,
                        dp: SkillTable.DuctPackage.WITH_DUCTS,
                        dm: SkillTable.DifficultyMod.NONE,
                        lt: lt);

				case Skill.Hard:
					return SkillTable.MakeMinMaxWithSRO_2019Rules(
						min_skill:0.945f, max_skill:1.0f,
						sr_laptime:31.679f,
                        dp: SkillTable.DuctPackage.WITH_DUCTS,
                        dm: SkillTable.DifficultyMod.NONE,
                        lt: lt);

				default:
					return null;
			}
		}
	} // end of class
} // end of namespace
