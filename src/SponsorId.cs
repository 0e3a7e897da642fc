/*
 * Serializable string-based sponsor id; building one from a raw string is private to this class.
 */
using UnityEngine;

[System.Serializable]
public class SponsorId : BaseIdType<string, SponsorId>
{
    public SponsorId() : base() { }
    SponsorId(string val) : base(val) { }
}
