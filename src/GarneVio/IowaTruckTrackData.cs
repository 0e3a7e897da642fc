/*
 * Builds the three garage setups this track data object hands out: a default, an advanced and an
 * AI setup. Each method is an explicit ID2DCarSetups implementation, so it can only be reached
 * through a reference of that interface type. Every call builds a new GarageSetup from literal
 * values, so a caller may change the setup it gets without affecting later calls. The class has no
 * fields, so the methods share no state and can be called in any order.
 */
using NHostData;
using UnityEngine;
namespace GarneVio
{
    /// <summary>
    /// Serves both as league-specific track data and as its own car-setup source, so code holding
    /// it as ID2DLeagueSpecificTrackData can cast it to ID2DCarSetups to reach the setups.
    /// </summary>
    public class IowaTruckTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Takes no arguments and sets nothing, so every instance behaves the same.
        /// </summary>
        public IowaTruckTrackData()
        {
        }
        /// <summary>
        /// Default setup. Tire pressures differ by side: 12 on both left wheels against 30.5 on the
        /// right front and 30 on the right rear. Springs and camber also differ left to right, e.g.
        /// front springs are 0.625 left and 0.375 right.
        /// </summary>
        GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            // The nested form front = { ... } sets members on the value GarageSetup already holds
            // in front rather than assigning a new one. GarageSetup itself must therefore supply
            // front, rear and the four wheel members, and any member not named here keeps what
            // GarageSetup gives it.
            return new GarageSetup
            {
                front = 
                {
                    swaybar = 0.5074226f,
                    toe = 0.525f,
                    height = 0.03125f,
                    spoiler = 0.4f
                },
                rear = 
                {
                    swaybar = 0f,
                    toe = 0.5f,
                    height = 0.03125f,
                    spoiler = 1f
                },
                wheel_lf = 
                {
                    spring = 0.625f,
                    bump = 0.5f,
                    rebound = 0.375f,
                    camber = 0.605f,
                    tire_pressure = 12f
                },
                wheel_rf = 
                {
                    spring = 0.375f,
                    bump = 0.5f,
                    rebound = 0.375f,
                    camber = 0.38f,
                    tire_pressure = 30.5f
                },
                wheel_lr = 
                {
                    spring = 0.325f,
                    bump = 0.375f,
                    rebound = 0.5f,
                    camber = 0.5f,
                    tire_pressure = 12f
                },
                wheel_rr = 
                {
                    spring = 0.6f,
                    bump = 0.375f,
                    rebound = 0.5f,
                    camber = 0.333333f,
                    tire_pressure = 30f
                },
                wheel_lock = 0.2857143f,
                brake_bias = 0.7f,
                gearbox_0 = 3f,
                gearbox_1 = 2.2f,
                gearbox_2 = 1.6f,
                gearbox_3 = 1f,
                gearbox_4 = 0.6f,
                gearbox_5 = 0.2f,
                gearbox_6 = 0.5f,
                rear_end_ratio = 4f,
                wedge = 0.5f,
                left_weight = 0.542f,
                nose_weight = 0.501f,
                fuel_level = 22f,
                trim = 0.15f,
                trackbar_l = 3.5f,
                trackbar_r = 5.5f,
                tilt = 0f,
                reserved0 = 0f,
                reserved1 = 0f,
                qualify_time = 0f
            };
        }

        /// <summary>
        /// Advanced setup: identical to the default except for three values. nose_weight is 0.495
        /// instead of 0.501, and trackbar_l and trackbar_r are 5.5 and 7.5 instead of 3.5 and 5.5,
        /// so both rise by 2 and keep their gap of 2.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            // Repeats every default value in full rather than starting from GetDefaultSetup, so a
            // change meant for both setups must be made in both initializers.
            return new GarageSetup
            {
                front = 
                {
                    swaybar = 0.5074226f,
                    toe = 0.525f,
                    height = 0.03125f,
                    spoiler = 0.4f
                },
                rear = 
                {
                    swaybar = 0f,
                    toe = 0.5f,
                    height = 0.03125f,
                    spoiler = 1f
                },
                wheel_lf = 
                {
                    spring = 0.625f,
                    bump = 0.5f,
                    rebound = 0.375f,
                    camber = 0.605f,
                    tire_pressure = 12f
                },
                wheel_rf = 
                {
                    spring = 0.375f,
                    bump = 0.5f,
                    rebound = 0.375f,
                    camber = 0.38f,
                    tire_pressure = 30.5f
                },
                wheel_lr = 
                {
                    spring = 0.325f,
                    bump = 0.375f,
                    rebound = 0.5f,
                    camber = 0.5f,
                    tire_pressure = 12f
                },
                wheel_rr = 
                {
                    spring = 0.6f,
                    bump = 0.375f,
                    rebound = 0.5f,
                    camber = 0.333333f,
                    tire_pressure = 30f
                },
                wheel_lock = 0.2857143f,
                brake_bias = 0.7f,
                gearbox_0 = 3f,
                gearbox_1 = 2.2f,
                gearbox_2 = 1.6f,
                gearbox_3 = 1f,
                gearbox_4 = 0.6f,
                gearbox_5 = 0.2f,
                gearbox_6 = 0.5f,
                rear_end_ratio = 4f,
                wedge = 0.5f,
                left_weight = 0.542f,
                nose_weight = 0.495f,
                fuel_level = 22f,
                trim = 0.15f,
                trackbar_l = 5.5f,
                trackbar_r = 7.5f,
                tilt = 0f,
                reserved0 = 0f,
                reserved1 = 0f,
                qualify_time = 0f
            };
        }

        /// <summary>
        /// AI setup. Unlike the two player setups, it sets front and rear height to 0 and uses the
        /// same pressure on both sides: 27 front and 28 rear, instead of 12 against about 30. It
        /// also stiffens the rear springs to 0.45 left and 0.7 right, lowers wheel_lock from
        /// 0.2857143 to 0.2571429, and uses nose_weight 0.505, trim 0.1 and trackbars 0 and 3.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAISetup()
        {
            // Gearbox, rear_end_ratio, wedge, brake_bias, fuel_level, left_weight, and the front
            // and rear swaybar, toe and spoiler match the player setups. Only heights, wheel
            // damping, springs, camber, pressures and the values listed above set the AI car
            // apart.
            return new GarageSetup
            {
                front = 
                {
                    swaybar = 0.5074226f,
                    toe = 0.525f,
                    height = 0f,
                    spoiler = 0.4f
                },
                rear = 
                {
                    swaybar = 0f,
                    toe = 0.5f,
                    height = 0f,
                    spoiler = 1f
                },
                wheel_lf = 
                {
                    spring = 0.625f,
                    bump = 0.6f,
                    rebound = 0.417f,
                    camber = 0.625f,
                    tire_pressure = 27f
                },
                wheel_rf = 
                {
                    spring = 0.375f,
                    bump = 0.4166667f,
                    rebound = 0.5833333f,
                    camber = 0.325f,
                    tire_pressure = 27f
                },
                wheel_lr = 
                {
                    spring = 0.45f,
                    bump = 0.6f,
                    rebound = 0.4166667f,
                    camber = 0.5f,
                    tire_pressure = 28f
                },
                wheel_rr = 
                {
                    spring = 0.7f,
                    bump = 0.4166667f,
                    rebound = 0.5833333f,
                    camber = 0.333333f,
                    tire_pressure = 28f
                },
                wheel_lock = 0.2571429f,
                brake_bias = 0.7f,
                gearbox_0 = 3f,
                gearbox_1 = 2.2f,
                gearbox_2 = 1.6f,
                gearbox_3 = 1f,
                gearbox_4 = 0.6f,
                gearbox_5 = 0.2f,
                gearbox_6 = 0.5f,
                rear_end_ratio = 4f,
                wedge = 0.5f,
                left_weight = 0.542f,
                nose_weight = 0.505f,
                fuel_level = 22f,
                trim = 0.1f,
                trackbar_l = 0f,
                trackbar_r = 3f,
                tilt = 0f,
                reserved0 = 0f,
                reserved1 = 0f,
                qualify_time = 0f
            };
        }
    }
}
