/*
 * Supplies three fixed garage setups for this track entry through explicit ID2DCarSetups members,
 * so they are reachable only through an interface reference. Each method builds a new
 * NHostData.GarageSetup, fills its chassis, per-wheel and drivetrain fields from literals and
 * returns it. Nothing is read from or stored on the instance, so the methods can be called in any
 * order and as often as needed. The default and advanced setups differ only in brake_bias, wedge,
 * nose_weight and the two track bar values, while the AI setup returns its own figures.
 */
namespace GarneVio
{
	public class EldoraDirtTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			// Each call rebuilds the setup from literals, so changes a caller makes to a returned
			// setup do not carry into the next call.
			var r = new NHostData.GarageSetup();
			r.front.swaybar = 0.09f;
			r.front.toe = +0.475f;
			r.front.height = 0.03125f;
			r.front.spoiler = 0;
			r.rear.swaybar = 0;
			r.rear.toe = +0.475f;
			r.rear.height = 0.225f;
			r.rear.spoiler = 1;
			r.wheel_lf.spring = 0.6875f;
			r.wheel_lf.bump = 0.2083333f;
			r.wheel_lf.rebound = 0.2083333f;
			r.wheel_lf.camber = 0.85f;
			// The setup is split by side: tires run 8 on the left and 11 on the right, and
			// left-front camber is 0.85 against 0.1 on the right front.
			r.wheel_lf.tire_pressure = 8;
			r.wheel_rf.spring = 0.5625f;
			r.wheel_rf.bump = 0.5833333f;
			r.wheel_rf.rebound = 0.2083333f;
			r.wheel_rf.camber = 0.1f;
			r.wheel_rf.tire_pressure = 11;
			r.wheel_lr.spring = 0.2f;
			r.wheel_lr.bump = 0.2083333f;
			r.wheel_lr.rebound = 0.5833333f;
			r.wheel_lr.camber = 0.7f;
			r.wheel_lr.tire_pressure = 8;
			r.wheel_rr.spring = 0.25f;
			r.wheel_rr.bump = 0.4166667f;
			r.wheel_rr.rebound = 0.2083333f;
			r.wheel_rr.camber = 0.7f;
			r.wheel_rr.tire_pressure = 11;
			r.wheel_lock = 0.6857143f;
			// A brake_bias of 0.6 here against 0.45 in GetAdvancedSetup is one of the five fields
			// that separate the two player setups.
			r.brake_bias = 0.6f;
			r.gearbox_0 = 2;
			r.gearbox_1 = 1;
			r.gearbox_2 = 1.4f;
			r.gearbox_3 = 1;
			r.gearbox_4 = 0.6f;
			r.gearbox_5 = 0.2f;
			r.gearbox_6 = 0.5f;
			r.rear_end_ratio = 4.86f;
			r.wedge = 0.49f;
			r.left_weight = 0.5f;
			r.nose_weight = 0.495f;
			r.fuel_level = 22;
			r.trim = 0;
			// The right track bar sits 2 above the left (3.5 and 5.5). GetAdvancedSetup keeps that
			// gap of 2 but raises the pair to 5 and 7.
			r.trackbar_l = 3.5f;
			r.trackbar_r = 5.5f;
			r.tilt = 0;
			r.reserved0 = 0;
			r.reserved1 = 0;
			r.qualify_time = 0;

			return r;
		}

		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			var r = new NHostData.GarageSetup();
			r.front.swaybar = 0.09f;
			r.front.toe = +0.475f;
			r.front.height = 0.03125f;
			r.front.spoiler = 0;
			r.rear.swaybar = 0;
			r.rear.toe = +0.475f;
			r.rear.height = 0.225f;
			r.rear.spoiler = 1;
			r.wheel_lf.spring = 0.6875f;
			r.wheel_lf.bump = 0.2083333f;
			r.wheel_lf.rebound = 0.2083333f;
			r.wheel_lf.camber = 0.85f;
			r.wheel_lf.tire_pressure = 8;
			r.wheel_rf.spring = 0.5625f;
			r.wheel_rf.bump = 0.5833333f;
			r.wheel_rf.rebound = 0.2083333f;
			r.wheel_rf.camber = 0.1f;
			r.wheel_rf.tire_pressure = 11;
			r.wheel_lr.spring = 0.2f;
			r.wheel_lr.bump = 0.2083333f;
			r.wheel_lr.rebound = 0.5833333f;
			r.wheel_lr.camber = 0.7f;
			r.wheel_lr.tire_pressure = 8;
			r.wheel_rr.spring = 0.25f;
			r.wheel_rr.bump = 0.4166667f;
			r.wheel_rr.rebound = 0.2083333f;
			r.wheel_rr.camber = 0.7f;
			r.wheel_rr.tire_pressure = 11;
			r.wheel_lock = 0.6857143f;
			// At 0.45, the bias sits 0.15 below the default's 0.6. Every field set above this one
			// matches the default.
			r.brake_bias = 0.45f;
			r.gearbox_0 = 2;
			r.gearbox_1 = 1;
			r.gearbox_2 = 1.4f;
			r.gearbox_3 = 1;
			r.gearbox_4 = 0.6f;
			r.gearbox_5 = 0.2f;
			r.gearbox_6 = 0.5f;
			r.rear_end_ratio = 4.86f;
			// Relative to the default, wedge drops from 0.49 to 0.48 and nose_weight drops from
			// 0.495 to 0.48.
			r.wedge = 0.48f;
			r.left_weight = 0.5f;
			r.nose_weight = 0.48f;
			r.fuel_level = 22;
			r.trim = 0;
			r.trackbar_l = 5;
			r.trackbar_r = 7;
			r.tilt = 0;
			r.reserved0 = 0;
			r.reserved1 = 0;
			r.qualify_time = 0;

			return r;
		}

		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			var r = new NHostData.GarageSetup();
			r.front.swaybar =  0.5861819f;
			r.front.toe = 0.525f;
			r.front.height =  0;
			r.front.spoiler =  0;
			r.rear.swaybar =  0;
			r.rear.toe = 0.5f;
			r.rear.height =  0;
			r.rear.spoiler =  1;
			r.wheel_lf.spring =  0.0625f;
			r.wheel_lf.bump =  0.20833333f;
			r.wheel_lf.rebound =  0.29166666f;
			r.wheel_lf.camber = 0.575f;
			r.wheel_lf.tire_pressure = 26;
			r.wheel_rf.spring =  0.125f;
			r.wheel_rf.bump =  0.20833333f;
			r.wheel_rf.rebound =  0.29166666f;
			r.wheel_rf.camber = 0.375f;
			r.wheel_rf.tire_pressure = 28;
			r.wheel_lr.spring =  0.625f;
			r.wheel_lr.bump =  0.20833333f;
			r.wheel_lr.rebound =  0.29166666f;
			r.wheel_lr.camber = 0.5f;
			r.wheel_lr.tire_pressure = 27;
			r.wheel_rr.spring =  0.625f;
			r.wheel_rr.bump =  0.20833333f;
			r.wheel_rr.rebound =  0.29166666f;
			r.wheel_rr.camber = 0.333333f;
			r.wheel_rr.tire_pressure = 28;
			r.wheel_lock =  0.27f;
			r.brake_bias = 0.55f;
			r.gearbox_0 = 2.4f;
			r.gearbox_1 = 1.9f;
			r.gearbox_2 = 1.4f;
			r.gearbox_3 = 1f;
			r.gearbox_4 = 0.6f;
			r.gearbox_5 = 0.2f;
			r.gearbox_6 = 0.5f;
			r.rear_end_ratio = 6.2f;
			r.wedge = 0.5f;
			r.left_weight = 0.542f;
			r.nose_weight = 0.502f;
			r.fuel_level = 22;
			r.trim = 0.1f;
			r.trackbar_l = 0;
			r.trackbar_r = 5;
			r.tilt = 0;
			r.reserved0 = 0;
			r.reserved1 = 0;
			r.qualify_time = 0;

			r.front.swaybar =  0.09f;
			r.front.toe = 0.475f;
			r.front.height =  0;
			r.front.spoiler =  0;
			// The AI car returned here differs from both player setups at this point: the rear
			// swaybar is 0.31 instead of 0, and front height is 0 instead of 0.03125.
			r.rear.swaybar =  0.31f;
			r.rear.toe = 0.475f;
			r.rear.height =  0;
			r.rear.spoiler =  1;
			r.wheel_lf.spring =  0.1875f;
			r.wheel_lf.bump =  0.2961f;
			r.wheel_lf.rebound =  0.625f;
			r.wheel_lf.camber = 0.8f;
			// Tire pressures end at 22, 22, 28 and 30 for LF, RF, LR and RR. Here the rears carry
			// the higher pressure, unlike the left/right split of 8 and 11 in the player setups.
			r.wheel_lf.tire_pressure = 22;
			r.wheel_rf.spring =  0.1875f;
			r.wheel_rf.bump =  0.2961f;
			r.wheel_rf.rebound =  0.2961f;
			r.wheel_rf.camber = 0.1f;
			r.wheel_rf.tire_pressure = 22;
			r.wheel_lr.spring =  0.1f;
			r.wheel_lr.bump =  0.2961f;
			r.wheel_lr.rebound =  0.625f;
			r.wheel_lr.camber = 0.7f;
			r.wheel_lr.tire_pressure = 28;
			r.wheel_rr.spring =  0.3f;
			r.wheel_rr.bump =  0.625f;
			r.wheel_rr.rebound =  0.2961f;
			r.wheel_rr.camber = 0.7f;
			r.wheel_rr.tire_pressure = 30;
			// At 0.5142857, wheel_lock is below the 0.6857143 that both player setups use.
			r.wheel_lock =  0.5142857f;
			r.brake_bias =  0.55f;
			r.gearbox_0 = 2f;
			r.gearbox_1 = 1f;
			r.gearbox_2 = 1.4f;
			r.gearbox_3 = 1f;
			r.gearbox_4 = 0.6f;
			r.gearbox_5 = 0.2f;
			r.gearbox_6 = 0.5f;
			r.rear_end_ratio = 4.86f;
			// Wedge, nose_weight, the gear set and rear_end_ratio 4.86 match GetAdvancedSetup,
			// while the track bars end at 0 and 3.5.
			r.wedge =  0.48f;
			r.left_weight =  0.5f;
			r.nose_weight =  0.48f;
			r.fuel_level = 22f;
			r.trim = 0f;
			r.trackbar_l = 0;
			r.trackbar_r =  3.5f;
			r.tilt = 0f;
			r.reserved0 =  0f;
			r.reserved1 = 0f;
			r.qualify_time = 0f;

			return r;
		}
	}
}
