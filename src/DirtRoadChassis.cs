/*
 * Supplies the DirtRoad physics setup through ICarPhysicsData. Each method builds a new chassis,
 * engine, transmission, axle or camera list from literals and constants, and no state is kept
 * between calls. The layout matches DirtFlatChassis, but this setup has lower downforce-derived
 * lifts, a lower centre of mass and model offset, smaller mx/my, different max_arm_y values and
 * zero torque steer. The axle builders overwrite a default made by make_default_axle, and the
 * chassis is passed last to DirtBankedChassis.TweakCollision.
 */
using PhysicsObjects;
using System.Collections.Generic;
using UnityEngine;

class DirtRoadChassis : ICarPhysicsData
{
	/// <summary>
	/// The lift literals in MakeChassis are this unit times the downforce constants: -0.0023 × 880
	/// = -2.024 for the front and -0.0023 × 1100 = -2.53 for the rear.
	/// </summary>
	const float DOWNFORCE_UNIT = -0.0023f;
	const float FRONT_DOWNFORCE = 880f;
	const float REAR_DOWNFORCE = 1100f;
	/// <summary>
	/// Becomes cm_height; MODEL_OFFSET becomes the y component of model_offset.
	/// </summary>
	const float CENTER_OF_MASS = 5.5f;
	const float MODEL_OFFSET = 5f;
	const float FRICT_K1 = 1.46f;
	const float FRICT_K2 = 1.25f;
	const float STIFF_LONG = 1.6f;
	const float FRICT_LONG = 1.6f;
	const float MAGIC_B = 1f;
	const float MAGIC_C = 1f;
	const float MAGIC_D = 1f;
	const float MAGIC_E = 0f;
	const float FRONT_CASTER = 20f;
	const float FRONT_TIRE_STIFF_F = 1f;
	const float FRONT_CAMBER_STIFF_F = 1.3f;
	const float REAR_CASTER = 0f;
	const float REAR_TIRE_STIFF_F = 1f;
	const float REAR_CAMBER_STIFF_F = 1.3f;
	const float FRONT_RIDE_MIN = 12f;
	const float FRONT_RIDE_MAX = 14f;
	const float FRONT_RC_HEIGHT = 0f;
	const float FRONT_SPRING_MIN = 120f;
	const float FRONT_SPRING_MAX = 280f;
	const float REAR_RIDE_MIN = 14f;
	const float REAR_RIDE_MAX = 19f;
	const float REAR_RC_HEIGHT = 0f;
	const float REAR_SPRING_MIN = 120f;
	const float REAR_SPRING_MAX = 280f;
	const float BUMP_MIN = 60f;
	const float BUMP_MAX = 840f;
	const float REBOUND_MIN = 60f;
	const float REBOUND_MAX = 840f;
	const float FRONT_RUBBER_HEIGHT = 2f;
	const float FRONT_RUBBER_RATE = 100f;
	const float REAR_RUBBER_HEIGHT = 2f;
	const float REAR_RUBBER_RATE = 300f;
	const float FRONT_SWAY_MIN = 50f;
	const float FRONT_SWAY_MAX = 250f;
	const float FRONT_CAMBER_GRIP_F = 2.3f;
	/// <summary>
	/// The torque steer constants are 0 here, and the default axle also writes a literal 0, so
	/// every returned axle has zero torque steer.
	/// </summary>
	const float FRONT_TORQUE_STEER = 0f;
	const float FRONT_COMPLIANCE_CAMBER = 0f;
	const float FRONT_ANTI_PITCH = 0.1f;
	const float FRONT_BUMP_CAMBER = 0f;
	const float FRONT_BUMP_TOE = 0f;
	const float REAR_CAMBER_GRIP_F = 1.9f;
	const float REAR_TORQUE_STEER = 0f;
	const float REAR_COMPLIANCE_CAMBER = 0f;
	const float REAR_ANTI_PITCH = 0.3f;
	const float REAR_BUMP_CAMBER = 0f;
	const float REAR_BUMP_TOE = 0f;
	const float COMPLIANCE_STEER = 0f;
	const float GRIP_FADE = 1f;
	const float GRIP_FADE_START = 15f;
	const float GRIP_FADE_STOP = 20f;
	/// <summary>
	/// Public, so other classes can read it as DirtRoadChassis.UI_DAMAGE_REDLINE. It is 400 above
	/// the engine redline of 7750.
	/// </summary>
	public const float UI_DAMAGE_REDLINE = 8150f;

	public DirtRoadChassis()
	{
		
	}

	string ICarPhysicsData.FriendlyName()
	{
		return "DirtRoad";
	}

	/// <summary>
	/// Explicit interface implementation, so it is called only through ICarPhysicsData; a new
	/// Chassis is returned each time.
	/// </summary>
	Chassis ICarPhysicsData.MakeChassis()
	{
		Chassis c = new Chassis();
		c.mass = 2400;
		// mx and my are 64000, compared with 70400 in DirtFlatChassis; mz stays at 20000.
		c.mx = 64000;
		c.my = 64000;
		c.mz = 20000;
		c.ftrack = 63f;
		c.rtrack = 63f;
		c.wheelbase = 103.5f;
		c.cm_height = CENTER_OF_MASS;
		c.netcar_cm_height_adjust = DirtBankedChassis.GetNetCarCenterOfMassAdjustment();
		c.wheel_lock = new CalmeNo.Point2D(0f, 45f);
		c.min_extents = new CalmeNo.Point3D(-39.3f, 0f, -109.6f);
		c.max_extents = new CalmeNo.Point3D(39.3f, 48.2f, 92.9f);
		c.fuel_capacity = 32f;
		c.frontal_area = REAR_RIDE_MAX;
		c.drag = REAR_ANTI_PITCH;
		c.cp_height = 18f;
		c.cp_long = 51f;
		c.lat_drag = 0.9f;
		c.vert_drag = 2f;
		// Written as literals, so editing DOWNFORCE_UNIT or the downforce constants does not
		// change them.
		c.front_lift = -2.024f;
		c.rear_lift = -2.53f;
		c.fspoiler_lift = new CalmeNo.Point2D(0f, -0.05f);
		c.fspoiler_drag = new CalmeNo.Point2D(0.075f, 0.06f);
		c.rspoiler_lift = new CalmeNo.Point2D(0, 0);
		c.rspoiler_drag = new CalmeNo.Point2D(0.038f, 0.08f);
		c.intercar_friction = DirtBankedChassis.GetIntercarFriction();
		c.model_offset = new CalmeNo.Point3D(0, MODEL_OFFSET, 0);
		c.head_pos = DirtBankedChassis.GetHeadPos();
		c.head_pitch = 0;
		c.max_arm_y_lf = -0.29687f;
		c.max_arm_y_lr = -0.28125f;
		c.max_arm_y_rf = -0.29687f;
		c.max_arm_y_rr = -0.35156f;
		// Called after every field is set, so anything it writes to c replaces the values above.
		DirtBankedChassis.TweakCollision(c);
		return c;
	}

	void ICarPhysicsData.AddExtraObjects(CValueFileObjectCollection dst)
	{
		
	}

	Engine ICarPhysicsData.MakeEngine()
	{
        // Scales both the peak torque and its rpm. At 1.0 they stay at 725 and 5350; at 1.1 they
        // would be 797.5 and 5885.
        float torque_scale = 1.0f;
		Engine e = new Engine();
		e.power_max = 803f;
		e.power_rpm = 6700f;
		e.torque_max = 725 * torque_scale;
		e.torque_rpm = 5350f * torque_scale;
		e.redline = 7750f;
		e.ui_damage_redline = UI_DAMAGE_REDLINE;
		e.idle_speed = 800f;
		e.inertia = 15f;
		e.drag = 0.045f;
		e.fuel_consumption = 0.0032533333f;
		e.cold_idle_speed = 1500f;
		e.engine_temp = 180f;
		e.oil_pressure = new CalmeNo.Point3D(15f, 10f, 60f);
		return e;
	}

	Transmission ICarPhysicsData.MakeTransmission()
	{
		Transmission e = new Transmission();
		// Two gears; fstiff 0 and rstiff 10 leave only the rear stiffness nonzero.
		e.num_gears = 2;
		e.inertia = 5f;
		e.drag = 0.0001f;
		e.torque_balance = 1f;
		e.fstiff = 0f;
		e.rstiff = 10f;
		e.cstiff = 0f;
		e.clutch_torque = 1600f;
		e.clutch_rpm = 400f;
		return e;
	}

	/// <summary>
	/// Base axle with every field set. Neither builder reassigns brake_force, bump, rebound,
	/// friction, the load points, grip fade, long_*, magic_*, moment, width or the impulse values,
	/// so those come only from here.
	/// </summary>
	private static Axle make_default_axle()
	{
		Axle a = new Axle();
		a.anti_pitch = FRONT_ANTI_PITCH;
		a.aspect = 54.5f;
		a.brake_force = new CalmeNo.Point2D(0f, 3000f);
		a.bump = new CalmeNo.Point2D(BUMP_MIN, BUMP_MAX);
		// Both builders replace bump_camber, bump_toe and compliance_camber with 0, so these
		// defaults never reach a returned axle.
		a.bump_camber = -0.2f;
		a.bump_toe = -0.4f;
		a.camber = new CalmeNo.Point2D(-5f, 5f);
		a.camber_grip = 0.207f;
		a.camber_peak = 5f;
		a.camber_stiff = 0.065f;
		a.caster = FRONT_CASTER;
		a.compliance_camber = 0.6f;
		a.compliance_steer = COMPLIANCE_STEER;
		a.damage_impulse = 0.5f;
		a.frict_k1 = FRICT_K1;
		a.frict_k2 = FRICT_K2;
		a.frict_load1 = 800f;
		a.frict_load2 = 2000f;
		a.friction = 10f;
		a.grip_fade = GRIP_FADE;
		a.grip_fade_start = GRIP_FADE_START;
		a.grip_fade_stop = GRIP_FADE_STOP;
		a.long_frict = FRICT_LONG;
		a.long_stiff = STIFF_LONG;
		a.magic_b = MAGIC_B;
		a.magic_c = MAGIC_C;
		a.magic_d = MAGIC_D;
		a.magic_e = MAGIC_E;
		a.mass = 20f;
		a.moment = 350f;
		a.rate = new CalmeNo.Point2D(FRONT_SPRING_MIN, FRONT_SPRING_MAX);
		a.rc_height = FRONT_RC_HEIGHT;
		a.rebound = new CalmeNo.Point2D(REBOUND_MIN, REBOUND_MAX);
		a.ref_width = 355;
		a.removal_impulse = 0.6f;
		a.resistance = 0.11f;
		a.ride = new CalmeNo.Point2D(FRONT_RIDE_MIN, FRONT_RIDE_MIN+2);
		a.rubber_height = FRONT_RUBBER_HEIGHT;
		a.rubber_rate = FRONT_RUBBER_RATE;
		a.solid_axle = false;
		a.stiff_c1 = 102f;
		a.stiff_c2 = 158f;
		a.stiff_load1 = 800f;
		a.stiff_load2 = 2000f;
		a.sway = new CalmeNo.Point2D(FRONT_SWAY_MIN, FRONT_SWAY_MAX);
		a.tire_diameter = 28.5f;
		a.toe = new CalmeNo.Point2D(-4f, 4f);
		a.torque_steer = 0f;
		a.trackbar_split = 0f;
		a.width = 355;
		return a;
	}

	Axle ICarPhysicsData.MakeFrontAxle()
	{
		// Only bump_camber, bump_toe and compliance_camber change from the default, and all become
		// 0; the other lines rewrite equal values.
		Axle a = make_default_axle();
		a.anti_pitch = FRONT_ANTI_PITCH;
		a.aspect = 54.5f;
		a.bump_camber = 0f;
		a.bump_toe = 0f;
		a.camber = new CalmeNo.Point2D(-5, 5);
		a.camber_grip = 0.207f;
		a.camber_stiff = 0.065f;
		a.caster = FRONT_CASTER;
		a.compliance_camber = FRONT_COMPLIANCE_CAMBER;
		a.mass = 20f;
		a.rate = new CalmeNo.Point2D(FRONT_SPRING_MIN, FRONT_SPRING_MAX);
		a.rc_height = FRONT_RC_HEIGHT;
		// 12 + 2 gives 14, the same as FRONT_RIDE_MAX.
		a.ride = new CalmeNo.Point2D(FRONT_RIDE_MIN, FRONT_RIDE_MIN+2);
		a.rubber_height = FRONT_RUBBER_HEIGHT;
		a.rubber_rate = FRONT_RUBBER_RATE;
		a.solid_axle = false;
		a.stiff_c1 = 102f;
		a.stiff_c2 = 158f;
		a.sway = new CalmeNo.Point2D(FRONT_SWAY_MIN, FRONT_SWAY_MAX);
		a.tire_diameter = 28.5f;
		a.toe = new CalmeNo.Point2D(-4f, 4f);
		a.torque_steer = FRONT_TORQUE_STEER;
		return a;
	}

	Axle ICarPhysicsData.MakeRearAxle()
	{
		// The rear overrides the default with anti_pitch 0.3, camber ±1.5 and toe ±0.5,
		// camber_grip 0.171, caster 0, mass 24, ride 14 to 19, rubber_rate 300, a solid axle and a
		// tire diameter of 29.
		Axle a = make_default_axle();
		a.anti_pitch = REAR_ANTI_PITCH;
		a.aspect = 51.7f;
		a.bump_camber = 0f;
		a.bump_toe = 0f;
		a.camber = new CalmeNo.Point2D(-1.5f, 1.5f);
		a.camber_grip = 0.171f;
		a.camber_stiff = 0.065f;
		a.caster = REAR_CASTER;
		a.compliance_camber = REAR_COMPLIANCE_CAMBER;
		a.mass = 24;
		a.rate = new CalmeNo.Point2D(REAR_SPRING_MIN, REAR_SPRING_MAX);
		a.rc_height = REAR_RC_HEIGHT;
		a.ride = new CalmeNo.Point2D(REAR_RIDE_MIN, REAR_RIDE_MAX);
		a.rubber_height = REAR_RUBBER_HEIGHT;
		a.rubber_rate = REAR_RUBBER_RATE;
		a.solid_axle = true;
		a.stiff_c1 = 103.2f;
		a.stiff_c2 = 157.7f;
		// FRONT_SWAY_MIN sets the upper end, so the rear sway range is 0 to 50.
		a.sway = new CalmeNo.Point2D(0f, FRONT_SWAY_MIN);
		a.tire_diameter = 29f;
		a.toe = new CalmeNo.Point2D(-0.5f, 0.5f);
		a.torque_steer = REAR_TORQUE_STEER;
		a.trackbar_split = 0;
		return a;
	}
	
	Axle ICarPhysicsData.MakeLiteRearAxle()
	{
		// The cast reaches the explicit interface method; the lite and full axles are separate
		// objects with identical values.
		return (this as ICarPhysicsData).MakeRearAxle();
	}

	Axle ICarPhysicsData.MakeLiteFrontAxle()
	{
		return (this as ICarPhysicsData).MakeFrontAxle();
	}

	List<OnCarTVCamera> ICarPhysicsData.GetOnCarTVCameras()
	{
		// Builds the same five cameras as DirtFlatChassis, new on each call. The two Cockpit
		// cameras use 0 and 0 where the others use -25 and 25, and the last camera has 180 as the
		// middle rotation component.
		return new List<OnCarTVCamera>()
		{
			new OnCarTVCamera(
				new CalmeNo.Point3D(0.250f, 1.170f, -0.800f),
				new CalmeNo.Point3D(0, 0, 0),						
				70,
				-25,
				25,
				OnCarTVCamera.CarGFX.Shell
			),
			new OnCarTVCamera(
				new CalmeNo.Point3D(0.100f, 0.000f, 1.900f),
				new CalmeNo.Point3D(0, 0, 0),						
				70,
				-25,
				25,
				OnCarTVCamera.CarGFX.None
			),
			new OnCarTVCamera(
				new CalmeNo.Point3D(-0.500f, 0.700f, -0.800f),
				new CalmeNo.Point3D(2f, 0, 0),						
				50f,
				0,
				0,
				OnCarTVCamera.CarGFX.Cockpit
			),
			new OnCarTVCamera(
				new CalmeNo.Point3D(0.000f, 0.700f, -1.400f),
				new CalmeNo.Point3D(0, -15f, 0),						
				30f,
				0,
				0,
				OnCarTVCamera.CarGFX.Cockpit
			),
			new OnCarTVCamera(
				new CalmeNo.Point3D(-0.200f, 0.500f, -2.200f),
				new CalmeNo.Point3D(0, 180, 0),						
				75,
				-25,
				25,
				OnCarTVCamera.CarGFX.None
			),
		};
	}

	
}
