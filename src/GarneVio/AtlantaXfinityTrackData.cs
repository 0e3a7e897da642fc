
/*
 * Supplies three fixed garage setups for one track and league: a default, an advanced and an AI
 * setup. Each is reached only through the explicitly implemented ID2DCarSetups methods. Every call
 * builds a new NHostData.GarageSetup, fills each field assigned below with constants and returns
 * it, so changing one result leaves later calls unaffected. No state is kept between calls, and
 * the methods can be called in any order.
 */
namespace GarneVio {
	/// <summary>
	/// Both interfaces are implemented explicitly, so these methods can be reached only through an
	/// ID2DCarSetups reference, not through an AtlantaXfinityTrackData variable.
	/// </summary>
	public class AtlantaXfinityTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups {

		public AtlantaXfinityTrackData() {}

		/// <summary>
		/// Baseline setup. The advanced setup below repeats these values except for the front
		/// swaybar, the left-rear and right-rear springs, the nose weight and the two trackbars, so
		/// a change meant for both setups must be made in both methods.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup() {
			NHostData.GarageSetup gs = new NHostData.GarageSetup();

			gs.front.swaybar = 0.7724762f;
			gs.front.toe = 0.5f;
			gs.front.height = 0.09375f;
			gs.front.spoiler = 0.35f;
			gs.rear.swaybar = 0.0f;
			gs.rear.toe = 0.5f;
			gs.rear.height = 0.09375f;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = 0.65f;
			gs.wheel_lf.bump = 0.4583333f;
			gs.wheel_lf.rebound = 0.375f;
			gs.wheel_lf.camber = 0.615f;
			gs.wheel_lf.tire_pressure = 22f;
			gs.wheel_rf.spring = 0.475f;
			gs.wheel_rf.bump = 0.4583333f;
			gs.wheel_rf.rebound = 0.375f;
			gs.wheel_rf.camber = 0.365f;
			gs.wheel_rf.tire_pressure = 50.0f;
			gs.wheel_lr.spring = 0.375f;
			gs.wheel_lr.bump = 0.3333333f;
			gs.wheel_lr.rebound = 0.5833333f;
			gs.wheel_lr.camber = 0.6875f;
			gs.wheel_lr.tire_pressure = 22f;
			gs.wheel_rr.spring = 0.625f;
			gs.wheel_rr.bump = 0.3333333f;
			gs.wheel_rr.rebound = 0.5833333f;
			gs.wheel_rr.camber = 0.25f;
			gs.wheel_rr.tire_pressure = 49f;
			gs.wheel_lock = 0.3428572f;
			gs.brake_bias = 0.7f;
			gs.gearbox_0 = 3.0f;
			gs.gearbox_1 = 2.0f;
			gs.gearbox_2 = 1.4f;
			gs.gearbox_3 = 1.0f;
			gs.gearbox_4 = 0.6f;
			gs.gearbox_5 = 0.2f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 3.33f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.505f;
			gs.fuel_level = 22f;
			gs.trim = 0.125f;
			gs.trackbar_l = 4f;
			gs.trackbar_r = 4f;
			gs.tilt = 0.00f;
			gs.reserved0 = 0.00f;
			gs.reserved1 = 0.00f;
			gs.qualify_time = 0f;

			return gs;
		}

		/// <summary>
		/// Differs from the default in six values: front swaybar 0.5861816 instead of 0.7724762,
		/// left-rear spring 0.575 instead of 0.375, right-rear spring 0.825 instead of 0.625, nose
		/// weight 0.5 instead of 0.505, and trackbars 5 and 6 instead of 4 and 4.
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup() {
			NHostData.GarageSetup gs = new NHostData.GarageSetup();

			gs.front.swaybar = 0.5861816f;
			gs.front.toe = 0.5f;
			gs.front.height = 0.09375f;
			gs.front.spoiler = 0.35f;
			gs.rear.swaybar = 0.0f;
			gs.rear.toe = 0.5f;
			gs.rear.height = 0.09375f;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = 0.65f;
			gs.wheel_lf.bump = 0.4583333f;
			gs.wheel_lf.rebound = 0.375f;
			gs.wheel_lf.camber = 0.615f;
			gs.wheel_lf.tire_pressure = 22f;
			gs.wheel_rf.spring = 0.475f;
			gs.wheel_rf.bump = 0.4583333f;
			gs.wheel_rf.rebound = 0.375f;
			gs.wheel_rf.camber = 0.365f;
			gs.wheel_rf.tire_pressure = 50f;
			// Both rear springs rise by 0.2 over the default (0.375 to 0.575 and 0.625 to 0.825),
			// which keeps the right rear 0.25 above the left.
			gs.wheel_lr.spring = 0.575f;
			gs.wheel_lr.bump = 0.3333333f;
			gs.wheel_lr.rebound = 0.5833333f;
			gs.wheel_lr.camber = 0.6875f;
			gs.wheel_lr.tire_pressure = 22f;
			gs.wheel_rr.spring = 0.825f;
			gs.wheel_rr.bump = 0.3333333f;
			gs.wheel_rr.rebound = 0.5833333f;
			gs.wheel_rr.camber = 0.25f;
			gs.wheel_rr.tire_pressure = 49f;
			gs.wheel_lock = 0.3428572f;
			gs.brake_bias = 0.7f;
			gs.gearbox_0 = 3.0f;
			gs.gearbox_1 = 2.0f;
			gs.gearbox_2 = 1.4f;
			gs.gearbox_3 = 1.0f;
			gs.gearbox_4 = 0.6f;
			gs.gearbox_5 = 0.2f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 3.33f;
			gs.wedge = 0.5f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.5f;
			gs.fuel_level = 22f;
			gs.trim = 0.125f;
			gs.trackbar_l = 5f;
			gs.trackbar_r = 6f;
			gs.tilt = 0.00f;
			gs.reserved0 = 0.00f;
			gs.reserved1 = 0.00f;
			gs.qualify_time = 0f;
			return gs;
		}

		/// <summary>
		/// AI setup, set separately from the two player setups: both ride heights, trim and both
		/// trackbars are zero, the rear swaybar is nonzero, and every wheel uses a different tire
		/// pressure (25.75, 32, 26.5, 31.75 instead of 22, 50, 22, 49).
		/// </summary>
		NHostData.GarageSetup ID2DCarSetups.GetAISetup() {
			NHostData.GarageSetup gs = new NHostData.GarageSetup();
			gs.front.swaybar = 0.316406f;
			gs.front.toe = 0.5f;
			gs.front.height = 0.0f;
			gs.front.spoiler = 0.35f;
			gs.rear.swaybar = 0.1296f;
			gs.rear.toe = 0.5f;
			gs.rear.height = 0.0f;
			gs.rear.spoiler = 1f;
			gs.wheel_lf.spring = 0.75f;
			gs.wheel_lf.bump = 0.205128f;
			gs.wheel_lf.rebound = 0.410256f;
			gs.wheel_lf.camber = 0.64f;
			gs.wheel_lf.tire_pressure = 25.75f;
			gs.wheel_rf.spring = 0.95f;
			gs.wheel_rf.bump = 0.294872f;
			gs.wheel_rf.rebound = 0.487179f;
			gs.wheel_rf.camber = 0.33f;
			gs.wheel_rf.tire_pressure = 32f;
			gs.wheel_lr.spring = 0.75f;
			gs.wheel_lr.bump = 0.166667f;
			gs.wheel_lr.rebound = 0.230769f;
			gs.wheel_lr.camber = 0.5f;
			gs.wheel_lr.tire_pressure = 26.5f;
			gs.wheel_rr.spring = 0.85f;
			gs.wheel_rr.bump = 0.166667f;
			gs.wheel_rr.rebound = 0.230769f;
			gs.wheel_rr.camber = 0.333333f;
			gs.wheel_rr.tire_pressure = 31.75f;
			gs.wheel_lock = 0.610865f;
			gs.brake_bias = 0.8f;
			gs.gearbox_0 = 3.0f;
			gs.gearbox_1 = 2.0f;
			gs.gearbox_2 = 1.4f;
			gs.gearbox_3 = 1.0f;
			gs.gearbox_4 = 0.6f;
			gs.gearbox_5 = 0.2f;
			gs.gearbox_6 = 0.5f;
			gs.rear_end_ratio = 3.33f;
			gs.wedge = 0.465f;
			gs.left_weight = 0.542f;
			gs.nose_weight = 0.507f;
			gs.fuel_level = 22f;
			gs.trim = 0.0f;
			gs.trackbar_l = 0f;
			gs.trackbar_r = 0f;
			gs.tilt = 0.00f;
			gs.reserved0 = 0.00f;
			gs.reserved1 = 0.00f;
			gs.qualify_time = 0f;
			return gs;
		}

	}

}
