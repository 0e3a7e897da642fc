/*
 * Driver ranking track categories, from zero: four non-dirt, three dirt, five special.
 */
namespace DORNEMEX.TrackData
{
public enum DriverRankingCategory
{
DRC_SHORT=0,
DRC_SPEEDWAY,
DRC_SUPERSPEEDWAY,
DRC_ROAD,
DRC_DIRT_SHORT,
DRC_DIRT_LONG,
DRC_DIRT_ROAD,
DRC_SPECIAL_A,
DRC_SPECIAL_B,
DRC_SPECIAL_C,
DRC_SPECIAL_D,
DRC_SPECIAL_E,
}
}
