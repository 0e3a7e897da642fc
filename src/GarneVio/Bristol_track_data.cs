/*
 * Describes one short track for three leagues. Bristol adjusts the AI and physics objects passed
 * to it, picks a skill range for each difficulty and hands out a league-specific setup provider.
 * BristolTruckTrackData and BristolCupTrackData supply fixed default, advanced and AI garage
 * setups. TweakAI and TweakPhysics first apply shared short-track presets, then overwrite single
 * fields, and apply truck-only overrides last. An unsupported league or skill yields null, and
 * nothing is stored between calls.
 */
using DORNEMEX;

namespace GarneVio {
	/// <summary>
	/// Its methods implement ID2DConvertedTrackData explicitly, so they can be reached only through
	/// that interface; the class keeps no fields.
	/// </summary>
	internal class Bristol : ID2DConvertedTrackData {
		
		public Bristol() {}

		/// <summary>
		/// Mutates dst in place. The shared short-track preset runs first so that any field it sets
		/// that is also assigned below ends up with this track's value; reordering would let the
		/// preset overwrite those fields. lt matters only for the truck fuel override at the end.
		/// </summary>
		void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt) {
			dst.SetAI_SharedParams_ShortTrack();
			dst.moveout_factor = 0.2f;
			// Written as a ratio: 500/1000 evaluates to 0.5.
			dst.pushout_factor = 500.0f/1000.0f;
			dst.SetAI_TireLifeSpeedFalloff(15.9f,16.8f);
			dst.cl_max_point_dist = 3f;
			dst.fastlane_caution = 0.7f;
			dst.force_lane1_entry = -30.0f;
			dst.fuel_per_lap = 0.625374f;
			dst.max_lookahead = 0.6f;
			dst.min_lookahead = 0.3f;
			dst.nearcar_speedf_at_min_curvature = 0.8f;
			dst.pitexit_max_speed_mph = 75.0f;
			dst.pitfork_edge_time = 1.0f;
			dst.pitfork_max_time = 5.0f;
			dst.pit_speed = 30.0f;
			dst.pit_turnin = 3.0f;
			dst.tirewear_25_lap = 150.0f;
			dst.tirewear_25_speed = 0.95f;
			dst.pit_offset1 = 1.5f;
			dst.pit_offset2 = 1.5f;
			dst.pitlane_cnt1 = 2.0f;
			dst.force_lane1_entry = 0f;
			dst.pit_lane2_max_nlon = 1e6f;
			dst.highline_enabled = true;
			dst.highline_decide_on_back_straight = true;
			dst.highline_inhibited_after_greenflag_t = 7.0f;
			dst.highline_wall_margin = 0.762f;
			dst.AddExtraInfieldCrashAvoidanceLanes();

			// Applied after the shared value above, so trucks end with a fuel_per_lap of 0.62135
			// and every other league keeps 0.625374.
			if(lt == LeagueType.TRUCK) {
				dst.fuel_per_lap = 0.62135f;
			}
		}

		/// <summary>
		/// Sets the four blackbox fuel and tire figures only for TRUCK, XFINITY and CUP; any other
		/// league leaves those fields as dst already had them. The presets then run before the
		/// individual camber, heat, wear and pressure assignments, so those assignments take effect
		/// over anything the presets set.
		/// </summary>
		void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt) {

			if(lt == LeagueType.TRUCK) {
				dst.blackbox_recorded_laps_per_fuel = 137.5585f;
				dst.blackbox_recorded_laps_per_set_of_tires = 319.4671f;
				dst.blackbox_desired_laps_per_fuel = 137.6f;
				dst.blackbox_desired_laps_per_set_of_tires = 145.6f;
			}

			if (lt == LeagueType.XFINITY) {
				dst.blackbox_recorded_laps_per_fuel = 157.0784f;
				dst.blackbox_recorded_laps_per_set_of_tires = 308.0649f;
				dst.blackbox_desired_laps_per_fuel = 154.8f;
				dst.blackbox_desired_laps_per_set_of_tires = 163.8f;
			}

			if(lt == LeagueType.CUP) {
				dst.blackbox_recorded_laps_per_fuel = 153.3816f;
				dst.blackbox_recorded_laps_per_set_of_tires = 211.8526f;
				dst.blackbox_desired_laps_per_fuel = 172.0f;
				dst.blackbox_desired_laps_per_set_of_tires = 182.0f;
			}

			dst.SetAidsAndCompounds_ShortTrack();
			dst.SetCamberPenalty_ShortTrack_Banked();
			dst.SetTireWearCurve_InvertSmallDrop();
			dst.SetPlayerGripFalloff_StdGrip_MaxDrag();

			dst.lcamber = 1.5f;
			dst.rcamber = -2.5f;
			dst.heat_lf = 1f;
			dst.heat_rf = 0.4f;
			dst.heat_lr = 1.3f;
			dst.heat_rr = 1.3f;
			dst.wear_factor = 0.6f;
			dst.normal_tire_pressure_l = 15.0f;
			dst.normal_tire_pressure_r = 30.0f;

			dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
			dst.spotter_time_to_beat = 16.5f;
			dst.sim_lite_fuel_factor = 1.35f;
			dst.sim_lite_grip = 1.1f;
			dst.sim_lite_lateral_grip = 1.1f;

			// Must follow the general sim_lite_fuel_factor assignment above: trucks end with
			// 1.266923 and other leagues with 1.35.
			if(lt == LeagueType.TRUCK) {
				dst.sim_lite_fuel_factor = 1.266923f;
			}

			dst.arcade_on_throttle = 0.85f;
			dst.arcade_oversteer_bias = -0.3f;
			dst.arcade_power = 0.86f;
		}

		/// <summary>
		/// Maps the three difficulty levels to a min/max pair. lt is not consulted, so every league
		/// shares these ranges. Any other Skill value falls through the switch and returns null,
		/// which callers must handle.
		/// </summary>
		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, LeagueType lt) {
			switch(s) {
				case Skill.Easy:	return SkillTable.MakeMinMax(0.75f,0.90000004f);
				case Skill.Medium:	return SkillTable.MakeMinMax(0.83f,0.93f);
				case Skill.Hard:	return SkillTable.MakeMinMax(0.92f,0.99f);
			}

			return null;
		}

		/// <summary>
		/// Returns a new provider on every call, one class per league; any other league value
		/// returns null.
		/// </summary>
		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(LeagueType lt) {
			switch(lt) {
				case LeagueType.CUP: return new BristolCupTrackData();
				case LeagueType.XFINITY: return new BristolXfinityTrackData();
				case LeagueType.TRUCK: return new BristolTruckTrackData();
				default: return null;
			}
		}
	}

	/// <summary>
	/// Fixed setups for the truck league. The default and advanced setups share every value except
	/// the front swaybar, the left-front, left-rear and right-rear springs, the brake bias, the
	/// wedge, the nose weight and the right trackbar.
	/// </summary>
	public class BristolTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups {

		public BristolTruckTrackData() {}

		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() {
			// These locals only feed the assignments below, and their names do not always match
			// their targets: rear_spring_ratio sets the left-front spring, rear_bump_ratio sets
			// the right-rear rebound and fr_toe sets the rear toe.
			float spoiler_pos = 0.3f;
			// 20f/30f evaluates to about 0.6667, and 5f/32f below evaluates to 0.15625.
			float bump_ratio = 20f/30f;
			float toe = 0.5f;
			float lf_tire_pressure = 16.25f;
			float rear_bump_ratio = 20f/30f;
			float rear_spring_ratio = 0.7875f;
			float rear_height = 5f/32f;
			float fr_toe = 0.5f;
			
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 0.7724762f;
			gs.front.toe = toe;
			gs.front.height = 3f/32f;
			gs.front.spoiler = spoiler_pos;
			gs.rear.swaybar = 0f;
			gs.rear.toe = fr_toe;
			gs.rear.height = rear_height;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = rear_spring_ratio;
			gs.wheel_lf.bump = bump_ratio;
			gs.wheel_lf.rebound = 0.3333333f;
			gs.wheel_lf.camber = 0.625f;
			gs.wheel_lf.tire_pressure = lf_tire_pressure;
			gs.wheel_rf.spring = 0.425f;
			gs.wheel_rf.bump = 0.5f;
			gs.wheel_rf.rebound = 0.3333333f;
			gs.wheel_rf.camber = 0.325f;
			gs.wheel_rf.tire_pressure = 38.25f;
			gs.wheel_lr.spring = 0.5f;
			gs.wheel_lr.bump = 0.3333333f;
			// 12.0f/24.0f is exactly 0.5.
			gs.wheel_lr.rebound = (12.0f/24.0f);
			gs.wheel_lr.camber = 0.725f;
			gs.wheel_lr.tire_pressure = 18.5f;
			gs.wheel_rr.spring = 0.6f;
			gs.wheel_rr.bump = 0.3333333f;
			gs.wheel_rr.rebound = rear_bump_ratio;
			gs.wheel_rr.camber = 0.25f;
			gs.wheel_rr.tire_pressure = 35.75f;
			gs.wheel_lock = 0.5142857f;
			gs.brake_bias = 0.55f;
			gs.gearbox_0 = 3.0f;
			gs.gearbox_1 = 2.2f;
			gs.gearbox_2 = 1.4f;
			gs.gearbox_3 = 1f;
			gs.gearbox_4 = 1.0f;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.86f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.5f;

			gs.fuel_level = 22f;
			gs.trim = 0.075f;
			gs.trackbar_l = 4f;
			gs.trackbar_r = 5f;
			gs.tilt = 0.0f;
			gs.reserved0 = 0f;
			gs.reserved1 = 0f;
			gs.qualify_time = 0f;
			
			return gs;
		}


		/// <summary>
		/// Same layout as the default. Only the values listed on the class change: for example,
		/// rear_spring_ratio drops from 0.7875 to 0.725, and the left-rear and right-rear springs
		/// each rise by 0.15 (0.5 to 0.65 and 0.6 to 0.75).
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() {
			
			float spoiler_pos = 0.3f;
			float bump_ratio = 20f/30f;
			float toe = 0.5f;
			float lf_tire_pressure = 16.25f;
			float rear_bump_ratio = 20f/30f;
			float rear_spring_ratio = 0.725f;
			float rear_height = 5f/32f;
			float fr_toe = 0.5f;
			
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 0.5861816f;
			gs.front.toe = toe;
			gs.front.height = 3f/32f;
			gs.front.spoiler = spoiler_pos;
			gs.rear.swaybar = 0f;
			gs.rear.toe = fr_toe;
			gs.rear.height = rear_height;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = rear_spring_ratio;
			gs.wheel_lf.bump = bump_ratio;
			gs.wheel_lf.rebound = 0.3333333f;
			gs.wheel_lf.camber = 0.625f;
			gs.wheel_lf.tire_pressure = lf_tire_pressure;
			gs.wheel_rf.spring = 0.425f;
			gs.wheel_rf.bump = 0.5f;
			gs.wheel_rf.rebound = 0.3333333f;
			gs.wheel_rf.camber = 0.325f;
			gs.wheel_rf.tire_pressure = 38.25f;
			gs.wheel_lr.spring = 0.65f;
			gs.wheel_lr.bump = 0.3333333f;
			gs.wheel_lr.rebound = (12f/24f);
			gs.wheel_lr.camber = 0.725f;
			gs.wheel_lr.tire_pressure = 18.5f;
			gs.wheel_rr.spring = 0.75f;
			gs.wheel_rr.bump = 0.3333333f;
			gs.wheel_rr.rebound = rear_bump_ratio;
			gs.wheel_rr.camber = 0.25f;
			gs.wheel_rr.tire_pressure = 35.75f;
			gs.wheel_lock = 0.5142857f;
			gs.brake_bias = 0.5f;
			gs.gearbox_0 = 3.0f;
			gs.gearbox_1 = 2.2f;
			gs.gearbox_2 = 1.4f;
			gs.gearbox_3 = 1.0f;
			gs.gearbox_4 = 1.0f;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.86f;
			gs.wedge = 0.495f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.495f;

			gs.fuel_level = 22f;
			gs.trim = 0.075f;
			gs.trackbar_l = 4f;
			gs.trackbar_r = 6f;
			gs.tilt = 0.0f;
			gs.reserved0 = 0f;
			gs.reserved1 = 0f;
			gs.qualify_time = 0f;
			
			return gs;
		}


		/// <summary>
		/// AI setup built from constants alone. rear.height is 1/8 = 0.125 and the left-rear camber
		/// is 32/64 = 0.5.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAISetup() {
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 0.435806f;
			gs.front.toe = 0.525f;
			gs.front.height = 0f;
			gs.front.spoiler = 0.35f;
			gs.rear.swaybar = 0f;
			gs.rear.toe = 0.6f;
			gs.rear.height = 1f/8f;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = 0.825f;
			gs.wheel_lf.bump = 0.269231f;
			gs.wheel_lf.rebound = 0.307692f;
			gs.wheel_lf.camber = 0.665f;
			gs.wheel_lf.tire_pressure = 27.5f;
			gs.wheel_rf.spring = 0.9f;
			gs.wheel_rf.bump = 0.307692f;
			gs.wheel_rf.rebound = 0.346154f;
			gs.wheel_rf.camber = 0.33f;
			gs.wheel_rf.tire_pressure = 34.5f;
			gs.wheel_lr.spring = 0.325f;
			gs.wheel_lr.bump = 0.038462f;
			gs.wheel_lr.rebound = 0.141026f;
			gs.wheel_lr.camber = 32f/64f;
			gs.wheel_lr.tire_pressure = 29.75f;
			gs.wheel_rr.spring = 0.375f;
			gs.wheel_rr.bump = 0.064103f;
			gs.wheel_rr.rebound = 0.166667f;
			gs.wheel_rr.camber = 0f;
			gs.wheel_rr.tire_pressure = 33.75f;
			gs.wheel_lock = 0.610865f;
			gs.brake_bias = 0.58f;
			gs.gearbox_0 = 3.0f;
			gs.gearbox_1 = 2.4f;
			gs.gearbox_2 = 1.7f;
			gs.gearbox_3 = 1.0f;
			gs.gearbox_4 = 1.0f;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.86f;
			gs.wedge = 0.47f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.499f;
			gs.fuel_level = 22f;
			gs.trim = 0f;
			gs.trackbar_l = 0f;
			gs.trackbar_r = 0f;
			gs.tilt = 0f;
			gs.reserved0 = 0f;
			gs.reserved1 = 0f;
			gs.qualify_time = 0f;
			return gs;
		}
	}


	/// <summary>
	/// Fixed setups for the Cup league. Its default and advanced setups hold the same numbers as
	/// the truck ones, partly written here as fractions, so a tuning change meant for both leagues
	/// must be made in both classes.
	/// </summary>
	public class BristolCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups {

		public BristolCupTrackData() {}

		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() {
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 0.7724762f;
			gs.front.toe = 0.5f;
			// 6/64 = 0.09375 and 10/64 below = 0.15625, the same heights the truck setup writes as
			// 3/32 and 5/32.
			gs.front.height = 6f/64f;
			gs.front.spoiler = 0.3f;
			gs.rear.swaybar = 0.0f;
			gs.rear.toe = 0.5f;
			gs.rear.height = 10f/64f;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = 0.7875f;
			// 20/30f divides the integer 20 by the float 30f, so this is float division giving
			// about 0.6667, not integer division giving 0.
			gs.wheel_lf.bump = 20/30f;
			gs.wheel_lf.rebound = 0.3333333f;
			// The camber fractions work out as 30/48 = 0.625, 13/40 = 0.325, 29/40 = 0.725 and
			// 12/48 = 0.25.
			gs.wheel_lf.camber = 30f/48f;
			gs.wheel_lf.tire_pressure = 16.25f;
			gs.wheel_rf.spring = 0.425f;
			gs.wheel_rf.bump = 15f/30f;
			gs.wheel_rf.rebound = 0.3333333f;
			gs.wheel_rf.camber = 13f/40f;
			gs.wheel_rf.tire_pressure = 38.25f;
			gs.wheel_lr.spring = 0.5f;
			gs.wheel_lr.bump = 0.3333333f;
			gs.wheel_lr.rebound = 15f/30f;
			gs.wheel_lr.camber = 29f/40f;
			gs.wheel_lr.tire_pressure = 18.5f;
			gs.wheel_rr.spring = 0.6f;
			gs.wheel_rr.bump = 0.3333333f;
			gs.wheel_rr.rebound = 20f/30f;
			gs.wheel_rr.camber = 12f/48f;
			gs.wheel_rr.tire_pressure = 35.75f;
			gs.wheel_lock = 0.5142857f;
			gs.brake_bias = 0.55f;
			gs.gearbox_0 = 3.0f;
			gs.gearbox_1 = 2.2f;
			gs.gearbox_2 = 1.4f;
			gs.gearbox_3 = 1.0f;
			gs.gearbox_4 = 1.0f;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.86f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.5f;

			gs.fuel_level = 22f;
			gs.trim = 0.075f;
			gs.trackbar_l = 4f;
			gs.trackbar_r = 5f;
			gs.tilt = 0.0f;
			gs.reserved0 = 0f;
			gs.reserved1 = 0f;
			gs.qualify_time = 0f;

			return gs;
		}

		/// <summary>
		/// Differs from the Cup default in the same eight values as the truck pair, for example a
		/// left-front spring of 0.725 instead of 0.7875 and a right trackbar of 6 instead of 5.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() {

			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 0.5861816f;
			gs.front.toe = 0.5f;
			gs.front.height = 6f/64f;
			gs.front.spoiler = 0.3f;
			gs.rear.swaybar = 0.0f;
			gs.rear.toe = 0.5f;
			gs.rear.height = 10f/64f;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = 0.725f;
			gs.wheel_lf.bump = 20/30f;
			gs.wheel_lf.rebound = 0.3333333f;
			gs.wheel_lf.camber = 30f/48f;
			gs.wheel_lf.tire_pressure = 16.25f;
			gs.wheel_rf.spring = 0.425f;
			gs.wheel_rf.bump = 15f/30f;
			gs.wheel_rf.rebound = 0.3333333f;
			gs.wheel_rf.camber = 13f/40f;
			gs.wheel_rf.tire_pressure = 38.25f;
			gs.wheel_lr.spring = 0.65f;
			gs.wheel_lr.bump = 0.3333333f;
			gs.wheel_lr.rebound = 15f/30f;
			gs.wheel_lr.camber = 29f/40f;
			gs.wheel_lr.tire_pressure = 18.5f;
			gs.wheel_rr.spring = 0.75f;
			gs.wheel_rr.bump = 0.3333333f;
			gs.wheel_rr.rebound = 20f/30f;
			gs.wheel_rr.camber = 12f/48f;
			gs.wheel_rr.tire_pressure = 35.75f;
			gs.wheel_lock = 0.5142857f;
			gs.brake_bias = 0.5f;
			gs.gearbox_0 = 3.0f;
			gs.gearbox_1 = 2.2f;
			gs.gearbox_2 = 1.4f;
			gs.gearbox_3 = 1.0f;
			gs.gearbox_4 = 1.0f;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.86f;
			gs.wedge = 0.495f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.495f;
			
			gs.fuel_level = 22f;
			gs.trim = 0.075f;
			gs.trackbar_l = 4f;
			gs.trackbar_r = 6f;
			gs.tilt = 0.0f;
			gs.reserved0 = 0f;
			gs.reserved1 = 0f;
			gs.qualify_time = 0f;
			
			return gs;
		}

		NHostData.GarageSetup ID2DCarSetups.GetAISetup() {
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 0.435806f;
			gs.front.toe = 0.525f;
			gs.front.height = 0f;
			gs.front.spoiler = 0.35f;
			gs.rear.swaybar = 0f;
			gs.rear.toe = 0.6f;
			// 8/64 equals the truck AI setup's 1/8 = 0.125.
			gs.rear.height = 8f/64f;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = 0.825f;
			gs.wheel_lf.bump = 0.269231f;
			gs.wheel_lf.rebound = 0.307692f;
			gs.wheel_lf.camber = 0.665f;
			gs.wheel_lf.tire_pressure = 27.5f;
			gs.wheel_rf.spring = 0.9f;
			gs.wheel_rf.bump = 0.307692f;
			gs.wheel_rf.rebound = 0.346154f;
			gs.wheel_rf.camber = 0.33f;
			gs.wheel_rf.tire_pressure = 34.5f;
			gs.wheel_lr.spring = 0.325f;
			gs.wheel_lr.bump = 0.038462f;
			gs.wheel_lr.rebound = 0.141026f;
			gs.wheel_lr.camber = 32f/64f;
			gs.wheel_lr.tire_pressure = 29.75f;
			gs.wheel_rr.spring = 0.375f;
			gs.wheel_rr.bump = 0.064103f;
			gs.wheel_rr.rebound = 0.166667f;
			gs.wheel_rr.camber = 0f;
			gs.wheel_rr.tire_pressure = 33.75f;
			gs.wheel_lock = 0.610865f;
			gs.brake_bias = 0.58f;
			gs.gearbox_0 = 3.0f;
			gs.gearbox_1 = 2.4f;
			gs.gearbox_2 = 1.7f;
			gs.gearbox_3 = 1.0f;
			gs.gearbox_4 = 1.0f;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.86f;
			gs.wedge = 0.47f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.499f;
			gs.fuel_level = 22f;
			gs.trim = 0f;
			gs.trackbar_l = 0f;
			gs.trackbar_r = 0f;
			// Tilt is nonzero only here among the setups in this file, and it is the only AI value
			// that differs from the truck AI setup.
			gs.tilt = 1.5f;
			gs.reserved0 = 0f;
			gs.reserved1 = 0f;
			gs.qualify_time = 0f;
			return gs;
		}

	}

}
