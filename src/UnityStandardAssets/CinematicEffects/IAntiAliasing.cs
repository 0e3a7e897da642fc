/*
 * Contract for an anti-aliasing technique that is handed its AntiAliasing owner on enable and then
 * gets per-camera render callbacks.
 */
using UnityEngine;
using UnityStandardAssets.CinematicEffects;

namespace UnityStandardAssets.CinematicEffects
{
    public interface IAntiAliasing
    {
        void OnEnable(AntiAliasing owner);
        void OnDisable();
        void OnPreCull(Camera camera);
        void OnPostRender(Camera camera);
        void OnRenderImage(Camera camera, RenderTexture source, RenderTexture destination);
    }
}
