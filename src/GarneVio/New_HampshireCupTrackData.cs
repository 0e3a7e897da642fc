/*
 * Supplies the default, advanced and AI garage setups that New_Hampshire returns for the CUP
 * league, building each fresh from literal values as a new NHostData.GarageSetup. The methods are
 * explicit ID2DCarSetups implementations, reachable only through that interface, and the class
 * holds no state. Unlike the side-symmetric player setups of the MidOhio classes, these differ
 * strongly between left and right wheels. In the player setups, left tire pressures are about 12
 * and right tire pressures about 28.
 */
using UnityEngine;

namespace GarneVio
{
	public class New_HampshireCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		/// <summary>
		/// Default player setup. GetAdvancedSetup differs only in front.swaybar (1 against
		/// 0.7724762), nose_weight (0.5 against 0.485) and trackbars (6 and 8 against 6.5 and 8.5).
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 1f;
			gs.front.toe = 0.525f;
			gs.front.height = 0.03125f;
			gs.front.spoiler = 0.4f;
			gs.rear.swaybar = 0f;
			gs.rear.toe = 0.6f;
			gs.rear.height = 0.03125f;
			gs.rear.spoiler = 1f;
			// Front springs are uneven by side (0.75 left, 0.4 right) and the rear is reversed
			// (0.3 left, 0.55 right). Camber also differs on every wheel.
			gs.wheel_lf.spring = 0.75f;
			gs.wheel_lf.bump = 0.5f;
			gs.wheel_lf.rebound = 0.375f;
			gs.wheel_lf.camber = 0.59f;
			gs.wheel_lf.tire_pressure = 12f;
			gs.wheel_rf.spring = 0.4f;
			gs.wheel_rf.bump = 0.5f;
			gs.wheel_rf.rebound = 0.375f;
			gs.wheel_rf.camber = 0.4f;
			gs.wheel_rf.tire_pressure = 28f;
			gs.wheel_lr.spring = 0.3f;
			gs.wheel_lr.bump = 0.375f;
			gs.wheel_lr.rebound = 0.5f;
			gs.wheel_lr.camber = 0.5f;
			gs.wheel_lr.tire_pressure = 12.25f;
			gs.wheel_rr.spring = 0.55f;
			gs.wheel_rr.bump = 0.375f;
			gs.wheel_rr.rebound = 0.5f;
			gs.wheel_rr.camber = 0.3333f;
			gs.wheel_rr.tire_pressure = 28.25f;
			gs.wheel_lock = 0.285714f;
			gs.brake_bias = 0.75f;
			gs.gearbox_0 = 3.5f;
			gs.gearbox_1 = 2.7f;
			gs.gearbox_2 = 1.75f;
			gs.gearbox_3 = 1f;
			gs.gearbox_4 = 1f;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.22f;
			gs.wedge = 0.5f;
			// left_weight 0.542 is the same in all three setups of this class.
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.5f;
			gs.fuel_level = 22f;
			// trim 0.175 and the uneven trackbars appear only in the player setups; the AI setup
			// sets all three to 0.
			gs.trim = 0.175f;
			gs.trackbar_l = 6f;
			gs.trackbar_r = 8f;
			gs.tilt = 0f;
			gs.reserved0 = 0f;
			gs.reserved1 = 0f;
			gs.qualify_time = 0f;
			return gs;
		}

		/// <summary>
		/// Advanced player setup, identical to GetDefaultSetup outside the three fields noted
		/// there.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 0.7724762f;
			gs.front.toe = 0.525f;
			gs.front.height = 0.03125f;
			gs.front.spoiler = 0.4f;
			gs.rear.swaybar = 0f;
			gs.rear.toe = 0.6f;
			gs.rear.height = 0.03125f;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = 0.75f;
			gs.wheel_lf.bump = 0.5f;
			gs.wheel_lf.rebound = 0.375f;
			gs.wheel_lf.camber = 0.59f;
			gs.wheel_lf.tire_pressure = 12f;
			gs.wheel_rf.spring = 0.4f;
			gs.wheel_rf.bump = 0.5f;
			gs.wheel_rf.rebound = 0.375f;
			gs.wheel_rf.camber = 0.4f;
			gs.wheel_rf.tire_pressure = 28f;
			gs.wheel_lr.spring = 0.3f;
			gs.wheel_lr.bump = 0.375f;
			gs.wheel_lr.rebound = 0.5f;
			gs.wheel_lr.camber = 0.5f;
			gs.wheel_lr.tire_pressure = 12.25f;
			gs.wheel_rr.spring = 0.55f;
			gs.wheel_rr.bump = 0.375f;
			gs.wheel_rr.rebound = 0.5f;
			gs.wheel_rr.camber = 0.3333f;
			gs.wheel_rr.tire_pressure = 28.25f;
			gs.wheel_lock = 0.285714f;
			gs.brake_bias = 0.75f;
			gs.gearbox_0 = 3.5f;
			gs.gearbox_1 = 2.7f;
			gs.gearbox_2 = 1.75f;
			gs.gearbox_3 = 1f;
			gs.gearbox_4 = 1f;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.22f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.485f;
			gs.fuel_level = 22f;
			gs.trim = 0.175f;
			gs.trackbar_l = 6.5f;
			gs.trackbar_r = 8.5f;
			gs.tilt = 0f;
			gs.reserved0 = 0f;
			gs.reserved1 = 0f;
			gs.qualify_time = 0f;
			return gs;
		}

		/// <summary>
		/// AI setup with ride heights of 0, a 0.5 front spoiler, and front springs of 1 left and
		/// 0.7 right. All bump and rebound values are 0.5, and tire pressures lie between 27 and 30
		/// rather than the 12-to-28 spread of the player setups.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 1f;
			gs.front.toe = 0.525f;
			gs.front.height = 0f;
			gs.front.spoiler = 0.5f;
			gs.rear.swaybar = 0f;
			gs.rear.toe = 0.6f;
			gs.rear.height = 0f;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = 1f;
			gs.wheel_lf.bump = 0.5f;
			gs.wheel_lf.rebound = 0.5f;
			gs.wheel_lf.camber = 0.675f;
			gs.wheel_lf.tire_pressure = 27f;
			gs.wheel_rf.spring = 0.7f;
			gs.wheel_rf.bump = 0.5f;
			gs.wheel_rf.rebound = 0.5f;
			gs.wheel_rf.camber = 0.3f;
			gs.wheel_rf.tire_pressure = 30f;
			gs.wheel_lr.spring = 0.35f;
			gs.wheel_lr.bump = 0.5f;
			gs.wheel_lr.rebound = 0.5f;
			gs.wheel_lr.camber = 0.233333f;
			gs.wheel_lr.tire_pressure = 27.25f;
			gs.wheel_rr.spring = 1f;
			gs.wheel_rr.bump = 0.5f;
			gs.wheel_rr.rebound = 0.5f;
			gs.wheel_rr.camber = 0.166667f;
			gs.wheel_rr.tire_pressure = 29.5f;
			// wheel_lock 0.610865 and gearbox_2 1.65 differ from the player setups' 0.285714 and
			// 1.75.
			gs.wheel_lock = 0.610865f;
			gs.brake_bias = 0.75f;
			gs.gearbox_0 = 3.5f;
			gs.gearbox_1 = 2.7f;
			gs.gearbox_2 = 1.65f;
			gs.gearbox_3 = 1f;
			gs.gearbox_4 = 1f;
			gs.gearbox_5 = 0.75f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 4.22f;
			// wedge 0.49 and nose_weight 0.502 are the only weight-balance values that differ from
			// the player setups.
			gs.wedge = 0.49f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.502f;
			gs.fuel_level = 22f;
			gs.trim = 0f;
			gs.trackbar_l = 0f;
			gs.trackbar_r = 0f;
			// tilt 1.5 is the only nonzero tilt among the setups in this class.
			gs.tilt = 1.5f;
			gs.reserved0 = 0f;
			gs.reserved1 = 0f;
			gs.qualify_time = 0f;
			return gs;
		}
	}
}
