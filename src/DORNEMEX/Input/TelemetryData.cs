using System;

namespace DORNEMEX.Input
{
    /// <summary>
    /// A frame's worth of data pushed to devices for their LEDs, displays and pedal rumble.
    /// </summary>
    [Serializable]
    public struct TelemetryData
    {
        public enum FlagType
        {
            NONE,
            MINOR_YELLOW,
            YELLOW,
            GREEN,
        }

        public enum NumericDisplayType
        {
            SPEED,
            FUEL_REMAINING,
            LAPS_REMAINING,
        }

        // --- Values used to light the RPM LEDs ---
        public int speed;      // MPH
        public float rpm;           // float? Maybe throttle instead...
        /// <summary>
        /// Drives the wheel's flag colour light.
        /// </summary>
        public FlagType flag;
        public int gear;

        // --- Fuel Related ---
        public int fuel_laps_remaining;

        // --- Lap related (for display) ---
        public int laps_remaining;
        public float last_lap_t;
        public float best_lap_t;

        // --- Rumbles ---
        public float throttle_rumble; // Pedal Rumble
        public float brake_rumble;    // Pedal Rumble

        //Used for controlling numeric display on the wheel
        public NumericDisplayType num_disp_type;
        public int num_display;
    };
}
