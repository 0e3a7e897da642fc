/*
 * Declares plain serializable field holders for chassis, body aerodynamics, engine, transmission
 * and axle settings, plus an on-car TV camera class and a creator that fills a value-file
 * collection. PhysicsVALCreator asks an ICarPhysicsData for each part under a fixed name and then
 * lets it add its own extras, so the objects reach the collection through that interface instead
 * of being built here. None of these classes computes anything except OnCarTVCamera, which turns
 * one enum value into two flags.
 */
using System;
using CalmeNo;
using UnityEngine;

namespace PhysicsObjects
{
    /// <summary>
    /// Besides mass, track, wheelbase and extents, Chassis repeats all twelve aerodynamic fields of
    /// Body, frontal_area through rspoiler_drag, under the same names and types; the two copies are
    /// separate fields and setting one does not change the other.
    /// </summary>
    [Serializable]
    public class Chassis
    {
        public float mass;
        public float mx, my, mz;
        public float ftrack;
        public float rtrack;
        public float wheelbase;

        public float cm_height;
        public float netcar_cm_height_adjust;

        public Point2D wheel_lock;

        public Point3D min_extents;
        public Point3D max_extents;

        public float fuel_capacity;

        public float frontal_area;
        public float drag;
        public float cp_height;
        public float cp_long;
        public float lat_drag;
        public float vert_drag;
        public float front_lift;
        public float rear_lift;
        public Point2D fspoiler_lift;
        public Point2D fspoiler_drag;
        public Point2D rspoiler_lift;
        public Point2D rspoiler_drag;

        public Point3D model_offset;

        public float intercar_friction;

        public Point3D hood_sideways_look_offset;

        public Point3D head_pos;
        public float head_pitch;

        public Point3D collision_offset;
        public Point3D collision_expansion;
        public float max_arm_y_lf;
        public float max_arm_y_lr;
        public float max_arm_y_rf;
        public float max_arm_y_rr;

        /// <summary>
        /// As an array field it stays null until assigned, unlike the single-value fields around
        /// it.
        /// </summary>
        public Point3D[] collision_extra_points;
    }

    [Serializable]
    public class Body
    {
        public float frontal_area;
        public float drag;
        public float cp_height;
        public float cp_long;
        public float lat_drag;
        public float vert_drag;
        public float front_lift;
        public float rear_lift;
        public Point2D fspoiler_lift;
        public Point2D fspoiler_drag;
        public Point2D rspoiler_lift;
        public Point2D rspoiler_drag;
    }

    [Serializable]
    public class Engine
    {
        public float power_max;
        public float power_rpm;
        public float torque_max;
        public float torque_rpm;
        public float redline;
        public float idle_speed;
        public float inertia;
        public float drag;
        public float fuel_consumption;
        public float cold_idle_speed;
        public float engine_temp;
        public Point3D oil_pressure;
        public float ui_damage_redline;
    }

    [Serializable]
    public class Transmission
    {
        public int num_gears;
        public float inertia;
        public float drag;
        public float torque_balance;
        public float fstiff;
        public float rstiff;
        public float cstiff;
        public float clutch_torque;
        public float clutch_rpm;
    }

    /// <summary>
    /// A flat set of per-axle numbers with no logic: solid_axle is its only bool field, and every
    /// other field is a float or a Point2D, all public and set directly by whoever builds it.
    /// </summary>
    [Serializable]
    public class Axle
    {
        public Point2D camber;
        public Point2D toe;
        public Point2D ride;
        public float caster;
        public float anti_pitch;
        public float rc_height;
        public float trackbar_split;
        public float bump_camber;
        public float bump_toe;
        public float compliance_steer;
        public float compliance_camber;
        public float torque_steer;
        public bool solid_axle;
        public float damage_impulse;
        public float removal_impulse;
        public Point2D rate;
        public Point2D sway;
        public Point2D bump;
        public Point2D rebound;
        public float rubber_rate;
        public float rubber_height;
        public float resistance;
        public float friction;
        public float tire_diameter;
        public float aspect;
        public float width;
        public float mass;
        public float moment;
        public float ref_width;
        public float grip_fade_start;
        public float grip_fade_stop;
        public float grip_fade;
        public float magic_b;
        public float magic_c;
        public float magic_d;
        public float magic_e;
        public float frict_load1;
        public float frict_k1;
        public float frict_load2;
        public float frict_k2;
        public float stiff_load1;
        public float stiff_c1;
        public float stiff_load2;
        public float stiff_c2;
        public float camber_stiff;
        public float camber_grip;
        public float camber_peak;
        public float long_stiff;
        public float long_frict;
        public Point2D brake_force;

        public float asymmetric_temp_wear_min_temp_diff;
        public float asymmetric_temp_wear_max_temp_diff;
        public float asymmetric_temp_wear_f;
    }

    /// <summary>
    /// Unlike the classes above, this one carries no Serializable attribute. The parameterless
    /// constructor leaves every field at its default, so both show flags start false.
    /// </summary>
    public class OnCarTVCamera
    {
        public enum CarGFX
        {
            Cockpit = 0,
            Shell = 1,
            None = 2
        }

        public Point3D pos;
        public Point3D rot;

        public float fov;

        public float look_min;
        public float look_max;

        public bool show_cockpit;
        public bool show_car_shell;

        public OnCarTVCamera()
        {
        }

        public OnCarTVCamera(Point3D _pos, Point3D _rot, float _fov, float _look_min, float _look_max, CarGFX gfx)
        {
            pos = _pos;
            rot = _rot;
            fov = _fov;
            look_min = _look_min;
            look_max = _look_max;
            // Each enum value maps to at most one flag: Cockpit sets only show_cockpit, Shell sets
            // only show_car_shell, and None leaves both false, so this constructor never sets both
            // true.
            show_cockpit = gfx == OnCarTVCamera.CarGFX.Cockpit;
            show_car_shell = gfx == OnCarTVCamera.CarGFX.Shell;
        }
    }

    public class PhysicsVALCreator
    {

        /// <summary>
        /// Calls the Make methods of cpd in this fixed order and stores each result under its name,
        /// from Chassis to Engine. AddExtraObjects runs last and receives the same collection, so
        /// it runs after the seven standard entries are in place. Returns the concrete collection
        /// type, whereas the other makers return the interface.
        /// </summary>
        public static CValueFileObjectCollection MakePhysicsVAL(string collection_name, ICarPhysicsData cpd)
        {
            CValueFileObjectCollection collection = new CValueFileObjectCollection(collection_name);

            collection.AddObject("Chassis", cpd.MakeChassis());
            collection.AddObject("Transmission", cpd.MakeTransmission());
            collection.AddObject("Front", cpd.MakeFrontAxle());
            collection.AddObject("Rear", cpd.MakeRearAxle());
            collection.AddObject("FrontLite", cpd.MakeLiteFrontAxle());
            collection.AddObject("RearLite", cpd.MakeLiteRearAxle());
            collection.AddObject("Engine", cpd.MakeEngine());

            cpd.AddExtraObjects(collection);

            return collection;
        }
    }
}
