/*
 * Asset type that holds a serialized array of DeltaData.
 */
using System;
using UnityEngine;

namespace DORNEMEX
{
    namespace CarManager
    {
        [Serializable]
        public class CarBlendDelta : ScriptableObject
        {
            [SerializeField]
            public DeltaData[] deltas;
        }
    }
}
