using System.Runtime.InteropServices;
using UnityEngine;

namespace DORNEMEX
{
    /// <summary>
    /// What the native track renderer needs of a camera each frame: the deferred pass inputs, the
    /// culling matrix and whether it renders HDR.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CameraParameters
    {
        public DeferredPassParams deferred;
        public Matrix4x4 culling;
        [MarshalAs(UnmanagedType.U1)]
        public bool hdr;
    }
}

namespace DORNEMEX
{
    /// <summary>
    /// Inputs of the native deferred lighting pass.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DeferredPassParams
    {
        public Matrix4x4 view_projection_matrix;
        public Matrix4x4 view_matrix;
        public Vector4 camera_position;
        public LightProbe ambient_probe;
    }
}
