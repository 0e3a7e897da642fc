/*
 * Builds the Truck-league garage setups for Road America: default, advanced and AI. Each method
 * allocates a new GarageSetup, assigns every field from literals and returns it, so no state is
 * shared between calls or instances. The default and advanced setups equal the Cup class's, and
 * the AI setup equals Cup's except for rear_end_ratio.
 */
namespace GarneVio
{
	/// <summary>
	/// Both interfaces sit on one object, so an instance returned as ID2DLeagueSpecificTrackData
	/// must be cast to ID2DCarSetups to reach the explicitly implemented setup methods.
	/// </summary>
	public class RoadAmericaTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		public RoadAmericaTruckTrackData()
		{
		}

		/// <summary>
		/// Default: front springs 0.875 and rear 0.425, front tire pressure 20 and rear 17,
		/// nose_weight 0.51 and trackbars 5.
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
			// These gear values are the same across all three setups.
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
		/// Same as the default except for the springs (0.75 front, 0.525 rear) and nose_weight
		/// (0.490).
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
		/// AI setup: heights raised to 0.25, tire pressures of 29.75, 29, 28 and 28 from left front
		/// to right rear, and zero trackbars and rear swaybar.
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
			result.wheel_lf.rebound = 0.5256410f;
			// Camber and pressure are the only left-right differences at the front: 0.390 and
			// 29.75 on the left against 0.410 and 29 on the right.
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
			// A wheel_lock of 0.610865 and brake_bias of 0.8 replace the player setups' 0.2857 and
			// 0.85.
			result.wheel_lock = 0.610865f;
			result.brake_bias = 0.8f;
			result.gearbox_0 = 2.8f;
			result.gearbox_1 = 1.8f;
			result.gearbox_2 = 1.3f;
			result.gearbox_3 = 1f;
			result.gearbox_4 = 0.6f;
			result.gearbox_5 = 0.2f;
			result.gearbox_6 = 0.5f;
			// The value 3.75 here contrasts with 3.7 in every other Road America setup; it is the
			// one field where Truck's AI setup differs from Cup's and Xfinity's.
			result.rear_end_ratio = 3.75f;
			result.wedge = 0.499997f;
			result.left_weight = 0.499998f;
			result.nose_weight = 0.502f;
			result.fuel_level = 22f;
			result.trim = 0f;
			// Trackbars are 0 here, against 5 in the default and advanced setups.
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
