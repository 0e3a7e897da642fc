/*
 * Serializable per-league transmission sounds: gear-in, gear-out and shift events for the player's
 * car, plus separate AI_ versions, stored in an array indexed by LeagueType.
 */
using System;
using UnityEngine;

using FMODUnity;

namespace DORNEMEX.AudioSystem.SerializableTypes
{
    [Serializable]
    public class LeagueTransmissionSounds
    {
        [EventRef]
        public string Trans_In;

        [EventRef]
        public string Trans_Out;

        [EventRef]
        public string Shift;

        [Header("AI")]
        [EventRef]
        public string AI_Trans_In;

        [EventRef]
        public string AI_Trans_Out;

        [EventRef]
        public string AI_Shift;
    }

    [Serializable]
    public class TransmissionSoundSet
    {
        [NamedArray(typeof(LeagueType))]
        public LeagueTransmissionSounds[] LeagueSounds = new LeagueTransmissionSounds[4];

        /// <summary>
        /// True only when the array still has exactly four entries, one per league, since the
        /// inspector can resize it.
        /// </summary>
        public bool is_valid()
        {
            return LeagueSounds.Length == 4;
        }
    }
}
