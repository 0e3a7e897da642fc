/*
 * Enums that select bloom options: upscale quality, main-threshold resolution, star and glare
 * presets, and which stage of the effect is drawn to the screen for debugging.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace AmplifyBloom
{
    public enum UpscaleQualityEnum
    {
        Realistic,
        Natural
    };

    public enum MainThresholdSizeEnum
    {
        Full,
        Half,
        Quarter
    }

    public enum StarLibType
    {
        Cross,
        Cross_Filter,
        Snow_Cross,
        Vertical,
        Sunny_Cross
    };

    public enum GlareLibType
    {
        CheapLens,
        CrossScreen,
        CrossScreenSpectral,
        SnowCross,
        SnowCrossSpectral,
        SunnyCross,
        SunnyCrossSpectral,
        VerticalSlits,
        HorizontalSlits,
        Custom
    };

    public enum DebugToScreenEnum
    {
        /// <summary>
        /// None is value 0, so an unassigned field of this type starts at None.
        /// </summary>
        None,
        Bloom,
        MainThreshold,
        FeaturesThreshold,
        TemporalFilter,
        BokehFilter,
        LensFlare,
        LensGlare,
        LensDirt,
        LensStarburst
    };
}
