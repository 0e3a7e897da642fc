using System.Xml.Schema;

namespace GarneVio
{
    /// <summary>
    /// TT_DEFAULT is 2, not 0, so default(PhysDLLTrackType) is TT_SUPERSPEEDWAY.
    /// </summary>
    public enum PhysDLLTrackType
    {
        TT_SUPERSPEEDWAY,
        TT_ROAD_COURSE,
        TT_DEFAULT
    };

    /// <summary>
    /// Easy is 0, so an unset Skill reads as Easy.
    /// </summary>
    public enum Skill
    {
        Easy,
        Medium,
        Hard
    };

    //These mean different things for the C# side and the amps side so leave the names generic
    internal enum TireWearCurve
    {
        TWC_FLAT,
        TWC_CUBIC,
        TWC_LINEAR,
        TWC_INVERT_SMOOTH_CURVE,
        TWC_INVERT_SMALL_DROP,
        TWC_INVERT_LARGE_DROP
    };
}
