using System.Xml.Serialization;
using UnityEngine;



namespace GarneVio {
/// <summary>
/// Dirt version of the venue. It carries its own AI, physics, difficulty tuning and presets, and
/// none of it depends on the series passed in.
/// </summary>
class RichmondDirt : ID2DConvertedTrackData {

  /// <summary>
  /// The shared dirt helpers run first. Every assignment after them overrides what they set, so
  /// moving a helper call below these lines would undo the local values.
  /// </summary>
  void ID2DConvertedTrackData.TweakAI (AI dst, DORNEMEX.LeagueType lt) {
    dst.SetAI_SharedParams_Dirt_AllTypes ();
    dst.SetDirtSeriesNeverPit_Fuel ();
    dst.checks = 2.0f;
    dst.bump_aftershock = 2.0f;
    dst.crash_aftershock = 1.0f;
    dst.magic_grip = 1.01f;
    dst.max_lookahead = 1.0f;
    // min_lookahead of 0.8 is kept below max_lookahead of 1.0; keep min no greater than max when
    // tuning.
    dst.min_lookahead = 0.8f;
    dst.moveout_factor = 1.0f;
    dst.nearcar_speedf_at_min_curvature = 0.9f;
    dst.pit_speed = 30.0f;
    dst.pushout_factor = 1.0f;
    dst.push_lat_sens = 1.0f;
    dst.tirewear_25_lap = 250.0f;
    dst.tirewear_25_speed = 0.9f;
    dst.rightwall = 2.0f;
    dst.wall_approach_lat_grip_f = 1.8f;
    // The high line is enabled, decided on the back straight, and held off for 10 after the green
    // flag.
    dst.highline_enabled = true;
    dst.highline_decide_on_back_straight = true;
    dst.highline_inhibited_after_greenflag_t = 10.0f;
  }
  /// <summary>
  /// Shared dirt aids, stagger and wear helpers run before the local values so that the lines below
  /// take precedence over them.
  /// </summary>
  void ID2DConvertedTrackData.TweakPhysics (Physics dst, DORNEMEX.LeagueType lt) {
    dst.SetAidsAndCompounds_Dirt_Flat ();
    dst.SetStagger_Dirt ();
    dst.SetDirtSeriesNeverPit_Wear ();
    // Camber signs are opposite: left 1.5 and right -1.9.
    dst.lcamber = 1.5f;
    dst.rcamber = -1.9f;
    dst.heat_lf = 1.0f;
    dst.heat_rf = 0.7f;
    dst.heat_lr = 1.0f;
    dst.heat_rr = 0.95f;
    dst.wear_factor = 0.05f;
    // Left normal tyre pressure (8.099999) sits below the right (9.9), the same left-lower split
    // as the dirt presets' 9 and 11.
    dst.normal_tire_pressure_l = 8.099999f;
    dst.normal_tire_pressure_r = 9.9f;
    dst.spotter_time_to_beat = 24.2f;
    dst.SetTrackType (PhysDLLTrackType.TT_DEFAULT);
    dst.magic_grip_height = 0.05f;
    dst.sim_lite_fuel_factor = 1.27f;
    dst.sim_lite_grip = 1.25f;
    dst.sim_lite_lateral_grip = 1.4f;
  }
  /// <summary>
  /// The league type is ignored; every series gets a new RichmondDirtDirtTrackData.
  /// </summary>
  ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt) {
    return new RichmondDirtDirtTrackData();
  }

/// <summary>
/// Each level gives a min/max pair plus a third value that falls as skill rises: 24.771, then
/// 23.269, then 21.766, about 1.5 per step. The pairs widen upward from 0.72 to 0.83 at Easy
/// through 0.87 to 0.97 at Hard.
/// </summary>
SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt) {
switch(s) {
   case Skill.Easy: return SkillTable.MakeMinMaxWithSRO(0.72f, 0.83f, 24.771f);
   case Skill.Medium: return SkillTable.MakeMinMaxWithSRO(0.77f, 0.90f, 23.269f);
   case Skill.Hard: return SkillTable.MakeMinMaxWithSRO(0.87f, 0.97f, 21.766f);
}
// Any Skill value other than Easy, Medium or Hard returns null, so callers must handle a missing
// table.
return null;
}
}

/// <summary>
/// Presets for the dirt venue. Every preset uses left_weight 0.5 and the same gearbox values, and
/// the right tyres are always set higher than the left.
/// </summary>
public class RichmondDirtDirtTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups {
  #pragma warning disable 109

  
  /*
<?xml version="1.0" encoding="utf-8"?>
<GarageSetup>
  <front swaybar="0.27" toe="0.475" height="0.03125" spoiler="0" />
  <rear swaybar="0" toe="0.475" height="0.2" spoiler="1" />
  <wheel_lf spring="0.5" bump="0.25" rebound="0.5416667" camber="0.85" tire_pressure="9" />
  <wheel_rf spring="0.4" bump="0.5416667" rebound="0.25" camber="0.05" tire_pressure="11" />
  <wheel_lr spring="0.3" bump="0.2083333" rebound="0.5" camber="0.5" tire_pressure="9" />
  <wheel_rr spring="0.475" bump="0.5" rebound="0.2083333" camber="0.5" tire_pressure="11" />
  <wheel_lock value="0.6857143" />
  <brake_bias value="0.5" />
  <gearbox_0 value="2" />
  <gearbox_1 value="1" />
  <gearbox_2 value="1.4" />
  <gearbox_3 value="1" />
  <gearbox_4 value="0.6" />
  <gearbox_5 value="0.2" />
  <gearbox_6 value="0.5" />
  <rear_end_ratio value="4" />
  <wedge value="0.5" />
  <left_weight value="0.5" />
  <nose_weight value="0.5" />
  <fuel_level value="22" />
  <trim value="0" />
  <trackbar_l value="1" />
  <trackbar_r value="2" />
  <tilt value="0" />
  <reserved0 value="0" />
  <reserved1 value="0" />
  <qualify_time value="0" />
</GarageSetup>
  */
  NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() {
    return new NHostData.GarageSetup {
      front = { swaybar = 0.27f,        toe = 0.475f,           height = 0.03125f,      spoiler = 0f },
      rear  = { swaybar = 0f,           toe = 0.475f,           height = 0.2f,          spoiler = 1f },
      wheel_lf = { spring = 0.5f,       bump = 0.25f,           rebound = 0.5416667f,   camber = 0.85f,         tire_pressure = 9f},
      wheel_rf = { spring = 0.4f,       bump = 0.5416667f,      rebound = 0.25f,        camber = 0.05f,         tire_pressure = 11f},
      wheel_lr = { spring = 0.3f,       bump = 0.2083333f,      rebound = 0.5f,         camber = 0.5f,          tire_pressure = 9f},
      wheel_rr = { spring = 0.475f,     bump = 0.5f,            rebound = 0.2083333f,   camber = 0.5f,          tire_pressure = 11f},
      wheel_lock =  0.6857143f ,
      brake_bias =  0.5f ,
      gearbox_0  =  2f ,
      gearbox_1  =  1f ,
      gearbox_2  =  1.4f ,
      gearbox_3  =  1f ,
      gearbox_4  =  0.6f ,
      gearbox_5  =  0.2f ,
      gearbox_6  =  0.5f ,
      rear_end_ratio =  4f ,
      wedge      =  0.5f ,
      left_weight =  0.5f ,
      nose_weight =  0.5f ,
      fuel_level =  22f ,
      trim       =  0f ,
      trackbar_l =  1f ,
      trackbar_r =  2f ,
      tilt       =  0f ,
      reserved0  =  0f ,
      reserved1  =  0f ,
      qualify_time =  0f ,
    };
  }

  /*
<?xml version="1.0" encoding="utf-8"?>
<GarageSetup>
  <front swaybar="0.27" toe="0.475" height="0.03125" spoiler="0" />
  <rear swaybar="0" toe="0.475" height="0.2" spoiler="1" />
  <wheel_lf spring="0.5" bump="0.25" rebound="0.5416667" camber="0.85" tire_pressure="9" />
  <wheel_rf spring="0.4" bump="0.5416667" rebound="0.25" camber="0.05" tire_pressure="11" />
  <wheel_lr spring="0.3" bump="0.2083333" rebound="0.5" camber="0.5" tire_pressure="9" />
  <wheel_rr spring="0.475" bump="0.5" rebound="0.2083333" camber="0.5" tire_pressure="11" />
  <wheel_lock value="0.6857143" />
  <brake_bias value="0.5" />
  <gearbox_0 value="2" />
  <gearbox_1 value="1" />
  <gearbox_2 value="1.4" />
  <gearbox_3 value="1" />
  <gearbox_4 value="0.6" />
  <gearbox_5 value="0.2" />
  <gearbox_6 value="0.5" />
  <rear_end_ratio value="4" />
  <wedge value="0.48" />
  <left_weight value="0.5" />
  <nose_weight value="0.48" />
  <fuel_level value="22" />
  <trim value="0" />
  <trackbar_l value="4" />
  <trackbar_r value="5" />
  <tilt value="0" />
  <reserved0 value="0" />
  <reserved1 value="0" />
  <qualify_time value="0" />
</GarageSetup>
  */
  NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() {
    return new NHostData.GarageSetup {
      front = { swaybar = 0.27f,        toe = 0.475f,           height = 0.03125f,      spoiler = 0f },
      rear  = { swaybar = 0f,           toe = 0.475f,           height = 0.2f,          spoiler = 1f },
      wheel_lf = { spring = 0.5f,       bump = 0.25f,           rebound = 0.5416667f,   camber = 0.85f,         tire_pressure = 9f},
      wheel_rf = { spring = 0.4f,       bump = 0.5416667f,      rebound = 0.25f,        camber = 0.05f,         tire_pressure = 11f},
      wheel_lr = { spring = 0.3f,       bump = 0.2083333f,      rebound = 0.5f,         camber = 0.5f,          tire_pressure = 9f},
      wheel_rr = { spring = 0.475f,     bump = 0.5f,            rebound = 0.2083333f,   camber = 0.5f,          tire_pressure = 11f},
      wheel_lock =  0.6857143f ,
      brake_bias =  0.5f ,
      gearbox_0  =  2f ,
      gearbox_1  =  1f ,
      gearbox_2  =  1.4f ,
      gearbox_3  =  1f ,
      gearbox_4  =  0.6f ,
      gearbox_5  =  0.2f ,
      gearbox_6  =  0.5f ,
      rear_end_ratio =  4f ,
      wedge      =  0.48f ,
      left_weight =  0.5f ,
      nose_weight =  0.48f ,
      fuel_level =  22f ,
      trim       =  0f ,
      trackbar_l =  4f ,
      trackbar_r =  5f ,
      tilt       =  0f ,
      reserved0  =  0f ,
      reserved1  =  0f ,
      qualify_time =  0f ,
    };
  }

  /*
<?xml version="1.0" encoding="utf-8"?>
<GarageSetup>
  <front swaybar="0.09" toe="0.475" height="0" spoiler="0" />
  <rear swaybar="0" toe="0.475" height="0.05" spoiler="1" />
  <wheel_lf spring="0.2" bump="0.333" rebound="0.625" camber="0.85" tire_pressure="23" />
  <wheel_rf spring="0.1375" bump="0.625" rebound="0.333" camber="0.1" tire_pressure="25" />
  <wheel_lr spring="0.05" bump="0.25" rebound="0.583" camber="0.5" tire_pressure="27" />
  <wheel_rr spring="0.275" bump="0.583" rebound="0.25" camber="0.5" tire_pressure="29" />
  <wheel_lock value="0.5142857" />
  <brake_bias value="0.55" />
  <gearbox_0 value="2" />
  <gearbox_1 value="1" />
  <gearbox_2 value="1.4" />
  <gearbox_3 value="1" />
  <gearbox_4 value="0.6" />
  <gearbox_5 value="0.2" />
  <gearbox_6 value="0.5" />
  <rear_end_ratio value="4" />
  <wedge value="0.48" />
  <left_weight value="0.5" />
  <nose_weight value="0.48" />
  <fuel_level value="22" />
  <trim value="0" />
  <trackbar_l value="4" />
  <trackbar_r value="9" />
  <tilt value="0" />
  <reserved0 value="0" />
  <reserved1 value="0" />
  <qualify_time value="0.0000" />
</GarageSetup>
  */
  NHostData.GarageSetup ID2DCarSetups.GetAISetup() {
    return new NHostData.GarageSetup {
      front = { swaybar = 0.09f,        toe = 0.475f,           height = 0f,            spoiler = 0f },
      rear  = { swaybar = 0f,           toe = 0.475f,           height = 0.05f,         spoiler = 1f },
      wheel_lf = { spring = 0.2f,       bump = 0.333f,          rebound = 0.625f,       camber = 0.85f,      tire_pressure = 23f},
      wheel_rf = { spring = 0.1375f,    bump = 0.625f,          rebound = 0.333f,       camber = 0.1f,       tire_pressure = 25f},
      wheel_lr = { spring = 0.05f,      bump = 0.25f,           rebound = 0.583f,       camber = 0.5f,       tire_pressure = 27f},
      wheel_rr = { spring = 0.275f,     bump = 0.583f,          rebound = 0.25f,        camber = 0.5f,       tire_pressure = 29f},
      wheel_lock =  0.5142857f ,
      brake_bias =  0.55f ,
      gearbox_0  =  2f ,
      gearbox_1  =  1f ,
      gearbox_2  =  1.4f ,
      gearbox_3  =  1f ,
      gearbox_4  =  0.6f ,
      gearbox_5  =  0.2f ,
      gearbox_6  =  0.5f ,
      rear_end_ratio =  4f ,
      wedge      =  0.48f ,
      left_weight =  0.5f ,
      nose_weight =  0.48f ,
      fuel_level =  22f ,
      trim       =  0f ,
      trackbar_l =  4f ,
      trackbar_r =  9f ,
      tilt       =  0f ,
      reserved0  =  0f ,
      reserved1  =  0f ,
      qualify_time =  0f
    };
  }
}

}
