using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace DORNEMEX
{
    public interface IPlatformRenderer
    {
        /// <summary>
        /// Loader handles go CreateLoader, poll CheckLoaderFinished, then FinalizeLoader, which
        /// returns resources later freed with UnloadResources.
        /// </summary>
        IntPtr CreateLoader(string file_path);
        bool CheckLoaderFinished(IntPtr loader);
        IntPtr FinalizeLoader(IntPtr loader);
        void UnloadResources(IntPtr resources);

        IntPtr GetRenderEventCallback();

        // windows only overrides by default to not use anisotropy, but allows the user to change the settings
        // So we get around this by calling it only at the momement we load tracks.
        void SetAnisotropicFilteringLimits(uint lower, uint upper);

        void SetCameraParams(int viewport, ref CameraParameters cam_params);
        void SetLightExcludedLayers(int layer_mask);
        void SetStaticGroupVisibility(int group_idx, bool vis);

        /// <summary>
        /// Pair each SetupCamera with a CleanupCamera on the same camera, just as Attach and Detach
        /// GBufferCommands pair up.
        /// </summary>
        void SetupCamera(Camera cam, int viewport);
        void CleanupCamera(Camera cam);

        bool RequiresRenderstateFixup();

        void AttachGBufferCommands(Camera cam, CommandBuffer cmds);
        void DetachGBufferCommands(Camera cam, CommandBuffer cmds);
    }
}
