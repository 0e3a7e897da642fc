/*
 * Serializable inspector structs that pair an FMOD event reference, or a bus name, with its
 * default volume.
 */
using DORNEMEX.AudioSystem.SerializableTypes;

namespace DORNEMEX.AudioSystem.SerializableTypes
{
    [System.Serializable]
    public struct FMOD_EventWrapper
    {
        [FMODUnity.EventRef]
        public string FMOD_Event;
    }

    [System.Serializable]
    public struct MixerInfo
    {
        public string FMOD_Bus;
        /// <summary>
        /// The inspector commits this value only on Enter or when focus leaves the field.
        /// </summary>
        [UnityEngine.DelayedAttribute]
        public float default_volume;
    }
}
