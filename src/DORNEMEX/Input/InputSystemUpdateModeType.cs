/*
 * INVALID is 0, so a default value of this enum reads as INVALID.
 */
namespace DORNEMEX.Input
{
    public enum InputSystemUpdateModeType
    {
        INVALID,
        UI,
        AT_TRACK,
    }
}
