/*
 * Supplies MAX_USERS, which the home screen passes after a zero argument to its leaderboard query.
 */
using UnityEngine;
using WebAPI.Responses;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using UnityEngine.Timeline;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.UI.Screens.Multiplayer_Home
{
public class MPHomeConstants
{
        public const int MAX_USERS = 7;
}
}
