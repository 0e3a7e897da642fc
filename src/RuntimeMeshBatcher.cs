using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Merges the meshes under the given objects into one mesh per material and grid cell, held by a
/// new object under the owner. The sources' renderers are switched off (unless kept visible) and
/// come back on when uncombined.
/// </summary>
public static class RuntimeMeshBatcher
{
    class BatchRoot : MonoBehaviour
    {
        public readonly List<Renderer> hidden = new List<Renderer>();
    }

    public static GameObject CombineMeshes(GameObject owner, GameObject[] sources, bool add_colliders, bool keep_sources_visible,
                                           bool mark_static, MeshBatcherGridType grid_type, float cell_size)
    {
        var root = new GameObject("RuntimeMeshBatcher");
        root.transform.SetParent(owner.transform, false);
        root.isStatic = mark_static;
        BatchRoot state = root.AddComponent<BatchRoot>();
        Matrix4x4 to_root = root.transform.worldToLocalMatrix;

        // Groups every sub-mesh by (material, cell); a cell size of zero or less puts all in one cell.
        var groups = new Dictionary<(Material mat, int x, int y, int z), List<CombineInstance>>();
        foreach (GameObject src in sources) {
            if (src == null) continue;
            foreach (MeshFilter mf in src.GetComponentsInChildren<MeshFilter>()) {
                var mr = mf.GetComponent<MeshRenderer>();
                if (mr == null || mf.sharedMesh == null) continue;
                Vector3 p = mf.transform.position;
                int cx = 0, cy = 0, cz = 0;
                if (cell_size > 0f) {
                    cx = Mathf.FloorToInt(p.x / cell_size);
                    cy = grid_type == MeshBatcherGridType.Grid3D ? Mathf.FloorToInt(p.y / cell_size) : 0;
                    cz = Mathf.FloorToInt(p.z / cell_size);
                }
                Material[] mats = mr.sharedMaterials;
                for (int s = 0; s < mf.sharedMesh.subMeshCount; ++s) {
                    var key = (mats.Length > 0 ? mats[Mathf.Min(s, mats.Length - 1)] : null, cx, cy, cz);
                    if (!groups.TryGetValue(key, out var list)) groups[key] = list = new List<CombineInstance>();
                    list.Add(new CombineInstance { mesh = mf.sharedMesh, subMeshIndex = s, transform = to_root * mf.transform.localToWorldMatrix });
                }
                if (!keep_sources_visible && mr.enabled) {
                    mr.enabled = false;
                    state.hidden.Add(mr);
                }
            }
        }

        foreach (var g in groups) {
            var batch = new GameObject("Batch");
            batch.transform.SetParent(root.transform, false);
            batch.isStatic = mark_static;
            var mesh = new Mesh();
            mesh.CombineMeshes(g.Value.ToArray(), true, true);
            batch.AddComponent<MeshFilter>().sharedMesh = mesh;
            batch.AddComponent<MeshRenderer>().sharedMaterial = g.Key.mat;
            if (add_colliders) batch.AddComponent<MeshCollider>().sharedMesh = mesh;
        }
        return root;
    }

    /// <summary>
    /// Turns the hidden source renderers that still exist back on and removes the batches.
    /// </summary>
    public static void UncombineMeshes(GameObject root)
    {
        if (root == null) return;
        BatchRoot state = root.GetComponent<BatchRoot>();
        if (state != null) {
            foreach (Renderer r in state.hidden) {
                if (r != null) r.enabled = true;
            }
            state.hidden.Clear();
        }
        for (int i = root.transform.childCount - 1; i >= 0; --i) {
            Object.DestroyImmediate(root.transform.GetChild(i).gameObject);
        }
    }
}
