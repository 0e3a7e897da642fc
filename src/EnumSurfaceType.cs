/// <summary>
/// Surface ids beyond PhysType.SurfaceType that the simulation understands: ST_THE_ETHER marks a
/// trigger with no surface, which the simulation ignores.
/// </summary>
public enum EnumSurfaceType
{
    ST_THE_ETHER = -2,
}
