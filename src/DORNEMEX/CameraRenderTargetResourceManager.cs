/*
 * Ties the camera's assigned RenderTexture to this component: in headless mode Awake clears the
 * camera's target, otherwise the scene-assigned texture is created on enable and released on
 * disable.
 */
using UnityEngine;

namespace DORNEMEX
{
    [RequireComponent(typeof(Camera))]
    public class CameraRenderTargetResourceManager : MonoBehaviour
    {

        private RenderTexture m_rt;

        void Awake()
        {
            Camera cam = GetComponent<Camera>();
            if (Policy.IsHeadless())
            {
                cam.targetTexture = null;
            }
            m_rt = cam.targetTexture;
        }

        void OnEnable()
        {
            if (m_rt != null)
            {
                m_rt.Create();
            }
        }

        void OnDisable()
        {
            if (m_rt != null)
            {
                m_rt.Release();
            }
        }
    }
}
