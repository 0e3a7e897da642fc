/*
 * Draws one submesh of a mesh through Graphics.DrawMesh without a MeshRenderer doing the work,
 * using the object's transform, layer, shadow mode and the matching shared material.
 * GetRendererForEachSubmesh creates one instance per submesh of a GameObject's MeshFilter.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace DORNEMEX {
    public class SubmeshRenderer {
        #pragma warning disable 414
        public Mesh mesh;
        public int submesh_index;
        public Material material;
        public Transform transform;
        public int layer;
        public ShadowCastingMode shadow_casting_mode;
        public MaterialPropertyBlock property_block;
        #pragma warning restore 414

        /// <summary>
        /// Leaves the instance unusable until at least mesh, material, transform and submesh_index
        /// are assigned; -1 marks no submesh.
        /// </summary>
        public SubmeshRenderer() {
            mesh = null;
            submesh_index = -1;
            material = null;
            transform = null;
            layer = 0;
            shadow_casting_mode = ShadowCastingMode.Off;
            property_block = null;
        }

        /// <summary>
        /// The object needs both a MeshFilter and a MeshRenderer. submesh_index also indexes
        /// sharedMaterials, so the renderer needs at least submesh_index + 1 materials.
        /// </summary>
        public SubmeshRenderer( GameObject obj, int submesh_index ) {
            MeshFilter filter = obj.GetComponent<MeshFilter>();
            MeshRenderer renderer = obj.GetComponent<MeshRenderer>();

            mesh = filter.sharedMesh;
            this.submesh_index = submesh_index;
            this.transform = obj.transform;
            this.layer = obj.layer;
            this.shadow_casting_mode = renderer.shadowCastingMode;

            Material[] materials = renderer.sharedMaterials;
            this.material = materials[submesh_index];

            this.property_block = null;
        }

        /// <summary>
        /// The transform's matrix is read at call time, so the shape follows the object.
        /// Graphics.DrawMesh only draws for the current frame, so this must be called every frame.
        /// A null camera draws the mesh in all cameras.
        /// </summary>
        public void Draw( Camera cam = null ) {
            Matrix4x4 obj_to_world = this.transform.localToWorldMatrix;

            Graphics.DrawMesh(
                this.mesh,
                obj_to_world,
                this.material,
                this.layer,
                cam,
                this.submesh_index,
                this.property_block,
                this.shadow_casting_mode
            );
        }

        /// <summary>
        /// For example, a mesh with 3 submeshes yields renderers for indices 0, 1 and 2, which pair
        /// with materials 0, 1 and 2.
        /// </summary>
        public static SubmeshRenderer[] GetRendererForEachSubmesh( GameObject obj ) {
            MeshFilter filter = obj.GetComponent<MeshFilter>();

            Mesh mesh = filter.sharedMesh;
            int submesh_count = mesh.subMeshCount;

            SubmeshRenderer[] renderers = new SubmeshRenderer[submesh_count];
            for ( int i = 0; i < submesh_count; i++ ) {

                renderers[i] = new SubmeshRenderer( obj, i );

            }

            return renderers;
        }
    }
}
