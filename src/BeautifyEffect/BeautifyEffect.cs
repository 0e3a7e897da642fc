using UnityEngine;
using UnityEngine.Rendering;

namespace BeautifyEffect {
    public enum BEAUTIFY_QUALITY {
        /// <summary>
        /// BestQuality is 0 and is therefore the default quality.
        /// </summary>
        BestQuality = 0,
        BestPerformance = 1,
        Basic = 2
    }

    /// <summary>
    /// Tunning presets
    /// </summary>
    public enum BEAUTIFY_PRESET {
        /// <summary>
        /// Preset values step by 10 and Custom is 999, so a preset's value cannot be used as an
        /// array index.
        /// </summary>
        Soft = 10,
        Medium = 20,
        Strong = 30,
        Exaggerated = 40,
        Custom = 999
    }

    /// <summary>
    /// Tone mapping operator
    /// </summary>
    public enum BEAUTIFY_TMO {

        /// <summary>
        /// Linear tone mapping operator
        /// </summary>
        Linear = 0,

        /// <summary>
        /// ACES Filmic TMO
        /// </summary>
        ACES = 10
    }

    public enum BEAUTIFY_OUTLINE_MODE {

        /// <summary>
        /// Outline only, no z-buffer occlusion
        /// </summary>
        Depth = 0,

        /// <summary>
        /// Edge detection and outlines
        /// </summary>
        Sobel = 1
    }
}
