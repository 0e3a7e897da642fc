/*
 * Defines the Cup league's three garage setups for this track;
 * Martinsville.GetLeagueSpecificTrackData returns this class for LeagueType.CUP. Each
 * ID2DCarSetups method allocates a fresh GarageSetup and assigns every field explicitly, zeros
 * included. As a result, no value depends on the type's defaults, and a caller may change a result
 * without affecting later calls. The default and advanced setups differ only in ride heights,
 * right-front rebound and camber, rear springs, brake bias and trackbars. The AI setup is tuned
 * separately.
 */
using NHostData;

namespace GarneVio
{
	/// <summary>
	/// Both interfaces are implemented explicitly, so the setup methods can be called only through
	/// an ID2DCarSetups reference.
	/// </summary>
	public class MartinsvilleCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		public MartinsvilleCupTrackData ()
		{
		}

		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			NHostData.GarageSetup c = new NHostData.GarageSetup ();
			c.front.swaybar = 0.5074226f;
			// Toe is written as an offset from 0.5: 0.5 + 0.025 gives 0.525 at the front, while
			// the rear stays at exactly 0.5.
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
			c.brake_bias = 0.8f;
			c.gearbox_0 = 3f;
			c.gearbox_1 = 2.55f;
			c.gearbox_2 = 2.1f;
			c.gearbox_3 = 1f;
			c.gearbox_4 = 0.6f;
			c.gearbox_5 = 0.2f;
			c.gearbox_6 = 0.5f;
			c.rear_end_ratio = 5.29f;
			// Wedge uses the same offset style: 0.5 - 0.025 = 0.475.
			c.wedge = (0.5f - 0.025f);
			c.left_weight = 0.542f;
			c.nose_weight = 0.5f;
			c.fuel_level = 22.0f;
			c.trim = 0.075f;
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
			// Ride heights here are three times the default setup's 0.03125, giving 0.09375 front
			// and rear.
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
			// Each trackbar sits 1.25 higher than in the default setup, at 6.25 and 7.25.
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
			// This expression evaluates to 0.62, the same value that the Truck and Xfinity AI
			// setups write as a literal.
			c.brake_bias = 0.68f-0.06f;
			c.gearbox_0 = 2.8f;
			c.gearbox_1 = 2.0f;
			c.gearbox_2 = 1.6f;
			c.gearbox_3 = 1.0f;
			c.gearbox_4 = 1.0f;
			c.gearbox_5 = 0.75f;
			c.gearbox_6 = 0.5f;
 			c.rear_end_ratio = 5.29f;
			// Wedge evaluates to 0.459, which is 0.016 below the 0.475 used by the player setups.
			c.wedge = 0.5f - 0.025f - 0.016f;
			c.left_weight = 0.542f;
			c.nose_weight = 0.505f;
			c.fuel_level = 22.0f;
			c.trim = 0.0f;
			c.trackbar_l = 0.0f;
			c.trackbar_r = 0.0f;
			// Tilt is 1.5 here, whereas the Truck and Xfinity AI setups and every player setup use
			// 0.
			c.tilt = 1.5f;
			c.reserved0 = 0.0f;
			c.reserved1 = 0.0f;
			c.qualify_time = 0.0f;

			return c;
		}
	}
}
