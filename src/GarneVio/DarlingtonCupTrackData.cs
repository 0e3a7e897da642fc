/*
 * Builds three fixed garage setups for the Cup league at Darlington: a default setup, an advanced
 * setup and one for AI cars, each returned from its own ID2DCarSetups method. The class holds no
 * fields, so every call is independent and the calls can come in any order. The default and
 * advanced setups differ only in front swaybar, three of the four wheel springs and the two
 * trackbar values, while the AI setup differs from both in most fields. Against the Truck and
 * Xfinity classes, Cup uses a rear_end_ratio of 3.5 in its player setups and a tilt of 1.5 in its
 * AI setup.
 */
using UnityEngine;
using DORNEMEX;

namespace GarneVio
{
	/// <summary>
	/// The setup methods are explicit ID2DCarSetups implementations, so they can be reached only
	/// through a reference typed as that interface, not through a DarlingtonCupTrackData variable.
	/// </summary>
	public class DarlingtonCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// There is no state to initialise, so any two instances return identical setups.
        /// </summary>
        public DarlingtonCupTrackData()
        {

        }

        /// <summary>
        /// Fills a freshly constructed GarageSetup from constants and returns it; fields not named
        /// here keep whatever the GarageSetup construction gives them.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup setup;
            // A new object on each call means a caller that edits the returned setup cannot change
            // what later calls return.
            setup = new NHostData.GarageSetup();
            // Front swaybar is one of the fields separating this setup from GetAdvancedSetup,
            // which uses 0.6752603 here.
            setup.front.swaybar = 0.7724762f;
            setup.front.toe = 0.525f;
            setup.front.height = 0.03125f;
            setup.front.spoiler = 0.4f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0.03125f;
            setup.rear.spoiler = 1f;
            // Springs run 0.625, 0.4, 0.25 and 0.375 for LF, RF, LR and RR; GetAdvancedSetup keeps
            // LF and raises the other three to 0.4375, 0.3 and 0.425.
            setup.wheel_lf.spring = 0.625f;
            setup.wheel_lf.bump = 0.5f;
            setup.wheel_lf.rebound = 0.375f;
            setup.wheel_lf.camber = 0.6f;
            // Left tires are set to 19 and right tires to 50 at the front and 49.5 at the rear,
            // the same pressures GetAdvancedSetup uses.
            setup.wheel_lf.tire_pressure = 19f;
            setup.wheel_rf.spring = 0.4f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.375f;
            setup.wheel_rf.camber = 0.39f;
            setup.wheel_rf.tire_pressure = 50f;
            setup.wheel_lr.spring = 0.25f;
            setup.wheel_lr.bump = 0.375f;
            setup.wheel_lr.rebound = 0.5f;
            setup.wheel_lr.camber = 0.433333f;
            setup.wheel_lr.tire_pressure = 19f;
            setup.wheel_rr.spring = 0.375f;
            setup.wheel_rr.bump = 0.375f;
            setup.wheel_rr.rebound = 0.5f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 49.5f;
            setup.wheel_lock = 0.285714f;
            setup.brake_bias = 0.7f;
            // The seven gearbox slots hold the same ratios in all three setups of this class.
            setup.gearbox_0 = 3.4f;
            setup.gearbox_1 = 2.4f;
            setup.gearbox_2 = 1.5f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            // 3.5 here and in GetAdvancedSetup, while the AI setup below and the Truck and Xfinity
            // player setups use 3.55.
            setup.rear_end_ratio = 3.5f;
            setup.wedge = 0.495f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 0f;
            setup.trim = 0.125f;
            // Trackbars are 5 and 7 here against 6 and 8 in GetAdvancedSetup; this pair and the
            // swaybar and springs are the only fields that separate the two player setups.
            setup.trackbar_l = 5f;
            setup.trackbar_r = 7f;
            setup.tilt = 0f;
            // The reserved slots and qualify_time are written as zero explicitly instead of being
            // left to the constructor.
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// Repeats the construction of GetDefaultSetup with its own constants; nothing is shared
        /// between the methods, so changing a common value such as camber or gearing means editing
        /// each method.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup setup;
            setup = new NHostData.GarageSetup();
            // Lower than the 0.7724762 in GetDefaultSetup.
            setup.front.swaybar = 0.6752603f;
            setup.front.toe = 0.525f;
            setup.front.height = 0.03125f;
            setup.front.spoiler = 0.4f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0.03125f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.625f;
            setup.wheel_lf.bump = 0.5f;
            setup.wheel_lf.rebound = 0.375f;
            setup.wheel_lf.camber = 0.6f;
            setup.wheel_lf.tire_pressure = 19f;
            // First of the three stiffer springs relative to the default setup; LF stays at 0.625.
            setup.wheel_rf.spring = 0.4375f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.375f;
            setup.wheel_rf.camber = 0.39f;
            setup.wheel_rf.tire_pressure = 50f;
            setup.wheel_lr.spring = 0.3f;
            setup.wheel_lr.bump = 0.375f;
            setup.wheel_lr.rebound = 0.5f;
            setup.wheel_lr.camber = 0.433333f;
            setup.wheel_lr.tire_pressure = 19f;
            setup.wheel_rr.spring = 0.425f;
            setup.wheel_rr.bump = 0.375f;
            setup.wheel_rr.rebound = 0.5f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 49.5f;
            setup.wheel_lock = 0.285714f;
            setup.brake_bias = 0.7f;
            setup.gearbox_0 = 3.4f;
            setup.gearbox_1 = 2.4f;
            setup.gearbox_2 = 1.5f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.5f;
            setup.wedge = 0.495f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 0f;
            setup.trim = 0.125f;
            setup.trackbar_l = 6f;
            setup.trackbar_r = 8f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// Differs from the two player setups in ride height, swaybars, front spoiler, springs,
        /// dampers, front cambers, pressures, wheel lock, brake bias, wedge, nose weight, fuel,
        /// trim, trackbars and tilt; toe, rear cambers, left_weight, rear spoiler and the gearbox
        /// stay the same.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup setup;
            setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.316406f;
            setup.front.toe = 0.525f;
            // Ride heights are 0 here against 0.03125 in the player setups.
            setup.front.height = 0f;
            setup.front.spoiler = 0.5f;
            setup.rear.swaybar = 0.0625f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.7f;
            setup.wheel_lf.bump = 0.320513f;
            setup.wheel_lf.rebound = 0.346154f;
            setup.wheel_lf.camber = 0.66f;
            setup.wheel_lf.tire_pressure = 26.5f;
            setup.wheel_rf.spring = 0.975f;
            setup.wheel_rf.bump = 0.358974f;
            setup.wheel_rf.rebound = 0.397436f;
            setup.wheel_rf.camber = 0.325f;
            setup.wheel_rf.tire_pressure = 31.75f;
            setup.wheel_lr.spring = 0.55f;
            setup.wheel_lr.bump = 0.230769f;
            setup.wheel_lr.rebound = 0.282051f;
            setup.wheel_lr.camber = 0.433333f;
            setup.wheel_lr.tire_pressure = 27f;
            setup.wheel_rr.spring = 0.725f;
            setup.wheel_rr.bump = 0.25641f;
            setup.wheel_rr.rebound = 0.294872f;
            setup.wheel_rr.camber = 0.3f;
            setup.wheel_rr.tire_pressure = 31f;
            // Wheel lock 0.610865 and brake bias 0.75 against 0.285714 and 0.7 in the player
            // setups.
            setup.wheel_lock = 0.610865f;
            setup.brake_bias = 0.75f;
            setup.gearbox_0 = 3.4f;
            setup.gearbox_1 = 2.4f;
            setup.gearbox_2 = 1.5f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.55f;
            setup.wedge = 0.49f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.505f;
            // Only setup in this class with a nonzero fuel_level; the player setups start at 0.
            setup.fuel_level = 22f;
            setup.trim = 0f;
            setup.trackbar_l = 0f;
            setup.trackbar_r = 0f;
            // The Cup AI setup is the only one among the three Darlington classes with a nonzero
            // tilt; Truck and Xfinity set 0.
            setup.tilt = 1.5f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }
    }
}
