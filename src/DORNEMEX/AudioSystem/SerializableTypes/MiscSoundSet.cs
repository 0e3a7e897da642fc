/*
 * Serializable set of FMOD event paths for miscellaneous car and crowd sounds and for mixing
 * snapshots, each chosen in the inspector through EventRef. The AI_ fields hold the version of a
 * sound that is used for AI cars.
 */
using System;
using UnityEngine;

using FMODUnity;

namespace DORNEMEX.AudioSystem.SerializableTypes
{
    [Serializable]
    public class MiscSoundSet
    {
#pragma warning disable 169
        [EventRef]
        public string SlipstreamSnapshot;

        [EventRef]
        public string AIDuckingSnapshot;

        [EventRef]
        public string CabinRattle;

        [EventRef]
        public string CrashSound;

        [EventRef]
        public string AI_CrashSound;

        [EventRef]
        public string WindBuffet;

        [EventRef]
        public string AI_WindBuffet;

        [EventRef]
        public string WindRear;

        [EventRef]
        public string AI_WindRear;

        [EventRef]
        public string Suspension;

        [EventRef]
        public string CrowdNoise;

        [EventRef]
        public string CrowdSnapshot;

        [EventRef]
        public string BassBoostSnapshot;
#pragma warning restore 169
    }
}
