/*
 * Marks a character as a star driver or not, and destroys the materials of its material manager
 * when the object is destroyed. The Play, Hide and Show interface calls do nothing.
 * SetMaterialManager has to be called before the object is destroyed, because OnDestroy uses the
 * stored manager.
 */
using DORNEMEX.Utility;
using UnityEngine;

namespace DORNEMEX.CharacterManager {
  public class CharacterInstance : MonoBehaviour, ICharacterInstance {
    // Beginning of ICharacterInstance
    void ICharacterInstance.Play() {
    }

    void ICharacterInstance.Hide() {
    }

    void ICharacterInstance.Show() {
    }

    GameObject ICharacterInstance.GetGameObject() { return gameObject; }

    // end of ICharacterInstance

    public void SetMaterialManager( MaterialManager<SkinnedMeshRenderer> material_manager ) {
      m_material_manager = material_manager;
    }

    private void OnDestroy() {
      m_material_manager.DestroyMaterials();
    }

    public void SetIsStar( bool b ) { m_is_star = b; }
    bool ICharacterInstance.IsStarDriver() { return m_is_star; }
    private bool m_is_star;

    private MaterialManager<SkinnedMeshRenderer> m_material_manager;
  }
}
