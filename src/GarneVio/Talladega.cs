/*
 * Supplies per-league tuning for one superspeedway track. The track class changes the AI and
 * Physics objects passed into it, picks skill tables, and creates a per-league setup object, while
 * three league classes build garage setups. TweakAI and TweakPhysics first run preset calls and
 * then assign individual fields, so the later assignments win over anything the presets set.
 * GetLeagueSpecificTrackData and GetSkillTable branch on LeagueType and return null for any value
 * other than CUP, XFINITY or TRUCK. The three league classes return the same figures field for
 * field, but each builds its own objects, so editing one leaves the others unchanged.
 */
using System; // DEPLOY_DO_NOT_MODIFY
using DORNEMEX; // DEPLOY_DO_NOT_MODIFY
////////////DEPLOY_START_DELETE!
using UnityEngine;
/////////////DEPLOT_END_DELETE
namespace GarneVio
{
	// DEPLOY_DO_NOT_MODIFY
	class Talladega : ID2DConvertedTrackData
	{
		// DEPLOY_DO_NOT_MODIFY
		public Talladega() {} 
		/// <summary>
		/// These members are explicit interface implementations, so they can only be called through
		/// an ID2DConvertedTrackData reference, not on a Talladega variable. The method changes dst
		/// in place and returns nothing, so the same AI object carries these values to whatever
		/// runs after it.
		/// </summary>
		void ID2DConvertedTrackData.TweakAI(AI dst, LeagueType lt)
		{
			// parameters that vary with track type (and league)
			dst.SetAI_SharedParams_SuperSpeedway(); // sets many of the subsequent parameters
			// treewide changes
			dst.SetAI_TireLifeSpeedFalloff(48.132f, 48.132f);
			dst.fuel_per_lap = 2.0f;
			// Together with max_lookahead below, the lookahead range set here runs from 0.3 to
			// 0.5.
			dst.min_lookahead = 0.3f;

			// after-pitting decisions
			dst.max_lookahead = 0.5f;   //  modified from that SetAI_ call
			// These pit values are plain assignments made after the shared superspeedway call, so
			// they replace any pit values that call may have set.
			dst.ontrack_pitting_lat_offset = -1.5f;
			dst.pitfork_edge_time = 3.0f;
			dst.pitfork_max_time = 9.0f;
			dst.pit_offset1 = 2.0f;
			dst.pit_speed = 55.0f;
			dst.pit_turnin = 6.0f;
			dst.postpits_dontmind_t = 25.0f;

			// I recommend customizing the following 2 values:
			dst.tirewear_25_lap = 96f;
			dst.tirewear_25_speed = 0.997f;

			dst.pitlane_cnt1 = 2;  // (cnt2 is the default now but in the past we've had to set it to 0)

			// regulars (only) use pit lane 1 
			dst.force_lane1_entry = -1000000.0f;
			dst.pit_lane2_max_nlon = 1000000.0f;

			// high line – a basic implementation, and may or may not be what you want
			dst.highline_enabled = true;
			dst.highline_decide_on_back_straight = true;
			dst.highline_inhibited_after_greenflag_t = 20f;
			dst.highline_wall_margin = 0.9144f; 

			// Every case breaks without assigning anything, so CUP, XFINITY and TRUCK all get the
			// same AI values, and any other league type passes through untouched.
			switch (lt)
			{
			case LeagueType.CUP:
				break;
			case LeagueType.XFINITY:
				break;
			case LeagueType.TRUCK:
				break;
			}


			// This is called last, so it runs after every field assignment above is already in
			// place.
			dst.AddExtraInfieldCrashAvoidanceLanes(); // This is just a safety.  Remove if you don't need/want it.
		}

		/// <summary>
		/// The method sets the blackbox fuel and tire figures per league first, then applies the
		/// superspeedway presets and fixed fields, and finally overrides the sim-lite fuel factor
		/// per league. A league outside the three handled ones leaves the blackbox fields untouched
		/// and keeps the 1.6919 fuel factor.
		/// </summary>
		void ID2DConvertedTrackData.TweakPhysics(Physics dst, LeagueType lt)
		{
			// Each league gets a recorded figure and a desired figure. For trucks that is 42.31165
			// recorded laps per fuel against 30.4 desired, and 99.14997 recorded laps per tire set
			// against 48 desired. In all three leagues the desired figures are below the recorded
			// ones.
			if (lt == LeagueType.TRUCK)
			{
				dst.blackbox_recorded_laps_per_fuel = 42.31165f;
				dst.blackbox_recorded_laps_per_set_of_tires = 99.14997f;
				dst.blackbox_desired_laps_per_fuel = 30.4f;
				dst.blackbox_desired_laps_per_set_of_tires = 48f;
			}
			// These are separate if statements rather than else-if, but lt can match at most one
			// of them, so only one block runs.
			if (lt == LeagueType.XFINITY)
			{
				dst.blackbox_recorded_laps_per_fuel = 42.48714f;
				dst.blackbox_recorded_laps_per_set_of_tires = 94.00633f;
				dst.blackbox_desired_laps_per_fuel = 34.2f;
				dst.blackbox_desired_laps_per_set_of_tires = 54f;
			}
			// Cup has the highest desired figures of the three leagues: 38 laps per fuel and 60
			// laps per tire set.
			if (lt == LeagueType.CUP)
			{
				dst.blackbox_recorded_laps_per_fuel = 40.10636f;
				dst.blackbox_recorded_laps_per_set_of_tires = 82.12502f;
				dst.blackbox_desired_laps_per_fuel = 38f;
				dst.blackbox_desired_laps_per_set_of_tires = 60f;
			}

			dst.SetRestrictorPackage_Superspeedway();    // !!!!!!    best to leave this as the first SetXxx function called
			dst.SetAidsAndCompounds_Superspeedway();
			dst.SetCamberPenalty_SuperSpeedway();
			dst.SetTireWearCurve_Linear();
			dst.SetPlayerGripFalloff_StdGrip_NoDrag();
			// These fixed values follow the preset calls, so they override anything those presets
			// set for the same fields.
			dst.lcamber = 1.5f;
			dst.rcamber = -1.9f;
			// All four corners get the same heat factor, 1.30.
			dst.heat_lf = 1.30f;
			dst.heat_rf = 1.30f;
			dst.heat_lr = 1.30f;
			dst.heat_rr = 1.30f;
			dst.wear_factor = 0.900f;
			// The physics pressures of 24.3 left and 45.0 right differ from the garage setups' 27
			// and 50, and this method does not read those setups.
			dst.normal_tire_pressure_l = 24.3f;
			dst.normal_tire_pressure_r = 45.0f;

			// The track type is set after the preset calls, as one more step in the fixed sequence
			// that follows the blackbox block.
			dst.SetTrackType(PhysDLLTrackType.TT_SUPERSPEEDWAY);

			dst.spotter_time_to_beat = 49.5f;

			// This value is the default; the switch below replaces it with 1.155444 for XFINITY
			// and 1.080472 for TRUCK, so only CUP and unlisted leagues keep 1.6919.
			dst.sim_lite_fuel_factor = 1.691900f;
			dst.sim_lite_power_factor = 1.11f;
			dst.sim_lite_lateral_grip = 1.10f;
			dst.sim_lite_grip = 1.10f;

			dst.first_qualify_lapcross_is_ignored = true;

			switch (lt)
			{
			// CUP keeps every value set above, including the 1.6919 fuel factor.
			case LeagueType.CUP:
				break;
			case LeagueType.XFINITY:
				dst.sim_lite_fuel_factor = 1.15544400f;
				break;
			case LeagueType.TRUCK:
				dst.sim_lite_fuel_factor = 1.08047200f;
				break;
			}

			dst.arcade_on_throttle = 0.0f; // 'digital' or 'analog' throttle choice.  Set to 0 (analog) for superspeedways.
			dst.arcade_power = 1.0f;
		}

		/// <summary>
		/// Each call creates a new object, using one class per league. Any other league type yields
		/// null, so callers must check the result before using it.
		/// </summary>
		ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(LeagueType lt)
		{
			switch (lt)
			{
			case LeagueType.CUP:
				return new TalladegaCupTrackData();
			case LeagueType.XFINITY:
				return new TalladegaXfinityTrackData();
			case LeagueType.TRUCK:
				return new TalladegaTruckTrackData();
			default:
				return null;
			}
		}
		/// <summary>
		/// Builds the truck table for one skill level. Easy gets no draft skill call, while Medium
		/// and Hard chain SetDraftSkillF with 1.01 and 1.02. Any other skill value returns null.
		/// </summary>
		private static SkillTable truck_skill(Skill s)
		{
			switch (s)
			{
			case Skill.Easy:
				// The first two arguments are the same in all three leagues; only the third
				// differs, and it falls as skill rises: 55.105 for Easy, 51.984 for Medium and
				// 51.261 for Hard.
				return SkillTable.MakeMinMaxWithSRO(0.94f, 0.96f, 55.105f);
			case Skill.Medium:
				return SkillTable.MakeMinMaxWithSRO(.99f, 1.0f, 51.984f).SetDraftSkillF(1.01f);
			case Skill.Hard:
				return SkillTable.MakeMinMaxWithSRO(1.021f, 1.0285f, 51.261f).SetDraftSkillF(1.02f);
			default:
				return null;
			}
		}
		/// <summary>
		/// Same structure as the truck table, with lower third arguments: 53.249, 50.177 and
		/// 49.450.
		/// </summary>
		private static SkillTable xfinity_skill(Skill s)
		{
			switch (s)
			{
			case Skill.Easy:
				return SkillTable.MakeMinMaxWithSRO(0.94f, 0.96f, 53.249f);
			case Skill.Medium:
				return SkillTable.MakeMinMaxWithSRO(.99f, 1.0f, 50.177f).SetDraftSkillF(1.01f);
			case Skill.Hard:
				return SkillTable.MakeMinMaxWithSRO(1.021f, 1.0285f, 49.450f).SetDraftSkillF(1.02f);
			default:
				return null;
			}
		}
		/// <summary>
		/// At every skill level Cup has the lowest third argument of the three leagues, running
		/// from 51.438 for Easy down to 47.831 for Hard.
		/// </summary>
		private static SkillTable cup_skill(Skill s)
		{
			switch (s)
			{
			case Skill.Easy:
				return SkillTable.MakeMinMaxWithSRO(0.94f, 0.96f, 51.438f);
			case Skill.Medium:
				return SkillTable.MakeMinMaxWithSRO(.99f, 1.0f, 48.55f).SetDraftSkillF(1.01f);
			case Skill.Hard:
				return SkillTable.MakeMinMaxWithSRO(1.021f, 1.0285f, 47.831f).SetDraftSkillF(1.02f);
			default:
				return null;
			}
		}

		/// <summary>
		/// Picks the helper by league, and the helper then picks by skill. Null comes back when
		/// either the league or the skill is not one of the three handled values.
		/// </summary>
		SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, LeagueType lt)
		{
			switch (lt)
			{
			case LeagueType.CUP:
				return cup_skill(s);
			case LeagueType.XFINITY:
				return xfinity_skill(s);
			case LeagueType.TRUCK:
				return truck_skill(s);
			default:
				return null;
			}
		}



	}

	// DEPLOY_DO_NOT_MODIFY
	public class TalladegaCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		// DEPLOY_DO_NOT_MODIFY
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			// Each call builds a new GarageSetup and assigns every field, so no two calls share a
			// result. The default and advanced setups differ only in the front swaybar and the
			// four corner springs.
			var setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.7724762f;
			setup.front.toe = 0.5f;
			setup.front.height = 0f;
			setup.front.spoiler = 0.3f;
			setup.rear.swaybar = 0f;
			setup.rear.toe = 0.5f;
			setup.rear.height = 0f;
			setup.rear.spoiler = 1f;
			// Default springs are 0.625, 0.5625, 0.5 and 0.75 for LF, RF, LR and RR; the advanced
			// setup uses 0.5, 0.4375, 0.625 and 0.875.
			setup.wheel_lf.spring = 0.625f;
			setup.wheel_lf.bump = 0.5f;
			setup.wheel_lf.rebound = 0.375f;
			setup.wheel_lf.camber = 0.625f;
			// In both player setups the left tires run 27 and the right tires 50.
			setup.wheel_lf.tire_pressure = 27f;
			setup.wheel_rf.spring = 0.5625f;
			setup.wheel_rf.bump = 0.5f;
			setup.wheel_rf.rebound = 0.375f;
			setup.wheel_rf.camber = 0.375f;
			setup.wheel_rf.tire_pressure = 50f;
			setup.wheel_lr.spring = 0.5f;
			setup.wheel_lr.bump = 0.375f;
			setup.wheel_lr.rebound = 0.5f;
			setup.wheel_lr.camber = 1f;
			setup.wheel_lr.tire_pressure = 27f;
			setup.wheel_rr.spring = 0.75f;
			setup.wheel_rr.bump = 0.375f;
			setup.wheel_rr.rebound = 0.5f;
			setup.wheel_rr.camber = 0f;
			setup.wheel_rr.tire_pressure = 50f;
			// Wheel lock, brake bias and the gear values are the same in the default and advanced
			// setups.
			setup.wheel_lock = 0.2285714f;
			setup.brake_bias = 0.7f;
			setup.gearbox_0 = 3.5f;
			setup.gearbox_1 = 2f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.1f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.5f;
			setup.fuel_level = 22f;
			setup.trim = 0.125f;
			setup.trackbar_l = 0f;
			setup.trackbar_r = 0f;
			setup.tilt = 0f;
			setup.reserved0 = 0f;
			setup.reserved1 = 0f;
			setup.qualify_time = 0f;

			return setup;
		}

		// DEPLOY_DO_NOT_MODIFY
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			// This setup differs from the default in the front swaybar (0.5861816 instead of
			// 0.7724762) and in the four springs. Any change meant for both player setups must be
			// made in both methods.
			var setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.5861816f;
			setup.front.toe = 0.5f;
			setup.front.height = 0f;
			setup.front.spoiler = 0.3f;
			setup.rear.swaybar = 0f;
			setup.rear.toe = 0.5f;
			setup.rear.height = 0f;
			setup.rear.spoiler = 1f;
			setup.wheel_lf.spring = 0.5f;
			setup.wheel_lf.bump = 0.5f;
			setup.wheel_lf.rebound = 0.375f;
			setup.wheel_lf.camber = 0.625f;
			setup.wheel_lf.tire_pressure = 27f;
			setup.wheel_rf.spring = 0.4375f;
			setup.wheel_rf.bump = 0.5f;
			setup.wheel_rf.rebound = 0.375f;
			setup.wheel_rf.camber = 0.375f;
			setup.wheel_rf.tire_pressure = 50f;
			setup.wheel_lr.spring = 0.625f;
			setup.wheel_lr.bump = 0.375f;
			setup.wheel_lr.rebound = 0.5f;
			setup.wheel_lr.camber = 1f;
			setup.wheel_lr.tire_pressure = 27f;
			setup.wheel_rr.spring = 0.875f;
			setup.wheel_rr.bump = 0.375f;
			setup.wheel_rr.rebound = 0.5f;
			setup.wheel_rr.camber = 0f;
			setup.wheel_rr.tire_pressure = 50f;
			setup.wheel_lock = 0.2285714f;
			setup.brake_bias = 0.7f;
			setup.gearbox_0 = 3.5f;
			setup.gearbox_1 = 2f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.1f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.5f;
			setup.fuel_level = 22f;
			setup.trim = 0.125f;
			setup.trackbar_l = 0f;
			setup.trackbar_r = 0f;
			setup.tilt = 0f;
			setup.reserved0 = 0f;
			setup.reserved1 = 0f;
			setup.qualify_time = 0f;

			return setup;
		}

		// DEPLOY_DO_NOT_MODIFY
		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			// The AI setup differs from both player setups in many fields: the spoilers are 0.75
			// front and 0.1666667 rear, against 0.3 and 1, and brake bias is 0.8, tilt is 1.5 and
			// trim is zero.
			var setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.316406f;
			setup.front.toe = 0.5f;
			setup.front.height = 0f;
			setup.front.spoiler = 0.75f;
			setup.rear.swaybar = 0.316406f;
			setup.rear.toe = 0.5f;
			setup.rear.height = 0f;
			setup.rear.spoiler = 0.1666667f;
			setup.wheel_lf.spring = 0.875f;
			setup.wheel_lf.bump = 0.3717949f;
			setup.wheel_lf.rebound = 0.4615385f;
			setup.wheel_lf.camber = 0.675f;
			// AI tire pressures are 29, 32.5, 28.75 and 31.75 for LF, RF, LR and RR, much closer
			// together than the player setups' 27 and 50.
			setup.wheel_lf.tire_pressure = 29f;
			setup.wheel_rf.spring = 1f;
			setup.wheel_rf.bump = 0.4358974f;
			setup.wheel_rf.rebound = 0.6538462f;
			setup.wheel_rf.camber = 0.325f;
			setup.wheel_rf.tire_pressure = 32.5f;
			setup.wheel_lr.spring = 0.625f;
			setup.wheel_lr.bump = 0.1153846f;
			setup.wheel_lr.rebound = 0.3461538f;
			setup.wheel_lr.camber = 1f;
			setup.wheel_lr.tire_pressure = 28.75f;
			setup.wheel_rr.spring = 0.875f;
			setup.wheel_rr.bump = 0.1794872f;
			setup.wheel_rr.rebound = 0.4102564f;
			setup.wheel_rr.camber = 0f;
			setup.wheel_rr.tire_pressure = 31.75f;
			// AI wheel lock is 0.6108647, against 0.2285714 in both player setups.
			setup.wheel_lock = 0.6108647f;
			setup.brake_bias = 0.8f;
			setup.gearbox_0 = 3.5f;
			setup.gearbox_1 = 2f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.1f;
			// AI wedge (0.473) and nose weight (0.525) both differ from the player setups' 0.5.
			setup.wedge = 0.473f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.525f;
			setup.fuel_level = 22f;
			setup.trim = 0f;
			setup.trackbar_l = 0f;
			setup.trackbar_r = 0f;
			setup.tilt = 1.5f;
			setup.reserved0 = 0f;
			setup.reserved1 = 0f;
			setup.qualify_time = 0f;

			return setup;
		}
	}

	/// <summary>
	/// Every value in this class's three setups matches the Cup class, so a change meant for all
	/// leagues must be repeated in each class.
	/// </summary>
	public class TalladegaTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			// Builds and returns a new setup on each call, with the same figures as the Cup
			// default.
			var setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.7724762f;
			setup.front.toe = 0.5f;
			setup.front.height = 0f;
			setup.front.spoiler = 0.3f;
			setup.rear.swaybar = 0f;
			setup.rear.toe = 0.5f;
			setup.rear.height = 0f;
			setup.rear.spoiler = 1f;
			setup.wheel_lf.spring = 0.625f;
			setup.wheel_lf.bump = 0.5f;
			setup.wheel_lf.rebound = 0.375f;
			setup.wheel_lf.camber = 0.625f;
			setup.wheel_lf.tire_pressure = 27f;
			setup.wheel_rf.spring = 0.5625f;
			setup.wheel_rf.bump = 0.5f;
			setup.wheel_rf.rebound = 0.375f;
			setup.wheel_rf.camber = 0.375f;
			setup.wheel_rf.tire_pressure = 50f;
			setup.wheel_lr.spring = 0.5f;
			setup.wheel_lr.bump = 0.375f;
			setup.wheel_lr.rebound = 0.5f;
			setup.wheel_lr.camber = 1f;
			setup.wheel_lr.tire_pressure = 27f;
			setup.wheel_rr.spring = 0.75f;
			setup.wheel_rr.bump = 0.375f;
			setup.wheel_rr.rebound = 0.5f;
			setup.wheel_rr.camber = 0f;
			setup.wheel_rr.tire_pressure = 50f;
			setup.wheel_lock = 0.2285714f;
			setup.brake_bias = 0.7f;
			setup.gearbox_0 = 3.5f;
			setup.gearbox_1 = 2f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.1f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.5f;
			setup.fuel_level = 22f;
			setup.trim = 0.125f;
			setup.trackbar_l = 0f;
			setup.trackbar_r = 0f;
			setup.tilt = 0f;
			setup.reserved0 = 0f;
			setup.reserved1 = 0f;
			setup.qualify_time = 0f;

			return setup;
		}

		// DEPLOY_DO_NOT_MODIFY
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			// Builds a new setup on each call, matching the Cup advanced setup field for field.
			var setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.5861816f;
			setup.front.toe = 0.5f;
			setup.front.height = 0f;
			setup.front.spoiler = 0.3f;
			setup.rear.swaybar = 0f;
			setup.rear.toe = 0.5f;
			setup.rear.height = 0f;
			setup.rear.spoiler = 1f;
			setup.wheel_lf.spring = 0.5f;
			setup.wheel_lf.bump = 0.5f;
			setup.wheel_lf.rebound = 0.375f;
			setup.wheel_lf.camber = 0.625f;
			setup.wheel_lf.tire_pressure = 27f;
			setup.wheel_rf.spring = 0.4375f;
			setup.wheel_rf.bump = 0.5f;
			setup.wheel_rf.rebound = 0.375f;
			setup.wheel_rf.camber = 0.375f;
			setup.wheel_rf.tire_pressure = 50f;
			setup.wheel_lr.spring = 0.625f;
			setup.wheel_lr.bump = 0.375f;
			setup.wheel_lr.rebound = 0.5f;
			setup.wheel_lr.camber = 1f;
			setup.wheel_lr.tire_pressure = 27f;
			setup.wheel_rr.spring = 0.875f;
			setup.wheel_rr.bump = 0.375f;
			setup.wheel_rr.rebound = 0.5f;
			setup.wheel_rr.camber = 0f;
			setup.wheel_rr.tire_pressure = 50f;
			setup.wheel_lock = 0.2285714f;
			setup.brake_bias = 0.7f;
			setup.gearbox_0 = 3.5f;
			setup.gearbox_1 = 2f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.1f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.5f;
			setup.fuel_level = 22f;
			setup.trim = 0.125f;
			setup.trackbar_l = 0f;
			setup.trackbar_r = 0f;
			setup.tilt = 0f;
			setup.reserved0 = 0f;
			setup.reserved1 = 0f;
			setup.qualify_time = 0f;

			return setup;
		}

		// DEPLOY_DO_NOT_MODIFY
		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			// Builds a new setup on each call, matching the Cup AI setup, including its lower tire
			// pressures and 1.5 tilt.
			var setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.316406f;
			setup.front.toe = 0.5f;
			setup.front.height = 0f;
			setup.front.spoiler = 0.75f;
			setup.rear.swaybar = 0.316406f;
			setup.rear.toe = 0.5f;
			setup.rear.height = 0f;
			setup.rear.spoiler = 0.1666667f;
			setup.wheel_lf.spring = 0.875f;
			setup.wheel_lf.bump = 0.3717949f;
			setup.wheel_lf.rebound = 0.4615385f;
			setup.wheel_lf.camber = 0.675f;
			setup.wheel_lf.tire_pressure = 29f;
			setup.wheel_rf.spring = 1f;
			setup.wheel_rf.bump = 0.4358974f;
			setup.wheel_rf.rebound = 0.6538462f;
			setup.wheel_rf.camber = 0.325f;
			setup.wheel_rf.tire_pressure = 32.5f;
			setup.wheel_lr.spring = 0.625f;
			setup.wheel_lr.bump = 0.1153846f;
			setup.wheel_lr.rebound = 0.3461538f;
			setup.wheel_lr.camber = 1f;
			setup.wheel_lr.tire_pressure = 28.75f;
			setup.wheel_rr.spring = 0.875f;
			setup.wheel_rr.bump = 0.1794872f;
			setup.wheel_rr.rebound = 0.4102564f;
			setup.wheel_rr.camber = 0f;
			setup.wheel_rr.tire_pressure = 31.75f;
			setup.wheel_lock = 0.6108647f;
			setup.brake_bias = 0.8f;
			setup.gearbox_0 = 3.5f;
			setup.gearbox_1 = 2f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.1f;
			// The AI setup keeps the lower wedge and higher nose weight used by the Cup AI setup.
			setup.wedge = 0.473f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.525f;
			setup.fuel_level = 22f;
			setup.trim = 0f;
			setup.trackbar_l = 0f;
			setup.trackbar_r = 0f;
			setup.tilt = 1.5f;
			setup.reserved0 = 0f;
			setup.reserved1 = 0f;
			setup.qualify_time = 0f;

			return setup;
		}
	}

	/// <summary>
	/// This class is also identical to the Cup and truck classes field for field. Because each
	/// league class builds its own objects, editing this one leaves the others unchanged.
	/// </summary>
	public class TalladegaXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			// Returns a new default setup on each call; springs run 0.625, 0.5625, 0.5 and 0.75
			// from LF to RR.
			var setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.7724762f;
			setup.front.toe = 0.5f;
			setup.front.height = 0f;
			setup.front.spoiler = 0.3f;
			setup.rear.swaybar = 0f;
			setup.rear.toe = 0.5f;
			setup.rear.height = 0f;
			setup.rear.spoiler = 1f;
			setup.wheel_lf.spring = 0.625f;
			setup.wheel_lf.bump = 0.5f;
			setup.wheel_lf.rebound = 0.375f;
			setup.wheel_lf.camber = 0.625f;
			setup.wheel_lf.tire_pressure = 27f;
			setup.wheel_rf.spring = 0.5625f;
			setup.wheel_rf.bump = 0.5f;
			setup.wheel_rf.rebound = 0.375f;
			setup.wheel_rf.camber = 0.375f;
			setup.wheel_rf.tire_pressure = 50f;
			setup.wheel_lr.spring = 0.5f;
			setup.wheel_lr.bump = 0.375f;
			setup.wheel_lr.rebound = 0.5f;
			setup.wheel_lr.camber = 1f;
			setup.wheel_lr.tire_pressure = 27f;
			setup.wheel_rr.spring = 0.75f;
			setup.wheel_rr.bump = 0.375f;
			setup.wheel_rr.rebound = 0.5f;
			setup.wheel_rr.camber = 0f;
			setup.wheel_rr.tire_pressure = 50f;
			setup.wheel_lock = 0.2285714f;
			setup.brake_bias = 0.7f;
			setup.gearbox_0 = 3.5f;
			setup.gearbox_1 = 2f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.1f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.5f;
			setup.fuel_level = 22f;
			setup.trim = 0.125f;
			setup.trackbar_l = 0f;
			setup.trackbar_r = 0f;
			setup.tilt = 0f;
			setup.reserved0 = 0f;
			setup.reserved1 = 0f;
			setup.qualify_time = 0f;

			return setup;
		}

		// DEPLOY_DO_NOT_MODIFY
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			// Returns a new advanced setup on each call; only the front swaybar and the springs
			// differ from the default above.
			var setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.5861816f;
			setup.front.toe = 0.5f;
			setup.front.height = 0f;
			setup.front.spoiler = 0.3f;
			setup.rear.swaybar = 0f;
			setup.rear.toe = 0.5f;
			setup.rear.height = 0f;
			setup.rear.spoiler = 1f;
			setup.wheel_lf.spring = 0.5f;
			setup.wheel_lf.bump = 0.5f;
			setup.wheel_lf.rebound = 0.375f;
			setup.wheel_lf.camber = 0.625f;
			setup.wheel_lf.tire_pressure = 27f;
			setup.wheel_rf.spring = 0.4375f;
			setup.wheel_rf.bump = 0.5f;
			setup.wheel_rf.rebound = 0.375f;
			setup.wheel_rf.camber = 0.375f;
			setup.wheel_rf.tire_pressure = 50f;
			setup.wheel_lr.spring = 0.625f;
			setup.wheel_lr.bump = 0.375f;
			setup.wheel_lr.rebound = 0.5f;
			setup.wheel_lr.camber = 1f;
			setup.wheel_lr.tire_pressure = 27f;
			setup.wheel_rr.spring = 0.875f;
			setup.wheel_rr.bump = 0.375f;
			setup.wheel_rr.rebound = 0.5f;
			setup.wheel_rr.camber = 0f;
			setup.wheel_rr.tire_pressure = 50f;
			setup.wheel_lock = 0.2285714f;
			setup.brake_bias = 0.7f;
			setup.gearbox_0 = 3.5f;
			setup.gearbox_1 = 2f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.1f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.5f;
			setup.fuel_level = 22f;
			setup.trim = 0.125f;
			setup.trackbar_l = 0f;
			setup.trackbar_r = 0f;
			setup.tilt = 0f;
			setup.reserved0 = 0f;
			setup.reserved1 = 0f;
			setup.qualify_time = 0f;

			return setup;
		}

		// DEPLOY_DO_NOT_MODIFY
		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			// Returns a new AI setup on each call, with the same values as the other two leagues'
			// AI setups.
			var setup = new NHostData.GarageSetup();

			setup.front.swaybar = 0.316406f;
			setup.front.toe = 0.5f;
			setup.front.height = 0f;
			setup.front.spoiler = 0.75f;
			setup.rear.swaybar = 0.316406f;
			setup.rear.toe = 0.5f;
			setup.rear.height = 0f;
			setup.rear.spoiler = 0.1666667f;
			setup.wheel_lf.spring = 0.875f;
			setup.wheel_lf.bump = 0.3717949f;
			setup.wheel_lf.rebound = 0.4615385f;
			setup.wheel_lf.camber = 0.675f;
			setup.wheel_lf.tire_pressure = 29f;
			setup.wheel_rf.spring = 1f;
			setup.wheel_rf.bump = 0.4358974f;
			setup.wheel_rf.rebound = 0.6538462f;
			setup.wheel_rf.camber = 0.325f;
			setup.wheel_rf.tire_pressure = 32.5f;
			setup.wheel_lr.spring = 0.625f;
			setup.wheel_lr.bump = 0.1153846f;
			setup.wheel_lr.rebound = 0.3461538f;
			setup.wheel_lr.camber = 1f;
			setup.wheel_lr.tire_pressure = 28.75f;
			setup.wheel_rr.spring = 0.875f;
			setup.wheel_rr.bump = 0.1794872f;
			setup.wheel_rr.rebound = 0.4102564f;
			setup.wheel_rr.camber = 0f;
			setup.wheel_rr.tire_pressure = 31.75f;
			setup.wheel_lock = 0.6108647f;
			setup.brake_bias = 0.8f;
			setup.gearbox_0 = 3.5f;
			setup.gearbox_1 = 2f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.1f;
			setup.wedge = 0.473f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.525f;
			setup.fuel_level = 22f;
			setup.trim = 0f;
			setup.trackbar_l = 0f;
			setup.trackbar_r = 0f;
			// As in the other AI setups, tilt is 1.5 here, while both player setups use 0.
			setup.tilt = 1.5f;
			setup.reserved0 = 0f;
			setup.reserved1 = 0f;
			setup.qualify_time = 0f;

			return setup;
		}
	}
}
