using System;

namespace DORNEMEX.Input
{
    /// <summary>
    /// Flags enum, so a device can report several capabilities at once.
    /// </summary>
    [Flags]
    public enum DeviceCaps
    {
        NONE            = 0,
        RUMBLE          = 1 << 0, 
        FORCE_FEEDBACK  = 1 << 1, 
        RPM_LEDS        = 1 << 2, 
        NUMERIC_LED     = 1 << 3, // All numeric displays (7-segment, LCD). Will likely not split
        PEDAL_RUMBLE    = 1 << 4, 
        FLAG_COLOR      = 1 << 5, 
        CENTER_SPRING   = 1 << 6, 
        /// <summary>
        /// Uses the sign bit, which makes the enum's int value negative when it is set.
        /// </summary>
        UNFILTERED      = 1 << 31, // Prevents a device from being registered. Used in filtering.
    }
}
