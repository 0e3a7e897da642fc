/*
 * Unity asset holding one SponsorId, creatable from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Sponsor Id.asset",	menuName = "DORNEMEX/Sponsor Id")]
public class SponsorIdAsset : BaseIdAsset<string, SponsorId> { }
