using System;
using UnityEngine;

namespace DORNEMEX.CarManager
{
    /// <summary>
    /// PACE_CAR shares the value 3 with MAX, so it lies just past the three manufacturer models 0
    /// to 2.
    /// </summary>
    public enum CarModel
    {
        FORD  = 0,
        CHEVY = 1,
        TOYOTA= 2,
        MAX = 3,
        PACE_CAR = 3,
    }

    /// <summary>
    /// Ranges are half-open over CarBlendShape: collision shapes are 0 to 7, REAR_RIGHT through
    /// FRONT, and flap shapes are 8 to 11, which ends at COUNT = 12.
    /// </summary>
    public static class DmgConst
    {
        public const int COLLISION_SHAPE_MIN = 0;
        public const int COLLISION_SHAPE_MAX = 8;  // FRONT, correct it if adding more collsion shape
        public const int FLAP_SHAPE_MIN = 8;
        public const int FLAP_SHAPE_MAX = 12;
        public const int SHAPE_MAX = 12;  // just the max number of deviation shapes, don't change it.
    };

    /// <summary>
    /// SHADOW (3) comes after the visual LODs; MAX (4) sizes the per-LOD arrays.
    /// </summary>
    public enum CarLOD
    {
        LOD0 = 0,
        LOD1 = 1,
        LOD2 = 2,
        SHADOW = 3,
        MAX
    }

    public enum CarDamageLevel
    {
        LIGHT = 0,
        MEDIUM = 1,
        HEAVY = 2,
        MAX
    }

    [Serializable]
    public struct DeltaData
    {
        [SerializeField]
        public UInt16 delta_x;

        [SerializeField]
        public UInt16 delta_y;

        [SerializeField]
        public UInt16 delta_z;

        [SerializeField]
        public byte shape1;

        [SerializeField]
        public byte shape2;
    }

    // This enum mirrors the enum in blendshapeUtilities.cs as they are used with the same blendshape
    // resources.
    public enum CarBlendShape : byte //Note: must be the same order as in blendshapeUtilities.cs
    {
        REAR_RIGHT,
        REAR_LEFT,
        REAR,
        LEFT,
        RIGHT,

        FRONT_RIGHT,
        FRONT_LEFT,
        FRONT,

        ROOF_FLAP_LEFT,
        ROOF_FLAP_RIGHT,
        HOOD_FLAP_LEFT,
        HOOD_FLAP_RIGHT,

        COUNT
    };
}
