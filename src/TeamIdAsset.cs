/*
 * Asset wrapping one TeamId, which TeamInfo reads to supply its id.
 */
using UnityEngine;

public class TeamIdAsset : BaseIdAsset<string, TeamId> {

}
