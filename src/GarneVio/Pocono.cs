/*
 * Adapts one track's shared data for the Cup, Xfinity and Truck leagues. TweakAI and TweakPhysics
 * each write common values into the object passed in, then apply league-specific overrides. The
 * overrides have to come after the shared assignments, or the shared values would replace them.
 * Two factory methods return a new per-league setup object and a skill table per difficulty, and
 * both return null for any value they do not handle.
 */
using NHostData;

/// <summary>
/// Pocono Track Data
/// </summary>
namespace GarneVio
{
    /// <summary>
    /// No access modifier is given, so the class is internal to its assembly. All of its members
    /// are explicit ID2DConvertedTrackData implementations.
    /// </summary>
    class Pocono : ID2DConvertedTrackData
    {
        void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        {
            //
            // Shared
            //
            dst.SetAI_SharedParams_Speedway();
            dst.SetAI_EnableBumpBuddies();
            dst.SetAI_TireLifeSpeedFalloff(54.2f, 55.0f);            
            dst.crash_aftershock = 1.0f;
            dst.force_lane1_entry = 30.0f;
            // This shared fuel_per_lap value is kept for Cup and Xfinity; the Truck case below
            // replaces it with 2.578915.
            dst.fuel_per_lap = 1.991989f;             dst.max_lookahead = 0.8f;
            dst.min_lookahead = 0.4f;
            dst.nearcar_speedf_at_min_curvature = 0.8f;
            dst.pitfork_edge_time = 2.0f;
            dst.pitfork_max_time = 7.0f;
            dst.pit_speed = 55.0f;
            dst.tirewear_25_lap = 52.0f;
            dst.tirewear_25_speed = 0.95f;

            //
            // Pit Lanes
            //
            dst.pit_offset1 = 2.4f;
            dst.pitlane_cnt1 = 2.0f;
            // This replaces the 30.0 assigned above, so -1000000.0 is the value dst holds when
            // TweakAI returns.
            dst.force_lane1_entry = -1000000.0f;
            dst.pit_lane2_max_nlon = 1000000.0f;


            // Only Truck changes anything here. Any league type not listed falls through with no
            // override, since there is no default case.
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP: break;
                case DORNEMEX.LeagueType.XFINITY: break;
                case DORNEMEX.LeagueType.TRUCK:
                    {
                        dst.fuel_per_lap = 2.578915f;
                        break;
                    }
            }

            // Used by Oppo not AI.cs at moment
            dst.AddExtraInfieldCrashAvoidanceLanes();
        }

        /// <summary>
        /// Writes the fuel and tire lap figures only for the three listed leagues, so other league
        /// types keep whatever dst already held. In each league the desired tire laps are 1.2 times
        /// the desired fuel laps: 40 × 1.2 = 48 for Cup, 36 × 1.2 ≈ 43.2 for Xfinity, and 32 × 1.2
        /// = 38.4 for Truck.
        /// </summary>
        void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        {
            //
            // Laps per tank / tire sets.
            //
            if (lt == DORNEMEX.LeagueType.TRUCK)
            {                
                dst.blackbox_recorded_laps_per_fuel = 38.01933f;
                dst.blackbox_recorded_laps_per_set_of_tires = 73.63531f;
                dst.blackbox_desired_laps_per_fuel = 32.0f;
                dst.blackbox_desired_laps_per_set_of_tires = 38.400f;
            }


            if (lt == DORNEMEX.LeagueType.XFINITY)
            {
                dst.blackbox_recorded_laps_per_fuel = 43.92427f;
                dst.blackbox_recorded_laps_per_set_of_tires = 72.29107f;
                dst.blackbox_desired_laps_per_fuel = 36.0f;
                dst.blackbox_desired_laps_per_set_of_tires = 43.199997f;
            }

            if (lt == DORNEMEX.LeagueType.CUP)
            {
                dst.blackbox_recorded_laps_per_fuel = 44.33158f;
                dst.blackbox_recorded_laps_per_set_of_tires = 69.40765f;
                dst.blackbox_desired_laps_per_fuel = 40.0f;
                dst.blackbox_desired_laps_per_set_of_tires = 48.0f;
            }            

            //
            // Shared.
            //
            dst.SetAidsAndCompounds_Speedway();
            dst.SetCamberPenalty_Speedway_Flat();
            dst.SetTireWearCurve_InvertSmallDrop();
            dst.SetPlayerGripFalloff_StdGrip_StdDrag();

            dst.lcamber = 1.5f;
            dst.rcamber = -2.0f;

            dst.heat_lf = 1.30f;
            dst.heat_rf = 0.45f;
            dst.heat_lr = 1.50f;
            dst.heat_rr = 1.20f;

            dst.wear_factor = 0.90f;

            // Why here and not in base. Because fusion is special.
            dst.normal_tire_pressure_l = 16.199999f;
            dst.normal_tire_pressure_r = 36.0f;

            dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);

            dst.spotter_time_to_beat = 66.0f; // up from 63
            dst.spotter_num_turns = 3.0f;  

            // Sim Lite
            dst.sim_lite_fuel_factor = 1.25f;
            dst.sim_lite_grip = 1.15f;
            dst.sim_lite_lateral_grip = 1.3f;

            // Cup alone gets the restrictor package call. Truck only overrides the fuel factor,
            // and Xfinity keeps every shared value.
            switch (lt)
            {
                case DORNEMEX.LeagueType.CUP:
                    {
                        dst.SetRestrictorPackage_Speedway_NoDucts();
                        break;
                    }
                case DORNEMEX.LeagueType.XFINITY: break;
                case DORNEMEX.LeagueType.TRUCK:
                    {
                        dst.sim_lite_fuel_factor = 1.129032f;
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns a new setup object on each call. Any league type other than the three listed
        /// gives null, which the caller has to handle.
        /// </summary>
        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
        {
            switch (lt)
            {                
                case DORNEMEX.LeagueType.CUP: return new PoconoCupTrackData();
                case DORNEMEX.LeagueType.XFINITY: return new PoconoXfinityTrackData();
                case DORNEMEX.LeagueType.TRUCK: return new PoconoTruckTrackData();
                default: return null;
            }
        }

        /// <summary>
        /// The league type is passed through to the skill table unchanged. Any Skill value other
        /// than Easy, Medium or Hard returns null.
        /// </summary>
        SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
        {
            switch (s)
            {
                // The first two arguments widen upward with difficulty (0.80–0.92, 0.89–0.97,
                // 0.94–1.0), and the ranges overlap. The third argument falls from 59.304 to
                // 56.591 to 54.963 as difficulty rises.
                case Skill.Easy: return SkillTable.MakeMinMaxWithSRO_2019Rules(0.80f, 0.92f, 59.304f, SkillTable.DuctPackage.NO_DUCTS, SkillTable.DifficultyMod.NONE, lt);
                case Skill.Medium: return SkillTable.MakeMinMaxWithSRO_2019Rules(0.89f, 0.97f, 56.591f, SkillTable.DuctPackage.NO_DUCTS, SkillTable.DifficultyMod.NONE, lt);
                case Skill.Hard: return SkillTable.MakeMinMaxWithSRO_2019Rules(0.94f, 1.0f, 54.963f, SkillTable.DuctPackage.NO_DUCTS, SkillTable.DifficultyMod.NONE, lt);
                default: return null;
            }
        }
    }
}
