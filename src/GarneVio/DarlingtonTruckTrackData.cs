/*
 * Provides the Truck league's three garage setups for Darlington, a default, an advanced and an AI
 * setup, each built new from constants by an explicit ID2DCarSetups method. No field is kept
 * between calls, so the methods are independent of each other and of call order. The values match
 * DarlingtonXfinityTrackData field for field and differ from the Cup class only in a
 * rear_end_ratio of 3.55 in the player setups and an AI tilt of 0. Between themselves, the default
 * and advanced setups differ only in front swaybar, the RF, LR and RR springs and the trackbars.
 */
using UnityEngine;
using DORNEMEX;

namespace GarneVio
{
	/// <summary>
	/// Setup methods are explicit interface members, callable only through an ID2DCarSetups
	/// reference.
	/// </summary>
	public class DarlingtonTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Nothing to initialise; the class keeps no state.
        /// </summary>
        public DarlingtonTruckTrackData()
        {

        }

        /// <summary>
        /// Returns a new GarageSetup each call, so edits a caller makes to it never reach the next
        /// caller; fields not assigned below keep the GarageSetup construction values.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            NHostData.GarageSetup setup;
            setup = new NHostData.GarageSetup();
            // GetAdvancedSetup softens this to 0.6752603; the rest of the front and rear aero and
            // ride-height block is the same in both.
            setup.front.swaybar = 0.7724762f;
            setup.front.toe = 0.525f;
            setup.front.height = 0.03125f;
            setup.front.spoiler = 0.4f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0.03125f;
            setup.rear.spoiler = 1f;
            // LF spring 0.625 is the same in both player setups; RF 0.4, LR 0.25 and RR 0.375
            // become 0.4375, 0.3 and 0.425 in GetAdvancedSetup.
            setup.wheel_lf.spring = 0.625f;
            setup.wheel_lf.bump = 0.5f;
            setup.wheel_lf.rebound = 0.375f;
            setup.wheel_lf.camber = 0.6f;
            // Left tires at 19 and right tires at 50 front, 49.5 rear, unchanged in
            // GetAdvancedSetup.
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
            // Gearbox ratios are identical across all three setups here and in the other two
            // Darlington classes.
            setup.gearbox_0 = 3.4f;
            setup.gearbox_1 = 2.4f;
            setup.gearbox_2 = 1.5f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            // 3.55 in every setup of this class; the Cup class uses 3.5 in its player setups.
            setup.rear_end_ratio = 3.55f;
            setup.wedge = 0.495f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 0f;
            setup.trim = 0.125f;
            // Trackbars 5 and 7 here, 6 and 8 in GetAdvancedSetup.
            setup.trackbar_l = 5f;
            setup.trackbar_r = 7f;
            setup.tilt = 0f;
            // Reserved slots and qualify_time are set to zero explicitly.
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// Same build as GetDefaultSetup with its own copy of every constant, so a change meant for
        /// both player setups has to be made in both methods.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            NHostData.GarageSetup setup;
            setup = new NHostData.GarageSetup();
            // Softer front swaybar than the default's 0.7724762.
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
            // Stiffer RF spring than the default's 0.4; LR and RR below are raised too.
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
            setup.rear_end_ratio = 3.55f;
            setup.wedge = 0.495f;
            setup.left_weight = 0.542f;
            setup.nose_weight = 0.5f;
            setup.fuel_level = 0f;
            setup.trim = 0.125f;
            // Trackbars one step higher on each side than GetDefaultSetup's 5 and 7.
            setup.trackbar_l = 6f;
            setup.trackbar_r = 8f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// Separate setup for AI cars; it shares toe, rear cambers, left_weight, rear spoiler,
        /// gearbox and rear_end_ratio with the player setups and changes most other fields.
        /// </summary>
        NHostData.GarageSetup ID2DCarSetups.GetAISetup()
        {
            NHostData.GarageSetup setup;
            setup = new NHostData.GarageSetup();
            setup.front.swaybar = 0.316406f;
            setup.front.toe = 0.525f;
            // Ride heights are 0 here, against 0.03125 in the player setups.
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
            // Wheel lock 0.610865 and brake bias 0.75, against 0.285714 and 0.7 for players.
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
            // The AI setup starts with fuel_level 22; both player setups start at 0.
            setup.fuel_level = 22f;
            setup.trim = 0f;
            setup.trackbar_l = 0f;
            setup.trackbar_r = 0f;
            // Tilt is 0 here, where the Cup AI setup uses 1.5.
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }
    }
}
