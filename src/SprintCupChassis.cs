/*
 * Describes a second car through the same ICarPhysicsData factory methods, building each chassis,
 * engine, transmission and axle as a new object from literals and the constants below. Lift values
 * are computed as a downforce unit times a per-end downforce figure. One set of constants serves
 * the chassis, and another serves a body that is registered separately. AddExtraObjects adds a
 * superspeedway body and three engine variants to the caller's collection under fixed names; each
 * engine variant starts from make_default_engine and changes at most power and torque. The full
 * axles share make_default_axle and then override front or rear fields, while the lite axles are
 * built from scratch with their own tire curves.
 */
using System.Collections.Generic;
using CalmeNo;

class SprintCupChassis : PhysicsObjects.ICarPhysicsData {
    /// <summary>
    /// MakeChassis multiplies these to get each lift value: -0.00051 × 656.86273 ≈ -0.335 at the
    /// front and -0.00051 × 705.8823 ≈ -0.360 at the rear.
    /// </summary>
    const float SPEEDWAY_DOWNFORCE_UNIT = -0.00051f;
    const float SPEEDWAY_FRONT_DOWNFORCE = 656.86273f;
    const float SPEEDWAY_REAR_DOWNFORCE = 705.8823f;

    const float SPEEDWAY_DRAG = 0.3f;

    /// <summary>
    /// Only make_body_superspeedway uses these. The products are -0.0004925 × 345.17767 ≈ -0.170 at
    /// the front and -0.0004925 × 609.1371 ≈ -0.300 at the rear.
    /// </summary>
    const float SUPER_SPEEDWAY_DOWNFORCE_UNIT = -0.00049250f;
    const float SUPER_SPEEDWAY_FRONT_DOWNFORCE = 345.17767f;
    const float SUPER_SPEEDWAY_REAR_DOWNFORCE = 609.1371f;

    const float SUPER_SPEEDWAY_DRAG = 0.33f;

    const float CHASSIS_MOMENT_F = 1.0f;
    const float MX = 64000.0f;
    const float MY = 64000.0f;
    const float MZ = 10000.0f;
    const float CENTER_OF_MASS_HEIGHT = 9.0f;
    const float ROLL_CENTER_HEIGHT_FRONT = 0.0f;
    const float ROLL_CENTER_HEIGHT_REAR = 0.0f;

    const float FRICT_K1 = 1.2f;
    const float FRICT_K2 = 1.1f;
    const float STIFF_LONG = 1.2f;
    const float FRICT_LONG = 1.1f;
    const float MAGIC_B = 1.0f;
    const float MAGIC_C = 1.0f;
    const float MAGIC_D = 1.0f;
    const float MAGIC_E = 0.0f;

    /// <summary>
    /// Each value serves as both the friction load point and the stiffness load point of the
    /// matching full axle. The lite axles keep load1 from these constants but use 2000 for load2.
    /// </summary>
    const float FRONT_LOAD1 = 800.0f;
    const float FRONT_LOAD2 = 3000.0f;
    const float FRONT_STIFF_C1 = 350.0f;
    const float FRONT_STIFF_C2 = 550.0f;

    const float REAR_LOAD1 = 800.0f;
    const float REAR_LOAD2 = 3000.0f;
    const float REAR_STIFF_C1 = 350.2f;
    const float REAR_STIFF_C2 = 550.7f;

    const float FRONT_CASTER = 6f;
    const float FRONT_COMPLIANCE_STEER = 0f;
    const float FRONT_COMPLIANCE_CAMBER = 0f;
    const float FRONT_ANTI_PITCH = 0.05f;
    const float FRONT_TORQUE_STEER = 0f;
    const float FRONT_BUMP_CAMBER = 0f;
    const float FRONT_BUMP_TOE = 0f;
    const float FRONT_MOMENT = 350f;

    const float REAR_COMPLIANCE_STEER = 0f;
    const float REAR_COMPLIANCE_CAMBER = 0f;
    const float REAR_ANTI_PITCH = 0.15f;
    const float REAR_TORQUE_STEER = 0f;
    const float REAR_BUMP_CAMBER = 0f;
    const float REAR_BUMP_TOE = 0f;
    const float REAR_MOMENT = 350f;

    const float GRIP_FADE = 0.05f;
    const float GRIP_FADE_START = 9.0f;
    const float GRIP_FADE_STOP = 12.0f;

    /// <summary>
    /// Sets the upper brake_force of the full axles only; both lite axles use 3000.
    /// </summary>
    const float BRAKEFORCE_MAX = 3500.0f;

    const float UI_DAMAGE_REDLINE = 9000.0f; // redline to show on the UI damage model

    public SprintCupChassis() { }

    string PhysicsObjects.ICarPhysicsData.FriendlyName() { return "Cup"; }

    /// <summary>
    /// Builds the chassis with a wheelbase of 109 + 1 = 110 and a fuel_capacity of 18.75 + 3.25 =
    /// 22. Collision fields and intercar_friction are not assigned here, so they keep the Chassis
    /// type's own defaults.
    /// </summary>
    PhysicsObjects.Chassis PhysicsObjects.ICarPhysicsData.MakeChassis() {
        return new PhysicsObjects.Chassis() {
            mass = 3500.0f,
            mx = MX,
            my = MY,
            mz = MZ,

            ftrack = 60.5f,
            rtrack = 60.5f,
            wheelbase = 109f + 1f,
            cm_height = CENTER_OF_MASS_HEIGHT,
            netcar_cm_height_adjust = 0.0f,
            wheel_lock = new Point2D(0, 35),
            min_extents = new Point3D(-39.3f, 0.0f, -109.6f),
            max_extents = new Point3D(39.3f, 48.2f, 92.9f),

            fuel_capacity = 18.75f + 3.25f,

            frontal_area = 19f,
            drag = SPEEDWAY_DRAG,
            cp_height = 18f,
            cp_long = 51f,
            lat_drag = 0.9f,
            vert_drag = 2f,

            front_lift = SPEEDWAY_DOWNFORCE_UNIT * SPEEDWAY_FRONT_DOWNFORCE,
            rear_lift = SPEEDWAY_DOWNFORCE_UNIT * SPEEDWAY_REAR_DOWNFORCE,
            fspoiler_lift = new Point2D(0f, -0.05f),
            fspoiler_drag = new Point2D(0.075f, 0.06f),
            rspoiler_lift = new Point2D(0f, 0f),
            rspoiler_drag = new Point2D(0.038f, 0.08f),

            model_offset = new Point3D(0f, 8.08661f, 0f),
            hood_sideways_look_offset = new Point3D(0f, 4f, 0f),

            head_pos = new Point3D(-15.5f, 26.944885f, -26.0f),
            head_pitch = 0.0f,
            max_arm_y_lf = -0.332f,
            max_arm_y_lr = -0.28125f,
            max_arm_y_rf = -0.328125f,
            max_arm_y_rr = -0.25f
        };
    }

    /// <summary>
    /// Adds four newly built objects to dst under fixed names. The lite restrictor entry is
    /// identical to the default engine.
    /// </summary>
    void PhysicsObjects.ICarPhysicsData.AddExtraObjects(CValueFileObjectCollection dst) {
        dst.AddObject("BodySuperspeedway", make_body_superspeedway());
        dst.AddObject("EngineSuperspeedway", make_engine_superspeedway_restrictor());
        dst.AddObject("EngineSpeedwayRestrictor", make_engine_speedway_restrictor());
        dst.AddObject("LiteEngineSpeedwayRestrictor", make_lite_engine_speedway_restrictor());
    }

    /// <summary>
    /// Shares frontal area, pressure-center values, lateral and vertical drag, and rear spoiler
    /// values with MakeChassis. It differs in drag (0.33 instead of 0.3), in both lift values, and
    /// in the smaller front spoiler lift and drag.
    /// </summary>
    static PhysicsObjects.Body make_body_superspeedway() {
        return new PhysicsObjects.Body() {
            frontal_area = 19f,
            drag = SUPER_SPEEDWAY_DRAG,
            cp_height = 18f,
            cp_long = 51f,
            lat_drag = 0.9f,
            vert_drag = 2f,

            front_lift = SUPER_SPEEDWAY_DOWNFORCE_UNIT * SUPER_SPEEDWAY_FRONT_DOWNFORCE,
            rear_lift = SUPER_SPEEDWAY_DOWNFORCE_UNIT * SUPER_SPEEDWAY_REAR_DOWNFORCE,
            fspoiler_lift = new Point2D(0f, -0.02f),
            fspoiler_drag = new Point2D(0.03f, 0.025f),
            rspoiler_lift = new Point2D(0f, 0f),
            rspoiler_drag = new Point2D(0.038f, 0.08f)
        };
    }

    /// <summary>
    /// Computes power_max as 18 × 40 = 720 and drag as 18 × 0.0025 = 0.045. Because each call
    /// returns a new Engine, the restrictor builders can change their copy without touching the
    /// default.
    /// </summary>
    static PhysicsObjects.Engine make_default_engine() {
        return new PhysicsObjects.Engine() {
            power_max = 18f * 40.0f,
            power_rpm = 8000.0f,

            torque_max = 600f,
            torque_rpm = 4800f,

            redline = 8600.0f,
            ui_damage_redline = UI_DAMAGE_REDLINE,
            idle_speed = 800.0f,

            inertia = 7.5f,
            drag = 18f * 0.0025f,

            fuel_consumption = 0.04f,

            cold_idle_speed = 1500.0f,
            engine_temp = 180f,
            oil_pressure = new Point3D(15f, 10f, 60f)
        };
    }

    /// <summary>
    /// Lowers power_max from 720 to 460 and torque_max from 600 to 450; every other field keeps its
    /// default value.
    /// </summary>
    static PhysicsObjects.Engine make_engine_superspeedway_restrictor() {
        PhysicsObjects.Engine engine = make_default_engine();
        engine.power_max = 460f;
        engine.torque_max = 450f;
        return engine;
    }

    /// <summary>
    /// Lowers power_max from 720 to 590 and torque_max from 600 to 525; every other field keeps its
    /// default value.
    /// </summary>
    static PhysicsObjects.Engine make_engine_speedway_restrictor() {
        PhysicsObjects.Engine engine = make_default_engine();
        engine.power_max = 590f;
        engine.torque_max = 525f;
        return engine;
    }

    /// <summary>
    /// Returns the default engine unchanged, so this registered variant matches MakeEngine.
    /// </summary>
    static PhysicsObjects.Engine make_lite_engine_speedway_restrictor() {
        return make_default_engine();
    }

    PhysicsObjects.Engine PhysicsObjects.ICarPhysicsData.MakeEngine() {
        return make_default_engine();
    }

    /// <summary>
    /// Builds a new four-gear Transmission on each call, with a lower inertia than the other car
    /// (0.5 instead of 5.0).
    /// </summary>
    PhysicsObjects.Transmission PhysicsObjects.ICarPhysicsData.MakeTransmission() {
        return new PhysicsObjects.Transmission() {
            num_gears = 4,
            inertia = 0.5f,
            drag = 0.0001f,
            torque_balance = 1.0f,

            fstiff = 0f,
            rstiff = 10f,
            cstiff = 0f,

            clutch_torque = 1600.0f,
            clutch_rpm = 400.0f,
        };
    }

    /// <summary>
    /// Computes bump and rebound as 4 × 15 = 60 up to 56 × 15 = 840, and ride as 5 up to 5 + 4 = 9.
    /// The asymmetric temperature-wear fields are set only here, so both full axles inherit them
    /// unchanged.
    /// </summary>
    static PhysicsObjects.Axle make_default_axle() {
        return new PhysicsObjects.Axle() {
            asymmetric_temp_wear_f = 5.0f,
            asymmetric_temp_wear_min_temp_diff = 45.0f,
            asymmetric_temp_wear_max_temp_diff = 100.0f,

            anti_pitch = FRONT_ANTI_PITCH,

            aspect = 35.0f,

            brake_force = new Point2D(0.0f, BRAKEFORCE_MAX),

            bump = new Point2D(4.0f * 15.0f, 56.0f * 15f),
            bump_camber = FRONT_BUMP_CAMBER,
            bump_toe = FRONT_BUMP_TOE,
            camber = new Point2D(-10.0f, 10.0f),
            camber_grip = 0.09f,
            camber_peak = 5f,
            camber_stiff = 0.05f,
            caster = FRONT_CASTER,

            compliance_camber = FRONT_COMPLIANCE_CAMBER,
            compliance_steer = FRONT_COMPLIANCE_STEER,

            damage_impulse = 0.5f,

            frict_k1 = FRICT_K1,
            frict_k2 = FRICT_K2,
            frict_load1 = FRONT_LOAD1,
            frict_load2 = FRONT_LOAD2,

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

            rate = new Point2D(150.0f, 600.0f),
            rc_height = ROLL_CENTER_HEIGHT_FRONT,

            rebound = new Point2D(15.0f * 4.0f, 15.0f * 56.0f),
            ref_width = 305.0f,

            removal_impulse = 0.6f,

            resistance = 0.11f,

            ride = new Point2D(5.0f, 5f + 4f),

            rubber_height = 1f,
            rubber_rate = 400f,

            solid_axle = false,

            stiff_c1 = FRONT_STIFF_C1,
            stiff_c2 = FRONT_STIFF_C2,
            stiff_load1 = FRONT_LOAD1,
            stiff_load2 = FRONT_LOAD2,
            sway = new Point2D(0f, 800.0f),

            tire_diameter = 28.0f,
            toe = new Point2D(-4.0f, 4.0f),
            torque_steer = FRONT_TORQUE_STEER,
            trackbar_split = 0.0f,
            width = 305.0f
        };
    }

    /// <summary>
    /// Almost every assignment here repeats the default value. The one real change is toe, which
    /// goes from (-4, 4) to (-0.02, -0.02), so both of its components are equal.
    /// </summary>
    PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeFrontAxle() {
        PhysicsObjects.Axle a = make_default_axle();

        a.anti_pitch = FRONT_ANTI_PITCH;

        a.bump_camber = FRONT_BUMP_CAMBER;
        a.bump_toe = FRONT_BUMP_TOE;

        a.camber = new Point2D(-10f, 10f);

        a.caster = FRONT_CASTER;

        a.compliance_camber = FRONT_COMPLIANCE_CAMBER;
        a.compliance_steer = FRONT_COMPLIANCE_STEER;

        a.frict_load1 = FRONT_LOAD1;
        a.frict_load2 = FRONT_LOAD2;

        a.mass = 20.0f;
        a.moment = FRONT_MOMENT;
        a.rc_height = ROLL_CENTER_HEIGHT_FRONT;

        a.solid_axle = false;

        a.stiff_c1 = FRONT_STIFF_C1;
        a.stiff_c2 = FRONT_STIFF_C2;

        a.stiff_load1 = FRONT_LOAD1;
        a.stiff_load2 = FRONT_LOAD2;

        a.sway = new Point2D(0, 800);

        a.toe = new Point2D(-0.02f, -0.02f);
        a.torque_steer = FRONT_TORQUE_STEER;

        return a;
    }

    /// <summary>
    /// Makes the rear axle solid and sets anti_pitch to 0.15, camber to ±4, caster to 0, mass to
    /// 24, stiffness to 350.2/550.7, sway to 0 to 50, and toe to (0.02, 0.02). The rate, ride,
    /// bump, rebound, brake, tire size and grip-fade values stay at the defaults.
    /// </summary>
    PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeRearAxle() {
        PhysicsObjects.Axle a = make_default_axle();

        a.anti_pitch = REAR_ANTI_PITCH;

        a.bump_camber = REAR_BUMP_CAMBER;
        a.bump_toe = REAR_BUMP_TOE;

        a.camber = new Point2D(-4.0f, 4.0f);

        a.caster = 0f;

        a.compliance_camber = REAR_COMPLIANCE_CAMBER;
        a.compliance_steer = REAR_COMPLIANCE_STEER;

        a.frict_load1 = REAR_LOAD1;
        a.frict_load2 = REAR_LOAD2;

        a.mass = 24.0f;
        a.moment = REAR_MOMENT;
        a.rc_height = ROLL_CENTER_HEIGHT_REAR;

        a.solid_axle = true;

        a.stiff_c1 = REAR_STIFF_C1;
        a.stiff_c2 = REAR_STIFF_C2;
        a.stiff_load1 = REAR_LOAD1;
        a.stiff_load2 = REAR_LOAD2;

        a.sway = new Point2D(0f, 50f);

        a.toe = new Point2D(0.02f, 0.02f);
        a.torque_steer = REAR_TORQUE_STEER;
        a.trackbar_split = 0f;

        return a;
    }

    /// <summary>
    /// Built from scratch instead of from make_default_axle. Fields not listed, such as the
    /// grip-fade and asymmetric-wear values and trackbar_split, take the Axle type's own defaults
    /// rather than this class's constants. It uses its own tire curve: magic 0.714/1.4/1/-0.2,
    /// frict_k 1.46/1.25 and stiffness 410/633 with a load2 of 2000.
    /// </summary>
    PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeLiteFrontAxle() {
        return new PhysicsObjects.Axle() {
            camber = new Point2D(-10f, 10f),
            toe = new Point2D(-4f, 4f),
            ride = new Point2D(5f, 9f),
            caster = FRONT_CASTER,
            anti_pitch = 0.1f,
            rc_height = ROLL_CENTER_HEIGHT_FRONT,
            bump_camber = -0.2f,
            bump_toe = -0.4f,
            compliance_steer = 0.09f,
            compliance_camber = 0.6f,
            torque_steer = 1f,
            solid_axle = false,
            damage_impulse = 0.5f,
            removal_impulse = 0.6f,
            rate = new Point2D(200f, 600f),
            sway = new Point2D(0f, 800f),
            bump = new Point2D(60f, 840f),
            rebound = new Point2D(60f, 840f),
            rubber_rate = 400f,
            rubber_height = 1f,
            resistance = 0.11f,
            friction = 10f,
            tire_diameter = 28f,
            aspect = 35f,
            width = 305f,
            mass = 20f,
            moment = FRONT_MOMENT,
            ref_width = 305f,

            magic_b = 0.714f,
            magic_c = 1.4f,
            magic_d = 1f,
            magic_e = -0.2f,

            frict_load1 = FRONT_LOAD1,
            frict_k1 = 1.46f,
            frict_load2 = 2000,
            frict_k2 = 1.25f,

            stiff_load1 = FRONT_LOAD1,
            stiff_c1 = 410f,
            stiff_load2 = 2000f,
            stiff_c2 = 633f,

            camber_stiff = 0.05f,
            camber_grip = 0.09f,
            camber_peak = 5f,

            long_stiff = 1.1f,
            long_frict = 1.4f,

            brake_force = new Point2D(0f, 3000f)
        };
    }

    /// <summary>
    /// Also built from scratch. Compared with the lite front axle, it is solid and differs in
    /// camber (±1.5), toe (±0.5), anti_pitch 0.3, rc_height 4, bump_camber -1, torque_steer 0.2,
    /// sway 0 to 50, mass 24 and stiffness 418.2/645.7.
    /// </summary>
    PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeLiteRearAxle() {
        return new PhysicsObjects.Axle() {
            camber = new Point2D(-1.5f, 1.5f),
            toe = new Point2D(-0.5f, 0.5f),
            ride = new Point2D(5f, 9f),
            caster = 0f,
            anti_pitch = 0.3f,
            rc_height = 4f,
            trackbar_split = 0f,
            bump_camber = -1f,
            bump_toe = 0.05f,
            compliance_steer = 0.09f,
            compliance_camber = 0.01f,
            torque_steer = 0.2f,
            solid_axle = true,
            damage_impulse = 0.5f,
            removal_impulse = 0.6f,
            rate = new Point2D(200f, 600f),
            sway = new Point2D(0f, 50f),
            bump = new Point2D(60f, 840f),
            rebound = new Point2D(60f, 840f),
            rubber_rate = 400f,
            rubber_height = 1f,
            resistance = 0.11f,
            friction = 10f,
            tire_diameter = 28f,
            aspect = 35f,
            width = 305f,
            mass = 24f,
            moment = REAR_MOMENT,
            ref_width = 305f,

            magic_b = 0.714f,
            magic_c = 1.4f,
            magic_d = 1f,
            magic_e = -0.2f,

            frict_load1 = REAR_LOAD1,
            frict_k1 = 1.46f,
            frict_load2 = 2000,
            frict_k2 = 1.25f,

            stiff_load1 = REAR_LOAD1,
            stiff_c1 = 418.2f,
            stiff_load2 = 2000f,
            stiff_c2 = 645.7f,

            camber_stiff = 0.05f,
            camber_grip = 0.09f,
            camber_peak = 5f,

            long_stiff = 1.1f,
            long_frict = 1.4f,

            brake_force = new Point2D(0f, 3000f)

        };
    }

    /// <summary>
    /// Returns five new camera definitions in the same order and with the same CarGFX modes as the
    /// other car. Only some positions, rotations and first numbers differ.
    /// </summary>
    List<PhysicsObjects.OnCarTVCamera> PhysicsObjects.ICarPhysicsData.GetOnCarTVCameras() {
        return new List<PhysicsObjects.OnCarTVCamera>() {
            new PhysicsObjects.OnCarTVCamera(new Point3D(0.25f, 1.17f, -0.1f), new Point3D(0, 0, 0), 70f, -25f, 25f, PhysicsObjects.OnCarTVCamera.CarGFX.Shell),
            new PhysicsObjects.OnCarTVCamera(new Point3D(0.10f, 0.0f,   1.8f), new Point3D(0, 0, 0), 70f, -25f, 25f, PhysicsObjects.OnCarTVCamera.CarGFX.None),
            new PhysicsObjects.OnCarTVCamera(new Point3D(-0.4f, 0.7f,-0.5f ), new Point3D(2, 0, 0), 50f, 0, 0, PhysicsObjects.OnCarTVCamera.CarGFX.Cockpit),
            new PhysicsObjects.OnCarTVCamera(new Point3D(0.0f, 0.65f, -0.75f ), new Point3D(1, -12, 0), 35f, 0, 0, PhysicsObjects.OnCarTVCamera.CarGFX.Cockpit),
            new PhysicsObjects.OnCarTVCamera(new Point3D(-0.2f, 0.5f, -2.2f ), new Point3D(0, 180, 0), 75f, -25f, 25f, PhysicsObjects.OnCarTVCamera.CarGFX.None),
        };
    }
}
