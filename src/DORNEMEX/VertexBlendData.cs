/*
 * Serializable per-vertex blend record holding three 16-bit deltas and two byte-sized shape
 * numbers.
 */
using System;

namespace DORNEMEX
{
    [Serializable]
    public struct VertexBlendData
    {
        public ushort delta_x;
        public ushort delta_y;
        public ushort delta_z;

        public byte shape1;
        public byte shape2;
    };
}
