/*
 * Describes a truck as a set of physics parameter objects. MakeChassis, MakeEngine,
 * MakeTransmission and the axle factories each create a new PhysicsObjects instance, fill it from
 * the constants at the top or from literals, and hand it back to the ICarPhysicsData caller. The
 * full front and rear axles start from make_default_axle and override selected fields, while the
 * lite axles are written out in full with their own tire coefficients. AddExtraObjects registers a
 * second aerodynamic body and a lower-power engine under fixed names. Nothing is cached, so every
 * call yields fresh objects.
 */
using System.Collections.Generic;
using CalmeNo;
using PhysicsObjects;

/// <summary>
/// The physics members are explicit ICarPhysicsData implementations, so callers reach them only
/// through that interface. The two helpers and the static camera method are ordinary class members.
/// </summary>
class TruckChassis : PhysicsObjects.ICarPhysicsData
{
    //body
    const float SPEEDWAY_DOWNFORCE_UNIT = -0.00051f;
    /// <summary>
    /// MakeChassis multiplies these by the shared unit: -0.00051 × 676 gives a front_lift of
    /// -0.34476, and -0.00051 × 725 gives a rear_lift of -0.36975.
    /// </summary>
    const float SPEEDWAY_FRONT_DOWNFORCE = 676f;
    const float SPEEDWAY_REAR_DOWNFORCE = 725f;
    const float SPEEDWAY_DRAG = 0.30f;

    const float SUPER_SPEEDWAY_DOWNFORCE_UNIT = -0.00049250f;
    /// <summary>
    /// In make_body_superspeedway these give -0.0004925 × 345.17767 ≈ -0.170 front and -0.0004925 ×
    /// 609.1371 ≈ -0.300 rear. That is about half the speedway front value and four fifths of the
    /// rear.
    /// </summary>
    const float SUPER_SPEEDWAY_FRONT_DOWNFORCE = 345.17767f;
    const float SUPER_SPEEDWAY_REAR_DOWNFORCE = 609.1371f;
    const float SUPER_SPEEDWAY_DRAG = 0.30f;

    //chassis
    const float CHASSIS_MOMENT_F = 1f;
    const float MX = 60000f;
    const float MY = 60000f;
    const float MZ = 10000f;
    const float CENTER_OF_MASS_HEIGHT = 9.0f;
    const float ROLL_CENTER_HEIGHT_FRONT = 0.0f;
    const float ROLL_CENTER_HEIGHT_REAR = 0.0f;

    //tires
    const float FRICT_K1 = 1.2f;
    /// <summary>
    /// The friction, stiffness and magic constants are read only by make_default_axle, so they
    /// reach both full axles. The lite axles set their own values instead.
    /// </summary>
    const float FRICT_K2 = 1.1f;
    const float STIFF_LONG = 1.2f;
    const float FRICT_LONG = 1.1f;
    const float MAGIC_B = 1.0f;
    const float MAGIC_C = 1.0f;
    const float MAGIC_D = 1.0f;
    const float MAGIC_E = 0f;
    /// <summary>
    /// MakeFrontAxle and MakeRearAxle use each load pair for both the friction and the stiffness
    /// load points. The rear stiffness values are slightly higher than the front: 350.2 and 550.7
    /// against 350 and 550.
    /// </summary>
    const float FRONT_LOAD1 = 800.0f;
    const float FRONT_LOAD2 = 3000.0f;
    const float FRONT_STIFF_C1 = 350.0f;
    const float FRONT_STIFF_C2 = 550.0f;
    const float REAR_LOAD1 = 800.0f;
    const float REAR_LOAD2 = 3000.0f;
    const float REAR_STIFF_C1 = 350.2f;
    const float REAR_STIFF_C2 = 550.7f;

    //f axle
    const float FRONT_CASTER = 6.0f;
    const float FRONT_COMPLIANCE_STEER = 0.000f;
    const float FRONT_COMPLIANCE_CAMBER = 0.000f;
    const float FRONT_ANTI_PITCH = 0.050f;
    const float FRONT_TORQUE_STEER = 0.00f;
    const float FRONT_BUMP_CAMBER = 0.0f;
    const float FRONT_BUMP_TOE = 0.0f;
    const float FRONT_MOMENT = 350.0f;

    //r axle
    const float REAR_COMPLIANCE_STEER = 0.000f;
    const float REAR_COMPLIANCE_CAMBER = 0.000f;
    const float REAR_ANTI_PITCH = 0.15f;
    const float REAR_TORQUE_STEER = 0.0f;
    const float REAR_BUMP_CAMBER = 0.0f;
    const float REAR_BUMP_TOE = 0.0f;
    const float REAR_MOMENT = 350.0f;
    
    //axle
    const float GRIP_FADE = 0.05f;
    /// <summary>
    /// The grip fade values are set only on axles built from make_default_axle. The lite axle
    /// initializers leave these fields unassigned.
    /// </summary>
    const float GRIP_FADE_START = 9f;
    const float GRIP_FADE_STOP = 12f;
    const float BRAKEFORCE_MAX = 3500f;

    /// <summary>
    /// Public, so it can be read without an instance. Both engines use it, and it sits above their
    /// 8000 redline.
    /// </summary>
    public const float UI_DAMAGE_REDLINE = 8400;

    string ICarPhysicsData.FriendlyName()
    {
        return "Truck";
    } 

    /// <summary>
    /// Builds the chassis. Its aerodynamics use the speedway constants, while the superspeedway
    /// figures go into the separate Body from make_body_superspeedway.
    /// </summary>
    PhysicsObjects.Chassis ICarPhysicsData.MakeChassis() 
    {
        var chassis = new PhysicsObjects.Chassis();
        chassis.mass = 3650f;
        chassis.mx = MX;
        chassis.my = MY;
        chassis.mz = MZ;
        // Front and rear track are both 58; the 1.0f factor leaves the value unchanged.
        chassis.ftrack = 58f * 1.0f;
        chassis.rtrack = 58f * 1.0f;
        chassis.wheelbase = 112f;
        chassis.cm_height = CENTER_OF_MASS_HEIGHT;
        chassis.netcar_cm_height_adjust = 0.0f;
        chassis.wheel_lock = new Point2D(0f,35f);
        // Extents are halves of overall sizes. x spans -39.3 to 39.3 (78.6 wide), and z spans
        // -109.6 to 92.9, so the box is not centred lengthwise. y runs from 0 to 48.2, which is
        // half of 96.4.
        chassis.min_extents = new Point3D(-78.6f/2,0f,-219.2f/2);
        chassis.max_extents = new Point3D(78.6f/2,96.4f/2,185.8f/2);
        chassis.fuel_capacity = 22; // 22 gal, in US gallons
        chassis.frontal_area = 19f; 
        chassis.drag = SPEEDWAY_DRAG; 
        // cp_height evaluates to 18 and cp_long to 51. make_body_superspeedway computes the same
        // two values with * 0.5f.
        chassis.cp_height = 36/2f;
        chassis.cp_long = 102/2f;
        chassis.lat_drag = 0.90f; 
        chassis.vert_drag = 2f; 
        chassis.front_lift = SPEEDWAY_DOWNFORCE_UNIT*SPEEDWAY_FRONT_DOWNFORCE;
        chassis.rear_lift = SPEEDWAY_DOWNFORCE_UNIT*SPEEDWAY_REAR_DOWNFORCE;
        chassis.fspoiler_lift = new Point2D (0.0f, -0.05f);
        chassis.fspoiler_drag = new Point2D (0.075f,0.060f);
        chassis.rspoiler_lift = new Point2D (0.0f, 0.000f);
        chassis.rspoiler_drag = new Point2D (0.038f,0.08f);
        chassis.model_offset = new Point3D(0.0f, 8.08661f, 0f);
        chassis.hood_sideways_look_offset = new Point3D(0f, 12f, 6f);
        // head_pos.z below evaluates to -26, and head_pitch to 0 because of its 0f factor.
        chassis.head_pos.x = -15.5f;
        chassis.head_pos.y = 28.913391f;
        chassis.head_pos.z = -13f * 2;
        chassis.head_pitch = 0.175f*0f;
        chassis.max_arm_y_lf = -0.32821f;
        chassis.max_arm_y_lr = -0.28125f;
        chassis.max_arm_y_rf = -0.32821f;
        chassis.max_arm_y_rr = -0.28125f;
        return chassis;
    }

    /// <summary>
    /// Adds two objects to dst under the names BodySuperspeedway and EngineSuperspeedway. Each call
    /// builds new instances through the two helpers below.
    /// </summary>
    void ICarPhysicsData.AddExtraObjects(CValueFileObjectCollection dst)
    {
        dst.AddObject("BodySuperspeedway",  make_body_superspeedway() );
        dst.AddObject("EngineSuperspeedway",make_engine_restrictor() );
    }
    /// <summary>
    /// Builds an alternate aerodynamic body. It matches the chassis in frontal area, drag, pressure
    /// centre and lateral and vertical drag. It has the smaller superspeedway lift and weaker front
    /// spoiler pairs: (0, -0.02) and (0.03, 0.025) against the chassis's (0, -0.05) and (0.075,
    /// 0.06).
    /// </summary>
    Body make_body_superspeedway() 
    {
        var body = new PhysicsObjects.Body();
        body.frontal_area = 19f; 
        body.drag = SPEEDWAY_DRAG; 
        body.cp_height = 36 * 0.5f;
        body.cp_long = 102 * 0.5f;
        body.lat_drag = 0.90f; 
        body.vert_drag = 2f; 
        body.front_lift = SUPER_SPEEDWAY_DOWNFORCE_UNIT*SUPER_SPEEDWAY_FRONT_DOWNFORCE;
        body.rear_lift = SUPER_SPEEDWAY_DOWNFORCE_UNIT*SUPER_SPEEDWAY_REAR_DOWNFORCE;

        body.fspoiler_lift = new Point2D (0.0f, -0.02f);
        body.fspoiler_drag = new Point2D (0.03f,0.025f);
        body.rspoiler_lift = new Point2D (0.0f, 0.000f);
        body.rspoiler_drag = new Point2D (0.038f,0.08f);
        return body;
    }
    /// <summary>
    /// Builds the standard engine. make_engine_restrictor repeats its redline, idle, inertia, drag,
    /// temperature and oil pressure values, so edits to those must be mirrored there to keep the
    /// two engines alike.
    /// </summary>
    Engine ICarPhysicsData.MakeEngine()
    {
        var engine = new PhysicsObjects.Engine();
        engine.power_max = 570.0f;
        engine.power_rpm = 7466.0f;
        engine.torque_max = 500.0f;
        engine.torque_rpm = 4533.0f;
        engine.redline = 8000f;
        engine.ui_damage_redline = UI_DAMAGE_REDLINE;
        engine.idle_speed = 800;
        engine.inertia = 7.5f;
        engine.drag = 0.045f;
        engine.fuel_consumption = 0.0488f;
        engine.cold_idle_speed = 1500;
        engine.engine_temp = 180.0f;
        engine.oil_pressure = new Point3D(15.0f, 10.0f, 60.0f);
        return engine;
    }
    /// <summary>
    /// Builds the restricted engine that AddExtraObjects registers. Peak power drops from 570 to
    /// 360, peak torque from 500 to 350 and fuel_consumption from 0.0488 to 0.0436. power_rpm moves
    /// from 7466 to 7470, and everything else matches MakeEngine.
    /// </summary>
    Engine make_engine_restrictor() 
    {
        var engine_r = new PhysicsObjects.Engine();
        engine_r.power_max = 360.0f;
        engine_r.power_rpm = 7470.0f;
        engine_r.torque_max = 350.0f;
        engine_r.torque_rpm = 4533.0f;
        engine_r.redline = 8000f;
        engine_r.ui_damage_redline = UI_DAMAGE_REDLINE;
        engine_r.idle_speed = 800;
        engine_r.inertia = 7.5f;
        engine_r.drag = 0.045f;
        engine_r.fuel_consumption = 0.04360f;
        engine_r.cold_idle_speed = 1500;
        engine_r.engine_temp = 180.0f;
        engine_r.oil_pressure = new Point3D(15.0f, 10.0f, 60.0f);
        return engine_r;
    }

    /// <summary>
    /// Builds a four-gear transmission. torque_balance is 1, and rstiff is the only non-zero one of
    /// the three stiffness fields.
    /// </summary>
    Transmission ICarPhysicsData.MakeTransmission()
    {
        var trans = new PhysicsObjects.Transmission();
        trans.num_gears = 4;
        trans.inertia = 0.5f;
        trans.drag = 0.0001f;
        trans.torque_balance = 1f;
        trans.fstiff = 0f;
        trans.rstiff = 10.0f;
        trans.cstiff = 0.0f;
        trans.clutch_torque = 1600f;
        trans.clutch_rpm = 400;
        return trans;
    }

    /// <summary>
    /// Returns a fully populated axle that MakeFrontAxle and MakeRearAxle start from and then
    /// adjust. The lite axles do not call it, so a field added here reaches only the full axles.
    /// </summary>
    static Axle make_default_axle()
    {
        // PLEASE MAKE YOUR 'MAKEAXLE' METHODS HERE START WITH THIS
        // AND MODIFY IT, DON'T JUST USE {ABCD..ZYX}, THANKS

        var axle = new PhysicsObjects.Axle();

        axle.asymmetric_temp_wear_f=5f;
        axle.asymmetric_temp_wear_min_temp_diff=45f;
        axle.asymmetric_temp_wear_max_temp_diff=100f;

        axle.anti_pitch     = 0.05f ;   // in ratio form, not %
        axle.aspect         = 35.0f ;
        axle.brake_force    = new Point2D (0f, BRAKEFORCE_MAX) ;
        axle.bump           = new Point2D (60.0f, 840.0f) ;
        axle.bump_camber    = 0.0f ;
        axle.bump_toe       = 0.0f ;
        axle.camber         = new Point2D (-10f, 10f) ;
        axle.camber_grip    = 0.09f ;
        axle.camber_peak    = 5.0f ;
        axle.camber_stiff   = 0.05f ;
        axle.caster         = 6f ;
        axle.compliance_camber = 0f ;
        axle.compliance_steer = 0f ;
        axle.damage_impulse = 0.5f ;
        axle.frict_k1       = FRICT_K1 ;
        axle.frict_k2       = FRICT_K2 ;
        axle.frict_load1    = 800.0f ;
        axle.frict_load2    = 3000.0f ;
        axle.friction       = 10.0f ;
        axle.grip_fade      = GRIP_FADE;
        axle.grip_fade_start= GRIP_FADE_START;
        axle.grip_fade_stop = GRIP_FADE_STOP;
        axle.long_frict     = FRICT_LONG ;
        axle.long_stiff     = STIFF_LONG ;
        axle.magic_b        = MAGIC_B ;
        axle.magic_c        = MAGIC_C ;
        axle.magic_d        = MAGIC_D ;
        axle.magic_e        = MAGIC_E ;                 
        axle.mass           = 20f ;
        axle.moment         = 350.0f ;
        axle.rate           = new Point2D (150,600) ;
        axle.rc_height      = 0f ;
        axle.rebound        = new Point2D (60.0f, 840.0f) ;
        axle.ref_width      = 305.0f ;
        axle.removal_impulse = 0.6f ;
        axle.resistance     = 0.11f ;
        axle.ride           = new Point2D (5.0f, 9.0f) ;
        axle.rubber_height  = 1.0f ;
        axle.rubber_rate    = 400.0f ;
        axle.solid_axle     = false ;
        axle.stiff_c1       = 350.0f ;
        axle.stiff_c2       = 550.0f ;
        axle.stiff_load1    = 800.0f ;
        axle.stiff_load2    = 3000.0f ;
        axle.sway           = new Point2D (0f, 800f) ;
        axle.tire_diameter  = 28.0f ;
        axle.toe            = new Point2D (-4.0f, 4f) ;
        axle.torque_steer   = 0.0f ;
        axle.trackbar_split = 0f;
        axle.width          = 305.0f ;

        return axle;
    }
    /// <summary>
    /// Of everything it assigns, only toe, set to (-0.02, -0.02), differs from make_default_axle.
    /// The other assignments, camber, caster, mass, moment, sway and the load and stiffness
    /// constants among them, restate values the defaults already hold.
    /// </summary>
    Axle ICarPhysicsData.MakeFrontAxle()
    {
        var axle = make_default_axle();
        axle.anti_pitch     = FRONT_ANTI_PITCH ;
        axle.bump_camber    = FRONT_BUMP_CAMBER ;
        axle.bump_toe       = FRONT_BUMP_TOE ;
        axle.camber         = new Point2D(-10f, 10f) ;
        axle.caster         = FRONT_CASTER ;
        axle.compliance_camber = FRONT_COMPLIANCE_CAMBER;
        axle.compliance_steer   = FRONT_COMPLIANCE_STEER;
        axle.frict_load1    = FRONT_LOAD1;
        axle.frict_load2    = FRONT_LOAD2;
        axle.mass           = 20.0f ;
        axle.moment         = FRONT_MOMENT;
        axle.rc_height      = ROLL_CENTER_HEIGHT_FRONT ;
        axle.solid_axle     = false;
        axle.stiff_c1       = FRONT_STIFF_C1;
        axle.stiff_c2       = FRONT_STIFF_C2;
        axle.stiff_load1    = FRONT_LOAD1;
        axle.stiff_load2    = FRONT_LOAD2;
        axle.sway           =  new Point2D (0.0f, 800.0f)  ;
        axle.toe            =  new Point2D (-0.02f, -0.02f);
        axle.torque_steer   = FRONT_TORQUE_STEER ;
        return axle;
    }
    /// <summary>
    /// Differs from the defaults in anti_pitch (0.15), camber (-4, 4), caster 0, mass 24 and a
    /// solid axle. It also changes sway to (0, 50), toe to (0.02, 0.02), and stiff_c1 and stiff_c2
    /// to slightly higher values.
    /// </summary>
    Axle ICarPhysicsData.MakeRearAxle()
    {
        var axle = make_default_axle();
        axle.anti_pitch     = REAR_ANTI_PITCH ;
        axle.bump_camber    = REAR_BUMP_CAMBER ;
        axle.bump_toe       = REAR_BUMP_TOE ;
        axle.camber         = new Point2D(-4f, 4f) ;
        axle.caster         = 0 ;
        axle.compliance_camber = REAR_COMPLIANCE_CAMBER;
        axle.compliance_steer   = REAR_COMPLIANCE_STEER;
        axle.frict_load1    = REAR_LOAD1;
        axle.frict_load2    = REAR_LOAD2;
        axle.mass           = 24.0f ;
        axle.moment         = REAR_MOMENT;
        axle.rc_height      = ROLL_CENTER_HEIGHT_REAR;
        axle.solid_axle     = true;
        axle.stiff_c1       = REAR_STIFF_C1;
        axle.stiff_c2       = REAR_STIFF_C2;
        axle.stiff_load1    = REAR_LOAD1;
        axle.stiff_load2    = REAR_LOAD2;
        axle.sway           =  new Point2D (0.0f, 050.0f)  ;
        axle.toe            =  new Point2D (0.02f, 0.02f);
        axle.torque_steer   = REAR_TORQUE_STEER ;
        axle.trackbar_split = 0.0f;
        return axle;
    }
    /// <summary>
    /// Builds the lite front axle directly in an initializer, independent of make_default_axle. Any
    /// Axle field not named here, such as grip_fade, trackbar_split or the asymmetric wear fields,
    /// keeps whatever value the Axle type gives it. Its toe pair derives from FRONT_CASTER: 6 × 2 /
    /// 3 gives (-4, 4).
    /// </summary>
    Axle ICarPhysicsData.MakeLiteFrontAxle()
    {
        return new PhysicsObjects.Axle
        {
            camber          = new Point2D(-10f, 10f),
            toe             = new Point2D(-FRONT_CASTER*2.0f/3.0f,FRONT_CASTER*2.0f/3.0f),
            ride            = new Point2D(5.0f, 9.0f),
            caster          = FRONT_CASTER,
            anti_pitch      = 0.10f,
            rc_height       = 0.0f,
            bump_camber     = -0.2f,
            bump_toe        = -0.4f,
            compliance_steer= 0.09f,
            compliance_camber=0.60f,
            torque_steer    = 1.0f,
            solid_axle      = false,
            damage_impulse  = 0.5f,
            removal_impulse = 0.6f,
            rate            = new Point2D(200.0f, 600),
            sway            = new Point2D (0, 800),
            bump            = new Point2D(60, 840),
            rebound         = new Point2D(60, 840),
            rubber_rate     = 400f,
            rubber_height   = 1f,
            resistance      = 0.11f,
            friction        = 10f,
            tire_diameter   = 28.0f,
            aspect          = 35f,
            width           = 305f,
            mass            = 20f,
            moment          = 350,
            ref_width       = 305f,
            magic_b         = 0.714f,
            magic_c         = 1.4f,
            magic_d         = 1f,
            magic_e         = -0.20f,
            frict_load1     = 800f,
            frict_k1        = 1.46f,
            frict_load2     = 2000f,
            frict_k2        = 1.25f,
            stiff_load1     = 800,
            stiff_c1        = 410f,
            stiff_load2     = 2000,
            stiff_c2        = 633f,
            camber_stiff    = 0.05f,
            camber_grip     = 0.09f,
            camber_peak     = 5f,
            long_stiff      = 1.1f,
            long_frict      = 1.4f,
            brake_force      = new Point2D(0f, 3000f),
        };
    }

    /// <summary>
    /// Also independent of make_default_axle, so unnamed fields keep the Axle type's own values.
    /// trackbar_split of 0f/3f is 0. It shares the lite front tire values except for higher
    /// stiff_c1 and stiff_c2 (418.2 and 645.7).
    /// </summary>
    Axle ICarPhysicsData.MakeLiteRearAxle()
    {
        return new PhysicsObjects.Axle
        {
            camber          = new Point2D(-1.5f,1.5f),
            toe             = new Point2D(-0.5f, 0.50f),
            ride            = new Point2D(5.0f, 9.0f),
            caster          = 0.0f,
            anti_pitch      = 0.3f,
            rc_height       = 4.0f,
			trackbar_split  = (0f/3f),
            bump_camber     = -1.0f,
            bump_toe        = 0.05f,
            compliance_steer= 0.09f,
            compliance_camber=0.01f,
            torque_steer    = 0.2f,
            solid_axle      = true,
            damage_impulse  = 0.5f,
            removal_impulse = 0.6f,
            rate            = new Point2D(200.0f, 600),
            sway            = new Point2D (0, 050),
            bump            = new Point2D(60, 840),
            rebound         = new Point2D(60, 840),
            rubber_rate     = 400f,
            rubber_height   = 1f,
            resistance      = 0.11f,
            friction        = 10f,
            tire_diameter   = 28.0f,
            aspect          = 35f,
            width           = 305f,
            mass            = 24,
            moment          = 350,
            ref_width       = 305f,
            magic_b         = 0.714f,
            magic_c         = 1.4f,
            magic_d         = 1f,
            magic_e         = -0.20f,
            frict_load1     = 800f,
            frict_k1        = 1.46f,
            frict_load2     = 2000f,
            frict_k2        = 1.25f,
            stiff_load1     = 800,
            stiff_c1        = 418.2f,
            stiff_load2     = 2000,
            stiff_c2        = 645.7f,
            camber_stiff    = 0.05f,
            camber_grip     = 0.09f,
            camber_peak     = 5f,
            long_stiff      = 1.1f,
            long_frict      = 1.4f,
            brake_force      = new Point2D(0f, 3000f),
        };
    }

    /// <summary>
    /// Returns five on-car cameras in a fresh list. The numbered comments give each camera's index,
    /// so inserting or reordering entries shifts the index of every camera after that point.
    /// </summary>
    List<OnCarTVCamera> ICarPhysicsData.GetOnCarTVCameras()
    {
        return new List<OnCarTVCamera>
        {
            //0 roof
            new OnCarTVCamera(new Point3D(0.25f, 1.35f, -0.1f), new Point3D(0f, 0f, 0f), 70f, -25f, 25f, OnCarTVCamera.CarGFX.Shell),
            //1 nose
            new OnCarTVCamera(new Point3D(0.1f, 0f, 1.8f), new Point3D(0f, 0f, 0f), 70f, -25f, 25f, OnCarTVCamera.CarGFX.None),
            //2 cockpit
            new OnCarTVCamera(new Point3D(-0.4f, 0.72f, -0.5f), new Point3D(2.0f, 0f, 0f), 50f, 0f, 0f, OnCarTVCamera.CarGFX.Cockpit),
            //3 window net
            new OnCarTVCamera(new Point3D(0f, 0.75f, -0.75f), new Point3D(1f, -12.0f, 0f), 35f, 0f, 0f, OnCarTVCamera.CarGFX.Cockpit),
            //4 right rear
            new OnCarTVCamera(new Point3D(-0.2f, 0.5f, -2.2f), new Point3D(0f, 180.0f, 0f), 75f, -25f, 25f, OnCarTVCamera.CarGFX.None),
        };
    }
    static public List<OnCarTVCamera> SharedGetOnCarTVCameras()
    {
        return null;
    }
}
