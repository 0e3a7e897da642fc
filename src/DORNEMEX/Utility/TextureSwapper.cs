/*
 * Swaps textures or materials on this object's renderers through a MaterialManager. The manager is
 * created on the first Set call, and OnDestroy tells it to destroy its materials only if one was
 * ever created.
 */
using UnityEngine;

namespace DORNEMEX.Utility {
    public class TextureSwapper : MonoBehaviour {
        MaterialManager<Renderer> m_matman;

        public void SetTexture( string mat_name, Texture t ) {
            if ( m_matman == null ) {
                m_matman = new MaterialManager<Renderer> ( gameObject );
            }
            m_matman.SwapTexture( mat_name, t );
        }

        public void SetMaterial ( string mat_name, Material m ) {
            if ( m_matman == null ) {
                m_matman = new MaterialManager<Renderer> ( gameObject );
            }
            m_matman.SwapMaterial ( mat_name, m );
        }

        void OnDestroy () {
            if ( m_matman != null ) {
                m_matman.DestroyMaterials();
            }
        }
    }
}
