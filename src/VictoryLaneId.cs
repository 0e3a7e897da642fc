/*
 * Serializable string-valued id type for victory lane entries, built on BaseIdType.
 */
using UnityEngine;

[System.Serializable]
public class VictoryLaneId : BaseIdType<string, VictoryLaneId>
{
    public VictoryLaneId() { }
    private VictoryLaneId(string val) : base(val) { }
}
