/*
 * Gives a loading screen its screenshot sprite, its event info and its league info.
 */
using UnityEngine;

public interface ITrackLoadingScreenResults
{
    Sprite screenshot { get; }
    IEventInfo cur_event { get; }
    ILeagueInfo league { get; }
}
