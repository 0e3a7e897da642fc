/*
 * Wheel state flags are distinct powers of two, so several can be combined in one int with bitwise
 * OR and each one tested with AND.
 */
namespace DORNEMEX.Types
{
    /// <summary>
    /// Bits of PhysType.LWheelPacket.wheel_flags.
    /// </summary>
    public static class DORNEMEXPhysicsPhuncs
    {
        public static class LWheelFlags
        {
            public const int WF_BLUR = 1;
            public const int WF_SKIDDING = 2;
            public const int WF_ON_GROUND = 4;
            public const int WF_SKID_MARK = 8;
            public const int WF_SLIDING = 16;
        }
    }
}
