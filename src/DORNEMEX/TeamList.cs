/*
 * Runtime team list built from a TeamResourceList asset; all its behaviour is inherited from
 * IdDataList.
 */
using UnityEngine;


namespace DORNEMEX {
    public class TeamList : IdDataList<TeamResourceList, TeamInfo, ITeamInfo, TeamId>, ITeamList {
        public TeamList(TeamResourceList trl) : base(trl) { }
    }
}
