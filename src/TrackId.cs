/*
 * String-based track identifier; it adds only a public parameterless constructor to BaseIdType.
 */
using UnityEngine;

[System.Serializable]
public class TrackId : BaseIdType<string, TrackId> {

    public TrackId() : base() { }
}
