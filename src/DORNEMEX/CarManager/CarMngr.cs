/*
 * Car-manager enums for whether a managed car is a UI car or a simulated car, and for the four
 * wheel positions, whose MAX is 4.
 */
using UnityEngine;
using UnityEngine.Assertions;
using DORNEMEX;

namespace DORNEMEX.CarManager
{
    public enum MngrCarType
    {
        UI_CAR = 0,
        SIM_CAR = 1
    }

    public enum TireNames
    {
        FRONT_LEFT = 0,
        FRONT_RIGHT = 1,
        BACK_LEFT = 2,
        BACK_RIGHT = 3,
        MAX
    }
}
