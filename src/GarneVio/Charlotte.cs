/*
 * Adjusts AI and physics objects for one speedway track and hands out per-league setup and skill
 * data. TweakAI and TweakPhysics each apply preset helper calls first, then overwrite individual
 * fields, then branch on the league for the few values that differ. GetLeagueSpecificTrackData
 * maps CUP, TRUCK and XFINITY to the matching Charlotte*TrackData object, and GetSkillTable builds
 * a table per Skill level. Both of these return null for any unlisted input.
 */
namespace GarneVio
{
class Charlotte : ID2DConvertedTrackData
{
    /// <summary>
    /// Mutates dst in place; the preset calls run first, so the field assignments after them
    /// override anything the presets set on the same fields.
    /// </summary>
    void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
    {
        dst.SetAI_SharedParams_Speedway();
        dst.SetAI_EnableBumpBuddies();
        dst.SetAI_TireLifeSpeedFalloff(30.1f, 31.1f);

        dst.fastlane_caution = 2f;
        dst.force_lane1_entry = -30f;
        dst.fuel_per_lap = 1.461296f;
        dst.max_lookahead = 0.8f;
        dst.min_lookahead = 0.3f;
        dst.nearcar_speedf_at_min_curvature = 0.8f;
        dst.pitexit_max_speed_mph = 160f;
        dst.pitfork_edge_time = 2f;
        dst.pitfork_max_time = 7f;
        dst.pit_speed = 45f;
        dst.tirewear_25_lap = 66f;
        dst.tirewear_25_speed = 0.95f;
        dst.pit_offset1 = 1.1f;
        dst.pit_turnin = 3f;
        dst.pitlane_cnt1 = 2f;
        // Second write to force_lane1_entry, replacing the -30 above, so -1e+06 is the value left
        // in dst.
        dst.force_lane1_entry = -1e+06f;
        dst.pit_lane2_max_nlon = 1e+06f;
        dst.highline_enabled = true;
        dst.highline_inhibited_after_greenflag_t = 20f;
        dst.highline_wall_margin = 1.8288f;

        // Only TRUCK changes anything here: its fuel_per_lap becomes 1.632097. CUP, XFINITY and
        // any other league keep 1.461296.
        switch (lt)
        {
        case DORNEMEX.LeagueType.CUP:
            break;
        case DORNEMEX.LeagueType.TRUCK:
            dst.fuel_per_lap = 1.632097f;
            break;
        case DORNEMEX.LeagueType.XFINITY:
            break;
        }

        // Runs after all lane and pit fields are set, for every league.
        dst.AddExtraInfieldCrashAvoidanceLanes();
    }

    void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
    {
        // At most one of these three blocks runs; any other league leaves the four blackbox fields
        // unchanged. In every case the desired lap counts are below the recorded ones, for example
        // truck fuel 48 against 59.74603.
        if (lt == DORNEMEX.LeagueType.TRUCK)
        {
            dst.blackbox_recorded_laps_per_fuel = 59.74603f;
            dst.blackbox_recorded_laps_per_set_of_tires = 191.1403f;
            dst.blackbox_desired_laps_per_fuel = 48f;
            dst.blackbox_desired_laps_per_set_of_tires = 52f;
        }
        if (lt == DORNEMEX.LeagueType.XFINITY)
        {
            dst.blackbox_recorded_laps_per_fuel = 71.65538f;
            dst.blackbox_recorded_laps_per_set_of_tires = 129.9638f;
            dst.blackbox_desired_laps_per_fuel = 54f;
            dst.blackbox_desired_laps_per_set_of_tires = 58.5f;
        }
        if (lt == DORNEMEX.LeagueType.CUP)
        {
            dst.blackbox_recorded_laps_per_fuel = 68.55099f;
            dst.blackbox_recorded_laps_per_set_of_tires = 101.0127f;
            dst.blackbox_desired_laps_per_fuel = 60f;
            dst.blackbox_desired_laps_per_set_of_tires = 65f;
        }

        dst.SetAidsAndCompounds_Speedway();
        dst.SetCamberPenalty_Speedway_Banked();
        dst.SetTireWearCurve_InvertSmallDrop();
        dst.SetPlayerGripFalloff_StdGrip_StdDrag();

        dst.lcamber = 1.5f;
        dst.rcamber = -1.9f;
        dst.heat_lf = 0.8f;
        dst.heat_rf = 0.5f;
        dst.heat_lr = 0.8f;
        dst.heat_rr = 0.8f;
        dst.wear_factor = 0.8f;
        dst.normal_tire_pressure_l = 18f;
        dst.normal_tire_pressure_r = 45f;
        dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
        dst.spotter_time_to_beat = 30.3f;
        dst.sim_lite_fuel_factor = 1.35f;
        dst.sim_lite_grip = 1.15f;
        dst.sim_lite_lateral_grip = 1.15f;

        // sim_lite_fuel_factor starts at 1.35 above. XFINITY and TRUCK replace it with 1.175806
        // and 1.184694, while CUP keeps 1.35 and also gets the restrictor preset.
        switch (lt)
        {
        case DORNEMEX.LeagueType.CUP:
            dst.SetRestrictorPackage_Speedway_WithDucts();
            break;
        case DORNEMEX.LeagueType.XFINITY:
            dst.sim_lite_fuel_factor = 1.175806f;
            break;
        case DORNEMEX.LeagueType.TRUCK:
            dst.sim_lite_fuel_factor = 1.184694f;
            break;
        }

        // Set after the switch, so it applies to every league.
        dst.arcade_power = 0.9f;
    }

    /// <summary>
    /// Creates a new object on each call; any other league value yields null.
    /// </summary>
    ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
    {
        switch (lt)
        {
        case DORNEMEX.LeagueType.CUP:
            return new CharlotteCupTrackData();
        case DORNEMEX.LeagueType.TRUCK:
            return new CharlotteTruckTrackData();
        case DORNEMEX.LeagueType.XFINITY:
            return new CharlotteXfinityTrackData();
        }

        return null;
    }

    SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
    {
        // Across the levels the first two arguments rise by 0.04 and then 0.03 and always span
        // 0.06, while the third falls from 32.531 to 30.422. Every level uses ducts, the INCREASE
        // modifier and the caller's league, and any other Skill value returns null.
        switch (s)
        {
        case Skill.Easy:
            return SkillTable.MakeMinMaxWithSRO_2019Rules(0.87f, 0.93f, 32.531f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.INCREASE, lt);
        case Skill.Medium:
            return SkillTable.MakeMinMaxWithSRO_2019Rules(0.91f, 0.97f, 31.325998f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.INCREASE, lt);
        case Skill.Hard:
            return SkillTable.MakeMinMaxWithSRO_2019Rules(0.94f, 1f, 30.421999f, SkillTable.DuctPackage.WITH_DUCTS, SkillTable.DifficultyMod.INCREASE, lt);
        }
        return null;
    }
}
}
