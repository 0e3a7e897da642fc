/*
 * EXPIRED, INFINITE and UNKNOWN use the negative values -10, -20 and -30, apart from INVALID (0)
 * and COUNTING (1).
 */
namespace DORNEMEX.NG
{
    public enum NetGameTimeoutState
    {
        INVALID,
        COUNTING,

        EXPIRED = -10,
        INFINITE = -20,
        UNKNOWN = -30,
    }
}
