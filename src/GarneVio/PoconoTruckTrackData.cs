/*
 * Builds three fixed garage setups: a default, an advanced and an AI setup. Each method creates a
 * new GarageSetup, assigns every field from literals and returns it, so the result never depends
 * on input, earlier calls or shared state, and the methods can be called in any order. All three
 * are explicit implementations of ID2DCarSetups, so they can be reached only through a reference
 * typed as that interface. A caller that edits a returned setup does not change what later calls
 * return.
 */
using UnityEngine;
using DORNEMEX;

namespace GarneVio
{
	public class PoconoTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
			/// <summary>
			/// The player-facing baseline; GetAdvancedSetup repeats nearly all of these values, so
			/// a change meant for both has to be made in both methods.
			/// </summary>
			NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
			{
				NHostData.GarageSetup ret = new NHostData.GarageSetup ();
					ret.front.swaybar	= 0.4358063f;
					ret.front.toe		= 0.5125f;
					ret.front.height	= 0.03125f;
					ret.front.spoiler	= 0.35f;

					ret.rear.swaybar	= 0.0f;
					ret.rear.toe		= 0.5f;
					ret.rear.height		= 0.03125f;
					ret.rear.spoiler	= 1.0f;
					
					// Spring, bump, rebound and camber differ wheel by wheel, but tire_pressure
					// depends only on the side: 18 on both left wheels and 40 on both right
					// wheels.
					ret.wheel_lf.spring = 0.6f;
					ret.wheel_lf.bump	= 0.5f;
					ret.wheel_lf.rebound= 0.375f;
					ret.wheel_lf.camber	= 0.61f;
					ret.wheel_lf.tire_pressure = 18.0f;
					
					ret.wheel_rf.spring = 0.375f;
					ret.wheel_rf.bump	= 0.5f;
					ret.wheel_rf.rebound= 0.375f;
					ret.wheel_rf.camber	= 0.37f;
					ret.wheel_rf.tire_pressure = 40.0f;
					
					ret.wheel_lr.spring = 0.4f;
					ret.wheel_lr.bump	= 0.375f;
					ret.wheel_lr.rebound= 0.5f;
					ret.wheel_lr.camber	= 0.56f;
					ret.wheel_lr.tire_pressure = 18.0f;
					
					ret.wheel_rr.spring = 0.5f;
					ret.wheel_rr.bump	= 0.375f;
					ret.wheel_rr.rebound= 0.5f;
					ret.wheel_rr.camber	= 0.375f;
					ret.wheel_rr.tire_pressure = 40.0f;
					
					// Written as a fraction of two constants, so it is folded at compile time to
					// about 0.2857.
					ret.wheel_lock		= (10.0f / 35.0f);
					
					ret.brake_bias		= 0.7f;
				
					// Seven entries, indices 0 to 6; gearbox_6 at 0.5 does not continue the
					// falling run 3, 2, 1.4, 1.0, 0.6, 0.2 of the first six.
					ret.gearbox_0		= 3f;
					ret.gearbox_1		= 2f;
					ret.gearbox_2		= 1.4f;
					ret.gearbox_3		= 1.0f;
					ret.gearbox_4		= 0.6f;
					ret.gearbox_5		= 0.2f;
					ret.gearbox_6		= 0.5f;
				
					ret.rear_end_ratio	= 3.25f;
				
					ret.wedge			= 0.50f;
					ret.left_weight		= 0.542f;
					ret.nose_weight		= 0.50f;
					ret.fuel_level		= 22f;
					ret.trim			= 0.125f;
					ret.trackbar_l		= 4.5f;
					ret.trackbar_r		= 6.5f;
					ret.tilt			= 0.0f;
					//	Reserved values all default to zero.
					ret.reserved0		= 0.0f;
					ret.reserved1		= 0.0f;
					ret.qualify_time	= 0.0f;
	
				return (ret);
			}



			/// <summary>
			/// Identical to GetDefaultSetup except for three fields: nose_weight is 0.49 instead of
			/// 0.50, trackbar_l is 6.0 instead of 4.5 and trackbar_r is 8.0 instead of 6.5.
			/// </summary>
			NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
			{
				NHostData.GarageSetup ret = new NHostData.GarageSetup ();
					ret.front.swaybar	= 0.4358063f;
					ret.front.toe		= 0.5125f;
					ret.front.height	= 0.03125f;
					ret.front.spoiler	= 0.35f;

					ret.rear.swaybar	= 0.0f;
					ret.rear.toe		= 0.5f;
					ret.rear.height		= 0.03125f;
					ret.rear.spoiler	= 1.0f;
					
					ret.wheel_lf.spring = 0.6f;
					ret.wheel_lf.bump	= 0.5f;
					ret.wheel_lf.rebound= 0.375f;
					ret.wheel_lf.camber	= 0.61f;
					ret.wheel_lf.tire_pressure = 18.0f;
					
					ret.wheel_rf.spring = 0.375f;
					ret.wheel_rf.bump	= 0.5f;
					ret.wheel_rf.rebound= 0.375f;
					ret.wheel_rf.camber	= 0.37f;
					ret.wheel_rf.tire_pressure = 40.0f;
					
					ret.wheel_lr.spring = 0.4f;
					ret.wheel_lr.bump	= 0.375f;
					ret.wheel_lr.rebound= 0.5f;
					ret.wheel_lr.camber	= 0.56f;
					ret.wheel_lr.tire_pressure = 18.0f;
					
					ret.wheel_rr.spring = 0.5f;
					ret.wheel_rr.bump	= 0.375f;
					ret.wheel_rr.rebound= 0.5f;
					ret.wheel_rr.camber	= 0.375f;
					ret.wheel_rr.tire_pressure = 40.0f;
					
					ret.wheel_lock		= (10.0f / 35.0f);
					
					ret.brake_bias		= 0.7f;
				
					ret.gearbox_0		= 3f;
					ret.gearbox_1		= 2f;
					ret.gearbox_2		= 1.4f;
					ret.gearbox_3		= 1.0f;
					ret.gearbox_4		= 0.6f;
					ret.gearbox_5		= 0.2f;
					ret.gearbox_6		= 0.5f;
				
					ret.rear_end_ratio	= 3.25f;
				
					ret.wedge			= 0.50f;
					ret.left_weight		= 0.542f;
					ret.nose_weight		= 0.49f;
					ret.fuel_level		= 22f;
					ret.trim			= 0.125f;
					ret.trackbar_l		= 6.0f;
					ret.trackbar_r		= 8.0f;
					ret.tilt			= 0.0f;
					//	Reserved values all default to zero.
					ret.reserved0		= 0.0f;
					ret.reserved1		= 0.0f;
					ret.qualify_time	= 0.0f;
	
				return (ret);

			}


			/// <summary>
			/// Keeps the player setups' gearbox, rear_end_ratio, brake_bias, left_weight,
			/// fuel_level and toe values, but zeroes both heights, trim and both trackbars, and
			/// uses different spring, bump, rebound, camber and tire-pressure values on every
			/// wheel.
			/// </summary>
			NHostData.GarageSetup ID2DCarSetups.GetAISetup()
			{
				NHostData.GarageSetup ret = new NHostData.GarageSetup ();
					ret.front.swaybar	= 0.316406f;
					ret.front.toe		= 0.5125f;
					ret.front.height	= 0.0f;
					ret.front.spoiler	= 0.4f;

					ret.rear.swaybar	= 0.178506f;
					ret.rear.toe		= 0.5f;
					ret.rear.height		= 0.0f;
					ret.rear.spoiler	= 1.0f;
					
					ret.wheel_lf.spring = 0.8f;
					ret.wheel_lf.bump	= 0.128205f;
					ret.wheel_lf.rebound= 0.512821f;
					ret.wheel_lf.camber	= 0.64f;
					ret.wheel_lf.tire_pressure = 26.25f;
					
					ret.wheel_rf.spring = 0.975f;
					ret.wheel_rf.bump	= 0.192308f;
					ret.wheel_rf.rebound= 0.576923f;
					ret.wheel_rf.camber	= 0.33f;
					ret.wheel_rf.tire_pressure = 31.5f;
					
					ret.wheel_lr.spring = 0.825f;
					ret.wheel_lr.bump	= 0.089744f;
					ret.wheel_lr.rebound= 0.282051f;
					ret.wheel_lr.camber	= 0.633333f;
					ret.wheel_lr.tire_pressure = 27.25f;
					
					ret.wheel_rr.spring = 0.975f;
					ret.wheel_rr.bump	= 0.141026f;
					ret.wheel_rr.rebound= 0.282051f;
					ret.wheel_rr.camber	= 0.3f;
					ret.wheel_rr.tire_pressure = 31.25f;
					
					// Given as a plain literal, 0.610865, unlike the player setups' 10/35 of about
					// 0.2857.
					ret.wheel_lock		= 0.610865f;
					
					ret.brake_bias		= 0.7f;
				
					ret.gearbox_0		= 3f;
					ret.gearbox_1		= 2f;
					ret.gearbox_2		= 1.4f;
					ret.gearbox_3		= 1.0f;
					ret.gearbox_4		= 0.6f;
					ret.gearbox_5		= 0.2f;
					ret.gearbox_6		= 0.5f;
				
					ret.rear_end_ratio	= 3.25f;
				
					ret.wedge			= 0.48f;
					ret.left_weight		= 0.542f;
					ret.nose_weight		= 0.512f;
					ret.fuel_level		= 22f;
					ret.trim			= 0.0f;
					ret.trackbar_l		= 0.0f;
					ret.trackbar_r		= 0.0f;
					// Only the AI setup sets tilt to a nonzero value; both player setups leave it
					// at 0.
					ret.tilt			= 1.5f;
					//	Reserved values all default to zero.
					ret.reserved0		= 0.0f;
					ret.reserved1		= 0.0f;
					ret.qualify_time	= 0.0f;
	
				return (ret);

			}
	}
}
