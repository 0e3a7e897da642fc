/*
 * Grades returned damage in four levels, from CLEAN to ROUGH.
 */
namespace DORNEMEX.GameState
{
    public enum ReturnDamageState
    {
        CLEAN,
        AVERAGE,
        OK,
        ROUGH,
    }
}
