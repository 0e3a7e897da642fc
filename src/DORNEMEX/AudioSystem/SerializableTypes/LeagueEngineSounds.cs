/*
 * Serializable set of FMOD event path strings for one league. The Header attributes split the
 * fields into a player block and a matching AI block of five, engine through chase crackle.
 */
using UnityEngine;
using UnityEngine.Events;

using FMODEventWrapper = FMODUnity.EventRefAttribute;

namespace DORNEMEX.AudioSystem.SerializableTypes
{
    [System.Serializable]
    public class LeagueEngineSounds
    {
        [Header("PLAYER")]
        [FMODEventWrapper] public string Engine;
        [FMODEventWrapper] public string Exhaust;
        [FMODEventWrapper] public string Starter;
        [FMODEventWrapper] public string ChaseTone;
        [FMODEventWrapper] public string ChaseCrackle;

        /// <summary>
        /// Each AI field mirrors the player field of the same suffix.
        /// </summary>
        [Header("AI")]
        [FMODEventWrapper] public string AI_Engine;
        [FMODEventWrapper] public string AI_Exhaust;
        [FMODEventWrapper] public string AI_Starter;
        [FMODEventWrapper] public string AI_ChaseTone;
        [FMODEventWrapper] public string AI_ChaseCrackle;
    }
}
