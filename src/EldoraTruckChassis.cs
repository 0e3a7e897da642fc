/*
 * Supplies every physics block for one truck model through PhysicsObjects.ICarPhysicsData: a
 * display name, chassis, engine, transmission, front and rear axles, and a list of on-car cameras.
 * Each Make method builds and returns a new object on every call, so a caller can modify what it
 * gets without affecting later results. Both axles start from make_default_axle and then overwrite
 * some of its fields, and the class constants feed values into those builders. The lite axle
 * methods return the same axles as the full ones, and AddExtraObjects adds nothing.
 */
using System.Collections.Generic;
using static PhysicsObjects.OnCarTVCamera;

/// <summary>
/// Every member is an explicit interface implementation, so it can be reached only through an
/// ICarPhysicsData reference, not through an EldoraTruckChassis variable.
/// </summary>
class EldoraTruckChassis : PhysicsObjects.ICarPhysicsData
{


    /// <summary>
    /// FRICT_K1 and FRICT_K2 go into the default axle's frict_k1 and frict_k2, beside frict_load1
    /// 800 and frict_load2 2000; no axle builder replaces them, so both axles share them.
    /// </summary>
    const float FRICT_K1        = 1.46f;
    const float FRICT_K2        = 1.25f;
    const float STIFF_LONG      = 1.6f;
    const float FRICT_LONG      = 1.6f;
    /// <summary>
    /// Copied into magic_b to magic_e of the default axle, so the front and rear axles carry the
    /// same four values.
    /// </summary>
    const float MAGIC_B         = 1.0f;
    const float MAGIC_C         = 1.0f;
    const float MAGIC_D         = 1.0f;
    const float MAGIC_E         = 0.0f;

    /// <summary>
    /// Used only by MakeFrontAxle, and equal to the caster literal already set in
    /// make_default_axle.
    /// </summary>
    const float FRONT_CASTER            = 20.0f;
    const float FRONT_TIRE_STIFF_F      = 1.0f;
    const float FRONT_CAMBER_STIFF_F    = 1.3f;

    const float REAR_CASTER         = 0.0f;
    const float REAR_TIRE_STIFF_F   = 1.0f;
    const float REAR_CAMBER_STIFF_F = 1.3f;

    const float FRONT_RC_HEIGHT     = 0.0f;
    const float REAR_RC_HEIGHT      = 0.0f;


    // rubber parameters
    const float FRONT_RUBBER_HEIGHT     = 2.0f;
    /// <summary>
    /// Despite the FRONT prefix, this rate and FRONT_RUBBER_HEIGHT go into make_default_axle, and
    /// MakeRearAxle never replaces rubber_height or rubber_rate, so changing either one changes the
    /// rear axle too.
    /// </summary>
    const float FRONT_RUBBER_RATE       = 100.0f;

    // tire parameters
    const float FRONT_CAMBER_GRIP_F     = 2.3f;

    // axle parameters
    const float FRONT_TORQUE_STEER      = 1.0f;
    const float FRONT_COMPLIANCE_CAMBER = 0.0f;
    /// <summary>
    /// Used both in make_default_axle and in MakeFrontAxle; MakeRearAxle replaces it with
    /// REAR_ANTI_PITCH, which gives 0.3 instead of 0.1.
    /// </summary>
    const float FRONT_ANTI_PITCH        = 0.1f;
    const float FRONT_BUMP_CAMBER       = 0.0f;
    const float FRONT_BUMP_TOE          = 0.0f;

    const float REAR_TORQUE_STEER       = 1.0f;
    const float REAR_COMPLIANCE_CAMBER  = 0.0f;
    const float REAR_ANTI_PITCH         = 0.3f;

    const float REAR_BUMP_CAMBER        = 0.0f;
    const float REAR_BUMP_TOE           = 0.0f;

    // axle parameters common to both
    const float COMPLIANCE_STEER        = 0.0f;
    /// <summary>
    /// GRIP_FADE and GRIP_FADE_START feed the default axle's grip_fade and grip_fade_start, and
    /// both axles keep those values.
    /// </summary>
    const float GRIP_FADE               = 1.0f;
    const float GRIP_FADE_START         = 15.0f;
    const float GRIP_FADE_STOP          = 20.0f;

    /// <summary>
    /// Passed to the engine's ui_damage_redline, where 8400 sits 400 above the engine redline of
    /// 8000.
    /// </summary>
    const float UI_DAMAGE_REDLINE = 8400.0f;


    string PhysicsObjects.ICarPhysicsData.FriendlyName()
    {
        return "EldoraTruck";
    }


    PhysicsObjects.Chassis PhysicsObjects.ICarPhysicsData.MakeChassis()
    {

        // head_pos y is written as model_offset's y plus 20.826781, which gives 28.913391, so
        // moving model_offset alone leaves the head height where it was and both literals must be
        // edited together. The x extents are symmetric, from -39.3 to 39.3.
        return new PhysicsObjects.Chassis
        {
            mass = 3650.0f,
            mx = 64000.0f,
            my = 64000.0f,
            mz = 10000.0f,

            // front and rear track width
            ftrack = 58.0f,
            rtrack = 58.0f,

            // wheel base
            wheelbase = 112.0f,

            // height of centre of mass above ground
            cm_height = 10.0f,
            netcar_cm_height_adjust = 0.0f,

            //new car thing
            wheel_lock = new CalmeNo.Point2D(0.0f, 35.0f),

            min_extents = new CalmeNo.Point3D(-39.3f, 0.0f, -109.6f),
            max_extents = new CalmeNo.Point3D(39.3f, 48.2f, 92.9f),

            fuel_capacity = 22.0f,

            frontal_area = 19.0f,             // frontal area in square ft

            drag = 0.90000004f,
            cp_height = 18.0f,
            cp_long = 51.0f,

            lat_drag = 0.9f,
            vert_drag = 2.0f,

            front_lift = -0.025f,
            rear_lift = 0.2f,

            fspoiler_lift = new CalmeNo.Point2D(-0.31f,  -0.36f),
            fspoiler_drag = new CalmeNo.Point2D(0.15f,  0.12f),

            rspoiler_lift = new CalmeNo.Point2D(-0.19f, -0.4f),
            rspoiler_drag = new CalmeNo.Point2D(0.076f,  0.16f),

            model_offset = new CalmeNo.Point3D(0.0f, 8.08661f, 0.0f),
            head_pos = new CalmeNo.Point3D(-15.5f, 8.08661f + 20.826781f, -26.0f),
            head_pitch = 0.0f
        };
    }

    /// <summary>
    /// The body is empty, so dst is left exactly as passed and this truck contributes no extra
    /// value-file objects.
    /// </summary>
    void PhysicsObjects.ICarPhysicsData.AddExtraObjects(CValueFileObjectCollection dst)
    {

    }


    PhysicsObjects.Engine PhysicsObjects.ICarPhysicsData.MakeEngine()
    {

        return new PhysicsObjects.Engine()
        {
            power_max   = 395.0f,
            power_rpm   = 6500.0f,
            torque_max  = 330.0f,
            torque_rpm  = 4300.0f,

            redline     = 8000.0f,
            ui_damage_redline = UI_DAMAGE_REDLINE,

            idle_speed  = 800.0f,

            inertia     = 15.0f,
            drag        = 0.045f,

            fuel_consumption = 0.00488f,
            cold_idle_speed = 1500.0f,
            engine_temp = 180.0f,
            oil_pressure = new CalmeNo.Point3D(15.0f, 10.0f, 60.0f)

        };
    }


    PhysicsObjects.Transmission PhysicsObjects.ICarPhysicsData.MakeTransmission()
    {

        return new PhysicsObjects.Transmission()
        {
            num_gears       = 4,
            inertia         = 0.5f,
            drag            = 0.0001f,
            torque_balance  = 1.0f,
            fstiff          = 0.0f,
            rstiff          = 10.0f,

            cstiff          = 0.0f,

            clutch_torque   = 1600.0f,
            clutch_rpm      = 400.0f
        };
    }


    /// <summary>
    /// Common starting point for both axles, returned new on each call so that the front and rear
    /// builders can overwrite fields independently. Both builders reset bump_camber -0.2, bump_toe
    /// -0.4 and compliance_camber 0.6 to 0, so those three defaults never reach an axle from
    /// MakeFrontAxle or MakeRearAxle. Fields that neither builder sets, such as brake_force, bump,
    /// rebound, rate, ride, tire_diameter and width, come unchanged from here for both axles.
    /// </summary>
    static PhysicsObjects.Axle make_default_axle()
    {

        return new PhysicsObjects.Axle()
        {
            anti_pitch          = FRONT_ANTI_PITCH,
            aspect              = 35.0f,
            brake_force         = new CalmeNo.Point2D(0.0f, 3000.0f),
            bump                = new CalmeNo.Point2D(60.0f, 840.0f),
            bump_camber         = -0.2f,
            bump_toe            = -0.4f,
            camber              = new CalmeNo.Point2D(-10.0f, 10.0f),
            camber_grip         = 0.207f,
            camber_peak         = 5.0f,
            camber_stiff        = 0.065f,
            caster              = 20.0f,
            compliance_camber   = 0.6f,
            compliance_steer    = 0.0f,
            damage_impulse      = 0.5f,
            frict_k1            = FRICT_K1,
            frict_k2            = FRICT_K2,
            frict_load1         = 800.0f,
            frict_load2         = 2000.0f,
            friction            = 10.0f,
            grip_fade           = GRIP_FADE,
            grip_fade_start     = GRIP_FADE_START,
            grip_fade_stop      = 20.0f,
            long_frict          = FRICT_LONG,
            long_stiff          = STIFF_LONG,
            magic_b             = MAGIC_B,
            magic_c             = MAGIC_C,
            magic_d             = MAGIC_D,
            magic_e             = MAGIC_E,
            mass                = 20.0f,
            moment              = 350.0f,
            rate                = new CalmeNo.Point2D(200.0f, 600.0f),
            rc_height           = 0.0f,
            rebound             = new CalmeNo.Point2D(60.0f, 840.0f),
            ref_width           = 305.0f,
            removal_impulse     = 0.6f,
            resistance          = 0.11f,
            ride                = new CalmeNo.Point2D(5.0f, 9.0f),
            rubber_height       = FRONT_RUBBER_HEIGHT,
            rubber_rate         = FRONT_RUBBER_RATE,
            solid_axle          = false,
            stiff_c1            = 102.0f,
            stiff_c2            = 158.0f,
            stiff_load1         = 800.0f,
            stiff_load2         = 2000.0f,
            sway                = new CalmeNo.Point2D(0.0f, 800.0f),
            tire_diameter       = 28.0f,
            toe                 = new CalmeNo.Point2D(-4.0f, 4.0f),
            torque_steer        = 1.0f,
            trackbar_split      = 0.0f,
            width               = 305.0f,
        };
    }


    PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeFrontAxle()
    {
        // Most assignments below repeat the default values; the front axle ends up differing from
        // make_default_axle only in bump_camber, bump_toe and compliance_camber, all set to 0.
        var a = make_default_axle();
        a.anti_pitch = FRONT_ANTI_PITCH;
        a.bump_camber = 0.0f;
        a.bump_toe = 0.0f;
        a.camber = new CalmeNo.Point2D(-10.0f, 10.0f);
        a.caster = FRONT_CASTER;
        a.compliance_camber = 0.0f;
        a.mass = 20.0f;
        a.rc_height = FRONT_RC_HEIGHT;
        a.solid_axle = false;
        a.stiff_c1 = 102.0f;
        a.stiff_c2 = 158.0f;
        a.sway = new CalmeNo.Point2D(0.0f, 800.0f);
        a.toe = new CalmeNo.Point2D(-4.0f, 4.0f);
        a.torque_steer = FRONT_TORQUE_STEER;
        return a;
    }


    PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeRearAxle()
    {
        // Turns the default into a solid rear axle with anti_pitch 0.3, a camber range of ±1.5
        // instead of ±10, caster 0, mass 24, stiff_c1 and stiff_c2 of 103.2 and 157.7, a sway
        // upper value of 50 instead of 800 and a toe range of ±0.5 instead of ±4.
        var a = make_default_axle();
        a.anti_pitch = REAR_ANTI_PITCH;
        a.bump_camber = 0.0f;
        a.bump_toe = 0.0f;
        a.camber = new CalmeNo.Point2D(-1.5f, 1.5f);
        a.caster = REAR_CASTER;
        a.compliance_camber = 0.0f;
        a.mass = 24.0f;
        a.rc_height = REAR_RC_HEIGHT;
        a.solid_axle = true;
        a.stiff_c1 = 103.2f;
        a.stiff_c2 = 157.7f;
        a.sway = new CalmeNo.Point2D(0.0f, 50.0f);
        a.toe = new CalmeNo.Point2D(-0.5f, 0.5f);
        a.torque_steer = REAR_TORQUE_STEER;
        a.trackbar_split = 0.0f;
        return a;
    }


    PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeLiteRearAxle()
    {
        // The cast is needed because MakeRearAxle is an explicit interface member and can't be
        // called on this directly, so the lite rear axle is identical to the full one and newly
        // built on each call.
        PhysicsObjects.ICarPhysicsData a = (PhysicsObjects.ICarPhysicsData)this;
        return a.MakeRearAxle();
    }


    PhysicsObjects.Axle PhysicsObjects.ICarPhysicsData.MakeLiteFrontAxle()
    {
        // Uses the same delegation as the lite rear axle, so the lite front axle equals
        // MakeFrontAxle's result.
        PhysicsObjects.ICarPhysicsData a = (PhysicsObjects.ICarPhysicsData)this;
        return a.MakeFrontAxle();
    }


    List<PhysicsObjects.OnCarTVCamera> PhysicsObjects.ICarPhysicsData.GetOnCarTVCameras()
    {

        // Returns five cameras in a new list on each call, and callers see them in this order.
        // CarGFX resolves without a prefix through the using static import of OnCarTVCamera, and
        // the last argument passes Shell, Cockpit or None for each view.
        return new List<PhysicsObjects.OnCarTVCamera>
        {

            //  TV low left of front bumper
            new PhysicsObjects.OnCarTVCamera
            (
                new CalmeNo.Point3D(0.25f, 1.35f, -0.1f), new CalmeNo.Point3D(0.0f, 0.0f, 0.0f), 70.0f, -25.0f, 25.0f, CarGFX.Shell
            ),

            //  TV behind front wheels
            new PhysicsObjects.OnCarTVCamera
            (
                new CalmeNo.Point3D(0.1f, 0.0f, 1.9f), new CalmeNo.Point3D(0.0f, 0.0f, 0.0f), 70.0f, -25.0f, 25.0f, CarGFX.None
            ),


            //  The cockpit camera.
            new PhysicsObjects.OnCarTVCamera
            (
                new CalmeNo.Point3D(-0.4f, 0.72f, -0.5f), new CalmeNo.Point3D(2.0f, 0.0f, 0.0f), 50.0f, 0.0f, 0.0f, CarGFX.Cockpit
            ),

            //  Centre cockpit camera.
            new PhysicsObjects.OnCarTVCamera
            (
                new CalmeNo.Point3D(0.0f, 0.75f, -0.75f), new CalmeNo.Point3D(1f, -12.0f, 0.0f), 35.0f, 0.0f, 0.0f, CarGFX.Cockpit
            ),

            //  View back.
            new PhysicsObjects.OnCarTVCamera
            (
                new CalmeNo.Point3D(-0.2f, 0.5f, -2.2f), new CalmeNo.Point3D(0.0f, 180.0f, 0.0f), 75.0f, -25.0f, 25.0f, CarGFX.None
        )
        };
    }
}
