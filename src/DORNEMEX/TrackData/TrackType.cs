/*
 * Track kinds in which the dirt variants set bit 16 over a base kind. For example, DIRT_LONG =
 * 65536 | SPEEDWAY(1) = 65537, and NONDIRT_MASK clears that bit.
 */
namespace DORNEMEX.TrackData
{
public enum TrackType
{
	SHORT,
	SPEEDWAY,
	SUPERSPEEDWAY,
	ROAD,
	NONDIRT_COUNT,
	DIRT = NONDIRT_COUNT,

	DIRT_SHORT = 1 << 16 | SHORT,
	DIRT_LONG = 1 << 16 | SPEEDWAY,
	DIRT_ROAD = 1 << 16 | ROAD
};

public static class TrackTypeConsts
{
	public const TrackType DIRT_BIT = (TrackType)(1 << 16);
	public const TrackType NONDIRT_MASK = ~DIRT_BIT;
}
}
