/*
 * Holds a camera and a sun light reference along with fixed image-size and sample-cap constants,
 * and exposes two parameterless preparation methods for rendering and editing.
 */
using UnityEngine;

namespace DORNEMEX
{
    public class OctaneHelper : MonoBehaviour
    {
        const int IMG_WIDTH = 1920;
        const int IMG_HEIGHT = 1080;
        const int FINAL_SAMPLE_CAP = 1000;
        const int EDIT_SAMPLE_CAP = 200;

        const int RESPONSE_OFF = 400;
        const int RESPONSE_SRGB = 401;

        public Camera m_camera;
        public Light m_sun;

        public void PrepareForRender()
        {
        }

        public void PrepareForEditing()
        {
        }
    }
}
