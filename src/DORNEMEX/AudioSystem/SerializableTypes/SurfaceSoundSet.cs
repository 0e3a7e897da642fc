/*
 * Serializable surface audio: two arrays of five FMOD_EventWrapper entries, one for the player and
 * one for AI, with NamedArray taking SurfaceSound.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DORNEMEX.AudioSystem.SerializableTypes
{
    [System.Serializable]
    public class SurfaceSoundSet
    {
        [NamedArray(typeof(SurfaceSound))]
        public FMOD_EventWrapper[] Player = new FMOD_EventWrapper[5];

        [NamedArray(typeof(SurfaceSound))]
        public FMOD_EventWrapper[] AI = new FMOD_EventWrapper[5];

        /// <summary>
        /// Only the two array lengths are checked here.
        /// </summary>
        public bool is_valid()
        {
            if (Player.Length != 5 || AI.Length != 5)
            {
                return false;
            }

            return true;
        }
    }
}
