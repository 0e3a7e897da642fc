/*
 * Supplies this track's data through ID2DConvertedTrackData. TweakAI and TweakPhysics write values
 * into an AI or Physics object the caller passes in. GetLeagueSpecificTrackData picks the Cup,
 * Xfinity or Truck setup class, and GetSkillTable returns the AI skill band. Each tweak method
 * calls a short-track preset first and then assigns its own fields, so for any field the preset
 * also sets, the later assignment wins. A league switch at the end of each tweak method then
 * overrides values for trucks.
 */
using DORNEMEX;

namespace GarneVio
{
	/// <summary>
	/// Members are implemented explicitly, so they can be called only through an
	/// ID2DConvertedTrackData reference, not through a Martinsville variable.
	/// </summary>
	class Martinsville : ID2DConvertedTrackData
	{
		public Martinsville ()
		{
		}

		void
		ID2DConvertedTrackData.TweakAI (
		  AI dst,
		  LeagueType lt
		)
		{
		      dst.SetAI_SharedParams_ShortTrack ();
  dst.moveout_factor = 0.25f;
  dst.pushout_factor = 0.45f;
  dst.SetAI_TireLifeSpeedFalloff (20.1f, 20.5f);
  dst.crash_aftershock = 1.0f;
  dst.crash_force = 35000.0f;
  dst.fastlane_factor = 0.8f;
  dst.fuel_per_lap = 0.7f;
  dst.cl_max_point_dist = 5.0f;
  dst.cl_forcible_min_dist = 0.1f;
  dst.cl_desired_dist = 1.0f;
  dst.max_lookahead = 0.4f;
  dst.min_lookahead = 0.2f;
  dst.min_lookahead_m = 1.0f;
  dst.nearcar_speedf_at_min_curvature = 0.8f;
  dst.pitfork_edge_time = 1;
  dst.pitfork_max_time = 5;
  dst.ontrack_pitting_lat_offset = 1.0f;
  dst.pit_min_lookahead = 0.5f;
  dst.force_lane1_entry = -1000000;
  dst.pit_offset1 = 0.15000004f;
  dst.pit_lane_width_f = 0.0f;
  dst.pit_turnin = 2.0f;
  dst.pit_lane1_max_nlon = 0.0f;
  dst.pit_lane2_max_nlon = 1000000.0f;

  dst.pit_speed = 30.0f;

  dst.tirewear_25_lap = 170.0f;
  dst.tirewear_25_speed = 0.95f;
  // Cup and Xfinity keep the values set above. Only trucks change anything here: fuel_per_lap goes
  // from 0.7 to 0.785849. A league with no case leaves every field as already set.
  switch (lt) {

  case LeagueType.CUP:
			break;
  case LeagueType.XFINITY:
			break;
 case LeagueType.TRUCK:
			dst.fuel_per_lap = 0.785849f;	// truck
			break;

  }
}
void
		ID2DConvertedTrackData.TweakPhysics (
		  Physics dst,
		  LeagueType lt
		)
{
			// Only the three listed leagues get blackbox lap counts; any other league leaves those
			// four fields untouched.
			if (lt == LeagueType.TRUCK) {
		dst.blackbox_recorded_laps_per_fuel = 136.0435f;
		dst.blackbox_recorded_laps_per_set_of_tires = 192.9136f;
		dst.blackbox_desired_laps_per_fuel = 116.0f;
		dst.blackbox_desired_laps_per_set_of_tires = 116.0f;
  			}

			if (lt == LeagueType.XFINITY) {
		dst.blackbox_recorded_laps_per_fuel = 167.6808f;
		dst.blackbox_recorded_laps_per_set_of_tires = 151.4512f;
		dst.blackbox_desired_laps_per_fuel = 130.5f;
		dst.blackbox_desired_laps_per_set_of_tires = 130.5f;
  			}

			if (lt == LeagueType.CUP) {
		dst.blackbox_recorded_laps_per_fuel = 149.1015f;
		dst.blackbox_recorded_laps_per_set_of_tires = 157.0687f;
		dst.blackbox_desired_laps_per_fuel = 145.0f;
		dst.blackbox_desired_laps_per_set_of_tires = 145.0f;
  			}

			dst.SetAidsAndCompounds_ShortTrack ();
			dst.arcade_drag = 35.0f;
			dst.arcade_antiwall_effect_f = 1.0f;
			dst.arcade_antiwall_slowdown_f = 20.0f;

  dst.SetCamberPenalty_ShortTrack_Flat ();
  dst.SetTireWearCurve_InvertSmallDrop ();
  dst.SetPlayerGripFalloff_StdGrip_MaxDrag ();

  dst.lcamber = 1.5f;
  dst.rcamber = -1.5f;

  dst.heat_lf = 1.5f;
  dst.heat_rf = 0.6f;
  dst.heat_lr = 1.7f;
  dst.heat_rr = 1.7f;

  dst.wear_factor = 0.7f;

  dst.normal_tire_pressure_l = 8.8f;
  dst.normal_tire_pressure_r = 21.120000f;
			dst.SetTrackType (
			  PhysDLLTrackType.TT_DEFAULT);

  dst.spotter_time_to_beat = 21.3f;
  dst.sim_lite_fuel_factor = 1.29f;
  dst.sim_lite_grip = 1.2f;
  dst.sim_lite_lateral_grip = 1.4f;

  // Trucks lower sim_lite_fuel_factor from 1.29 to 1.115085, while Cup and Xfinity keep 1.29.
  switch (lt) {
  case LeagueType.CUP:
			break;
  case LeagueType.XFINITY:
			break;
  case LeagueType.TRUCK:
			dst.sim_lite_fuel_factor = 1.115085f;
			break;
  }
  dst.arcade_on_throttle = 0.5f;
  dst.arcade_power = 0.85f;
}

/// <summary>
/// Each call allocates a new setup object. A league without a case yields null, which callers must
/// check for.
/// </summary>
ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(
  LeagueType lt
)
{
  switch (lt) {
  case LeagueType.CUP:
    return new MartinsvilleCupTrackData ();
  case LeagueType.XFINITY:
    return new MartinsvilleXfinityTrackData ();
  case LeagueType.TRUCK:
    return new MartinsvilleTruckTrackData ();
  default:
    return null;
  }
}
 
		/// <summary>
		/// lt is not read, so every league gets the same bands. MakeMinMax stores the maximum as
		/// speed_factor and the gap as skill_range; for example, Easy gives 0.92 and 0.12, and Hard
		/// gives 1.00 and 0.07. An unlisted skill returns null.
		/// </summary>
		SkillTable ID2DConvertedTrackData.GetSkillTable (Skill s, LeagueType lt)
		{
  switch (s) {
  case Skill.Easy:
    return SkillTable.MakeMinMax ( 0.80f, 0.92f );
  case Skill.Medium:
    return SkillTable.MakeMinMax ( 0.87f, 0.96f );
  case Skill.Hard:
    return SkillTable.MakeMinMax ( 0.93f, 1.00f );
  default:
    return null;
  }
		}
	}
}
