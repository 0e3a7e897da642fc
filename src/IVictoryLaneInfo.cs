/*
 * Describes a victory lane by its id: sequence position and rotation, sky dome rotation and hour,
 * and sun rotation.
 */
using UnityEngine;

public interface IVictoryLaneInfo : IIdResourceType<VictoryLaneId>
{
    Vector3 victorySequencePos { get; }
    Vector3 victorySequenceRotation { get; }
    Vector3 skyDomeRotation { get; }
    float skyDomeTODHour { get; }
    Vector3 sunRotation { get; }
}
