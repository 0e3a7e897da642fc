/// <summary>
/// Track type the simulation runs a track as (GarneVio.Physics.unified_track_type). The values are
/// fixed: Physics.IsRoadCourse tests for 1.
/// </summary>
public enum PhysDLLTrackType
{
    TT_DEFAULT = 0,
    TT_ROAD_COURSE = 1,
    TT_SUPERSPEEDWAY = 2,
}
