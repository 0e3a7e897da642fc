/*
 * Supplies a fixed set of physics parameters for one car type through ICarPhysicsData: each Make
 * method builds and returns a new chassis, engine, transmission or axle from literals and the
 * class constants, with no mutable state, so calls can come in any order. Front and rear axles
 * start from one default axle and overwrite fields, while the lite axles are written out from
 * scratch. AddExtraObjects adds an alternate body with smaller lift values and a lower-output
 * engine to a caller's collection, and the camera list gives five on-car views.
 */
using System.Collections.Generic;
using CalmeNo;
using PhysicsObjects;


internal class XfinityChassis : ICarPhysicsData
{
    const float SPEEDWAY_DOWNFORCE_UNIT         = -0.00051f;
    const float SPEEDWAY_FRONT_DOWNFORCE        = 656.86273f;
    const float SPEEDWAY_REAR_DOWNFORCE         = 705.8823f;
    const float SPEEDWAY_DRAG                   = 0.3f;
    const float SUPER_SPEEDWAY_DOWNFORCE_UNIT   = -0.0004925f;
    const float SUPER_SPEEDWAY_FRONT_DOWNFORCE  = 345.17767f;
    const float SUPER_SPEEDWAY_REAR_DOWNFORCE   = 609.1371f;
    const float SUPER_SPEEDWAY_DRAG             = 0.3f;
    const float CHASSIS_MOMENT_F                = 1;
    /// <summary>
    /// Passed unchanged into the chassis as mx, my and mz.
    /// </summary>
    const float MX                              = 61000;
    const float MY                              = 61000;
    const float MZ                              = 10000;
    const float CENTER_OF_MASS_HEIGHT           = 9;
    const float ROLL_CENTER_HEIGHT_FRONT        = 0;
    const float ROLL_CENTER_HEIGHT_REAR         = 0;
    /// <summary>
    /// These tire constants feed make_default_axle, which both MakeFrontAxle and MakeRearAxle start
    /// from; the lite axles use their own literals, so changing these leaves the lite axles
    /// untouched.
    /// </summary>
    const float FRICT_K1                        = 1.2f;
    const float FRICT_K2                        = 1.1f;
    const float STIFF_LONG                      = 1.2f;
    const float FRICT_LONG                      = 1.1f;     // pacjeka f2
    /// <summary>
    /// The shape values reach both full axles unchanged, since neither MakeFrontAxle nor
    /// MakeRearAxle reassigns them: B, C and D of 1 with E of 0.
    /// </summary>
    const float MAGIC_B                         = 1;
    const float MAGIC_C                         = 1.0f;
    const float MAGIC_D                         = 1.0f;
    const float MAGIC_E                         = 0;
    const float FRONT_LOAD1                     = 800;
    const float FRONT_LOAD2                     = 3000.0f;
    const float FRONT_STIFF_C1                  = 350;
    const float FRONT_STIFF_C2                  = 550;
    const float REAR_LOAD1                      = 800;
    const float REAR_LOAD2                      = 3000.0f;
    /// <summary>
    /// Rear stiffness sits a little above the front 350 and 550; only MakeRearAxle reads the REAR_
    /// values, after the default axle has loaded the FRONT_ ones.
    /// </summary>
    const float REAR_STIFF_C1                   = 350.20f;
    const float REAR_STIFF_C2                   = 550.70f;
    const float FRONT_CASTER                    = 6;
    const float FRONT_COMPLIANCE_STEER          = 0.0f;
    const float FRONT_COMPLIANCE_CAMBER         = 0.0f;
    const float FRONT_ANTI_PITCH                = 0.05f;
    const float FRONT_TORQUE_STEER              = 0;
    const float FRONT_BUMP_CAMBER               = 0.0f;
    const float FRONT_BUMP_TOE                  = 0.0f;
    const float FRONT_MOMENT                    = 350;
    const float REAR_COMPLIANCE_STEER           = 0.0f;
    const float REAR_COMPLIANCE_CAMBER          = 0.0f;
    const float REAR_ANTI_PITCH                 = 0.15f;
    const float REAR_TORQUE_STEER               = 0;
    const float REAR_BUMP_CAMBER                = 0.0f;
    const float REAR_BUMP_TOE                   = 0.0f;
    const float REAR_MOMENT                     = 350;
    /// <summary>
    /// Grip fade is set only in make_default_axle; the lite axles never assign grip_fade, so they
    /// keep whatever a new Axle holds.
    /// </summary>
    const float GRIP_FADE                       = 0.05f;
    const float GRIP_FADE_START                 = 9;
    const float GRIP_FADE_STOP                  = 12;
    /// <summary>
    /// Upper brake force for both full axles; the lite axles use 3000 instead.
    /// </summary>
    const float BRAKEFORCE_MAX                  = 3500;
    /// <summary>
    /// Shared by both engines, 400 above their 8222 redline.
    /// </summary>
    const float UI_DAMAGE_REDLINE               = 8622;
    public XfinityChassis() { }
    string ICarPhysicsData.FriendlyName() { return "Xfinity"; }
    /// <summary>
    /// The aero fields here form the default body, which make_body_superspeedway mirrors apart from
    /// lift and front spoiler values. cm_height and drag are literals that equal
    /// CENTER_OF_MASS_HEIGHT and the drag constants, so editing those constants alone does not
    /// change the chassis. Extents sit 39.3 either side in x and span 109.6 + 92.9 = 202.5 in z.
    /// </summary>
    Chassis ICarPhysicsData.MakeChassis() {
        return new Chassis()
        {
            mass = 3600,
            mx = MX,
            my = MY,
            mz = MZ,
            ftrack = 60.5f,
            rtrack = 60.5f,
            wheelbase = 110.0f,
            cm_height = 9.0f,
            netcar_cm_height_adjust = 0.0f,
            wheel_lock = new Point2D(0, 35),

            min_extents = new Point3D(-39.3f, 0.0f, -109.6f),
            max_extents = new Point3D(39.3f, 48.2f, 92.9f),
            fuel_capacity = 22,
            
            frontal_area = 19,
            drag = 0.3f,
            cp_height = 18,
            cp_long = 51,
            lat_drag = 0.9f,
            vert_drag = 2,
            front_lift = -0.33499998f,
            rear_lift = -0.35999998f,
            fspoiler_lift = new Point2D(0, -0.05f),
            fspoiler_drag = new Point2D(0.075f, 0.06f),
            rspoiler_lift = new Point2D(0, 0),
            rspoiler_drag = new Point2D(0.038f, 0.08f),

            model_offset = new Point3D(0, 8.08661f, 0),
            hood_sideways_look_offset = new Point3D(0, 4, 0),
            head_pitch = 0,
            head_pos = new Point3D(-15.5f, 26.944885f, -30.13386f),

            max_arm_y_lf = -0.33593f,
            max_arm_y_lr = -0.33593f,
            max_arm_y_rf = -0.32821f,
            max_arm_y_rr = -0.34375f
        };
    }

    /// <summary>
    /// Each call builds fresh objects and adds them to dst under two fixed string keys.
    /// </summary>
    void ICarPhysicsData.AddExtraObjects(CValueFileObjectCollection dst)
    {
        dst.AddObject("BodySuperspeedway", make_body_superspeedway());
        dst.AddObject("EngineSuperspeedway", make_engine_restrictor());
    }

    /// <summary>
    /// Same drag, areas and rear spoiler as the chassis, but smaller lift magnitudes and a smaller
    /// front spoiler: front lift -0.17 against -0.335, rear -0.30 against -0.36, front spoiler drag
    /// (0.03, 0.025) against (0.075, 0.06).
    /// </summary>
    Body make_body_superspeedway() {
        return new Body()
        {
            frontal_area = 19,
            drag = 0.3f,
            cp_height = 18,
            cp_long = 51,
            lat_drag = 0.9f,
            vert_drag = 2,
            front_lift = -0.17000002f,
            rear_lift = -0.30000004f,
            fspoiler_lift = new Point2D(0, -0.02f),
            fspoiler_drag = new Point2D(0.03f, 0.025f),
            rspoiler_lift = new Point2D(0, 0),
            rspoiler_drag = new Point2D(0.038f, 0.08f),
        };
    }
    /// <summary>
    /// Identical to MakeEngine except for power_max 410 against 620 and torque_max 400 against 530,
    /// about 66% and 75% of the full values; the shared fields are written twice, so an edit to one
    /// engine does not carry to the other.
    /// </summary>
    Engine make_engine_restrictor() {
        return new Engine()
        {
            power_max = 410,
            power_rpm = 7644,
            torque_max = 400,
            torque_rpm = 4622,
            redline = 8222,
	        ui_damage_redline = UI_DAMAGE_REDLINE,
            idle_speed = 800,
            inertia = .30f * 25,
            drag = .045f,
            fuel_consumption = .04f,
            cold_idle_speed = 1500.0f,
            engine_temp = 180.0f,
            oil_pressure = new Point3D(15, 10, 60)
        };
    }
    /// <summary>
    /// inertia works out to 0.30 * 25 = 7.5.
    /// </summary>
    Engine ICarPhysicsData.MakeEngine()
    {
        return new Engine()
        {
            power_max = 620,
            power_rpm = 7644,
            torque_max = 530,
            torque_rpm = 4622,
            redline = 8222,
	        ui_damage_redline = UI_DAMAGE_REDLINE,
            idle_speed = 800,
            inertia = .30f * 25,
            drag = .045f,
            fuel_consumption = .04f,
            cold_idle_speed = 1500.0f,
            engine_temp = 180.0f,
            oil_pressure = new Point3D(15, 10, 60)
        };
    }

    /// <summary>
    /// None of these values come from the class constants; each call returns a new object.
    /// </summary>
    Transmission ICarPhysicsData.MakeTransmission()
    {
        return new Transmission()
        {
            num_gears = 4,
            inertia = 0.5f,
            drag = 0.0001f,
            torque_balance = 1,
            fstiff = 0,
            rstiff = 10,
            cstiff = 0,
            clutch_torque = 1600,
            clutch_rpm = 400
        };
    }

    /// <summary>
    /// Baseline for both full axles, filled with front values (FRONT_ constants, caster 6, mass
    /// 20); fields that neither MakeFrontAxle nor MakeRearAxle reassigns, such as rate (150, 600),
    /// ride, bump, rebound, tire size and the Pacejka shape values, reach both axles from here.
    /// </summary>
    static Axle make_default_axle()
    {
        return new Axle()
        {
            asymmetric_temp_wear_f = 5.0f,
            asymmetric_temp_wear_min_temp_diff = 45.0f,
            asymmetric_temp_wear_max_temp_diff = 100.0f,
            anti_pitch = FRONT_ANTI_PITCH,
            aspect = 35,
            brake_force = new Point2D(0, BRAKEFORCE_MAX),
            bump = new Point2D(60, 840),
            bump_camber = FRONT_BUMP_CAMBER,
            bump_toe = FRONT_BUMP_TOE,
            camber = new Point2D(-10, 10),
            camber_grip = 0.09f,
            camber_peak = 5,
            camber_stiff = 0.05f,
            caster = FRONT_CASTER,
            compliance_camber = FRONT_COMPLIANCE_CAMBER,
            compliance_steer = FRONT_COMPLIANCE_STEER,
            damage_impulse = 0.5f,
            frict_k1 = FRICT_K1,
            frict_k2 = FRICT_K2,
            frict_load1 = FRONT_LOAD1,
            frict_load2 = FRONT_LOAD2,
            friction = 10,
            grip_fade = GRIP_FADE,
            grip_fade_start = GRIP_FADE_START,
            grip_fade_stop = GRIP_FADE_STOP,
            long_frict = FRICT_LONG,
            long_stiff = STIFF_LONG,
            magic_b = MAGIC_B,
            magic_c = MAGIC_C,
            magic_d = MAGIC_D,
            magic_e = MAGIC_E,
            mass = 20,
            moment = FRONT_MOMENT,
            rate = new Point2D(150, 600),
            rc_height = ROLL_CENTER_HEIGHT_FRONT,
            rebound = new Point2D(60, 840),
            ref_width = 305,
            removal_impulse = 0.6f,
            resistance = 0.11f,
            ride = new Point2D(5, 9),
            rubber_height = 1,
            rubber_rate = 400,
            solid_axle = false,
            stiff_c1 = FRONT_STIFF_C1,
            stiff_c2 = FRONT_STIFF_C2,
            stiff_load1 = FRONT_LOAD1,
            stiff_load2 = FRONT_LOAD2,
            sway = new Point2D(0, 800),
            tire_diameter = 28,
            toe = new Point2D(-4, 4),
            torque_steer = FRONT_TORQUE_STEER,
            trackbar_split = 0,
            width = 305
        }; 
    }

    /// <summary>
    /// Most assignments repeat what make_default_axle already set, which pins them: editing those
    /// fields in make_default_axle does not reach the front axle. The real change is toe, -0.5 * 4
    /// / 100 = -0.02 for both ends of the range, replacing (-4, 4).
    /// </summary>
    Axle ICarPhysicsData.MakeFrontAxle()
    {
        Axle a = make_default_axle();
        a.anti_pitch = FRONT_ANTI_PITCH;
        a.bump_camber = FRONT_BUMP_CAMBER;
        a.bump_toe = FRONT_BUMP_TOE;
        a.camber = new Point2D(-10, 10);
        a.caster = FRONT_CASTER;
        a.compliance_camber = FRONT_COMPLIANCE_CAMBER;
        a.compliance_steer = FRONT_COMPLIANCE_STEER;
        a.frict_load1 = FRONT_LOAD1;
        a.frict_load2 = FRONT_LOAD2;
        a.mass = 20;
        a.moment = FRONT_MOMENT;
        a.rc_height = ROLL_CENTER_HEIGHT_FRONT;
        a.solid_axle = false;
        a.stiff_c1 = FRONT_STIFF_C1;
        a.stiff_c2 = FRONT_STIFF_C2;
        a.stiff_load1 = FRONT_LOAD1;
        a.stiff_load2 = FRONT_LOAD2;
        a.sway = new Point2D(0, 800);
        a.toe = new Point2D(-0.5f * 4.0f / 100, -0.5f * 4.0f / 100);
        a.torque_steer = FRONT_TORQUE_STEER;
        return a;
    }
    /// <summary>
    /// Departs from the default in anti_pitch 0.15, camber (-4, 4), caster 0, mass 24, solid axle,
    /// sway (0, 50), stiffness 350.20 and 550.70, and toe fixed at 0.5 * 4 / 100 = 0.02, the mirror
    /// of the front's -0.02; the loads equal the front's 800 and 3000.
    /// </summary>
    Axle ICarPhysicsData.MakeRearAxle()
    {
        Axle a = make_default_axle();
        a.anti_pitch = REAR_ANTI_PITCH;
        a.bump_camber = REAR_BUMP_CAMBER;
        a.bump_toe = REAR_BUMP_TOE;
        a.camber = new Point2D(-4, 4);
        a.caster = 0;
        a.compliance_camber = REAR_COMPLIANCE_CAMBER;
        a.compliance_steer = REAR_COMPLIANCE_STEER;
        a.frict_load1 = REAR_LOAD1;
        a.frict_load2 = REAR_LOAD2;
        a.mass = 24;
        a.moment = REAR_MOMENT;
        a.rc_height = ROLL_CENTER_HEIGHT_REAR;
        a.solid_axle = true;
        a.stiff_c1 = REAR_STIFF_C1;
        a.stiff_c2 = REAR_STIFF_C2;
        a.stiff_load1 = REAR_LOAD1;
        a.stiff_load2 = REAR_LOAD2;
        a.sway = new Point2D(0, 50);
        a.toe = new Point2D(0.5f * 4.0f / 100, 0.5f * 4.0f / 100);
        a.torque_steer = REAR_TORQUE_STEER;
        a.trackbar_split = 0;
        return a;
    }

    /// <summary>
    /// Starts from a bare Axle rather than make_default_axle, so asymmetric_temp_wear, grip_fade
    /// and trackbar_split keep whatever a new Axle holds. Against the full front axle it has a
    /// stiffer spring minimum (200 against 150), a second friction load of 2000 instead of 3000,
    /// and its own Pacejka values.
    /// </summary>
    Axle ICarPhysicsData.MakeLiteFrontAxle()
    {
        Axle a = new Axle();

        a.camber             = new Point2D(-10, 10);
        a.toe                = new Point2D(-4, 4);

        a.ride               = new Point2D(5, 9);                 // inches of wheel travel
        a.caster             = 6;                       // degrees, 0 is caster wheel, 16 is back against seat
        a.anti_pitch         = 0.1f;                   // 0-1
        a.rc_height          = 0.0f;                    // vertical height of roll center (affects jacking)

        a.bump_camber        = -0.2f;                  // larger - vertical axle bump camber
        a.bump_toe           = -0.4f;                  // larger - toe-in for chassis steer during
        a.compliance_steer   = 0.09f;                  // larger - aligns jack posts and trailing arms for chassis steer
        a.compliance_camber  = 0.6f;                   // larger - free camber during hi-lat-g
        a.torque_steer       = 1;                       // larger - chassis roll across driveshaft

        a.solid_axle         = false;                 // flag for independent or de Dion suspension

        a.damage_impulse     = 0.50f;                  // impulse (whichever is greater of ft or ft-sec) at which tire radius starts to drop
        a.removal_impulse    = 0.60f;                  // impulse (whichever is greater of ft or ft-sec) at which any tire is remove from the physics simulation

        a.rate               = new Point2D(200, 600);            // spring rate
        a.sway               = new Point2D(0, 800);            // sway bar
        a.bump               = new Point2D(60, 840);           // bump damping
        a.rebound            = new Point2D(60, 840);           // rebound damping
        
        a.rubber_rate        = 400;                    // rubber travel spring
        a.rubber_height      = 1;                       // travel before bump rubber engages

        a.resistance         = 0.11f;                  // coefficient of resistance to roll
        a.friction           = 10;
        a.tire_diameter      = 28;
        a.aspect             = 35;                      // tire sidewall ht/width, 0 - 50
        a.width              = 305;                     // tire width
        a.mass               = 20;                      // wheel, tire & brake
        a.moment             = 350;                     // rotating moment

        a.ref_width          = 305;

        a.magic_b            = 0.714f;                    // Pacejka shape factor
        a.magic_c            = 1.4f;                    // Pacejka shape factor
        a.magic_d            = 1.0f;                    // Pacejka shape factor
        a.magic_e            = -0.2f;                   // Pacejka shape factor

        a.frict_load1        = 800;                     // dynamic friction fall off  500 - 4000
        a.frict_k1           = 1.46f;                    // Pacjeka f1
        a.frict_load2        = 2000;                    // dynamic friction fall off  500 - 4000
        a.frict_k2           = 1.25f;                    // Pacjeka f2

        a.stiff_load1        = 800;                     // dynamic cornering stiffness fall off  500 - 4000
        a.stiff_c1           = 410;                     // Pacjeka c1
        a.stiff_load2        = 2000;                    // dynamic cornering stiffness fall off  500 - 4000
        a.stiff_c2           = 633;                     // Pacjeka c2

        a.camber_stiff       = 0.05f;                  // degrees slip angle per unit camber 0.04 - 0.10
        a.camber_grip        = 0.09f;                   // reduction in slip stiffness w/ camber
        a.camber_peak        = 5.0f;                    // camber angle at which max grip is developed

        a.long_stiff        = 1.1f;                    // Pacjeka c1.  big factor in longitudinal traction 
        a.long_frict        = 1.4f;                    // Pacjeka f2.  force/load falloff w longitudinal slip
        a.brake_force       = new Point2D(0, 3000);           // braking force

        return a;
    }
    /// <summary>
    /// Also built from a bare Axle; against the lite front it has narrower camber and toe ranges,
    /// roll center 4, solid axle, sway (0, 50), mass 24 and slightly higher cornering stiffness.
    /// </summary>
    Axle ICarPhysicsData.MakeLiteRearAxle()
    {
        Axle a = new Axle();

        a.camber             = new Point2D(-1.5f, 1.5f);
        a.toe                = new Point2D(-0.5f, 0.5f);
        
        a.ride               = new Point2D(5, 9);
        a.caster             = 0;
        a.anti_pitch         = 0.3f;                   // 0-1
        a.rc_height          = 4.0f;                    // vertical height of roll center (affects jacking)
        a.trackbar_split     = 0;

        a.bump_camber        = -1;
        a.bump_toe           = 0.05f;                  // larger - toe-in for chassis steer during
        a.compliance_steer   = 0.09f;
        a.compliance_camber  = 0.01f;
        a.torque_steer       = 0.2f;

        a.solid_axle         = true;

        a.damage_impulse     = 0.50f;
        a.removal_impulse    = 0.60f;

        a.rate               = new Point2D(200, 600);
        a.sway               = new Point2D(0, 50);
        a.bump               = new Point2D(60, 840);
        a.rebound            = new Point2D(60, 840);

        a.rubber_rate        = 400;
        a.rubber_height      = 1;

        a.resistance         = 0.11f;
        a.friction           = 10;
        a.tire_diameter      = 28;
        a.aspect             = 35;
        a.width              = 305;
        a.mass               = 24;
        a.moment             = 350;
        
        a.ref_width          = 305;

        a.magic_b            = 0.714f;
        a.magic_c            = 1.4f;
        a.magic_d            = 1.0f;
        a.magic_e            = -0.2f;

        a.frict_load1        = 800;
        a.frict_k1           = 1.46f;
        a.frict_load2        = 2000;
        a.frict_k2           = 1.25f;

        a.stiff_load1        = 800;
        // The second stiffness follows the same factor: 633 * 1.02 = 645.66, rounded to 645.7.
        a.stiff_c1           = 418.2f;                    // compound mod is *= 1.02
        a.stiff_load2        = 2000;
        a.stiff_c2           = 645.7f;

        a.camber_stiff      = 0.05f;
        a.camber_grip       = 0.09f;
        a.camber_peak       = 5.0f;

        a.long_stiff        = 1.1f;
        a.long_frict        = 1.4f;
        a.brake_force       = new Point2D(0, 3000);

        return a;
    }

    /// <summary>
    /// A new list of five cameras on each call; three pass -25 and 25 as their fourth and fifth
    /// arguments and two pass 0 and 0, and the CarGFX value is Shell for one, Cockpit for two and
    /// None for two.
    /// </summary>
    List<OnCarTVCamera> ICarPhysicsData.GetOnCarTVCameras()
    {
        return new List<OnCarTVCamera>
        {
            new OnCarTVCamera(new Point3D(0.25f, 1.17f, -0.1f), new Point3D(0f, 0f, 0f), 70f, -25f, 25f, OnCarTVCamera.CarGFX.Shell),
            new OnCarTVCamera(new Point3D(0.1f, 0f, 1.8f), new Point3D(0f, 0f, 0f), 70f, -25f, 25f, OnCarTVCamera.CarGFX.None),
            new OnCarTVCamera(new Point3D(-0.4f, 0.7f, -0.5f), new Point3D(2f, 0f, 0f), 50f, 0f, 0f, OnCarTVCamera.CarGFX.Cockpit),
            new OnCarTVCamera(new Point3D(0f, 0.65f, -0.75f), new Point3D(1f, -12f, 0f), 35f, 0f, 0f, OnCarTVCamera.CarGFX.Cockpit),
            new OnCarTVCamera(new Point3D(-0.2f, 0.4f, -2.2f), new Point3D(0f, 180f, 0f), 75f, -25f, 25f, OnCarTVCamera.CarGFX.None),
        };
    }
}
