/*
 * Asset wrapping one TrackId; TrackInfo reads its id from here.
 */
using UnityEngine;

public class TrackIdAsset : BaseIdAsset<string, TrackId>
{
}
