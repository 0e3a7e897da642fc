/*
 * Editor-created asset listing TeamInfo entries by TeamId; it adds nothing to IdResourceList and
 * is what TeamList wraps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX {
    [System.Serializable]
    [CreateAssetMenu(fileName = "New Team List.asset", menuName = "DORNEMEX/Team List")]
    public class TeamResourceList : IdResourceList<TeamInfo, ITeamInfo, TeamId> {

    }
}
