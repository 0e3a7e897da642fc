/*
 * Holds a light probe's L2 spherical harmonics, repacked into seven Vector4 values in the
 * SHAr/SHAg/SHAb, SHBr/SHBg/SHBb and SHC layout that Unity shaders read.
 */
using DORNEMEX;
using UnityEngine;
using UnityEngine.Rendering;

namespace DORNEMEX
{
    public struct LightProbe
    {
        public LightProbe(SphericalHarmonicsL2 sh)
        {
            // Each row is one colour channel. Coefficient 6 is subtracted from the constant in w
            // and tripled in SHB's z, so the shader's 3·c6·z² plus −c6 yields c6(3z²−1).
            SHAr = new Vector4(sh[0, 3], sh[0, 1], sh[0, 2], sh[0, 0] - sh[0, 6]);
            SHAg = new Vector4(sh[1, 3], sh[1, 1], sh[1, 2], sh[1, 0] - sh[1, 6]);
            SHAb = new Vector4(sh[2, 3], sh[2, 1], sh[2, 2], sh[2, 0] - sh[2, 6]);
            SHBr = new Vector4(sh[0, 4], sh[0, 5], 3f * sh[0, 6], sh[0, 7]);
            SHBg = new Vector4(sh[1, 4], sh[1, 5], 3f * sh[1, 6], sh[1, 7]);
            SHBb = new Vector4(sh[2, 4], sh[2, 5], 3f * sh[2, 6], sh[2, 7]);
            SHC = new Vector4(sh[0, 8], sh[1, 8], sh[2, 8], 1f);
        }

        public Vector4 SHAr;
        public Vector4 SHAg;
        public Vector4 SHAb;
        public Vector4 SHBr;
        public Vector4 SHBg;
        public Vector4 SHBb;
        public Vector4 SHC;
    }
}
