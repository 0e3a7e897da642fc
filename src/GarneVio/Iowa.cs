/*
 * Holds the per-track adjustments for this short track. TweakAI writes driving, pit, high-line and
 * fuel values onto an AI object, and TweakPhysics writes fuel and tyre scaling, tyre heat,
 * pressure and sim-lite values onto a Physics object. Two lookups return the league's setup holder
 * and the skill range for a difficulty. Both tweak methods depend on statement order: shared
 * presets run before the explicit values, and truck overrides come after the general values they
 * replace.
 */
using DORNEMEX;

namespace GarneVio
{
    internal class Iowa : ID2DConvertedTrackData
    {
        public Iowa() { }

        void ID2DConvertedTrackData.TweakAI(AI dst, LeagueType lt)
        {
            // The short-track preset runs first, so the assignments below win over anything it
            // sets for the same fields.
            dst.SetAI_SharedParams_ShortTrack();
            dst.SetAI_TireLifeSpeedFalloff(23.4f, 23.9f);
            dst.fastlane_caution = 1.5f;
            dst.force_lane1_entry = 10f;
            dst.force_lane1_exit = -15f;
            dst.fuel_per_lap = 0.795128f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.pitfork_edge_time = 1f;
            dst.pitfork_max_time = 4f;
            dst.pit_offset1 = 2.5f;
            dst.pit_speed = 40f;
            dst.tirewear_25_lap = 104f;
            dst.tirewear_25_speed = 0.945f;
            dst.pit_offset1 = 2.5f;
            dst.pitlane_cnt1 = 2f;
            dst.force_lane1_entry = 100f;
            dst.pit_lane2_max_nlon = 1000000f;
            dst.highline_enabled = true;
            dst.highline_decide_on_back_straight = true;
            dst.highline_inhibited_after_greenflag_t = 15f;
            dst.highline_wall_margin = 1.828800f;
            // Truck override of the 0.795128 fuel_per_lap set above. It must stay after that line
            // or the base value would win; every other league keeps 0.795128.
            if (lt == LeagueType.TRUCK)
            {
                dst.fuel_per_lap = 1.143677f;
            }
        }

        void ID2DConvertedTrackData.TweakPhysics(Physics dst, LeagueType lt)
        {
            // Only TRUCK, XFINITY and CUP get blackbox values; any other league keeps whatever the
            // Physics object already holds. In each league the desired laps per set of tires is
            // 1.1 times the desired laps per fuel: 64 to 70.4, 72 to 79.2 and 80 to 88.
            if (lt == LeagueType.TRUCK)
            {
                dst.blackbox_recorded_laps_per_fuel = 91.07623f;
                dst.blackbox_recorded_laps_per_set_of_tires = 160.4945f;
                dst.blackbox_desired_laps_per_fuel = 64f;
                dst.blackbox_desired_laps_per_set_of_tires = 70.4f;
            }
            if (lt == LeagueType.XFINITY)
            {
                dst.blackbox_recorded_laps_per_fuel = 116.5606f;
                dst.blackbox_recorded_laps_per_set_of_tires = 162.3128f;
                dst.blackbox_desired_laps_per_fuel = 72f;
                dst.blackbox_desired_laps_per_set_of_tires = 79.2f;
            }
            if (lt == LeagueType.CUP)
            {
                dst.blackbox_recorded_laps_per_fuel = 102.7868f;
                dst.blackbox_recorded_laps_per_set_of_tires = 88.72163f;
                dst.blackbox_desired_laps_per_fuel = 80f;
                dst.blackbox_desired_laps_per_set_of_tires = 88f;
            }

            // These presets run after the blackbox values and before the tuning block, so the
            // explicit assignments that follow win wherever they overlap with the presets.
            dst.SetAidsAndCompounds_ShortTrack();
            dst.SetCamberPenalty_ShortTrack_Flat();
            dst.SetPlayerGripFalloff_StdGrip_MaxDrag();
            dst.SetTireWearCurve_InvertSmallDrop();

            //CPhysDbgInt::SetOnOff SIM TUNING BEGIN
            dst.lcamber = 1.5f;
            dst.rcamber = -2f;
            dst.heat_lf = 1.1f;
            dst.heat_rf = 0.5f;
            dst.heat_lr = 1.3f;
            dst.heat_rr = 1.3f;
            dst.wear_factor = 0.8f;
            dst.normal_tire_pressure_l = 10.200001f;
            dst.normal_tire_pressure_r = 25.50000f;
            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);
            dst.spotter_time_to_beat = 23.5f;
            dst.sim_lite_fuel_factor = 1.24f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.2f;
            // Trucks replace the 1.24 set just above with 1.09; the other leagues keep 1.24.
            if (lt == LeagueType.TRUCK)
            {
                dst.sim_lite_fuel_factor = 1.09f;
            }
            dst.arcade_on_throttle = 0.5f;
            dst.arcade_power = 0.85f;
        }

        /// <summary>
        /// Each call returns a new setup holder for CUP, XFINITY or TRUCK. Any other league falls
        /// through to null, so callers must check the result.
        /// </summary>
        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(LeagueType lt)
        {
            switch (lt)
            {
                case LeagueType.CUP: return new IowaCupTrackData();
                case LeagueType.XFINITY: return new IowaXfinityTrackData();
                case LeagueType.TRUCK: return new IowaTruckTrackData();
            }
            return null;
        }

        /// <summary>
        /// The league argument is not used, so the range depends only on difficulty. The ranges
        /// overlap: Easy tops out at 0.917 while Medium starts at 0.88, and Medium tops out at 0.95
        /// while Hard starts at 0.94. Any other Skill value returns null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, LeagueType lt)
        {
            switch (s)
            {
                case Skill.Easy:
                    {
                        return SkillTable.MakeMinMax(0.814f, 0.917f);
                    }
                case Skill.Medium:
                    return SkillTable.MakeMinMax(0.88f, 0.95f);
                case Skill.Hard:
                    return SkillTable.MakeMinMax(0.94f, 1f);
            }
            return null;
        }
    }
}
