/// <summary>
/// Source of a contact sent to the simulation in the surface-type slot: SCT_CARBODY when the other
/// body is a car, SCT_POWERTRAIN otherwise. Kept apart from the PhysType.SurfaceType and
/// EnumSurfaceType ids.
/// </summary>
public enum MGIGSCTypeSource
{
    SCT_CARBODY = -4,
    SCT_POWERTRAIN = -3,
}
