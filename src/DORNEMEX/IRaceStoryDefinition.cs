using UnityEngine;

namespace DORNEMEX
{
    // Define an enum of all the race story effects; make sure the effect enum and the level types are always synced up.
    public enum RaceStoryEffect
    {
        NONE,
        FAST_CAR,
        SLOW_CAR,
        POLE_POSITION,
        START_AT_BACK,
        RIVAL,
        FRIEND
    }

    /// <summary>
    /// GetParam gives the strength of the effect; how it is read depends on GetEffect.
    /// </summary>
    public interface IRaceStoryDefinition
    {
        string GetTitle();
        int GetChance();
        string GetDesc();
        RaceStoryEffect GetEffect();
        float GetParam();
        IRaceStoryCategory GetCategory();
    }
}
