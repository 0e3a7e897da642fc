/*
 * A standings display that reports whether the player has been sorted into it, and that can skip
 * its animation.
 */
using UnityEngine;

public interface ISeasonStandingsVisualElement
{
    bool IsPlayerSortedIntoStandings();
    void PleaseSkipAnimation();
}
