/*
 * Supplies three fixed garage setups for one track and league pairing: a default, an advanced and
 * an AI setup, each returned through the ID2DCarSetups interface. Each method builds a new
 * GarageSetup, fills the fields it sets with literal values and returns it. No state is shared
 * between calls, so a caller may change the result freely. All three share gearing, final drive,
 * fuel level and zeroed trim, tilt, reserved and qualify-time fields. They differ mainly in sway
 * bar, ride height, tire pressure, weight and track bar values.
 */
using System;
using PhysicsObjects;
using UnityEngine;
using CalmeNo;
using Object = System.Object;
using Random = System.Random;
using GarageSetup = NHostData.GarageSetup;

namespace GarneVio
{
    /// <summary>
    /// The setup methods are explicit interface implementations, so they can be reached only
    /// through an ID2DCarSetups reference, not through a variable typed as this class. The class
    /// holds no fields, so one instance can serve any number of callers.
    /// </summary>
    public class Watkins_GlenXfinityTrackData    :       ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        public Watkins_GlenXfinityTrackData(){}

        /// <summary>
        /// Builds the baseline setup. Its values match GetAdvancedSetup except for front.swaybar
        /// (0.5861816 here, 0.4358063 there), nose_weight (0.51 against 0.5) and the track bars (2
        /// against 4). Keep the shared fields of the two in step when editing either one.
        /// </summary>
        GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            GarageSetup tmp = new GarageSetup();
            
            tmp.front.swaybar = 0.5861816f;
            tmp.front.toe = 0.525f;
            tmp.front.height = 0.0625f;
            tmp.front.spoiler = 0.35f;
            
            // 1.25f/20f is evaluated at compile time to 0.0625, the same value as the ride heights
            // here.
            tmp.rear.swaybar = 1.25f/20f;
            tmp.rear.toe = 0.6f;
            tmp.rear.height = 0.0625f;
            tmp.rear.spoiler = 1;
            
            tmp.wheel_lf.spring = 0.55f;
            tmp.wheel_lf.bump = 0.5f;
            tmp.wheel_lf.rebound = 0.3333333f;
            tmp.wheel_lf.camber = 0.41f;
            tmp.wheel_lf.tire_pressure = 21.5f;
            
            tmp.wheel_rf.spring = 0.55f;
            tmp.wheel_rf.bump = 0.5f;
            tmp.wheel_rf.rebound = 0.3333333f;
            tmp.wheel_rf.camber = 0.41f;
            tmp.wheel_rf.tire_pressure = 21.5f;
            
            tmp.wheel_lr.spring = 0.35f;
            tmp.wheel_lr.bump = 0.3333333f;
            tmp.wheel_lr.rebound = 0.5f;
            tmp.wheel_lr.camber = 0.25f;
            tmp.wheel_lr.tire_pressure = 20f;
            
            tmp.wheel_rr.spring = 0.35f;
            tmp.wheel_rr.bump = 0.3333333f;
            tmp.wheel_rr.rebound = 0.5f;
            tmp.wheel_rr.camber = 0.25f;
            tmp.wheel_rr.tire_pressure = 20f;

            tmp.wheel_lock = 0.2857143f;
            tmp.brake_bias = 0.85f;

            // Gear values and rear_end_ratio are identical in all three setups. A gearing change
            // here must be repeated in GetAdvancedSetup and GetAISetup if they are to stay
            // matched.
            tmp.gearbox_0 = 2.8f;
            tmp.gearbox_1 = 1.8f;
            tmp.gearbox_2 = 1.3f;
            tmp.gearbox_3 = 1f;
            tmp.gearbox_4 = 0.6f;
            tmp.gearbox_5 = 0.2f;
            tmp.gearbox_6 = 0.5f;
            tmp.rear_end_ratio = 3.7f;

            tmp.wedge = 0.5f;
            tmp.left_weight = 0.5f;
            tmp.nose_weight = 0.51f;
            tmp.fuel_level = 22f;
            tmp.trim = 0f;

            tmp.trackbar_l = 2f;
            tmp.trackbar_r = 2f;
            tmp.tilt = 0f;
            
            tmp.reserved0 = 0f;
            tmp.reserved1 = 0f;
            
            tmp.qualify_time = 0f;
            return tmp;
        }
        
        /// <summary>
        /// Returns the advanced variant. It differs from the default only in a lower front sway bar
        /// value, a nose_weight of exactly 0.5 and track bars raised to 4.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            GarageSetup tmp = new GarageSetup();
            
            tmp.front.swaybar = 0.4358063f;
            tmp.front.toe = 0.525f;
            tmp.front.height = 0.0625f;
            tmp.front.spoiler = 0.35f;
            
            // Evaluates to 0.0625, as in GetDefaultSetup.
            tmp.rear.swaybar = 1.25f/20f;
            tmp.rear.toe = 0.6f;
            tmp.rear.height = 0.0625f;
            tmp.rear.spoiler = 1;
            
            tmp.wheel_lf.spring = 0.55f;
            tmp.wheel_lf.bump = 0.5f;
            tmp.wheel_lf.rebound = 0.3333333f;
            tmp.wheel_lf.camber = 0.41f;
            tmp.wheel_lf.tire_pressure = 21.5f;
            
            tmp.wheel_rf.spring = 0.55f;
            tmp.wheel_rf.bump = 0.5f;
            tmp.wheel_rf.rebound = 0.3333333f;
            tmp.wheel_rf.camber = 0.41f;
            tmp.wheel_rf.tire_pressure = 21.5f;
            
            tmp.wheel_lr.spring = 0.35f;
            tmp.wheel_lr.bump = 0.3333333f;
            tmp.wheel_lr.rebound = 0.5f;
            tmp.wheel_lr.camber = 0.25f;
            tmp.wheel_lr.tire_pressure = 20f;
            
            tmp.wheel_rr.spring = 0.35f;
            tmp.wheel_rr.bump = 0.3333333f;
            tmp.wheel_rr.rebound = 0.5f;
            tmp.wheel_rr.camber = 0.25f;
            tmp.wheel_rr.tire_pressure = 20f;

            tmp.wheel_lock = 0.2857143f;
            tmp.brake_bias = 0.85f;

            tmp.gearbox_0 = 2.8f;
            tmp.gearbox_1 = 1.8f;
            tmp.gearbox_2 = 1.3f;
            tmp.gearbox_3 = 1f;
            tmp.gearbox_4 = 0.6f;
            tmp.gearbox_5 = 0.2f;
            tmp.gearbox_6 = 0.5f;
            tmp.rear_end_ratio = 3.7f;

            tmp.wedge = 0.5f;
            tmp.left_weight = 0.5f;
            tmp.nose_weight = 0.5f;
            tmp.fuel_level = 22f;
            tmp.trim = 0f;

            tmp.trackbar_l = 4f;
            tmp.trackbar_r = 4f;
            tmp.tilt = 0f;
            
            tmp.reserved0 = 0f;
            tmp.reserved1 = 0f;
            
            tmp.qualify_time = 0f;
            return tmp;
        }
        
        /// <summary>
        /// Builds the setup for AI cars, which departs from the other two almost everywhere. Ride
        /// heights are 0.25 instead of 0.0625, tire pressures run 28 to 29.75 instead of 20 to
        /// 21.5, and springs are stiffer. Rear sway bar and track bars are zero, wheel_lock is
        /// larger and brake bias is 0.8.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAISetup()
        {
            GarageSetup tmp = new GarageSetup();
            
            tmp.front.swaybar = 0.772476f;
            tmp.front.toe = 0.525f;
            tmp.front.height = 0.25f;
            tmp.front.spoiler = 0.4f;
            
            tmp.rear.swaybar = 0f;
            tmp.rear.toe = 0.5f;
            tmp.rear.height = 0.25f;
            tmp.rear.spoiler = 1;
            
            tmp.wheel_lf.spring = 0.875f;
            tmp.wheel_lf.bump = 0.5f;
            tmp.wheel_lf.rebound = 0.525641f;
            // Unlike the other setups, the two front wheels differ from each other here: camber is
            // 0.39 against 0.41, and pressure is 29.75 against 29.
            tmp.wheel_lf.camber = 0.39f;
            tmp.wheel_lf.tire_pressure = 29.75f;
            
            tmp.wheel_rf.spring = 0.875f;
            tmp.wheel_rf.bump = 0.5f;
            tmp.wheel_rf.rebound = 0.525641f;
            tmp.wheel_rf.camber = 0.41f;
            tmp.wheel_rf.tire_pressure = 29f;
            
            tmp.wheel_lr.spring = 0.775f;
            tmp.wheel_lr.bump = 0.294872f;
            tmp.wheel_lr.rebound = 0.333333f;
            tmp.wheel_lr.camber = 0.266667f;
            tmp.wheel_lr.tire_pressure = 28f;
            
            tmp.wheel_rr.spring = 0.775f;
            tmp.wheel_rr.bump = 0.294872f;
            tmp.wheel_rr.rebound = 0.333333f;
            tmp.wheel_rr.camber = 0.266667f;
            tmp.wheel_rr.tire_pressure = 28f;

            tmp.wheel_lock = 0.610865f;
            tmp.brake_bias = 0.8f;

            tmp.gearbox_0 = 2.8f;
            tmp.gearbox_1 = 1.8f;
            tmp.gearbox_2 = 1.3f;
            tmp.gearbox_3 = 1f;
            tmp.gearbox_4 = 0.6f;
            tmp.gearbox_5 = 0.2f;
            tmp.gearbox_6 = 0.5f;
            tmp.rear_end_ratio = 3.7f;

            // wedge and left_weight sit just below 0.5 (0.499997 and 0.499998) rather than exactly
            // at it.
            tmp.wedge = 0.499997f;
            tmp.left_weight = 0.499998f;
            tmp.nose_weight = 0.502f;
            tmp.fuel_level = 22f;
            tmp.trim = 0f;

            tmp.trackbar_l = 0f;
            tmp.trackbar_r = 0f;
            tmp.tilt = 0f;
            
            tmp.reserved0 = 0f;
            tmp.reserved1 = 0f;
            
            tmp.qualify_time = 0f;
            return tmp;
        }
    }
}
