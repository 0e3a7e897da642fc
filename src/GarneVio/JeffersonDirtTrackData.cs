/*
 * Returns three dirt garage setups (default, advanced and AI), each built anew from literals on
 * every call through the explicit ID2DCarSetups methods. Jefferson hands out an instance of this
 * class for every league. In all three setups, the left and right wheels carry identical values.
 */
using NHostData;

namespace GarneVio
{
	/// <summary>
	/// Holds no fields, so the calls share no state and need no particular order.
	/// </summary>
	public class JeffersonDirtTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
	{
		public JeffersonDirtTrackData()
		{
		}

		/// <summary>
		/// Default: every tire at 14, left_weight and nose_weight at 0.5, trackbars 4 and 4, trim 0
		/// and brake_bias 0.5.
		/// </summary>
		GarageSetup ID2DCarSetups.GetDefaultSetup()
		{
			return new GarageSetup()
			{
				front = {
					swaybar = 0.45f,
					toe = 0.45f,
					height = 0.0625f,
					spoiler = 0.3f
				},
				rear = {
					swaybar = 0.0f,
					toe = 0.45f,
					height = 0.1f,
					spoiler = 1f
				},
				wheel_lf = {
					spring = 0.3125f,
					bump = 0.33f,
					rebound = 0.25f,
					camber = 0.15f,
					tire_pressure = 14f
				},
				wheel_rf = {
					spring = 0.3125f,
					bump = 0.33f,
					rebound = 0.25f,
					camber = 0.15f,
					tire_pressure = 14f
				},
				wheel_lr = {
					spring = 0.25f,
					bump = 0.25f,
					rebound = 0.5f,
					camber = 0.7f,
					tire_pressure = 14f
				},
				wheel_rr = {
					spring = 0.25f,
					bump = 0.25f,
					rebound = 0.5f,
					camber = 0.7f,
					tire_pressure = 14f
				},
				wheel_lock = 0.5142857f,
				brake_bias = 0.5f,
				gearbox_0 = 2f,
				gearbox_1 = 1f,
				gearbox_2 = 1.4f,
				gearbox_3 = 1f,
				gearbox_4 = 0.6f,
				gearbox_5 = 0.2f,
				gearbox_6 = 0.5f,
				rear_end_ratio = 4f,
				wedge = 0.5f,
				left_weight = 0.5f,
				nose_weight = 0.5f,
				fuel_level = 22f,
				trim = 0.0f,
				trackbar_l = 4f,
				trackbar_r = 4f,
				tilt = 0f,
				reserved0 = 0f,
				reserved1 = 0f,
				qualify_time = 0f
			};
		}

		/// <summary>
		/// Advanced differs from the default in five values: front swaybar 0.18 instead of 0.45,
		/// front height 0.125 instead of 0.0625, rear height 0.15 instead of 0.1, nose_weight 0.48
		/// instead of 0.5, and both trackbars 6 instead of 4.
		/// </summary>
		GarageSetup ID2DCarSetups.GetAdvancedSetup()
		{
			// The gearbox values 2, 1, 1.4, 1, 0.6, 0.2, 0.5 and rear_end_ratio 4 are the same in
			// all three setups, so a gearing change must be repeated in each.
			return new GarageSetup()
			{
				front = {
					swaybar = 0.18f,
					toe = 0.45f,
					height = 0.125f,
					spoiler = 0.3f
				},
				rear = {
					swaybar = 0.0f,
					toe = 0.45f,
					height = 0.15f,
					spoiler = 1f
				},
				wheel_lf = {
					spring = 0.3125f,
					bump = 0.33f,
					rebound = 0.25f,
					camber = 0.15f,
					tire_pressure = 14f
				},
				wheel_rf = {
					spring = 0.3125f,
					bump = 0.33f,
					rebound = 0.25f,
					camber = 0.15f,
					tire_pressure = 14f
				},
				wheel_lr = {
					spring = 0.25f,
					bump = 0.25f,
					rebound = 0.5f,
					camber = 0.7f,
					tire_pressure = 14f
				},
				wheel_rr = {
					spring = 0.25f,
					bump = 0.25f,
					rebound = 0.5f,
					camber = 0.7f,
					tire_pressure = 14f
				},
				wheel_lock = 0.5142857f,
				brake_bias = 0.5f,
				gearbox_0 = 2f,
				gearbox_1 = 1f,
				gearbox_2 = 1.4f,
				gearbox_3 = 1f,
				gearbox_4 = 0.6f,
				gearbox_5 = 0.2f,
				gearbox_6 = 0.5f,
				rear_end_ratio = 4f,
				wedge = 0.5f,
				left_weight = 0.5f,
				nose_weight = 0.48f,
				fuel_level = 22f,
				trim = 0f,
				trackbar_l = 6f,
				trackbar_r = 6f,
				tilt = 0f,
				reserved0 = 0f,
				reserved1 = 0f,
				qualify_time = 0f
			};
		}

		/// <summary>
		/// AI: heights and front spoiler 0, every spring 0.5 with bump and rebound 0.25, tire
		/// pressure 23.5 all round, brake_bias 0.55, wheel_lock 0.43, trim 0.85 and both trackbars
		/// 0. Toe rises to 0.475 front and rear.
		/// </summary>
		GarageSetup ID2DCarSetups.GetAISetup()
		{
			return new GarageSetup()
			{
				front = {
					swaybar = 0.27f,
					toe = 0.475f,
					height = 0.0f,
					spoiler = 0f
				},
				rear = {
					swaybar = 0.0f,
					toe = 0.475f,
					height = 0.0f,
					spoiler = 1f
				},
				wheel_lf = {
					spring = 0.5f,
					bump = 0.25f,
					rebound = 0.25f,
					camber = 0.15f,
					tire_pressure = 23.5f
				},
				wheel_rf = {
					spring = 0.5f,
					bump = 0.25f,
					rebound = 0.25f,
					camber = 0.15f,
					tire_pressure = 23.5f
				},
				wheel_lr = {
					spring = 0.5f,
					bump = 0.25f,
					rebound = 0.25f,
					camber = 0.7f,
					tire_pressure = 23.5f
				},
				wheel_rr = {
					spring = 0.5f,
					bump = 0.25f,
					rebound = 0.25f,
					camber = 0.7f,
					tire_pressure = 23.5f
				},
				wheel_lock = 0.43f,
				brake_bias = 0.55f,
				gearbox_0 = 2f,
				gearbox_1 = 1f,
				gearbox_2 = 1.4f,
				gearbox_3 = 1f,
				gearbox_4 = 0.6f,
				gearbox_5 = 0.2f,
				gearbox_6 = 0.5f,
				rear_end_ratio = 4f,
				wedge = 0.5f,
				left_weight = 0.5f,
				nose_weight = 0.49f,
				fuel_level = 22f,
				trim = 0.85f,
				trackbar_l = 0f,
				trackbar_r = 0f,
				tilt = 0f,
				reserved0 = 0f,
				reserved1 = 0f,
				qualify_time = 0f
			};
		}
	}
}
