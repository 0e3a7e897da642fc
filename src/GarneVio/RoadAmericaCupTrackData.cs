/*
 * Builds the Cup-league garage setups for Road America: a default, an advanced and an AI setup.
 * Each method creates a new GarageSetup, fills every field from literals and returns it, so a
 * caller may change the result without affecting later calls. The methods are explicit
 * ID2DCarSetups members, reachable only through a reference of that interface type, and the class
 * keeps no state.
 */
namespace GarneVio
{
	/// <summary>
	/// Implements both ID2DLeagueSpecificTrackData and ID2DCarSetups, so the object handed out as
	/// league-specific track data can be cast to ID2DCarSetups to reach the setups.
	/// </summary>
	public class RoadAmericaCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		public RoadAmericaCupTrackData()
		{
		}

		/// <summary>
		/// Default setup: rear spring value 0.425 against 0.875 at the front, tire pressure 20 at
		/// the front against 17 at the rear, and nose_weight 0.51.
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
			// The gear values, 2.8 down to 0.2 and then 0.5, are the same in all three setups here
			// and in the other leagues' classes.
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
		/// Differs from the default only in springs, 0.75 front and 0.525 rear instead of 0.875 and
		/// 0.425, and in nose_weight, 0.490 instead of 0.51. Every other field matches.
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
		/// The AI setup departs from the player setups in many fields: ride heights of 0.25, higher
		/// tire pressures (29.75, 29, 28, 28), zero rear swaybar and trackbars, wheel_lock 0.610865
		/// and brake_bias 0.8.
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
			// Left-front camber 0.390 differs from the right-front 0.410; together with tire
			// pressure, this is the only left-right difference in this setup.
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
			result.wheel_lock = 0.610865f;
			result.brake_bias = 0.8f;
			result.gearbox_0 = 2.8f;
			result.gearbox_1 = 1.8f;
			result.gearbox_2 = 1.3f;
			result.gearbox_3 = 1f;
			result.gearbox_4 = 0.6f;
			result.gearbox_5 = 0.2f;
			result.gearbox_6 = 0.5f;
			result.rear_end_ratio = 3.7f;
			// The wedge of 0.499997 sits just below the 0.5 used by the player setups.
			result.wedge = 0.499997f;
			result.left_weight = 0.499998f;
			result.nose_weight = 0.502f;
			result.fuel_level = 22f;
			result.trim = 0f;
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
