/*
 * Shared enums for precision, aperture shape, log level and demo UI actions, plus an internal
 * interface with a single Destroy method.
 */
using UnityEngine;

namespace AmplifyBloom
{
    public enum PrecisionModes
    {
        Low = 0,
        High = 1
    }

    public enum ApertureShape
    {
        Square,
        Hexagon,
        Octagon
    }

    public enum LogType
    {
        Normal,
        Warning,
        Error
    }

    public enum DemoUIElementAction
    {
        Press,
        Slide
    }

    internal interface IAmplifyItem
    {
        void Destroy();
    }
}
