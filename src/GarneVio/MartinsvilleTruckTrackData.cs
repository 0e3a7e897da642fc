/*
 * Defines the Truck league's garage setups for this track; Martinsville.GetLeagueSpecificTrackData
 * returns this class for LeagueType.TRUCK. Each ID2DCarSetups method builds a new GarageSetup and
 * assigns every field, zeros included, so no two results share state and none rely on constructor
 * defaults. The default and advanced setups carry the same values as the Cup and Xfinity ones. The
 * AI setup differs from Cup's in its 5.14 rear end ratio and zero tilt.
 */
using NHostData;

namespace GarneVio
{
	/// <summary>
	/// Both interfaces are implemented explicitly, so these methods can be called only through an
	/// ID2DCarSetups reference.
	/// </summary>
	public class MartinsvilleTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		public MartinsvilleTruckTrackData ()
		{
		}
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			NHostData.GarageSetup c = new NHostData.GarageSetup ();
			c.front.swaybar = 0.5074226f;
			// Front toe is 0.5 plus a 0.025 offset, giving 0.525; rear toe stays at 0.5.
			c.front.toe = 0.5f + 0.025f;
			c.front.height = (0.03125f);
			c.front.spoiler = 0.3f;
			c.rear.swaybar = 0.0f;
			c.rear.toe = (0.5f);
			c.rear.height = (0.03125f);
			c.rear.spoiler = 1.0f;
			c.wheel_lf.spring = 0.6250000f;
			c.wheel_lf.bump = 0.75f;
			c.wheel_lf.rebound = 0.75f;
			c.wheel_lf.camber = 0.625f;
			c.wheel_lf.tire_pressure = 10.0f;
			c.wheel_rf.spring = 0.5f;
			c.wheel_rf.bump = 0.4166667f;
			c.wheel_rf.rebound = 0.5f;
			c.wheel_rf.camber = 0.29f;
			c.wheel_rf.tire_pressure = 24.0f;
			c.wheel_lr.spring = 0.0f;
			c.wheel_lr.bump = 0.75f;
			c.wheel_lr.rebound = 0.4166667f;
			c.wheel_lr.camber = 0.725f;
			c.wheel_lr.tire_pressure = 10.0f;
			c.wheel_rr.spring = 0.2f;
			c.wheel_rr.bump = 0.25f;
			c.wheel_rr.rebound = 0.4166667f;
			c.wheel_rr.camber = 0.25f;
			c.wheel_rr.tire_pressure = 24.0f;
			c.wheel_lock = 0.5142857f;
			// Brake bias is 0.8 in this setup, drops to 0.75 in the advanced setup, and to 0.62
			// for the AI.
			c.brake_bias = 0.8f;
			c.gearbox_0 = 3f;
			c.gearbox_1 = 2.55f;
			c.gearbox_2 = 2.1f;
			c.gearbox_3 = 1f;
			c.gearbox_4 = 0.6f;
			c.gearbox_5 = 0.2f;
			c.gearbox_6 = 0.5f;
			c.rear_end_ratio = 5.29f;
			c.wedge = (0.5f - 0.025f);
			c.left_weight = 0.542f;
			c.nose_weight = 0.5f;
			c.fuel_level = 22.0f;
			c.trim = 0.075f;
			// The advanced setup raises each of these trackbar values by 1.25, to 6.25 and 7.25.
			c.trackbar_l = 5f;
			c.trackbar_r = 6f;
			c.tilt = 0;
			c.reserved0 = 0f;
			c.reserved1 = 0f;
			c.qualify_time = 0f;
			return c;
		}
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			NHostData.GarageSetup c = new NHostData.GarageSetup ();
			c.front.swaybar = 0.5074226f;
			c.front.toe = 0.5f + 0.025f;
			// Both ride heights are triple the default's 0.03125, giving 0.09375.
			c.front.height = (0.09375f);
			c.front.spoiler = 0.3f;
			c.rear.swaybar = 0.0f;
			c.rear.toe = (0.5f);
			c.rear.height = (0.09375f);
			c.rear.spoiler = 1.0f;
			c.wheel_lf.spring = 0.6250000f;
			c.wheel_lf.bump = 0.75f;
			c.wheel_lf.rebound = 0.75f;
			c.wheel_lf.camber = 0.625f;
			c.wheel_lf.tire_pressure = 10.0f;
			c.wheel_rf.spring = 0.5f;
			c.wheel_rf.bump = 0.4166667f;
			c.wheel_rf.rebound = 0.25f;
			c.wheel_rf.camber = 0.25f;
			c.wheel_rf.tire_pressure = 24.0f;
			// Rear springs rise from the default's 0.0 and 0.2 to 0.075 and 0.325. Right-front
			// rebound and camber both drop to 0.25.
			c.wheel_lr.spring = 0.075f;
			c.wheel_lr.bump = 0.75f;
			c.wheel_lr.rebound = 0.4166667f;
			c.wheel_lr.camber = 0.725f;
			c.wheel_lr.tire_pressure = 10.0f;
			c.wheel_rr.spring = 0.325f;
			c.wheel_rr.bump = 0.25f;
			c.wheel_rr.rebound = 0.4166667f;
			c.wheel_rr.camber = 0.25f;
			c.wheel_rr.tire_pressure = 24.0f;
			c.wheel_lock = 0.5142857f;
			c.brake_bias = 0.75f;
			c.gearbox_0 = 3f;
			c.gearbox_1 = 2.55f;
			c.gearbox_2 = 2.1f;
			c.gearbox_3 = 1f;
			c.gearbox_4 = 0.6f;
			c.gearbox_5 = 0.2f;
			c.gearbox_6 = 0.5f;
			c.rear_end_ratio = 5.29f;
			c.wedge = (0.5f - 0.025f);
			c.left_weight = 0.542f;
			c.nose_weight = 0.5f;
			c.fuel_level = 22.0f;
			c.trim = 0.075f;
			c.trackbar_l = 6.25f;
			c.trackbar_r = 7.25f;
			c.tilt = 0.0f;
			c.reserved0 = 0f;
			c.reserved1 = 0f;
			c.qualify_time = 0f;
			return c;
		}
		NHostData.GarageSetup ID2DCarSetups.GetAISetup()
		{
			NHostData.GarageSetup c = new NHostData.GarageSetup ();
			c.front.swaybar = 0.435806f;
			c.front.toe = 0.5f + 0.025f;
			c.front.height = 0.0f;
			c.front.spoiler = 0.5f;
			c.rear.swaybar = 0.6561f;
			c.rear.toe = 0.5f;
			c.rear.height = 0.125f;
			c.rear.spoiler = 1.0f;
			c.wheel_lf.spring = 0.5f;
			c.wheel_lf.bump = 0.474359f;
			c.wheel_lf.rebound = 0.51282f;
			c.wheel_lf.camber = 0.875f;
			c.wheel_lf.tire_pressure = 22.75f;
			c.wheel_rf.spring = 0.7375f;
			c.wheel_rf.bump = 0.538462f;
			c.wheel_rf.rebound = 0.589744f;
			c.wheel_rf.camber = 0.12f;
			c.wheel_rf.tire_pressure = 24.25f;
			c.wheel_lr.spring = 0.15f;
			c.wheel_lr.bump = 0.141026f;
			c.wheel_lr.rebound = 0.153846f;
			c.wheel_lr.camber = 0.5f;
			c.wheel_lr.tire_pressure = 19.5f;
			c.wheel_rr.spring = 0.55f;
			c.wheel_rr.bump = 0.166667f;
			c.wheel_rr.rebound = 0.179487f;
			c.wheel_rr.camber = 0.0f;
			c.wheel_rr.tire_pressure = 24.25f;
			c.wheel_lock = 0.610865f;
			// This literal 0.62 equals the value Cup computes as 0.68 - 0.06.
			c.brake_bias = 0.62f;
			c.gearbox_0 = 2.8f;
			c.gearbox_1 = 2.0f;
			c.gearbox_2 = 1.6f;
			c.gearbox_3 = 1.0f;
			c.gearbox_4 = 1.0f;
			c.gearbox_5 = 0.75f;
			c.gearbox_6 = 0.5f;
			// The Truck AI uses a 5.14 rear end ratio. Every other setup for this track, player or
			// AI in any league, uses 5.29.
			c.rear_end_ratio = 5.14f;
			// Wedge evaluates to 0.459, which is 0.016 below the player setups' 0.475.
			c.wedge = 0.5f - 0.025f - 0.016f;
			c.left_weight = 0.542f;
			c.nose_weight = 0.505f;
			c.fuel_level = 22.0f;
			c.trim = 0.0f;
			c.trackbar_l = 0.0f;
			c.trackbar_r = 0.0f;
			// Tilt is 0 here, while the Cup AI setup uses 1.5.
			c.tilt = 0f;
			c.reserved0 = 0.0f;
			c.reserved1 = 0.0f;
			c.qualify_time = 0.0f;

			return c;
		}
	}
}
