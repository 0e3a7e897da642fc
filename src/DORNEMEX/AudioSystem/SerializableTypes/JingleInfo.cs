/*
 * Serializable data for jingles. Each JingleInfo pairs an FMOD event path with an id, a display
 * name and a JingleCategory. A JingleSoundSet holds a snapshot path and nine JingleInfoList slots,
 * with NamedArray taking JingleCategory.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using FMODEventWrapper = FMODUnity.EventRefAttribute;

namespace DORNEMEX.AudioSystem.SerializableTypes
{
    [System.Serializable]
    public class JingleInfo
    {
        [FMODEventWrapper]
        public string FMOD_Event;

        /// <summary>
        /// HideInInspector keeps this public field serialized but not shown in the inspector.
        /// </summary>
        [HideInInspector]
        public string id;

        public string displayName;

        [HideInInspector]
        public JingleCategory category;
    }

    [System.Serializable]
    public class JingleInfoList
    {
        public List<JingleInfo> JingleInfos = new List<JingleInfo>();
    }

    [System.Serializable]
    public class JingleSoundSet
    {
        [FMODEventWrapper]
        public string JingleSnapshot;

        [NamedArray(typeof(JingleCategory))]
        public JingleInfoList[] JingleCategories = new JingleInfoList[9];
    }
}
