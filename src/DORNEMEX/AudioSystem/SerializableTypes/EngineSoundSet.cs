/*
 * Serializable inspector data for a vehicle's engine audio: five string fields marked with FMOD
 * Unity's EventRef attribute hold event or snapshot paths, and two arrays of four
 * LeagueEngineSounds hold full and lite variants, with the NamedArray attribute taking LeagueType.
 */
using UnityEngine;
using UnityEngine.Events;

using FMODEventWrapper = FMODUnity.EventRefAttribute;

namespace DORNEMEX.AudioSystem.SerializableTypes
{
    [System.Serializable]
    public class EngineSoundSet
    {
        [FMODEventWrapper]
        public string CockpitSnapshot;

        [FMODEventWrapper]
        public string CockpitOpenSnapshot;

        [FMODEventWrapper]
        public string LeftWallSnapshot;

        [FMODEventWrapper]
        public string RightWallSnapshot;

        [FMODEventWrapper]
        public string WallReverbSnapshot;

        [NamedArray(typeof(LeagueType))]
        public LeagueEngineSounds[] LeagueSounds = new LeagueEngineSounds[4];

        [NamedArray(typeof(LeagueType))]
        public LeagueEngineSounds[] LeagueSoundsLite = new LeagueEngineSounds[4];

        public bool is_valid()
        {
            // Only the LeagueSounds length is tested, so a null entry still passes.
            if (LeagueSounds.Length != 4)
            {
                return false;
            }

            return true;
        }
    }
}
