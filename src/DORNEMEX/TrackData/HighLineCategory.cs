/*
 * High-line track categories numbered from zero, with HLC_DISABLED last.
 */
namespace DORNEMEX.TrackData
{
public enum HighLineCategory
{
HLC_SPEEDWAY=0,
HLC_SUPERSPEEDWAY,
HLC_SHORT,
HLC_DIRT,
HLC_SPECIAL_A,
HLC_SPECIAL_B,
HLC_DISABLED
}
}
