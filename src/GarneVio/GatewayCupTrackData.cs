/*
 * Supplies the three fixed Cup garage setups for this track, the object Gateway hands out for CUP.
 * Each explicit ID2DCarSetups member builds a new NHostData.GarageSetup from literals and returns
 * it without touching instance state. The advanced setup differs from the default only in front
 * swaybar, nose_weight and track bars. The AI setup repeats the default value for value.
 */
namespace GarneVio
{
	public class GatewayCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			var r = new NHostData.GarageSetup();
			r.front.swaybar = 1f;
			r.front.toe = +0.525f;
			r.front.height = 0.03125f;
			r.front.spoiler = 0.400f;
			r.rear.swaybar = 0;
			r.rear.toe = +0.600f;
			r.rear.height = +0.031250f;
			r.rear.spoiler = 1;
			r.wheel_lf.spring = 0.75f;
			r.wheel_lf.bump = 0.5f;
			r.wheel_lf.rebound = 0.375f;
			r.wheel_lf.camber = 0.59f;
			// Tire pressures are split by side, 12 and 12.25 on the left against 28 and 28.25 on
			// the right, a difference of 16 on each axle.
			r.wheel_lf.tire_pressure = 12f;
			r.wheel_rf.spring = 0.4f;
			r.wheel_rf.bump = 0.5f;
			r.wheel_rf.rebound = 0.375f;
			r.wheel_rf.camber = 0.4f;
			r.wheel_rf.tire_pressure = 28f;
			r.wheel_lr.spring = 0.3f;
			r.wheel_lr.bump = 0.375f;
			r.wheel_lr.rebound = 0.5f;
			r.wheel_lr.camber = 0.5f;
			r.wheel_lr.tire_pressure = 12.25f;
			r.wheel_rr.spring = 0.55f;
			r.wheel_rr.bump = 0.375f;
			r.wheel_rr.rebound = 0.5f;
			r.wheel_rr.camber = 0.3333f;
			r.wheel_rr.tire_pressure = 28.25f;
			r.wheel_lock = 0.285714f;
			// brake_bias 0.75 is shared by all three Cup setups. So are the gear set 3, 2, 1.6, 1,
			// 1, 0.75, 0.5 and rear_end_ratio 3.89.
			r.brake_bias = 0.75f;
			r.gearbox_0 = 3;
			r.gearbox_1 = 2f;
			r.gearbox_2 = 1.6f;
			r.gearbox_3 = 1;
			r.gearbox_4 = 1;
			r.gearbox_5 = 0.75f;
			r.gearbox_6 = 0.5f;
			r.rear_end_ratio = 3.89f;
			r.wedge = 0.5f;
			r.left_weight = 0.542f;
			r.nose_weight = 0.5f;
			r.fuel_level = 22;
			r.trim = +0.175f;
			// The right track bar is 2 above the left: 6 and 8 here, 6.5 and 8.5 in
			// GetAdvancedSetup.
			r.trackbar_l = 6;
			r.trackbar_r = 8;
			r.tilt = 0;
			r.reserved0 = 0;
			r.reserved1 = 0;
			r.qualify_time = 0;
			return r;
		}

		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			var r = new NHostData.GarageSetup();
			// A front swaybar of 0.7724762 replaces the default's 1. Together with nose_weight
			// 0.485 and the track bars, this is the whole difference from GetDefaultSetup.
			r.front.swaybar = 0.7724762f;
			r.front.toe = 0.525f;
			r.front.height = 0.03125f;
			r.front.spoiler = 0.400f;
			r.rear.swaybar = 0;
			r.rear.toe = +0.600f;
			r.rear.height = 0.03125f;
			r.rear.spoiler = 1;
			r.wheel_lf.spring = 0.75f;
			r.wheel_lf.bump = 0.5f;
			r.wheel_lf.rebound = 0.375f;
			r.wheel_lf.camber = 0.59f;
			r.wheel_lf.tire_pressure = 12f;
			r.wheel_rf.spring = 0.4f;
			r.wheel_rf.bump = 0.5f;
			r.wheel_rf.rebound = 0.375f;
			r.wheel_rf.camber = 0.4f;
			r.wheel_rf.tire_pressure = 28f;
			r.wheel_lr.spring = 0.3f;
			r.wheel_lr.bump = 0.375f;
			r.wheel_lr.rebound = 0.5f;
			r.wheel_lr.camber = 0.5f;
			r.wheel_lr.tire_pressure = 12.25f;
			r.wheel_rr.spring = 0.550f;
			r.wheel_rr.bump = 0.375f;
			r.wheel_rr.rebound = 0.5f;
			r.wheel_rr.camber = 0.3333f;
			r.wheel_rr.tire_pressure = 28.25f;
			r.wheel_lock = 0.285714f;
			r.brake_bias = 0.75f;
			r.gearbox_0 = 3;
			r.gearbox_1 = 2;
			r.gearbox_2 = 1.6f;
			r.gearbox_3 = 1;
			r.gearbox_4 = 1;
			r.gearbox_5 = 0.75f;
			r.gearbox_6 = 0.5f;
			r.rear_end_ratio = 3.89f;
			r.wedge = 0.5f;
			r.left_weight = 0.542f;
			// At 0.485, nose_weight sits 0.015 below the default's 0.5.
			r.nose_weight = 0.485f;
			r.fuel_level = 22;
			r.trim = 0.175f;
			r.trackbar_l = 6.5f;
			r.trackbar_r = 8.5f;
			r.tilt = 0;
			r.reserved0 = 0;
			r.reserved1 = 0;
			r.qualify_time = 0;
			return r;
		}

		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			// The values match GetDefaultSetup field for field but are written out separately, so
			// editing one method leaves the other's result unchanged.
			var r = new NHostData.GarageSetup();
			r.front.swaybar = 1f;
			r.front.toe = +0.525f;
			r.front.height = 0.03125f;
			r.front.spoiler = 0.400f;
			r.rear.swaybar = 0;
			r.rear.toe = +0.600f;
			r.rear.height = +0.031250f;
			r.rear.spoiler = 1;
			r.wheel_lf.spring = 0.75f;
			r.wheel_lf.bump = 0.5f;
			r.wheel_lf.rebound = 0.375f;
			r.wheel_lf.camber = 0.59f;
			r.wheel_lf.tire_pressure = 12f;
			r.wheel_rf.spring = 0.4f;
			r.wheel_rf.bump = 0.5f;
			r.wheel_rf.rebound = 0.375f;
			r.wheel_rf.camber = 0.4f;
			r.wheel_rf.tire_pressure = 28f;
			r.wheel_lr.spring = 0.3f;
			r.wheel_lr.bump = 0.375f;
			r.wheel_lr.rebound = 0.5f;
			r.wheel_lr.camber = 0.5f;
			r.wheel_lr.tire_pressure = 12.25f;
			r.wheel_rr.spring = 0.55f;
			r.wheel_rr.bump = 0.375f;
			r.wheel_rr.rebound = 0.5f;
			r.wheel_rr.camber = 0.3333f;
			r.wheel_rr.tire_pressure = 28.25f;
			r.wheel_lock = 0.285714f;
			r.brake_bias = 0.75f;
			r.gearbox_0 = 3;
			r.gearbox_1 = 2f;
			r.gearbox_2 = 1.6f;
			r.gearbox_3 = 1;
			r.gearbox_4 = 1;
			r.gearbox_5 = 0.75f;
			r.gearbox_6 = 0.5f;
			r.rear_end_ratio = 3.89f;
			r.wedge = 0.5f;
			r.left_weight = 0.542f;
			r.nose_weight = 0.5f;
			r.fuel_level = 22;
			r.trim = +0.175f;
			r.trackbar_l = 6f;
			r.trackbar_r = 8f;
			r.tilt = 0;
			r.reserved0 = 0;
			r.reserved1 = 0;
			r.qualify_time = 0;
			return r;
		}
	}
}
