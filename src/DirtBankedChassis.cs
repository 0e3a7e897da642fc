/*
 * Supplies the fixed tuning for one car through the factory methods of
 * PhysicsObjects.ICarPhysicsData. Each Make method builds a new chassis, engine, transmission or
 * axle object from literals and the constants declared below, and returns it. Both axles start
 * from make_default_axle and then overwrite selected fields, so any field that a Make*Axle method
 * leaves alone keeps the shared default. The public static helpers feed MakeChassis with the head
 * position, collision settings, center-of-mass adjustment and intercar friction, and they can be
 * called without an instance. No state is kept between calls, so a caller may change a returned
 * object without affecting later calls.
 */
using System.Collections.Generic;
using CalmeNo;

class DirtBankedChassis : PhysicsObjects.ICarPhysicsData {
    /// <summary>
    /// Several constants are used in more than one place. FRONT_DOWNFORCE (800) is the first load
    /// point of both the friction curve and the stiffness curve in make_default_axle, so changing
    /// it reshapes the tire response of both axles.
    /// </summary>
    const float DOWNFORCE_UNIT   = -0.0023f;
    const float FRONT_DOWNFORCE  = 800.0f;
    const float REAR_DOWNFORCE   = 1000.0f;

    /// <summary>
    /// CENTER_OF_MASS becomes the chassis cm_height (8.5), and MODEL_OFFSET becomes the y component
    /// of model_offset (4.5).
    /// </summary>
    const float CENTER_OF_MASS   = 8.5f;
    const float MODEL_OFFSET     = 4.5f;

    const float FRICT_K1      = 1.46f;
    const float FRICT_K2      = 1.25f;
    const float STIFF_LONG    = 1.6f;
    const float FRICT_LONG    = 1.6f;
    const float MAGIC_B       = 1.0f;
    const float MAGIC_C       = 1.0f;
    const float MAGIC_D       = 1.0f;
    const float MAGIC_E       = 0.0f;

    const float FRONT_CASTER           = 20.0f;
    const float FRONT_TIRE_STIFF_F     = 1.0f;
    const float FRONT_CAMBER_STIFF_F   = 1.3f;

    const float REAR_CASTER            = 0.0f;
    const float REAR_TIRE_STIFF_F      = 1.0f;
    const float REAR_CAMBER_STIFF_F    = 1.3f;

    const float FRONT_RIDE_MIN    = 12.0f;
    const float FRONT_RIDE_MAX    = 14.0f;
    const float FRONT_RC_HEIGHT   = 0.0f;
    const float FRONT_SPRING_MIN  = 120.0f;
    const float FRONT_SPRING_MAX  = 280.0f;

    const float REAR_RIDE_MIN     = 14.0f;
    const float REAR_RIDE_MAX     = 19.0f;
    const float REAR_RC_HEIGHT    = 0.0f;
    const float REAR_SPRING_MIN   = 120.0f;
    const float REAR_SPRING_MAX   = 280.0f;

    const float BUMP_MIN          = 60.0f;
    const float BUMP_MAX          = 840.0f;
    const float REBOUND_MIN       = 60.0f;
    const float REBOUND_MAX       = 840.0f;

    const float FRONT_RUBBER_HEIGHT  = 2.0f;
    const float FRONT_RUBBER_RATE    = 100.0f;

    const float REAR_RUBBER_HEIGHT   = 2.0f;
    const float REAR_RUBBER_RATE     = 300.0f;

    const float FRONT_SWAY_MIN    = 50.0f;
    const float FRONT_SWAY_MAX    = 250.0f;

    const float FRONT_CAMBER_GRIP_F  = 2.3f;
    const float FRONT_TORQUE_STEER   = 0.0f;
    const float FRONT_COMPLIANCE_CAMBER
                                     = 0.0f;
    const float FRONT_ANTI_PITCH     = 0.1f;
    const float FRONT_BUMP_CAMBER    = 0.0f;
    const float FRONT_BUMP_TOE       = 0.0f;
    const float REAR_CAMBER_GRIP_F   = 1.9f;

    const float REAR_TORQUE_STEER    = 0.0f;
    const float REAR_COMPLIANCE_CAMBER
                                     = 0.0f;
    const float REAR_ANTI_PITCH      = 0.3f;
    const float REAR_BUMP_CAMBER     = 0.0f;
    const float REAR_BUMP_TOE        = 0.0f;

    const float COMPLIANCE_STEER     = 0.0f;

    const float GRIP_FADE            = 1.0f;
    const float GRIP_FADE_START      = 15.0f;
    const float GRIP_FADE_STOP       = 20.0f;

    const float UI_DAMAGE_REDLINE    = 8150.0f; // redline to show on the UI damage model
    /// <summary>
    /// Returns a new point on each call, and MakeChassis assigns it to head_pos.
    /// </summary>
    static public CalmeNo.Point3D GetHeadPos()
    {
        return new CalmeNo.Point3D(-17.46f,
                                    25.6f,
                                    -35.0f);
    }

    /// <summary>
    /// Writes only the three collision fields of the given chassis, so it can run after the rest of
    /// MakeChassis without disturbing other settings. The four extra points come in mirrored pairs:
    /// x = ±1 at y = 1, z = -2.5, and x = ±0.5 at y = 0.6, z = 2.565.
    /// </summary>
    static public void TweakCollision(PhysicsObjects.Chassis o)
    {
        o.collision_expansion = new CalmeNo.Point3D(0.0f, -9.0f, 10.0f);
        o.collision_offset = new CalmeNo.Point3D(0.0f, 0.0f, 5.0f);
        o.collision_extra_points = new CalmeNo.Point3D[4] { new CalmeNo.Point3D(-1, 1, -2.5f),
                                                            new CalmeNo.Point3D(1, 1, -2.5f),
                                                            new CalmeNo.Point3D(-0.5f, 0.6f, 2.565f),
                                                            new CalmeNo.Point3D(0.5f, 0.6f, 2.565f) };
    }

    /// <summary>
    /// MakeChassis stores this -5.0 in netcar_cm_height_adjust, next to the cm_height of 8.5.
    /// </summary>
    static public float GetNetCarCenterOfMassAdjustment()
    {
        return -5.0f;
    }

    /// <summary>
    /// Returns null rather than a list, so a caller must check before iterating. The camera list
    /// for this car comes from GetOnCarTVCameras.
    /// </summary>
    static public List<PhysicsObjects.OnCarTVCamera> SharedGetOnCarTVCameras() {
        return null;
    }

    /// <summary>
    /// MakeChassis copies this value (0.3) into intercar_friction.
    /// </summary>
    static public float GetIntercarFriction() { return 0.3f; }

    
	public DirtBankedChassis() { }

	string PhysicsObjects.ICarPhysicsData.FriendlyName() { return "DirtBanked"; }

	/// <summary>
	/// Fills a new Chassis one field at a time, pulling some values from the static helpers above,
	/// and applies TweakCollision as the last step.
	/// </summary>
	PhysicsObjects.Chassis PhysicsObjects.ICarPhysicsData.MakeChassis() {
            PhysicsObjects.Chassis o = new PhysicsObjects.Chassis();

            o.mass = 2400.0f;
            // Each moment is a base value times a factor: 64000 × 1.1 = 70400 for mx and my, and
            // 10000 × 2.0 = 20000 for mz.
            o.mx = 64000.0f * 1.1f;
            o.my = 64000.0f * 1.1f;
            o.mz = 10000.0f * 2.0f;

            o.ftrack = 63.0f;
            // The rear track is tied to the front track, so editing ftrack changes both (63.0).
            o.rtrack = o.ftrack;
            o.wheelbase = 103.5f;
            o.cm_height = CENTER_OF_MASS;
            o.netcar_cm_height_adjust = GetNetCarCenterOfMassAdjustment();
            o.wheel_lock = new Point2D(0, 45);
            o.min_extents = new CalmeNo.Point3D(-39.3f, 0, -109.6f);
            o.max_extents = new CalmeNo.Point3D(39.3f, 48.2f, 92.9f);

            o.fuel_capacity = 32.0f;

            o.frontal_area = 19.0f;
            o.drag = 0.3f;
            o.cp_height = 18f;
            o.cp_long = 51f;
            o.lat_drag = 0.9f;
            o.vert_drag = 2f;

            // The lift factors are doubled: -0.92 × 2.0 = -1.84 at the front and -1.15 × 2.0 =
            // -2.30 at the rear.
            o.front_lift = -0.92f * 2.0f;
            o.rear_lift  = -1.15f * 2.0f;
            o.fspoiler_lift = new Point2D(0, -0.05f);
            o.fspoiler_drag = new Point2D(0.075f, 0.06f);
            o.rspoiler_lift = new Point2D(0, 0);
            o.rspoiler_drag = new Point2D(0.038f, 0.08f);

            o.intercar_friction = GetIntercarFriction();

            o.model_offset = new Point3D(0, MODEL_OFFSET, 0);
            o.head_pos = GetHeadPos();
            o.head_pitch = 0.0f;
            o.max_arm_y_lf = -0.314209f;
            o.max_arm_y_lr = -0.34375f;
            o.max_arm_y_rf = -0.302734f;
            o.max_arm_y_rr = -0.3593f;

            // Runs last. No earlier line in this method touches the collision fields, so calling
            // it earlier would produce the same chassis.
            TweakCollision(o);

            return o;
	}

	/// <summary>
	/// Adds nothing to dst, so this car registers no extra named objects.
	/// </summary>
	void PhysicsObjects.ICarPhysicsData.AddExtraObjects(CValueFileObjectCollection dst) {
	}

	/// <summary>
	/// Builds a new Engine on each call. ui_damage_redline takes UI_DAMAGE_REDLINE (8150), which is
	/// a separate value from the engine's own redline of 7750.
	/// </summary>
	PhysicsObjects.Engine PhysicsObjects.ICarPhysicsData.MakeEngine() {
            return new PhysicsObjects.Engine() {
                    power_max = 803.0f,
                    power_rpm = 6700.0f,

                    torque_max =  725.0f,
                    torque_rpm = 5350.0f,

                    redline = 7750.0f,
                    ui_damage_redline = UI_DAMAGE_REDLINE,
                    idle_speed = 800.0f,

                    inertia = 15.0f,
                    drag = 0.045f,

                    fuel_consumption = 0.0032533333f,

                    cold_idle_speed = 1500.0f,
                    engine_temp = 180.0f,
                    oil_pressure = new Point3D(15.0f, 10.0f, 60.0f)
            };
	}

	/// <summary>
	/// Builds a new two-gear Transmission on each call. Of the three stiffness fields, only rstiff
	/// is non-zero (10.0).
	/// </summary>
	PhysicsObjects.Transmission PhysicsObjects.ICarPhysicsData.MakeTransmission() {
            return new PhysicsObjects.Transmission() {
                    num_gears = 2,
                    inertia = 5.0f,
                    drag = 0.0001f,
                    torque_balance = 1.0f,

                    fstiff = 0,
                    rstiff = 10.0f,
                    cstiff = 0,

                    clutch_torque = 1600.0f,
                    clutch_rpm = 400.0f,
            };
	}

	/// <summary>
	/// Holds the base values shared by both axles, using the front-named constants. Several fields
	/// are never overwritten in MakeRearAxle, so they reach the rear axle unchanged: brake_force,
	/// bump, rebound, moment, width, ref_width, the grip-fade and magic values, and the friction
	/// and stiffness load points taken from FRONT_DOWNFORCE.
	/// </summary>
	static PhysicsObjects.Axle make_default_axle()      {
            return new PhysicsObjects.Axle() {
                    anti_pitch = FRONT_ANTI_PITCH,

                    aspect = 54.5f,

                    brake_force = new Point2D(0, 3000),

                    bump = new Point2D(60, 840),
                    bump_camber = -0.2f,
                    bump_toe = -0.4f,
                    camber = new Point2D(-5, 5),
                    camber_grip = 0.207f,
                    camber_peak = 5f,
                    camber_stiff = 0.065f,
                    caster = 20f,

                    compliance_camber = 0.6f,
                    compliance_steer = COMPLIANCE_STEER,

                    damage_impulse = 0.5f,

                    frict_k1 = FRICT_K1,
                    frict_k2 = FRICT_K2,
                    frict_load1 = FRONT_DOWNFORCE,
                    frict_load2 = 2000f,

                    friction = 10.0f,

                    grip_fade = GRIP_FADE,
                    grip_fade_start = GRIP_FADE_START,
                    grip_fade_stop = GRIP_FADE_STOP,

                    long_frict = FRICT_LONG,
                    long_stiff = STIFF_LONG,

                    magic_b = MAGIC_B,
                    magic_c = MAGIC_C,
                    magic_d = MAGIC_D,
                    magic_e = MAGIC_E,

                    mass = 20.0f,
                    moment = 350.0f,

                    rate = new Point2D(120, 280),
                    rc_height = FRONT_RC_HEIGHT,

                    rebound = new Point2D(60, 840),
                    ref_width = 355f,

                    removal_impulse = 0.6f,

                    resistance = 0.11f,

                    ride = new Point2D(FRONT_RIDE_MIN, FRONT_RIDE_MAX),

                    rubber_height = FRONT_RUBBER_HEIGHT,
                    rubber_rate = FRONT_RUBBER_RATE,

                    solid_axle = false,

                    stiff_c1 = 102f,
                    stiff_c2 = 158f,
                    stiff_load1 = FRONT_DOWNFORCE,
                    stiff_load2 = 2000f,

                    sway = new Point2D(FRONT_SWAY_MIN, FRONT_SWAY_MAX),

                    tire_diameter = 28.5f,
                    toe = new Point2D(-4, 4),
                    torque_steer = FRONT_TORQUE_STEER,
                    trackbar_split = 0,

                    width = 355
            };
        }

        /// <summary>
        /// Most assignments here repeat the default value. The only changes from make_default_axle
        /// are bump_camber and bump_toe, which go from -0.2 and -0.4 to 0, and compliance_camber,
        /// which goes from 0.6 to 0.
        /// </summary>
        PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeFrontAxle()      {
            PhysicsObjects.Axle o = make_default_axle();

            o.anti_pitch = FRONT_ANTI_PITCH;

            o.aspect = 54.5f;

            o.bump_camber = FRONT_BUMP_CAMBER;
            o.bump_toe = FRONT_BUMP_TOE;
            o.camber = new Point2D(-5, 5);
            o.camber_grip = 0.207f;
            o.camber_stiff = 0.065f;
            o.caster = 20f;

            o.compliance_camber = FRONT_COMPLIANCE_CAMBER;

            o.mass = 20.0f;

            o.rate = new Point2D(120, 280);
            o.rc_height = FRONT_RC_HEIGHT;

            o.ride = new Point2D(FRONT_RIDE_MIN, FRONT_RIDE_MAX);

            o.rubber_height = FRONT_RUBBER_HEIGHT;
            o.rubber_rate = FRONT_RUBBER_RATE;

            o.solid_axle = false;

            o.stiff_c1 = 102.0f;
            o.stiff_c2 = 158f;

            o.sway = new Point2D(FRONT_SWAY_MIN, FRONT_SWAY_MAX);

            o.tire_diameter = 28.5f;
            o.toe = new Point2D(-4, 4);
            o.torque_steer = FRONT_TORQUE_STEER;

            return o;
        }

        /// <summary>
        /// Overrides the default for a solid rear axle with these values: anti_pitch 0.3, aspect
        /// 51.7, camber ±1.5, camber_grip 0.171, caster 0, mass 24, ride 14 to 19, rubber_rate 300,
        /// stiffness 103.2/157.7, tire_diameter 29 and toe ±0.5.
        /// </summary>
        PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeRearAxle()      {
            PhysicsObjects.Axle o = make_default_axle();

            o.anti_pitch = REAR_ANTI_PITCH;

            o.aspect = 51.7f;

            o.bump_camber = REAR_BUMP_CAMBER;
            o.bump_toe = REAR_BUMP_TOE;
            o.camber = new Point2D(-1.5f, 1.5f);
            o.camber_grip = 0.171f;
            o.camber_stiff = 0.065f;
            o.caster = 0f;

            o.compliance_camber = REAR_COMPLIANCE_CAMBER;

            o.mass = 24.0f;

            o.rate = new Point2D(120, 280);
            o.rc_height = REAR_RC_HEIGHT;

            o.ride = new Point2D(REAR_RIDE_MIN, REAR_RIDE_MAX);

            o.rubber_height = REAR_RUBBER_HEIGHT;
            o.rubber_rate = REAR_RUBBER_RATE;

            o.solid_axle = true;

            o.stiff_c1 = 103.2f;
            o.stiff_c2 = 157.7f;

            // The rear sway reuses FRONT_SWAY_MIN as its upper value, giving a range of 0 to 50.
            // Changing that front constant also changes this value.
            o.sway = new Point2D(0, FRONT_SWAY_MIN);

            o.tire_diameter = 29.0f;
            o.toe = new Point2D(-0.5f, 0.5f);
            // Takes the front torque-steer constant, not REAR_TORQUE_STEER; both constants are 0.
            o.torque_steer = FRONT_TORQUE_STEER;
            o.trackbar_split = 0;

            return o;
        }

        /// <summary>
        /// Explicit interface members can be reached only through an interface reference, which is
        /// why the cast is needed. As a result, the lite rear axle is a new copy of the full rear
        /// axle.
        /// </summary>
        PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeLiteRearAxle()      {
            return (this as PhysicsObjects.ICarPhysicsData).MakeRearAxle();
        }

        /// <summary>
        /// Through the same cast, the lite front axle is a new copy of the full front axle.
        /// </summary>
        PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeLiteFrontAxle()      {
            return (this as PhysicsObjects.ICarPhysicsData).MakeFrontAxle();
        }

    /// <summary>
    /// Returns five new camera definitions in a fixed order. Each pairs a position and a rotation
    /// with three numbers and a CarGFX mode.
    /// </summary>
    List<PhysicsObjects.OnCarTVCamera> PhysicsObjects.ICarPhysicsData.GetOnCarTVCameras() {
        // The second entry takes its z from REAR_CAMBER_GRIP_F (1.9), and the third takes its
        // first number from FRONT_SWAY_MIN (50). Editing either of those tuning constants
        // therefore also moves a camera.
        return new List<PhysicsObjects.OnCarTVCamera>() {
            new PhysicsObjects.OnCarTVCamera(new Point3D(0.25f, 1.7f, -0.8f), new Point3D(0, 0, 0), 70f, -25f, 25f, PhysicsObjects.OnCarTVCamera.CarGFX.Shell),
            new PhysicsObjects.OnCarTVCamera(new Point3D(0.1f, 0.0f,   REAR_CAMBER_GRIP_F), new Point3D(0, 0, 0), 70f, -25f, 25f, PhysicsObjects.OnCarTVCamera.CarGFX.None),
            new PhysicsObjects.OnCarTVCamera(new Point3D(-0.5f, 0.7f,-0.8f ), new Point3D(2, 0, 0), FRONT_SWAY_MIN, 0, 0, PhysicsObjects.OnCarTVCamera.CarGFX.Cockpit),
            new PhysicsObjects.OnCarTVCamera(new Point3D(0.0f, 0.7f, -1.4f ), new Point3D(0, -15, 0), 30f, 0, 0, PhysicsObjects.OnCarTVCamera.CarGFX.Cockpit),
            new PhysicsObjects.OnCarTVCamera(new Point3D(-0.2f, 0.5f, -2.2f ), new Point3D(0, 180, 0), 75f, -25f, 25f, PhysicsObjects.OnCarTVCamera.CarGFX.None),
        };
    }
}
