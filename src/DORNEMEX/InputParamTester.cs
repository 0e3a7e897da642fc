/*
 * Holds four public tuning floats for steering, as a rate and a lerp factor for steering and for
 * its return, on a MonoPersistentSingleton-derived component.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Types;

namespace DORNEMEX
{
    public class InputParamTester : MonoPersistentSingleton<InputParamTester>
    {
        public float steerRate = 10.0f;
        public float lerpFactor = 0.1f;

        public float returnSteerRate = 10.0f;
        public float returnLerpFactor = 0.1f;
    }
}
