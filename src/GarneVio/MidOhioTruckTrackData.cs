/*
 * Supplies three fixed garage setups for one league at one track: a default, an advanced and an AI
 * setup. Each method builds a new NHostData.GarageSetup from literal values and returns it, so
 * nothing is shared between calls and a caller may change a returned setup freely. The methods are
 * explicit ID2DCarSetups implementations, so they can be reached only through an ID2DCarSetups
 * reference and not through a MidOhioTruckTrackData variable. The class holds no state and needs
 * no call order.
 */
using UnityEngine;

namespace GarneVio
{
	public class MidOhioTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		/// <summary>
		/// Baseline player setup. It differs from GetAdvancedSetup only in front.swaybar (0.5861816
		/// here, 0.4358063 there), nose_weight (0.51 against 0.5) and the two trackbars (2 against
		/// 4).
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 0.5861816f;
			gs.front.toe = 0.525f;
			gs.front.height = 0.0625f;
			gs.front.spoiler = 0.3f;
			gs.rear.swaybar = 0.0625f;
			gs.rear.toe = 0.6f;
			gs.rear.height = 0.0625f;
			gs.rear.spoiler = 1f;
			// The left and right wheels of each axle get identical values in both player setups.
			// In the AI setup, front camber and all four tire pressures differ from side to side.
			gs.wheel_lf.spring = 0.55f;
			gs.wheel_lf.bump = 0.5f;
			gs.wheel_lf.rebound = 0.3333333f;
			gs.wheel_lf.camber = 0.41f;
			gs.wheel_lf.tire_pressure = 21.5f;
			gs.wheel_rf.spring = 0.55f;
			gs.wheel_rf.bump = 0.5f;
			gs.wheel_rf.rebound = 0.3333333f;
			gs.wheel_rf.camber = 0.41f;
			gs.wheel_rf.tire_pressure = 21.5f;
			gs.wheel_lr.spring = 0.35f;
			gs.wheel_lr.bump = 0.3333333f;
			gs.wheel_lr.rebound = 0.5f;
			gs.wheel_lr.camber = 0.466667f;
			gs.wheel_lr.tire_pressure = 20f;
			gs.wheel_rr.spring = 0.35f;
			gs.wheel_rr.bump = 0.3333333f;
			gs.wheel_rr.rebound = 0.5f;
			gs.wheel_rr.camber = 0.466667f;
			gs.wheel_rr.tire_pressure = 20f;
			gs.wheel_lock = 0.28571f;
			gs.brake_bias = 0.85f;
			gs.gearbox_0 = 2.35f;
			gs.gearbox_1 = 1.9f;
			gs.gearbox_2 = 1.45f;
			gs.gearbox_3 = 1.05f;
			gs.gearbox_4 = 0.6f;
			gs.gearbox_5 = 0.2f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 3.7f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.499998f;
			gs.nose_weight = 0.51f;
			gs.fuel_level = 22f;
			// Zeros are written explicitly, so the returned setup does not depend on what the
			// GarageSetup constructor leaves in these fields.
			gs.trim = 0f;
			gs.trackbar_l = 2f;
			gs.trackbar_r = 2f;
			gs.tilt = 0f;
			gs.reserved0 = 0f;
			gs.reserved1 = 0f;
			gs.qualify_time = 0f;
			return gs;
		}

		/// <summary>
		/// Every literal is repeated here rather than taken from GetDefaultSetup, so changing a
		/// shared value in one player setup does not update the other.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 0.4358063f;
			gs.front.toe = 0.525f;
			gs.front.height = 0.0625f;
			gs.front.spoiler = 0.3f;
			gs.rear.swaybar = 0.0625f;
			gs.rear.toe = 0.6f;
			gs.rear.height = 0.0625f;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = 0.55f;
			gs.wheel_lf.bump = 0.5f;
			gs.wheel_lf.rebound = 0.3333333f;
			gs.wheel_lf.camber = 0.41f;
			gs.wheel_lf.tire_pressure = 21.5f;
			gs.wheel_rf.spring = 0.55f;
			gs.wheel_rf.bump = 0.5f;
			gs.wheel_rf.rebound = 0.3333333f;
			gs.wheel_rf.camber = 0.41f;
			gs.wheel_rf.tire_pressure = 21.5f;
			gs.wheel_lr.spring = 0.35f;
			gs.wheel_lr.bump = 0.3333333f;
			gs.wheel_lr.rebound = 0.5f;
			gs.wheel_lr.camber = 0.466667f;
			gs.wheel_lr.tire_pressure = 20f;
			gs.wheel_rr.spring = 0.35f;
			gs.wheel_rr.bump = 0.3333333f;
			gs.wheel_rr.rebound = 0.5f;
			gs.wheel_rr.camber = 0.466667f;
			gs.wheel_rr.tire_pressure = 20f;
			gs.wheel_lock = 0.28571f;
			gs.brake_bias = 0.85f;
			gs.gearbox_0 = 2.35f;
			gs.gearbox_1 = 1.9f;
			gs.gearbox_2 = 1.45f;
			gs.gearbox_3 = 1.05f;
			gs.gearbox_4 = 0.6f;
			gs.gearbox_5 = 0.2f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 3.7f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.499998f;
			gs.nose_weight = 0.5f;
			gs.fuel_level = 22f;
			gs.trim = 0f;
			gs.trackbar_l = 4f;
			gs.trackbar_r = 4f;
			gs.tilt = 0f;
			gs.reserved0 = 0f;
			gs.reserved1 = 0f;
			gs.qualify_time = 0f;
			return gs;
		}

		/// <summary>
		/// The AI setup is built independently of the player setups. Ride heights and rear swaybar
		/// are 0, the front spoiler is 0.45, front springs are 0.9375, and tire pressures are
		/// higher and uneven by side (lf 27.5, rf 27, lr 26.25, rr 26).
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 0.316406f;
			gs.front.toe = 0.525f;
			gs.front.height = 0f;
			gs.front.spoiler = 0.45f;
			gs.rear.swaybar = 0f;
			gs.rear.toe = 0.6f;
			gs.rear.height = 0f;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = 0.9375f;
			gs.wheel_lf.bump = 0.371795f;
			gs.wheel_lf.rebound = 0.320513f;
			gs.wheel_lf.camber = 0.335f;
			gs.wheel_lf.tire_pressure = 27.5f;
			gs.wheel_rf.spring = 0.9375f;
			gs.wheel_rf.bump = 0.371795f;
			gs.wheel_rf.rebound = 0.320513f;
			gs.wheel_rf.camber = 0.35f;
			gs.wheel_rf.tire_pressure = 27f;
			gs.wheel_lr.spring = 0.475f;
			gs.wheel_lr.bump = 0.205128f;
			gs.wheel_lr.rebound = 0.205128f;
			gs.wheel_lr.camber = 0.466667f;
			gs.wheel_lr.tire_pressure = 26.25f;
			gs.wheel_rr.spring = 0.475f;
			gs.wheel_rr.bump = 0.205128f;
			gs.wheel_rr.rebound = 0.205128f;
			gs.wheel_rr.camber = 0.466667f;
			gs.wheel_rr.tire_pressure = 26f;
			// wheel_lock 0.610865 is larger than the 0.28571 used by both player setups. gearbox_3
			// (1.1) and rear_end_ratio (3.75) also differ from theirs.
			gs.wheel_lock = 0.610865f;
			gs.brake_bias = 0.85f;
			gs.gearbox_0 = 2.35f;
			gs.gearbox_1 = 1.9f;
			gs.gearbox_2 = 1.45f;
			gs.gearbox_3 = 1.1f;
			gs.gearbox_4 = 0.6f;
			gs.gearbox_5 = 0.2f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 3.75f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.499998f;
			gs.nose_weight = 0.495f;
			gs.fuel_level = 22f;
			gs.trim = 0f;
			// Trackbars are 0 here, against 2 and 4 in the player setups.
			gs.trackbar_l = 0f;
			gs.trackbar_r = 0f;
			gs.tilt = 0f;
			gs.reserved0 = 0f;
			gs.reserved1 = 0f;
			gs.qualify_time = 0f;
			return gs;
		}
	}
}
