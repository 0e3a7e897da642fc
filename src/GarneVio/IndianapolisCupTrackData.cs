/*
 * Holds the three Cup garage setups for Indianapolis, which Indianapolis returns when asked for
 * the CUP league. Each explicit ID2DCarSetups method builds a new GarageSetup from literals on
 * every call and returns it; the class shares no state. The default and advanced setups differ in
 * a few spring, weight and trackbar values. The AI setup differs much more, with equal tire
 * pressures on all four corners and ride heights of zero.
 */
using NHostData;

namespace GarneVio
{
	public class IndianapolisCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		public IndianapolisCupTrackData()
		{
		}

		/// <summary>
		/// Default Cup setup: tire pressures of 18 on the left and 40 and 39.75 on the right, front
		/// spoiler at 0.35, and rear_end_ratio 3.25, which is lower than the 3.89 used in the
		/// Gateway setups.
		/// </summary>
		GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			GarageSetup setup = new GarageSetup();

			setup.front.swaybar = 0.5074226f;
			setup.front.toe = 0.5125f;
			setup.front.height = 0.03125f;
			setup.front.spoiler = 0.35f;
			setup.rear.swaybar = 0;
			setup.rear.toe = 0.5f;
			setup.rear.height = 0.03125f;
			setup.rear.spoiler = 1;
			setup.wheel_lf.spring = 0.625f;
			setup.wheel_lf.bump = 0.5f;
			setup.wheel_lf.rebound = 0.375f;
			setup.wheel_lf.camber = 0.61f;
			setup.wheel_lf.tire_pressure = 18f;
			setup.wheel_rf.spring = 0.5f;
			setup.wheel_rf.bump = 0.5f;
			setup.wheel_rf.rebound = 0.375f;
			setup.wheel_rf.camber = 0.38f;
			setup.wheel_rf.tire_pressure = 40f;
			setup.wheel_lr.spring = 0.3f;
			setup.wheel_lr.bump = 0.375f;
			setup.wheel_lr.rebound = 0.5f;
			setup.wheel_lr.camber = 0.633333f;
			setup.wheel_lr.tire_pressure = 18f;
			setup.wheel_rr.spring = 0.55f;
			setup.wheel_rr.bump = 0.375f;
			setup.wheel_rr.rebound = 0.5f;
			setup.wheel_rr.camber = 0.3f;
			setup.wheel_rr.tire_pressure = 39.75f;
			setup.wheel_lock = 0.285714f;
			setup.brake_bias = 0.7f;
			// The seven gearbox values (3, 2, 1.4, 1, 0.6, 0.2, 0.5) are the same in all three
			// setups of this class.
			setup.gearbox_0 = 3f;
			setup.gearbox_1 = 2f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.25f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.5f;
			setup.fuel_level = 22;
			setup.trim = 0.15f;
			setup.trackbar_l = 5.5f;
			setup.trackbar_r = 6.5f;
			setup.tilt = 0;
			setup.reserved0 = 0;
			setup.reserved1 = 0;
			setup.qualify_time = 0;
			return setup;
		}

		/// <summary>
		/// The advanced setup changes these values from the default: lf spring from 0.625 to 0.6,
		/// rf spring from 0.5 to 0.3875, rr spring from 0.55 to 0.6, wedge from 0.5 to 0.498,
		/// nose_weight from 0.5 to 0.495, and the trackbars from 5.5 and 6.5 to 6 and 7. Every
		/// other value is the same.
		/// </summary>
		GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			GarageSetup setup = new GarageSetup();

			setup.front.swaybar = 0.5074226f;
			setup.front.toe = 0.5125f;
			setup.front.height = 0.03125f;
			setup.front.spoiler = 0.35f;
			setup.rear.swaybar = 0;
			setup.rear.toe = 0.5f;
			setup.rear.height = 0.03125f;
			setup.rear.spoiler = 1;
			setup.wheel_lf.spring = 0.6f;
			setup.wheel_lf.bump = 0.5f;
			setup.wheel_lf.rebound = 0.375f;
			setup.wheel_lf.camber = 0.61f;
			setup.wheel_lf.tire_pressure = 18f;
			setup.wheel_rf.spring = 0.3875f;
			setup.wheel_rf.bump = 0.5f;
			setup.wheel_rf.rebound = 0.375f;
			setup.wheel_rf.camber = 0.38f;
			setup.wheel_rf.tire_pressure = 40f;
			setup.wheel_lr.spring = 0.3f;
			setup.wheel_lr.bump = 0.375f;
			setup.wheel_lr.rebound = 0.5f;
			setup.wheel_lr.camber = 0.633333f;
			setup.wheel_lr.tire_pressure = 18f;
			setup.wheel_rr.spring = 0.6f;
			setup.wheel_rr.bump = 0.375f;
			setup.wheel_rr.rebound = 0.5f;
			setup.wheel_rr.camber = 0.3f;
			setup.wheel_rr.tire_pressure = 39.75f;
			setup.wheel_lock = 0.285714f;
			setup.brake_bias = 0.7f;
			setup.gearbox_0 = 3f;
			setup.gearbox_1 = 2f;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1f;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.25f;
			setup.wedge = 0.498f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.495f;
			setup.fuel_level = 22;
			setup.trim = 0.15f;
			setup.trackbar_l = 6;
			setup.trackbar_r = 7;
			setup.tilt = 0;
			setup.reserved0 = 0;
			setup.reserved1 = 0;
			setup.qualify_time = 0;
			return setup;
		}

		/// <summary>
		/// In the AI setup the ride heights are 0 and all four tire pressures are 27, unlike the
		/// 18/40 split of the player setups. Bump (0.6) and rebound (0.417 front, 0.292 rear) also
		/// differ from theirs.
		/// </summary>
		GarageSetup ID2DCarSetups.GetAISetup()
		{
			GarageSetup setup = new GarageSetup();

			// The front swaybar of 0.6752603 is higher than the 0.5074226 used in the other two
			// setups.
			setup.front.swaybar = 0.6752603f;
			setup.front.toe = 0.5125f;
			setup.front.height = 0;
			setup.front.spoiler = 0.35f;
			setup.rear.swaybar = 0;
			setup.rear.toe = 0.5f;
			setup.rear.height = 0;
			setup.rear.spoiler = 1;
			setup.wheel_lf.spring = 0.75f;
			setup.wheel_lf.bump = 0.6f;
			setup.wheel_lf.rebound = 0.417f;
			setup.wheel_lf.camber = 0.63f;
			setup.wheel_lf.tire_pressure = 27f;
			setup.wheel_rf.spring = 0.625f;
			setup.wheel_rf.bump = 0.6f;
			setup.wheel_rf.rebound = 0.417f;
			setup.wheel_rf.camber = 0.33f;
			setup.wheel_rf.tire_pressure = 27f;
			setup.wheel_lr.spring = 0.5f;
			setup.wheel_lr.bump = 0.6f;
			setup.wheel_lr.rebound = 0.292f;
			setup.wheel_lr.camber = 0.633333f;
			setup.wheel_lr.tire_pressure = 27f;
			setup.wheel_rr.spring = 0.625f;
			setup.wheel_rr.bump = 0.6f;
			setup.wheel_rr.rebound = 0.292f;
			setup.wheel_rr.camber = 0.3f;
			setup.wheel_rr.tire_pressure = 27f;
			setup.wheel_lock = 0.285714f;
			setup.brake_bias = 0.7f;
			setup.gearbox_0 = 3;
			setup.gearbox_1 = 2;
			setup.gearbox_2 = 1.4f;
			setup.gearbox_3 = 1;
			setup.gearbox_4 = 0.6f;
			setup.gearbox_5 = 0.2f;
			setup.gearbox_6 = 0.5f;
			setup.rear_end_ratio = 3.25f;
			setup.wedge = 0.5f;
			setup.left_weight = 0.542f;
			setup.nose_weight = 0.503f;
			setup.fuel_level = 22;
			// trim 0.075 is half of the player setups' 0.15. Trackbars of 0 and 3 with tilt 1.5
			// replace their trackbar pairs and zero tilt.
			setup.trim = 0.075f;
			setup.trackbar_l = 0;
			setup.trackbar_r = 3;
			setup.tilt = 1.5f;
			setup.reserved0 = 0;
			setup.reserved1 = 0;
			setup.qualify_time = 0;
			return setup;
		}
	}
}
