/*
 * Merges the meshes of the objects listed in meshes_to_be_combined under a new parent made by
 * RuntimeMeshBatcher, then destroys the originals. UncombineMeshes passes that parent back to
 * RuntimeMeshBatcher and destroys it.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class DORNEMEX_MeshCombiner : MonoBehaviour {

    [SerializeField]
    GameObject[] meshes_to_be_combined;
    GameObject _rmbParent;

    public void UncombineMeshes () {
        RuntimeMeshBatcher.UncombineMeshes(_rmbParent);
        DestroyImmediate(_rmbParent);
    }


    public void DoCombineMeshes () {
        CombineMeshes(meshes_to_be_combined);
    }

    void CombineMeshes(GameObject[] meshes_to_be_combined)
	{

        // Create collider by combining meshes
        _rmbParent = RuntimeMeshBatcher.CombineMeshes(this.gameObject, meshes_to_be_combined, false, false, false, MeshBatcherGridType.Grid2D, 0f);

		// The originals are destroyed only after CombineMeshes has returned.
		for (int i = meshes_to_be_combined.Length-1; i >= 0; --i)
        {
            DestroyImmediate(meshes_to_be_combined[i]);
        }
	}

    

}
