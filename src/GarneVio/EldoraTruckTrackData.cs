/*
 * Provides three fixed garage setups for a truck entry. Each is built fresh from literals in an
 * explicit ID2DCarSetups member and returned, with no state kept between calls. The three share
 * tire pressures (10 left, 12 right), cambers, the gear set, rear_end_ratio 6.2, brake_bias 0.55,
 * wedge 0.5 and left_weight 0.542. They differ in swaybar, ride height, springs, wheel_lock,
 * nose_weight and track bars.
 */
namespace GarneVio
{
	public class EldoraTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			var r = new NHostData.GarageSetup();

			r.front.swaybar = 0.5074226f;
			r.front.toe = 0.5250000f;
			r.front.height = 0.1250000f;
			r.front.spoiler = 0;
			r.rear.swaybar = 0.0000000f;
			r.rear.toe = 0.5000000f;
			r.rear.height = 0.1250000f;
			r.rear.spoiler = 1;
			r.wheel_lf.spring = 0.0625000f;
			r.wheel_lf.bump = 0.2083333f;
			r.wheel_lf.rebound = 0.2916667f;
			r.wheel_lf.camber = 0.5750000f;
			r.wheel_lf.tire_pressure = 10.0000000f;
			// The right-front spring is 0 in both player setups, while GetAISetup uses 0.125.
			r.wheel_rf.spring = 0.0000000f;
			r.wheel_rf.bump = 0.2083333f;
			r.wheel_rf.rebound = 0.2916667f;
			r.wheel_rf.camber = 0.3750000f;
			r.wheel_rf.tire_pressure = 12.0000000f;
			r.wheel_lr.spring = 0.3000000f;
			r.wheel_lr.bump = 0.2083333f;
			r.wheel_lr.rebound = 0.2916667f;
			r.wheel_lr.camber = 0.5000000f;
			r.wheel_lr.tire_pressure = 10.0000000f;
			r.wheel_rr.spring = 0.3750000f;
			r.wheel_rr.bump = 0.2083333f;
			r.wheel_rr.rebound = 0.2916667f;
			r.wheel_rr.camber = 0.3333330f;
			r.wheel_rr.tire_pressure = 12.0000000f;
			// wheel_lock is 0.4285714 for both player setups and 0.27 for the AI setup.
			r.wheel_lock = 0.4285714f;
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
			// The track bars are 2 and 3 here. GetAdvancedSetup raises both by 2, to 4 and 5, and
			// GetAISetup uses 0 and 5.
			r.trackbar_l = 2;
			r.trackbar_r = 3;
			r.tilt = 0;
			r.reserved0 = 0;
			r.reserved1 = 0;
			r.qualify_time = 0;

			return r;
		}

		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			var r = new NHostData.GarageSetup();

			// The front swaybar is softer than in GetDefaultSetup (0.4358063 against 0.5074226).
			// Together with nose_weight and the track bars, this is all that separates the two
			// player setups.
			r.front.swaybar = 0.4358063f;
			r.front.toe = 0.5250000f;
			r.front.height = 0.1250000f;
			r.front.spoiler = 0;
			r.rear.swaybar = 0.0000000f;
			r.rear.toe = 0.5000000f;
			r.rear.height = 0.1250000f;
			r.rear.spoiler = 1;
			r.wheel_lf.spring = 0.0625000f;
			r.wheel_lf.bump = 0.2083333f;
			r.wheel_lf.rebound = 0.2916667f;
			r.wheel_lf.camber = 0.5750000f;
			r.wheel_lf.tire_pressure = 10.0000000f;
			r.wheel_rf.spring = 0.0000000f;
			r.wheel_rf.bump = 0.2083333f;
			r.wheel_rf.rebound = 0.2916667f;
			r.wheel_rf.camber = 0.3750000f;
			r.wheel_rf.tire_pressure = 12.0000000f;
			r.wheel_lr.spring = 0.3000000f;
			r.wheel_lr.bump = 0.2083333f;
			r.wheel_lr.rebound = 0.2916667f;
			r.wheel_lr.camber = 0.5000000f;
			r.wheel_lr.tire_pressure = 10.0000000f;
			r.wheel_rr.spring = 0.3750000f;
			r.wheel_rr.bump = 0.2083333f;
			r.wheel_rr.rebound = 0.2916667f;
			r.wheel_rr.camber = 0.3333330f;
			r.wheel_rr.tire_pressure = 12.0000000f;
			r.wheel_lock = 0.4285714f;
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
			// At 0.490, nose_weight is 0.012 below the default's 0.502.
			r.nose_weight = 0.490f;
			r.fuel_level = 22;
			r.trim = 0.1f;
			r.trackbar_l = 4;
			r.trackbar_r = 5;
			r.tilt = 0;
			r.reserved0 = 0;
			r.reserved1 = 0;
			r.qualify_time = 0;

			return r;
		}

		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			var r = new NHostData.GarageSetup();

			// The AI setup raises the front swaybar to 0.5861819 and sets both ride heights to 0,
			// where the player setups use 0.125.
			r.front.swaybar =  0.5861819f;
			r.front.toe = 0.525f;
			r.front.height =  0;
			r.front.spoiler =  0;
			r.rear.swaybar =  0;
			r.rear.toe = 0.5f;
			r.rear.height =  0;
			r.rear.spoiler = 1;
			r.wheel_lf.spring =  0.0625f;
			r.wheel_lf.bump =  0.20833333f;
			r.wheel_lf.rebound =  0.29166666f;
			r.wheel_lf.camber = 0.575f;
			r.wheel_lf.tire_pressure = 10;
			r.wheel_rf.spring =  0.125f;
			r.wheel_rf.bump =  0.20833333f;
			r.wheel_rf.rebound =  0.29166666f;
			r.wheel_rf.camber = 0.375f;
			r.wheel_rf.tire_pressure = 12;
			// The rear springs are 0.625 on both sides, against 0.3 and 0.375 in the player
			// setups.
			r.wheel_lr.spring =  0.625f;
			r.wheel_lr.bump =  0.20833333f;
			r.wheel_lr.rebound =  0.29166666f;
			r.wheel_lr.camber = 0.5f;
			r.wheel_lr.tire_pressure = 10;
			r.wheel_rr.spring =  0.625f;
			r.wheel_rr.bump =  0.20833333f;
			r.wheel_rr.rebound =  0.29166666f;
			r.wheel_rr.camber = 0.333333f;
			r.wheel_rr.tire_pressure = 12;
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

			return r;
		}
	}
}
