/*
 * Tunes AI and physics objects for one track and supplies its garage setups and skill tables.
 * RedRidge implements ID2DConvertedTrackData: TweakAI and TweakPhysics each mutate the object
 * passed in, first through shared preset helpers and then by direct field assignments.
 * GetLeagueSpecificTrackData hands back a RedRidgeDirtTrackData, whose three methods build fixed
 * GarageSetup values. None of the four RedRidge methods reads the league type, so every league
 * gets the same tuning, setups and skill tables.
 */
using UnityEngine;
using DORNEMEX;

namespace GarneVio
{
	internal class RedRidge: ID2DConvertedTrackData
	{
        	void ID2DConvertedTrackData.TweakAI(AI dst, DORNEMEX.LeagueType lt)
        	{
                    // The two preset calls must stay ahead of the assignments below: for any field
                    // a preset also sets, the later assignment here is the one that sticks, and
                    // reordering would let the preset's value win.
                    dst.SetAI_SharedParams_Dirt_AllTypes();
                    dst.SetDirtSeriesNeverPit_Fuel();
                    
                    dst.checks  		= 4f;
                    dst.bump_aftershock	= 2f;
                    dst.crash_aftershock	= 1f;
                    dst.max_lookahead	= 1f;
                    dst.min_lookahead	= 0.5f;
                    dst.moveout_factor	= 2f;
                    dst.pit_speed		= 30f;
                    dst.pushout_factor	= 1f;
                    dst.push_lat_sens	= 1f;
                    // tirewear_25_lap and tirewear_25_speed are set here directly; no per-league
                    // variation applies because lt is never read.
                    dst.tirewear_25_lap		= 250f;
                    dst.tirewear_25_speed	= 0.9f;
                    
                    dst.highline_enabled					= true;
                    dst.highline_decide_on_back_straight	= true;
                    dst.highline_inhibited_after_greenflag_t= 10f;
				}


        	void ID2DConvertedTrackData.TweakPhysics(Physics dst, DORNEMEX.LeagueType lt)
        	{
					// Same ordering rule as TweakAI: the three presets run first, so the explicit
					// field values that follow override anything they set for the same fields.
					dst.SetAidsAndCompounds_Dirt_Banked();
					dst.SetStagger_Dirt();
					dst.SetDirtSeriesNeverPit_Wear();

					// The camber values carry opposite signs, 1.5 on the left and -1.9 on the
					// right.
					dst.lcamber						= 1.5f;
					dst.rcamber						= -1.9f;
					dst.heat_lf						= 1.0f;
					dst.heat_rf						= 0.7f;
					dst.heat_lr						= 1.0f;
					dst.heat_rr						= 0.9f;
					dst.wear_factor					= 0.05f;
					dst.normal_tire_pressure_l		= 8.099999f;
					dst.normal_tire_pressure_r		= 9.9f;
					dst.spotter_time_to_beat		= 24.2f;

					// The sim_lite fields are assigned after SetTrackType, so any value that call
					// gives them is replaced by the three below.
					dst.SetTrackType(PhysDLLTrackType.TT_DEFAULT);

					dst.sim_lite_fuel_factor = 1.27f;
					dst.sim_lite_grip = 1.3f;
					dst.sim_lite_lateral_grip = 1.4f;
				}


			/// <summary>
			/// Ignores lt and builds a new RedRidgeDirtTrackData on each call, so every league
			/// shares one set of setups and no instance is kept between calls.
			/// </summary>
			ID2DLeagueSpecificTrackData ID2DConvertedTrackData.GetLeagueSpecificTrackData(DORNEMEX.LeagueType lt)
			{
				return new RedRidgeDirtTrackData ();
			}

            /// <summary>
            /// The tables don't depend on lt. The min/max pairs rise with difficulty, 0.75–0.86,
            /// 0.80–0.93 and 0.90–1.00, while the third argument falls by 1.013 per step: 16.694,
            /// then 15.681, then 14.668.
            /// </summary>
            SkillTable ID2DConvertedTrackData.GetSkillTable(Skill s, DORNEMEX.LeagueType lt)
            {
                switch (s)
                {
                    case Skill.Easy:    return SkillTable.MakeMinMaxWithSRO(0.75f, 0.86f, 16.694f);
                    case Skill.Medium:  return SkillTable.MakeMinMaxWithSRO(0.800f, 0.93f, 15.681f);
                    case Skill.Hard:    return SkillTable.MakeMinMaxWithSRO(0.900f, 1.00f, 14.668f);
                }
                // Reached only for a Skill value other than Easy, Medium or Hard; the caller then
                // receives null and has to handle it.
                return (null);
            }





	}




	/// <summary>
	/// The setup source that RedRidge returns for every league; each method creates a new
	/// GarageSetup from literals, so no state is shared between calls.
	/// </summary>
	public class RedRidgeDirtTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
			/// <summary>
			/// Tire pressures here are 9 on both left wheels and 11 on both right wheels. gearbox_0
			/// and gearbox_1 are 2 and 1, and rear_end_ratio is 4.86.
			/// </summary>
			NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
			{
				NHostData.GarageSetup ret = new NHostData.GarageSetup ();
					ret.front.swaybar	= 0.27f;
					ret.front.toe		= 0.475f;
					ret.front.height	= 0.125f;
					ret.front.spoiler	= 0.0f;

					ret.rear.swaybar	= 0.0f;
					ret.rear.toe		= 0.475f;
					ret.rear.height		= 0.25f;
					ret.rear.spoiler	= 1.0f;
					
					ret.wheel_lf.spring = 0.6875f;
					ret.wheel_lf.bump	= 0.25f;
					ret.wheel_lf.rebound= 0.25f;
					ret.wheel_lf.camber	= 0.8f;
					ret.wheel_lf.tire_pressure = 9f;
					
					ret.wheel_rf.spring = 0.625f;
					ret.wheel_rf.bump	= 0.5416667f;
					ret.wheel_rf.rebound= 0.25f;
					ret.wheel_rf.camber	= 0.05f;
					ret.wheel_rf.tire_pressure = 11f;
					
					ret.wheel_lr.spring = 0.325f;
					ret.wheel_lr.bump	= 0.25f;
					ret.wheel_lr.rebound= 0.5416667f;
					ret.wheel_lr.camber	= 0.5f;
					ret.wheel_lr.tire_pressure = 9f;
					
					ret.wheel_rr.spring = 0.5f;
					ret.wheel_rr.bump	= 0.4583333f;
					ret.wheel_rr.rebound= 0.25f;
					ret.wheel_rr.camber	= 0.333333f;
					ret.wheel_rr.tire_pressure = 11f;
					
					// The constant fraction 24/35 is folded at compile time to about 0.6857.
					ret.wheel_lock		= (24f / 35f);
					
					ret.brake_bias		= 0.5f;
				
					ret.gearbox_0		= 2f;
					ret.gearbox_1		= 1f;
					ret.gearbox_2		= 1.4f;
					ret.gearbox_3		= 1.0f;
					ret.gearbox_4		= 0.6f;
					ret.gearbox_5		= 0.2f;
					ret.gearbox_6		= 0.5f;
				
					ret.rear_end_ratio	= 4.86f;
				
					ret.wedge			= 0.5f;
					ret.left_weight		= 0.49f;
					ret.nose_weight		= 0.5f;
					ret.fuel_level		= 22f;
					ret.trim			= 0f;
					ret.trackbar_l		= 0f;
					ret.trackbar_r		= 0.5f;
					ret.tilt			= 0.0f;
					//	Reserved values all default to zero.
					ret.reserved0		= 0.0f;
					ret.reserved1		= 0.0f;
					ret.qualify_time	= 0.0f;
	
				return (ret);


			}



			/// <summary>
			/// Differs from GetDefaultSetup in five fields only: front.swaybar 0.09 instead of
			/// 0.27, wedge and nose_weight 0.49 instead of 0.5, and trackbar_l/trackbar_r 2.5/3.5
			/// instead of 0/0.5. Wheels, gearbox, left_weight and brake_bias are shared, so an edit
			/// to those must be made in both methods.
			/// </summary>
			NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
			{
				NHostData.GarageSetup ret = new NHostData.GarageSetup ();
					ret.front.swaybar	= 0.09f;
					ret.front.toe		= 0.475f;
					ret.front.height	= 0.125f;
					ret.front.spoiler	= 0.0f;

					ret.rear.swaybar	= 0.0f;
					ret.rear.toe		= 0.475f;
					ret.rear.height		= 0.25f;
					ret.rear.spoiler	= 1.0f;
					
					ret.wheel_lf.spring = 0.6875f;
					ret.wheel_lf.bump	= 0.25f;
					ret.wheel_lf.rebound= 0.25f;
					ret.wheel_lf.camber	= 0.8f;
					ret.wheel_lf.tire_pressure = 9f;
					
					ret.wheel_rf.spring = 0.625f;
					ret.wheel_rf.bump	= 0.5416667f;
					ret.wheel_rf.rebound= 0.25f;
					ret.wheel_rf.camber	= 0.05f;
					ret.wheel_rf.tire_pressure = 11f;
					
					ret.wheel_lr.spring = 0.325f;
					ret.wheel_lr.bump	= 0.25f;
					ret.wheel_lr.rebound= 0.5416667f;
					ret.wheel_lr.camber	= 0.5f;
					ret.wheel_lr.tire_pressure = 9f;
					
					ret.wheel_rr.spring = 0.5f;
					ret.wheel_rr.bump	= 0.4583333f;
					ret.wheel_rr.rebound= 0.25f;
					ret.wheel_rr.camber	= 0.333333f;
					ret.wheel_rr.tire_pressure = 11f;
					
					ret.wheel_lock		= (24f / 35f);
					
					ret.brake_bias		= 0.5f;
				
					ret.gearbox_0		= 2f;
					ret.gearbox_1		= 1f;
					ret.gearbox_2		= 1.4f;
					ret.gearbox_3		= 1.0f;
					ret.gearbox_4		= 0.6f;
					ret.gearbox_5		= 0.2f;
					ret.gearbox_6		= 0.5f;
				
					ret.rear_end_ratio	= 4.86f;
				
					ret.wedge			= 0.49f;
					ret.left_weight		= 0.49f;
					ret.nose_weight		= 0.49f;
					ret.fuel_level		= 22f;
					ret.trim			= 0f;
					ret.trackbar_l		= 2.5f;
					ret.trackbar_r		= 3.5f;
					ret.tilt			= 0.0f;
					//	Reserved values all default to zero.
					ret.reserved0		= 0.0f;
					ret.reserved1		= 0.0f;
					ret.qualify_time	= 0.0f;
	
				return (ret);
			}


			/// <summary>
			/// Shares the advanced setup's front.swaybar of 0.09, but sets both front and rear
			/// height lower (0 and 0.1), springs far lower (0.0625 to 0.2), tire pressures higher
			/// (22 to 27), rear_end_ratio 4.63 instead of 4.86 and brake_bias 0.55 instead of 0.5.
			/// </summary>
			NHostData.GarageSetup ID2DCarSetups.GetAISetup()
			{
				NHostData.GarageSetup ret = new NHostData.GarageSetup ();
					ret.front.swaybar	= 0.09f;
					ret.front.toe		= 0.475f;
					ret.front.height	= 0.0f;
					ret.front.spoiler	= 0.0f;

					ret.rear.swaybar	= 0.0f;
					ret.rear.toe		= 0.475f;
					ret.rear.height		= 0.1f;
					ret.rear.spoiler	= 1f;
					
					ret.wheel_lf.spring = 0.0625f;
					ret.wheel_lf.bump	= 0.25f;
					ret.wheel_lf.rebound= 0.25f;
					ret.wheel_lf.camber	= 0.8f;
					ret.wheel_lf.tire_pressure = 22f;
					
					ret.wheel_rf.spring = 0.0625f;
					ret.wheel_rf.bump	= 0.4166f;
					ret.wheel_rf.rebound= 0.25f;
					ret.wheel_rf.camber	= 0.05f;
					ret.wheel_rf.tire_pressure = 24f;
					
					ret.wheel_lr.spring = 0.075f;
					ret.wheel_lr.bump	= 0.25f;
					ret.wheel_lr.rebound= 0.25f;
					ret.wheel_lr.camber	= 0.5f;
					ret.wheel_lr.tire_pressure = 22f;
					
					ret.wheel_rr.spring = 0.2f;
					ret.wheel_rr.bump	= 0.4166f;
					ret.wheel_rr.rebound= 0.25f;
					ret.wheel_rr.camber	= 0.333333f;
					ret.wheel_rr.tire_pressure = 27f;
					
					// A plain literal, 0.43, rather than the 24/35 (about 0.6857) used by the
					// player setups.
					ret.wheel_lock		= 0.43f;
					
					ret.brake_bias		= 0.55f;
				
					ret.gearbox_0		= 2f;
					ret.gearbox_1		= 1f;
					ret.gearbox_2		= 1.4f;
					ret.gearbox_3		= 1.0f;
					ret.gearbox_4		= 0.6f;
					ret.gearbox_5		= 0.2f;
					ret.gearbox_6		= 0.5f;
				
					ret.rear_end_ratio	= 4.63f;
				
					ret.wedge			= 0.48f;
					ret.left_weight		= 0.5f;
					ret.nose_weight		= 0.48f;
					ret.fuel_level		= 22f;
					ret.trim			= 0f;
					// Both trackbars are equal at 1 here, unlike either player setup.
					ret.trackbar_l		= 1f;
					ret.trackbar_r		= 1f;
					ret.tilt			= 0f;
					//	Reserved values all default to zero.
					ret.reserved0		= 0.0f;
					ret.reserved1		= 0.0f;
					ret.qualify_time	= 0.0f;
	
				return (ret);
			}
	}
}
