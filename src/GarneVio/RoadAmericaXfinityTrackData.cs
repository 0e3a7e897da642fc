/*
 * Builds the Xfinity-league garage setups for Road America. Each explicit ID2DCarSetups method
 * creates a fresh GarageSetup and fills it from literals, and the class has no fields, so the
 * caller can modify the result freely. All three setups match the Cup class's field for field, and
 * the Truck class differs only in its AI rear_end_ratio.
 */
namespace GarneVio
{
	/// <summary>
	/// Implements ID2DLeagueSpecificTrackData so the track's GetLeagueSpecificTrackData can return
	/// it for XFINITY, and ID2DCarSetups for the garage setups, which need a cast to that
	/// interface.
	/// </summary>
	public class RoadAmericaXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		public RoadAmericaXfinityTrackData()
		{
		}

		/// <summary>
		/// Default: spring values of 0.875 front and 0.425 rear, tire pressure 20 front and 17
		/// rear, camber 0.410 front and 0.466667 rear, and nose_weight 0.51.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			NHostData.GarageSetup result = new NHostData.GarageSetup();
			result.front.swaybar = 0.4358063f;
			result.front.toe = 0.5250f;
			result.front.height = 0.0625f;
			result.front.spoiler = 0.35f;
			result.rear.swaybar = 0.0625f;
			result.rear.toe = 0.6f;
			result.rear.height = 0.0625f;
			result.rear.spoiler = 1f;
			result.wheel_lf.spring = 0.875f;
			result.wheel_lf.bump = 0.2916667f;
			result.wheel_lf.rebound = 0.5833333f;
			result.wheel_lf.camber = 0.410f;
			result.wheel_lf.tire_pressure = 20f;
			result.wheel_rf.spring = 0.875f;
			result.wheel_rf.bump = 0.2916667f;
			result.wheel_rf.rebound = 0.5833333f;
			result.wheel_rf.camber = 0.410f;
			result.wheel_rf.tire_pressure = 20f;
			result.wheel_lr.spring = 0.425f;
			result.wheel_lr.bump = 0.2916667f;
			result.wheel_lr.rebound = 0.5833333f;
			result.wheel_lr.camber = 0.466667f;
			result.wheel_lr.tire_pressure = 17f;
			result.wheel_rr.spring = 0.425f;
			result.wheel_rr.bump = 0.2916667f;
			result.wheel_rr.rebound = 0.5833333f;
			result.wheel_rr.camber = 0.466667f;
			result.wheel_rr.tire_pressure = 17f;
			result.wheel_lock = 0.2857f;
			result.brake_bias = 0.85f;
			result.gearbox_0 = 2.8f;
			result.gearbox_1 = 1.8f;
			result.gearbox_2 = 1.3f;
			result.gearbox_3 = 1f;
			result.gearbox_4 = 0.6f;
			result.gearbox_5 = 0.2f;
			result.gearbox_6 = 0.5f;
			result.rear_end_ratio = 3.7f;
			result.wedge = 0.5f;
			result.left_weight = 0.499998f;
			result.nose_weight = 0.51f;
			result.fuel_level = 22f;
			result.trim = 0f;
			result.trackbar_l = 5f;
			result.trackbar_r = 5f;
			result.tilt = 0f;
			result.reserved0 = 0f;
			result.reserved1 = 0f;
			result.qualify_time = 0f;
			return result;
		}

		/// <summary>
		/// The advanced setup changes only the four springs (0.75 front, 0.525 rear) and
		/// nose_weight (0.490); everything else repeats the default.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			NHostData.GarageSetup result = new NHostData.GarageSetup();
			result.front.swaybar = 0.4358063f;
			result.front.toe = 0.5250f;
			result.front.height = 0.0625f;
			result.front.spoiler = 0.35f;
			result.rear.swaybar = 0.0625f;
			result.rear.toe = 0.6f;
			result.rear.height = 0.0625f;
			result.rear.spoiler = 1f;
			result.wheel_lf.spring = 0.75f;
			result.wheel_lf.bump = 0.2916667f;
			result.wheel_lf.rebound = 0.5833333f;
			result.wheel_lf.camber = 0.410f;
			result.wheel_lf.tire_pressure = 20f;
			result.wheel_rf.spring = 0.75f;
			result.wheel_rf.bump = 0.2916667f;
			result.wheel_rf.rebound = 0.5833333f;
			result.wheel_rf.camber = 0.410f;
			result.wheel_rf.tire_pressure = 20f;
			result.wheel_lr.spring = 0.525f;
			result.wheel_lr.bump = 0.2916667f;
			result.wheel_lr.rebound = 0.5833333f;
			result.wheel_lr.camber = 0.466667f;
			result.wheel_lr.tire_pressure = 17f;
			result.wheel_rr.spring = 0.525f;
			result.wheel_rr.bump = 0.2916667f;
			result.wheel_rr.rebound = 0.5833333f;
			result.wheel_rr.camber = 0.466667f;
			result.wheel_rr.tire_pressure = 17f;
			result.wheel_lock = 0.2857f;
			result.brake_bias = 0.85f;
			result.gearbox_0 = 2.8f;
			result.gearbox_1 = 1.8f;
			result.gearbox_2 = 1.3f;
			result.gearbox_3 = 1f;
			result.gearbox_4 = 0.6f;
			result.gearbox_5 = 0.2f;
			result.gearbox_6 = 0.5f;
			result.rear_end_ratio = 3.7f;
			result.wedge = 0.5f;
			result.left_weight = 0.499998f;
			result.nose_weight = 0.490f;
			result.fuel_level = 22f;
			result.trim = 0f;
			result.trackbar_l = 5f;
			result.trackbar_r = 5f;
			result.tilt = 0f;
			result.reserved0 = 0f;
			result.reserved1 = 0f;
			result.qualify_time = 0f;
			return result;
		}

		/// <summary>
		/// AI setup: heights of 0.25, front swaybar 0.772476 with rear swaybar 0, rear toe 0.5 and
		/// front spoiler 0.4, all differing from the player setups.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			NHostData.GarageSetup result = new NHostData.GarageSetup();
			result.front.swaybar = 0.772476f;
			result.front.toe = 0.5250f;
			result.front.height = 0.25f;
			result.front.spoiler = 0.4f;
			result.rear.swaybar = 0f;
			result.rear.toe = 0.5f;
			result.rear.height = 0.25f;
			result.rear.spoiler = 1f;
			result.wheel_lf.spring = 0.875f;
			result.wheel_lf.bump = 0.5f;
			// Front rebound 0.5256410 and bump 0.5 replace the player setups' 0.5833333 and
			// 0.2916667. The rear values change as well, to 0.294872 bump and 0.333333 rebound.
			result.wheel_lf.rebound = 0.5256410f;
			// Left-front camber is 0.390 against 0.410 on the right, paired with pressures of
			// 29.75 and 29.
			result.wheel_lf.camber = 0.390f;
			result.wheel_lf.tire_pressure = 29.75f;
			result.wheel_rf.spring = 0.875f;
			result.wheel_rf.bump = 0.5f;
			result.wheel_rf.rebound = 0.5256410f;
			result.wheel_rf.camber = 0.410f;
			result.wheel_rf.tire_pressure = 29f;
			result.wheel_lr.spring = 0.775f;
			result.wheel_lr.bump = 0.294872f;
			result.wheel_lr.rebound = 0.333333f;
			result.wheel_lr.camber = 0.266667f;
			result.wheel_lr.tire_pressure = 28f;
			result.wheel_rr.spring = 0.775f;
			result.wheel_rr.bump = 0.294872f;
			result.wheel_rr.rebound = 0.333333f;
			result.wheel_rr.camber = 0.266667f;
			result.wheel_rr.tire_pressure = 28f;
			// A wheel_lock of 0.610865 and brake_bias of 0.8 compare with 0.2857 and 0.85 in the
			// player setups.
			result.wheel_lock = 0.610865f;
			result.brake_bias = 0.8f;
			result.gearbox_0 = 2.8f;
			result.gearbox_1 = 1.8f;
			result.gearbox_2 = 1.3f;
			result.gearbox_3 = 1f;
			result.gearbox_4 = 0.6f;
			result.gearbox_5 = 0.2f;
			result.gearbox_6 = 0.5f;
			// The rear_end_ratio stays at 3.7 here, while the Truck AI setup uses 3.75.
			result.rear_end_ratio = 3.7f;
			result.wedge = 0.499997f;
			result.left_weight = 0.499998f;
			result.nose_weight = 0.502f;
			result.fuel_level = 22f;
			result.trim = 0f;
			// Trackbars drop to 0 from the player setups' 5.
			result.trackbar_l = 0f;
			result.trackbar_r = 0f;
			result.tilt = 0f;
			result.reserved0 = 0f;
			result.reserved1 = 0f;
			result.qualify_time = 0f;
			return result;
		}
	}
}
