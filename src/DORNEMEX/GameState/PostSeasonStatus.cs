/*
 * Holds a league's post-season state, whether it is planned, and a car number string.
 */
using UnityEngine;

namespace DORNEMEX.GameState
{
    public class PostSeasonStatus
    {
        public LeagueType league;
        public PostSeasonState state;
        public bool isPlanned;
        public string carNum;
    }
}
