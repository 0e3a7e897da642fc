/*
 * Supplies AI tuning, physics tuning, garage setups and skill tables for one converted track.
 * Every method ignores the league type it is given, so all leagues get the same result.
 */
namespace GarneVio
{
	// TrackName is Jefferson
	internal class Jefferson : ID2DConvertedTrackData
	{
		public Jefferson()
		{
		}

		void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
		{
			// The shared dirt presets run first, so the assignments below replace any value those
			// calls set for the same fields.
			dst.SetAI_SharedParams_Dirt_AllTypes();
			dst.SetDirtSeriesNeverPit_Fuel();
			dst.bump_aftershock                             = 2.0f;
			dst.checks                                      = 2.0f;
			dst.crash_aftershock                            = 1.0f;
			dst.max_speedfactor_when_checking               = 0.95f;
			dst.magic_grip                                  = 1.01f;
			dst.max_lookahead                               = 0.70f;
			dst.merge_t                                     = 2.0f;
			dst.min_lookahead                               = 0.100f;
			dst.moveout_factor                              = 0.35f;
			dst.nearcar_speedf_at_min_curvature             = 1.0f;
			dst.pit_speed                                   = 30.0f;
			dst.pushout_factor                              = 0.35f;
			dst.push_lat_sens                               = 1f;
			dst.push_sensitivity                            = 1f;
			dst.tirewear_25_lap                             = 250.0f;
			dst.tirewear_25_speed                           = 0.900f;

		}

		void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
		{
			// All four tires get heat 0.90, and both sides get the same normal pressure of
			// 12.599999, with no left/right split. Later assignments replace whatever the presets
			// set for the same fields.
			dst.SetAidsAndCompounds_Dirt_Road();
			dst.SetRearCamberAndStagger_Dirt_RoadCourse();
			dst.SetDirtSeriesNeverPit_Wear();
			dst.heat_lf                                     = 0.90f;
			dst.heat_rf                                     = 0.90f;
			dst.heat_lr                                     = 0.90f;
			dst.heat_rr                                     = 0.90f;
			dst.wear_factor                                 = 0.050f;
			dst.normal_tire_pressure_l                      = 12.599999f;
			dst.normal_tire_pressure_r                      = 12.599999f;
			dst.spotter_time_to_beat                        = 24.20f;
			dst.SetTrackType(PhysDLLTrackType.TT_ROAD_COURSE);
			dst.magic_grip_height                           = 0.15f;
			dst.sim_lite_fuel_factor                        = 1.27f;
			dst.sim_lite_grip                               = 1.30f;
			dst.sim_lite_lateral_grip                       = 1.40f;
			dst.grass_grip_factor                           = 0.90f;
		}

		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
		{
			// Every league gets the same dirt setups class, with a new instance on each call.
			return new JeffersonDirtTrackData();
		}

		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
		{
			// Easy, Medium and Hard each get a skill band and a reference lap time: 81.975, 75.868
			// and 71.864. Medium (up to 0.93) and Hard (from 0.90) overlap. Any other Skill value
			// yields null, which callers must handle.
			switch (s)
			{
				case Skill.Easy:
					return SkillTable.MakeMinMaxWithSRO(
						min_skill:0.7f, max_skill:0.83f,
						sr_laptime:81.9750137f);

				case Skill.Medium:
					return SkillTable.MakeMinMaxWithSRO(
						min_skill:0.83f, max_skill:0.93f,
						sr_laptime:75.868004f);

				case Skill.Hard:
					return SkillTable.MakeMinMaxWithSRO(
						min_skill:0.90f, max_skill:1.0f,
						sr_laptime:71.864006f);

				default:
					return null;
			}
		}
	} // end of class
} // end of namespace
