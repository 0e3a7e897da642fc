/*
 * Each frame, puts the movie material of the controller returned by UI_Attach onto this object's
 * mesh renderer, so the mesh shows whatever that controller's player currently renders.
 */
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.UI.Attach;

namespace DORNEMEX.UI
{
    [RequireComponent(typeof(MeshRenderer))]
    public class UIMovieApplyToMaterial : MonoBehaviour
    {
        #region member

        private MeshRenderer m_mesh_renderer;

        #endregion

        #region method

        void Awake()
        {
            m_mesh_renderer = this.GetComponent<MeshRenderer>();
        }

        // Update is called once per frame
        void Update()
        {
            UIMovieController controller = UI_Attach.Instance.GetVideoCanvasObject();
            // A null controller leaves the last assigned material in place.
            if(controller != null && m_mesh_renderer != null) {
                m_mesh_renderer.sharedMaterial = controller.GetMovieMaterial();
            }
        }

        #endregion
    }
}
