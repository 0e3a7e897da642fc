/*
 * Stores placement and lighting values for a victory sequence as a ScriptableObject. These are the
 * sequence position and rotation, the sky dome rotation and time-of-day hour, and the sun
 * rotation. Unlike UpgradeInfo, the id is serialized directly on this asset, and every value is
 * read-only through properties.
 */
using UnityEngine;
using PhysType;

[System.Serializable]
public class VictoryLaneInfo : ScriptableObject, IVictoryLaneInfo, IIdResourceType<VictoryLaneId>
{
    // member variables

    [SerializeField] private VictoryLaneId _id;
    [SerializeField] private Vector3 _victorySequencePos;
    [SerializeField] private Vector3 _victorySequenceRotation;
    [SerializeField] private Vector3 _skyDomeRotation;
    [SerializeField] private float _skyDomeTODHour;
    [SerializeField] private Vector3 _sunRotation;

    // public methods
    public VictoryLaneId id { get { return _id; } }
    public Vector3 victorySequencePos { get { return _victorySequencePos; } }
    public Vector3 victorySequenceRotation { get { return _victorySequenceRotation; } }
    public Vector3 skyDomeRotation { get { return _skyDomeRotation; } }
    public float skyDomeTODHour { get { return _skyDomeTODHour; } }
    public Vector3 sunRotation { get { return _sunRotation; } }
}
