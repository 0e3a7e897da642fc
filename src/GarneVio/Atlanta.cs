/*
 * Holds the Atlanta track tuning for converted track data. TweakAI and TweakPhysics each run
 * shared preset calls first, then explicit field values, then league-dependent overrides, so a
 * later write to the same field wins. GetLeagueSpecificTrackData picks a per-league object whose
 * garage-setup methods return default, advanced and AI setups. GetSkillTable picks a skill table
 * by difficulty, and both selectors return null for any value they don't list.
 */
using static GarneVio.SkillTable;

namespace GarneVio
{
class Atlanta : ID2DConvertedTrackData
{

void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
{

// The two preset calls run before the field assignments below, so any value a preset writes to one
// of those fields is replaced here.
dst.SetAI_SharedParams_Speedway();
dst.SetAI_EnableBumpBuddies();

dst.SetAI_TireLifeSpeedFalloff(29.8f, 31.0f);

dst.fastlane_caution = 2f;
dst.force_lane1_entry = -30f;
dst.fuel_per_lap = 1.448517f;
dst.leftwall = 0.25f;
dst.max_lookahead = 0.8f;
dst.min_lookahead = 0.3f;
dst.nearcar_speedf_at_min_curvature = 0.8f;
dst.pitentry_max_speed_mph = 120.0f;
dst.pitexit_max_speed_mph = 120.0f;
dst.pitfork_edge_time = 2f;
dst.pitfork_max_time = 8f;
dst.pit_offset1 = 2f;
dst.pit_turnin = 3f;
dst.pit_speed = 45f;
dst.tirewear_25_lap = 56f;
dst.tirewear_25_speed = 0.93f;

dst.pitlane_cnt1 = 2;
dst.force_lane1_entry = -1000000;
dst.pit_lane2_max_nlon = 1000000;

dst.highline_enabled = true;
dst.highline_inhibited_after_greenflag_t = 20.0f;
dst.highline_wall_margin = 1.8288f; //6 feet

dst.AddExtraInfieldCrashAvoidanceLanes();


// Only the truck league gets this override, and because it runs last, trucks end with 1.75 per lap
// while every other league keeps 1.448517.
if (lt == DORNEMEX.LeagueType.TRUCK)
{
    // TT 2019
    dst.fuel_per_lap = 1.75f;
}

}//end TweakAI





void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
{
// Sets the four blackbox figures per league, each league pairing two recorded values with two
// desired ones; a league with no case here leaves them at whatever dst already held.
switch(lt)
{
case DORNEMEX.LeagueType.TRUCK:
    // TT 2019
    dst.blackbox_recorded_laps_per_fuel = 56.79591f;
    dst.blackbox_recorded_laps_per_set_of_tires = 144.206f;
    dst.blackbox_desired_laps_per_fuel = 44.8f;
    dst.blackbox_desired_laps_per_set_of_tires = 36.8f;
    break;

case DORNEMEX.LeagueType.XFINITY:
    dst.blackbox_recorded_laps_per_fuel = 64.80012f;
    dst.blackbox_recorded_laps_per_set_of_tires = 109.7919f;
    dst.blackbox_desired_laps_per_fuel = 50.399998f;
    dst.blackbox_desired_laps_per_set_of_tires = 41.399998f;
    break;

case DORNEMEX.LeagueType.CUP:
    dst.blackbox_recorded_laps_per_fuel = 62.68013f;
    dst.blackbox_recorded_laps_per_set_of_tires = 94.92892f;
    dst.blackbox_desired_laps_per_fuel = 56f;
    dst.blackbox_desired_laps_per_set_of_tires = 46f;
    break;
}

// The presets run after the blackbox switch and before the explicit fields below, so, as in
// TweakAI, the explicit values win over anything a preset wrote to the same fields.
dst.SetAidsAndCompounds_Speedway();
dst.SetCamberPenalty_Speedway_Banked();
dst.SetTireWearCurve_InvertLargeDrop();
dst.SetPlayerGripFalloff_StdGrip_StdDrag();

dst.lcamber = 1.5f;
dst.rcamber = -1.9f;

// The heat values are written as percentages over 100, giving 0.8 for the left front and both
// rears and 0.5 for the right front.
dst.heat_lf = 80f/100.0f;
dst.heat_rf = 50f/100.0f;
dst.heat_lr = 80f/100.0f;
dst.heat_rr = 80f/100.0f;

// tire wear - a positive value takes long to wear down.
dst.wear_factor = 90f/100.0f;

dst.normal_tire_pressure_l = 18.7f;
dst.normal_tire_pressure_r = 42.5f;

dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);

//Spotter estimates your laptime on lap 1 based on this number (higher = faster)
dst.spotter_time_to_beat = 31.0f;

dst.sim_lite_fuel_factor = 1.13f;

dst.sim_lite_grip = 1.15f;
dst.sim_lite_lateral_grip = 1.15f;

// Only CUP gets a restrictor preset here; the other two listed cases break without changes, and a
// league with no case passes through untouched. Because this call comes after the fields above,
// for CUP anything it writes to those fields takes precedence.
switch(lt)
{
case DORNEMEX.LeagueType.CUP:
    //Restrictor offset values edited Dec 2015 to ensure consistent speeds across HPs
    dst.SetRestrictorPackage_Speedway_NoDucts();
    break;

case DORNEMEX.LeagueType.XFINITY:
    break;

case DORNEMEX.LeagueType.TRUCK:
    break;
}

// Set last and for every league, so nothing earlier in this method can change it.
dst.arcade_power = 0.99f;

}//end TweakPhysics


/// <summary>
/// Returns null for any league without its own class, DIRT included, so callers must handle null.
/// </summary>
ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
{
    // Each call returns a new instance, so callers never share a per-league setup object.
    switch(lt)
	{
    case DORNEMEX.LeagueType.CUP:
        return new AtlantaCupTrackData();

    case DORNEMEX.LeagueType.XFINITY:
        return new AtlantaXfinityTrackData();

    case DORNEMEX.LeagueType.TRUCK:
        return new AtlantaTruckTrackData();
    }

    return null;
}

/// <summary>
/// Easy, Medium and Hard raise the first two arguments step by step while lowering the third:
/// 0.87–0.93 with 32.271, 0.91–0.97 with 31.072, and 0.94–1.00 with 30.173, each pair 0.06 apart.
/// All three pass NO_DUCTS, INCREASE and the caller's league unchanged, and any other Skill value
/// gets null.
/// </summary>
SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
{
    switch(s)
    {
	case Skill.Easy:
	    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.87f, 0.93f, 32.271f, SkillTable.DuctPackage.NO_DUCTS, DifficultyMod.INCREASE, lt);

	case Skill.Medium:
	    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.91f, 0.97f, 31.072f, SkillTable.DuctPackage.NO_DUCTS, DifficultyMod.INCREASE, lt);

	case Skill.Hard:
	    return SkillTable.MakeMinMaxWithSRO_2019Rules(0.94f, 1.00f, 30.173f, SkillTable.DuctPackage.NO_DUCTS, DifficultyMod.INCREASE, lt);
    }

	return null;
}

}//end class Atlanta






/// <summary>
/// Each of the three setup methods builds a new GarageSetup and overwrites a fixed set of fields,
/// so no setup object is reused between calls. Bump and rebound are written as counts over 24, for
/// example 11/24 ≈ 0.458, 9/24 = 0.375, 8/24 ≈ 0.333 and 14/24 ≈ 0.583.
/// </summary>
public class AtlantaCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
{

/// <summary>
/// These are explicit ID2DCarSetups members, callable only through that interface, and the same
/// holds for the truck class.
/// </summary>
NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() // Not loose
{
    NHostData.GarageSetup dst = new NHostData.GarageSetup();
    //Everything not detailed should be in the default NHostData.GarageSetup
    dst.front.swaybar       = 0.7724762f;
    dst.front.toe           = 0.5f;
    dst.front.height        = 0.09375f;
    dst.front.spoiler       = 0.35f;
    dst.rear.swaybar        = 0f;
    dst.rear.toe            = 0.5f;
    dst.rear.height         = 0.09375f;
    dst.rear.spoiler        = 1f;
    dst.wheel_lf.spring         = 0.65f;
    dst.wheel_lf.bump           = 11.0f / 24.0f;
    dst.wheel_lf.rebound        = 9.0f / 24.0f;
    dst.wheel_lf.camber         = 0.615f;
    dst.wheel_lf.tire_pressure  = 22f;
    dst.wheel_rf.spring         = 0.475f;
    dst.wheel_rf.bump           = 11.0f / 24.0f;
    dst.wheel_rf.rebound        = 9.0f / 24.0f;
    dst.wheel_rf.camber         = 0.365f;
    dst.wheel_rf.tire_pressure  = 50f;
    dst.wheel_lr.spring         = 0.375f;
    dst.wheel_lr.bump           = 8.0f / 24.0f;
    dst.wheel_lr.rebound        = 14.0f / 24.0f;
    dst.wheel_lr.camber         = 0.6875f;
    dst.wheel_lr.tire_pressure  = 22f;
    dst.wheel_rr.spring         = 0.625f;
    dst.wheel_rr.bump           = 8.0f / 24.0f;
    dst.wheel_rr.rebound        = 14.0f / 24.0f;
    dst.wheel_rr.camber         = 0.25f;
    dst.wheel_rr.tire_pressure  = 49f;
    dst.wheel_lock      = 0.3428572f;
    dst.brake_bias      = 0.7f;
    dst.gearbox_0       = 3f;
    dst.gearbox_1       = 2f;
    dst.gearbox_2       = 1.4f;
    dst.gearbox_3       = 1f;
    dst.gearbox_4       = 0.6f;
    dst.gearbox_5       = 0.2f;
    dst.gearbox_6       = 0.5f;
    // Here the ratio is 3.4, while the truck class uses 3.33 in all three of its setups.
    dst.rear_end_ratio  = 3.4f;
    dst.wedge           = 0.5f;
    dst.left_weight     = 0.542f;
    dst.nose_weight     = 0.505f;
    dst.fuel_level      = 22f;
    dst.trim            = 0.125f;
    dst.trackbar_l      = 4f;
    dst.trackbar_r      = 4f;
    dst.tilt            = 0f;
    dst.reserved0       = 0f;
    dst.reserved1       = 0f;
    dst.qualify_time    = 0f;

    return dst;
}





/// <summary>
/// Differs from GetDefaultSetup only in front.swaybar 0.5861816 instead of 0.7724762, rear springs
/// each 0.2 higher (0.575 and 0.825 against 0.375 and 0.625), nose_weight 0.5 instead of 0.505, and
/// trackbar_l and trackbar_r of 5 and 6 instead of 4 and 4.
/// </summary>
NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() // Not loose
{
    NHostData.GarageSetup dst = new NHostData.GarageSetup();
    //Everything not detailed should be in the default NHostData.GarageSetup
    dst.front.swaybar       =  0.5861816f; //in AdvSetups_Cup, v rare value, many sets
    dst.front.toe           =  0.5f;
    dst.front.height        =  0.09375f;
    dst.front.spoiler       =  0.35f;
    dst.rear.swaybar        =  0f;
    dst.rear.toe            =  0.5f;
    dst.rear.height         =  0.09375f;
    dst.rear.spoiler        =  1f;
    dst.wheel_lf.spring         =  0.65f;
    dst.wheel_lf.bump           =  11.0f / 24.0f;
    dst.wheel_lf.rebound        =  9.0f / 24.0f;
    dst.wheel_lf.camber         =  0.615f;
    dst.wheel_lf.tire_pressure  =  22f;
    dst.wheel_rf.spring         =  0.475f;
    dst.wheel_rf.bump           =  11.0f / 24.0f;
    dst.wheel_rf.rebound        =  9.0f / 24.0f;
    dst.wheel_rf.camber         =  0.365f;
    dst.wheel_rf.tire_pressure  =  50f;
    dst.wheel_lr.spring         =  0.575f;
    dst.wheel_lr.bump           =  8.0f / 24.0f;
    dst.wheel_lr.rebound        =  14.0f / 24.0f;
    dst.wheel_lr.camber         =  0.6875f;
    dst.wheel_lr.tire_pressure  =  22f;
    dst.wheel_rr.spring         =  0.825f;
    dst.wheel_rr.bump           =  8.0f / 24.0f;
    dst.wheel_rr.rebound        =  14.0f / 24.0f;
    dst.wheel_rr.camber         =  0.25f;
    dst.wheel_rr.tire_pressure  =  49f;
    dst.wheel_lock      = 0.3428572f;
    dst.brake_bias      = 0.7f;
    dst.gearbox_0       =  3f;
    dst.gearbox_1       =  2f;
    dst.gearbox_2       =  1.4f;
    dst.gearbox_3       =  1f;
    dst.gearbox_4       =  0.6f;
    dst.gearbox_5       =  0.2f;
    dst.gearbox_6       =  0.5f;
    dst.rear_end_ratio  =  3.4f;
    dst.wedge           =  0.5f;
    dst.left_weight     =  0.542f;
    dst.nose_weight     =  0.5f; //in AdvSetups_Cup, v rare value, many sets
    dst.fuel_level      =  22f;
    dst.trim            =  0.125f;
    dst.trackbar_l      =  5f;
    dst.trackbar_r      =  6f;
    dst.tilt            =  0f;
    dst.reserved0       =  0f;
    dst.reserved1       =  0f;
    dst.qualify_time    =  0f;

    return dst;
}





/// <summary>
/// Differs from the player default in many fields: front toe 0, rear height 0.1171875, all four
/// springs higher, bump equal to rebound at each corner, tire pressures of 15 and 25 instead of
/// about 22 and 50, trim 0, nose_weight 0.5 and tilt 1.5.
/// </summary>
NHostData.GarageSetup ID2DCarSetups.GetAISetup()
{
    NHostData.GarageSetup dst = new NHostData.GarageSetup();
    //Everything not detailed should be in the default NHostData.GarageSetup
    dst.front.swaybar       = 0.7724762f;
    dst.front.toe           = 0f;
    dst.front.height        = 0.09375f;
    dst.front.spoiler       = 0.35f;
    dst.rear.swaybar        = 0f;
    dst.rear.toe            = 0.5f;
    dst.rear.height         = 0.1171875f;
    dst.rear.spoiler        = 1f;
    dst.wheel_lf.spring         = 0.75f;
    dst.wheel_lf.bump           = 11.0f/24.0f;
    dst.wheel_lf.rebound        = 11.0f/24.0f;
    dst.wheel_lf.camber         = 0.64f;
    dst.wheel_lf.tire_pressure  = 15f;
    dst.wheel_rf.spring         = 0.6f;
    dst.wheel_rf.bump           = 9.0f/24.0f;
    dst.wheel_rf.rebound        = 9.0f/24.0f;
    dst.wheel_rf.camber         = 0.275f;
    dst.wheel_rf.tire_pressure  = 25f;
    dst.wheel_lr.spring         = 0.4f;
    dst.wheel_lr.bump           = 6.0f/24.0f;
    dst.wheel_lr.rebound        = 6.0f/24.0f;
    dst.wheel_lr.camber         = 0.6875f;
    dst.wheel_lr.tire_pressure  = 15f;
    dst.wheel_rr.spring         = 0.7f;
    dst.wheel_rr.bump           = 9.0f/24.0f;
    dst.wheel_rr.rebound        = 9.0f/24.0f;
    dst.wheel_rr.camber         = 0.25f;
    dst.wheel_rr.tire_pressure  = 25f;
    dst.wheel_lock      = 0.3428572f;
    dst.brake_bias      = 0.7f;
    dst.gearbox_0       = 3f;
    dst.gearbox_1       = 2f;
    dst.gearbox_2       = 1.4f;
    dst.gearbox_3       = 1f;
    dst.gearbox_4       = 0.6f;
    dst.gearbox_5       = 0.2f;
    dst.gearbox_6       = 0.5f;
    dst.rear_end_ratio  = 3.4f;
    dst.wedge           = 0.5f;
    dst.left_weight     = 0.542f;
    dst.nose_weight     = 0.5f;
    dst.fuel_level      = 22f;
    dst.trim            = 0f;
    dst.trackbar_l      = 4f;
    dst.trackbar_r      = 4f;
    dst.tilt            = 1.5f;
    dst.reserved0       = 0f;
    dst.reserved1       = 0f;
    dst.qualify_time    = 0f;

    return dst;
}

} //end Cup class






/// <summary>
/// GetDefaultSetup and GetAdvancedSetup here match their Cup counterparts field for field except
/// for rear_end_ratio, which is 3.33 instead of 3.4, so keeping the two classes in step means
/// editing shared values in both.
/// </summary>
public class AtlantaTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
{
    NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() // Not loose
    {
        NHostData.GarageSetup dst = new NHostData.GarageSetup();
        dst.front.swaybar       = 0.7724762f;
        dst.front.toe           = 0.5f;
        dst.front.height        = 0.09375f;
        dst.front.spoiler       = 0.35f;
        dst.rear.swaybar        = 0f;
        dst.rear.toe            = 0.5f;
        dst.rear.height         = 0.09375f;
        dst.rear.spoiler        = 1f;
        dst.wheel_lf.spring         = 0.65f;
        dst.wheel_lf.bump           = 11.0f / 24.0f;
        dst.wheel_lf.rebound        = 9.0f / 24.0f;
        dst.wheel_lf.camber         = 0.615f;
        dst.wheel_lf.tire_pressure  = 22f;
        dst.wheel_rf.spring         = 0.475f;
        dst.wheel_rf.bump           = 11.0f / 24.0f;
        dst.wheel_rf.rebound        = 9.0f / 24.0f;
        dst.wheel_rf.camber         = 0.365f;
        dst.wheel_rf.tire_pressure  = 50f;
        dst.wheel_lr.spring         = 0.375f;
        dst.wheel_lr.bump           = 8.0f / 24.0f;
        dst.wheel_lr.rebound        = 14.0f / 24.0f;
        dst.wheel_lr.camber         = 0.6875f;
        dst.wheel_lr.tire_pressure  = 22f;
        dst.wheel_rr.spring         = 0.625f;
        dst.wheel_rr.bump           = 8.0f / 24.0f;
        dst.wheel_rr.rebound        = 14.0f / 24.0f;
        dst.wheel_rr.camber         = 0.25f;
        dst.wheel_rr.tire_pressure  = 49f;
        dst.wheel_lock = 0.3428572f;
        dst.brake_bias = 0.7f;
        dst.gearbox_0  = 3f;
        dst.gearbox_1  = 2f;
        dst.gearbox_2  = 1.4f;
        dst.gearbox_3  = 1f;
        dst.gearbox_4  = 0.6f;
        dst.gearbox_5  = 0.2f;
        dst.gearbox_6  = 0.5f;
        dst.rear_end_ratio = 3.33f;
        dst.wedge             = 0.5f;
        dst.left_weight       = 0.542f;
        dst.nose_weight       = 0.505f;
        dst.fuel_level        = 22f;
        dst.trim              = 0.125f;
        dst.trackbar_l        = 4f;
        dst.trackbar_r        = 4f;
        dst.tilt              = 0f;
        dst.reserved0         = 0f;
        dst.reserved1         = 0f;
        dst.qualify_time      = 0f;
        return dst;
    }





    NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() // Not loose - TT 2019
    {
        // Departs from the truck default in the same fields, and by the same amounts, as the Cup
        // advanced setup departs from the Cup default.
        NHostData.GarageSetup dst = new NHostData.GarageSetup();
        dst.front.swaybar       = 0.5861816f;
        dst.front.toe           = 0.5f;
        dst.front.height        = 0.09375f;
        dst.front.spoiler       = 0.35f;
        dst.rear.swaybar        = 0f;
        dst.rear.toe            = 0.5f;
        dst.rear.height         = 0.09375f;
        dst.rear.spoiler        = 1f;
        dst.wheel_lf.spring         = 0.65f;
        dst.wheel_lf.bump           = 11.0f / 24.0f;
        dst.wheel_lf.rebound        = 9.0f / 24.0f;
        dst.wheel_lf.camber         = 0.615f;
        dst.wheel_lf.tire_pressure  = 22f;
        dst.wheel_rf.spring         = 0.475f;
        dst.wheel_rf.bump           = 11.0f / 24.0f;
        dst.wheel_rf.rebound        = 9.0f / 24.0f;
        dst.wheel_rf.camber         = 0.365f;
        dst.wheel_rf.tire_pressure  = 50f;
        dst.wheel_lr.spring         = 0.575f;
        dst.wheel_lr.bump           = 8.0f / 24.0f;
        dst.wheel_lr.rebound        = 14.0f / 24.0f;
        dst.wheel_lr.camber         = 0.6875f;
        dst.wheel_lr.tire_pressure  = 22f;
        dst.wheel_rr.spring         = 0.825f;
        dst.wheel_rr.bump           = 8.0f / 24.0f;
        dst.wheel_rr.rebound        = 14.0f / 24.0f;
        dst.wheel_rr.camber         = 0.25f;
        dst.wheel_rr.tire_pressure  = 49f;
        dst.wheel_lock = 0.3428572f;
        dst.brake_bias        = 0.7f;
        dst.gearbox_0         = 3f;
        dst.gearbox_1         = 2f;
        dst.gearbox_2         = 1.4f;
        dst.gearbox_3         = 1f;
        dst.gearbox_4         = 0.6f;
        dst.gearbox_5         = 0.2f;
        dst.gearbox_6         = 0.5f;
        dst.rear_end_ratio    = 3.33f;
        dst.wedge             = 0.5f;
        dst.left_weight       = 0.542f;
        dst.nose_weight       = 0.5f;
        dst.fuel_level        = 22f;
        dst.trim              = 0.125f;
        dst.trackbar_l        = 5f;
        dst.trackbar_r        = 6f;
        dst.tilt              = 0f;
        dst.reserved0         = 0f;
        dst.reserved1         = 0f;
        dst.qualify_time      = 0f;
        return dst;
    }





    NHostData.GarageSetup ID2DCarSetups.GetAISetup() // These are loose
    {
        // Unlike the other setups, bump and rebound here are counts over 39 rather than 24, for
        // example 8/39 ≈ 0.205 and 16/39 ≈ 0.410 at the left front, and front.swaybar is 40.5/128
        // = 0.31640625. The rear swaybar is 0.1296, whereas every other setup in these classes
        // sets it to 0.
        NHostData.GarageSetup dst = new NHostData.GarageSetup();
        // axle settings
        dst.front.swaybar       = 40.5f / 128.0f;
        dst.front.toe           = 0.5f;
        dst.front.height        = 0f;
        dst.front.spoiler       = 0.35f;
        dst.rear.swaybar        = 0.1296f;
        dst.rear.toe            = 0.5f;
        dst.rear.height         = 0.0f;
        dst.rear.spoiler        = 1.0f;
        // wheels
        //		Spring
        dst.wheel_lf.spring     = 0.75f;
        dst.wheel_rf.spring     = 0.95f;
        dst.wheel_lr.spring     = 0.75f;
        dst.wheel_rr.spring     = 0.85f;
        //		Bump
        dst.wheel_lf.bump       = 8.0f / 39.0f;
        dst.wheel_rf.bump       = 11.5f / 39.0f;
        dst.wheel_lr.bump       = 6.5f/39.0f;
        dst.wheel_rr.bump       = 6.5f/39.0f;
        //		Rebound
        dst.wheel_lf.rebound    = 16.0f / 39.0f;
        dst.wheel_rf.rebound    = 19.0f / 39.0f;
        dst.wheel_lr.rebound    = 9.0f/39.0f;
        dst.wheel_rr.rebound    = 9.0f/39.0f;
        //       Camber
        dst.wheel_lf.camber     = 0.64f;
        dst.wheel_rf.camber     = 0.33f;
        dst.wheel_lr.camber     = 32f / 64f;
        dst.wheel_rr.camber     = 0.333333f;
        // tire pressure
        dst.wheel_lf.tire_pressure = 25.75f;
        dst.wheel_rf.tire_pressure = 32f;
        dst.wheel_lr.tire_pressure = 26.5f;
        dst.wheel_rr.tire_pressure = 31.75f;
        // other settings
        dst.wheel_lock      = 0.610865f;
        dst.brake_bias      = 0.8f;
        dst.gearbox_0       = 3.0f;
        dst.gearbox_1       = 2.0f;
        dst.gearbox_2       = 1.4f;
        dst.gearbox_3       = 1.0f;
        dst.gearbox_4       = 0.6f;
        dst.gearbox_5       = 0.2f;
        dst.gearbox_6       = 0.5f;
        dst.rear_end_ratio  = 3.33f;
        dst.wedge           = 0.465f;
        dst.left_weight     = 0.542f;
        dst.nose_weight     = 0.507f;
        dst.fuel_level      = 22f;
        dst.trim            = 0f;
        dst.trackbar_l      = 0f;
        dst.trackbar_r      = 0f;
        dst.tilt            = 0f;
        dst.reserved0       = 0f;
        dst.reserved1       = 0f;
        dst.qualify_time    = 0f;

        return dst;
    }
}
} //end namespace
