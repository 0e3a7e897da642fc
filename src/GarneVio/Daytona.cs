/*
 * Applies Daytona track settings for the Cup, Xfinity and Truck leagues through
 * ID2DConvertedTrackData. TweakAI and TweakPhysics write into the AI and Physics objects the
 * caller passes, calling superspeedway preset helpers and then assigning individual fields, with a
 * few values chosen per league. GetLeagueSpecificTrackData hands out the league's Daytona setup
 * object, and GetSkillTable picks an opponent skill table by league and difficulty through three
 * private helpers. The class holds no state, so the methods can be called in any order, and any
 * league outside the three gets null from both lookups.
 */
using DORNEMEX;
using UnityEngine;
namespace GarneVio
{
    /// <summary>
    /// Instances are stateless; every member works only on its arguments.
    /// </summary>
    class Daytona : ID2DConvertedTrackData
    {
        public Daytona()
        {
            
        }

        /// <summary>
        /// Mutates dst in place; lt matters only in the final switch, so every field set before it
        /// is shared by all leagues.
        /// </summary>
        void ID2DConvertedTrackData.TweakAI(AI dst, LeagueType lt)
        {
            //AI
            dst.SetAI_SharedParams_SuperSpeedway();
            // Runs after the superspeedway preset, so where the preset and these lines touch the
            // same field, the value written here is the one left in dst.
            dst.SetAI_TireLifeSpeedFalloff(1f, 1f);
            dst.fastlane_caution = 2f;
            dst.fuel_per_lap = 1.901f;
            dst.min_lookahead = 0.3f;
            dst.max_lookahead = 0.7f;
            dst.ontrack_pitting_lat_offset = -1.5f;
            dst.pitfork_edge_time = 6f;
            dst.pitfork_max_time = 12f;
            dst.pit_speed = 55f;
            dst.rightwall = 0.4f;
            dst.postpits_dontmind_t = 20f;
            dst.tirewear_25_lap = 88f;
            dst.tirewear_25_speed = 0.99f;
            dst.cl_max_point_dist = 5f;
            dst.pit_offset1 = 1.5f;
            dst.pitlane_cnt1 = 2f;
            dst.force_lane1_entry = -1000000f;
            dst.pit_lane2_max_nlon = 1000000f;
            //Highline
            dst.highline_enabled = true;
            dst.highline_decide_on_back_straight = true;
            dst.highline_inhibited_after_greenflag_t = 20f;
            dst.highline_wall_margin = 0.9144f;
            // Cup and Truck change nothing, and Xfinity writes the 1.901 fuel_per_lap already
            // assigned above, so all leagues, including unlisted ones, finish with the same AI
            // values.
            switch (lt)
            {
                case LeagueType.CUP:

                    break;
                case LeagueType.TRUCK:

                    break;
                case LeagueType.XFINITY:
                    dst.fuel_per_lap = 1.901f;
                    break;
            }
            // Runs last for every league, after the highline fields and the switch.
            dst.AddExtraInfieldCrashAvoidanceLanes();
        }

        /// <summary>
        /// Sets per-league blackbox fuel and tire values, then runs the superspeedway presets, then
        /// shared fields, then a per-league sim_lite_fuel_factor; an unlisted league leaves the
        /// blackbox and fuel-factor fields as dst already had them.
        /// </summary>
        void ID2DConvertedTrackData.TweakPhysics(Physics dst, LeagueType lt)
        {
			// Separate ifs, but lt can equal only one league, so at most one block runs. Cup's
			// desired laps per fuel and per tire set (47, 74) are above its recorded ones
			// (44.04944, 69.85898), while Truck and Xfinity have desired values below recorded.
			if(lt == LeagueType.TRUCK)
			{
				dst.blackbox_recorded_laps_per_fuel			= 45.83356f;
				dst.blackbox_recorded_laps_per_set_of_tires	= 95.17835f;
				dst.blackbox_desired_laps_per_fuel			= 37.600002f;
				dst.blackbox_desired_laps_per_set_of_tires	= 59.2f;
			}
			if(lt == LeagueType.XFINITY)
			{
				dst.blackbox_recorded_laps_per_fuel			= 46.84775f;
				dst.blackbox_recorded_laps_per_set_of_tires	= 92.98978f;
				dst.blackbox_desired_laps_per_fuel			= 42.3f;
				dst.blackbox_desired_laps_per_set_of_tires	= 66.6f;
			}
			if(lt == LeagueType.CUP)
			{
				dst.blackbox_recorded_laps_per_fuel			= 44.04944f;
				dst.blackbox_recorded_laps_per_set_of_tires	= 69.85898f;
				dst.blackbox_desired_laps_per_fuel			= 47f;
				dst.blackbox_desired_laps_per_set_of_tires	= 74f;
			}
            // PHYS
            dst.SetRestrictorPackage_Superspeedway();
            // These presets run after the blackbox blocks and before the explicit field writes, so
            // the camber, heat, wear and pressure values below replace anything the presets put in
            // those fields.
            dst.SetAidsAndCompounds_Superspeedway();
            dst.SetCamberPenalty_SuperSpeedway();
            dst.SetTireWearCurve_Linear();
            dst.SetPlayerGripFalloff_StdGrip_NoDrag();
            
            dst.lcamber = 1.5f;
            dst.rcamber = -1.9f;
            dst.heat_lf = 1.3f;
            dst.heat_rf = 1.3f;
            dst.heat_lr = 1.3f;
            dst.heat_rr = 1.3f;
            dst.wear_factor = 0.9f;
            dst.normal_tire_pressure_l = 24.3f;
            dst.normal_tire_pressure_r = 45f;
            dst.SetTrackType( PhysDLLTrackType.TT_SUPERSPEEDWAY);
            dst.spotter_time_to_beat = 48.2f;
            dst.sim_lite_power_factor = 1.11f;
            dst.sim_lite_lateral_grip = 1.2f;
            dst.sim_lite_grip = 1.1f;
            // Only the fuel factor varies by league in the sim-lite block: Cup 1.4832 is the
            // largest and Truck 1.080472 the smallest.
            switch (lt)
            {
                case LeagueType.TRUCK:
                    dst.sim_lite_fuel_factor = 1.080472f;
                    break;
                case LeagueType.CUP:
                    dst.sim_lite_fuel_factor = 1.4832f;
                    break;
                case LeagueType.XFINITY:
                    dst.sim_lite_fuel_factor = 1.13f;
                    break;
            }
            dst.arcade_oversteer_bias = -0.3f;
            dst.arcade_power = 1f;


        }

        /// <summary>
        /// Creates a new Daytona setup object on every call; any league other than the three listed
        /// falls through to null.
        /// </summary>
        ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(LeagueType lt)
        {
            switch (lt)
            {
                case LeagueType.CUP:
                    return new DaytonaCupTrackData();
                case LeagueType.XFINITY:
                    return new DaytonaXfinityTrackData();
                case LeagueType.TRUCK:
                    return new DaytonaTruckTrackData();
            }
            return null;
        }

        /// <summary>
        /// Each difficulty builds a table from two multipliers and a third value; Medium and Hard
        /// chain SetDraftSkillF with 1.01 and 1.02, Easy does not. The third value falls as skill
        /// rises, 51.687 to 49.245 to 48.158.
        /// </summary>
        private static SkillTable truck_skill(Skill s)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMaxWithSRO(0.94f, 0.96f, 51.687f);
                case Skill.Medium:
                    return SkillTable.MakeMinMaxWithSRO(0.99f, 1f, 49.245f).SetDraftSkillF(1.01f);
                case Skill.Hard:
                    return SkillTable.MakeMinMaxWithSRO(1.021f, 1.0285f, 48.158f).SetDraftSkillF(1.02f);
            }
            // Reached for any Skill other than Easy, Medium or Hard.
            return null;
        }

        /// <summary>
        /// Same multipliers and draft factors as Truck; only the third values differ, 49.951, 47.55
        /// and 46.481.
        /// </summary>
        private static SkillTable xfinity_skill(Skill s)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMaxWithSRO(0.94f, 0.96f, 49.951f);
                case Skill.Medium:
                    return SkillTable.MakeMinMaxWithSRO(0.99f, 1f, 47.55f).SetDraftSkillF(1.01f);
                case Skill.Hard:
                    return SkillTable.MakeMinMaxWithSRO(1.021f, 1.0285f, 46.481f).SetDraftSkillF(1.02f);
            }
            return null;
        }

        /// <summary>
        /// Cup's third values, 48.254, 45.993 and 44.987003, are the lowest of the three leagues at
        /// each difficulty.
        /// </summary>
        private static SkillTable cup_skill(Skill s)
        {
            switch (s)
            {
                case Skill.Easy:
                    return SkillTable.MakeMinMaxWithSRO(0.94f, 0.96f, 48.254f);
                case Skill.Medium:
                    return SkillTable.MakeMinMaxWithSRO(0.99f, 1f, 45.993f).SetDraftSkillF(1.01f);
                case Skill.Hard:
                    return SkillTable.MakeMinMaxWithSRO(1.021f, 1.0285f, 44.987003f).SetDraftSkillF(1.02f);
            }
            return null;
        }

        /// <summary>
        /// Dispatches to the league's helper; the result is null if either the league or the skill
        /// is not covered.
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
            }
            return null;
        }
    }
}
