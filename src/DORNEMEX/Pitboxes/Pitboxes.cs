/*
 * In both enums MAX equals 3, the count of the real values before it.
 */
namespace DORNEMEX.Pitboxes
{
    public enum DETAIL { LOW = 0, MED, HIGH, MAX };
    public enum MODEL { FORD = 0, CHEVY, TOYOTA, MAX};
}
