/*
 * Changes textures, colors or whole materials on every renderer of one type under a GameObject,
 * matching materials by name. MaterialManager builds one RendererMaterialManager per renderer when
 * constructed and forwards each call to all of them in turn. Each per-renderer manager keeps its
 * own array of the renderer's materials and a flag per slot marking which ones it created. An edit
 * replaces a slot with a fresh copy, so the original shared material is never changed in place.
 * The array is written back to the renderer after every call. DestroyMaterials frees the copies
 * and empties the list, after which further calls do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.Utility
{
    public class MaterialManager<RendererType> where RendererType : Renderer
    {
        /// <summary>
        /// One entry per renderer found at construction; renderers added to the object later are
        /// not covered.
        /// </summary>
        List<RendererMaterialManager<RendererType>> m_rm_list = new List<RendererMaterialManager<RendererType>>();

        public MaterialManager(GameObject obj)
        {
            // Passing true includes inactive children, and GetComponentsInChildren also returns a
            // matching component on obj itself.
            foreach (RendererType mr in obj.GetComponentsInChildren<RendererType>(true))
            {
                RendererMaterialManager<RendererType> rm = new RendererMaterialManager<RendererType>(mr);
                m_rm_list.Add(rm);
            }
        }

        public void SwapTexture(string mat_name, Texture t, string tex_name = null)
        {
            for (int i = 0; i < m_rm_list.Count; ++i)
            {
                m_rm_list[i].SwapTexture(mat_name, t, tex_name);
            }
        }

        public void SwapTextureUsingSuffix(string mat_suffix, Texture t, string tex_name = null)
        {
            for (int i = 0; i < m_rm_list.Count; ++i)
            {
                m_rm_list[i].SwapTextureUsingSuffix(mat_suffix, t, tex_name);
            }
        }

        public void SwapColor(string mat_name, Color color, string color_name)
        {
            for (int i = 0; i < m_rm_list.Count; ++i)
            {
                m_rm_list[i].SwapColor(mat_name, color, color_name);
            }
        }

        public void SwapMaterial(string name, Material mat)
        {
            for (int i = 0; i < m_rm_list.Count; ++i)
            {
                m_rm_list[i].SwapMaterial(name, mat);
            }
        }

        public void DestroyMaterials()
        {
            for (int i = 0; i < m_rm_list.Count; ++i)
            {
                m_rm_list[i].DestroyMaterials();
            }
            // With the list cleared, later swap calls loop over nothing instead of reaching the
            // nulled arrays.
            m_rm_list.Clear();
        }

        //-----------------------------------------------------------------------
        class RendererMaterialManager<T> where T : Renderer
        {
            T m_renderer = null;
            Material[] m_materials = null;
            /// <summary>
            /// Parallel to m_materials: true where the slot holds a Material created here, which
            /// this class must destroy; false for materials taken from sharedMaterials or passed in
            /// through SwapMaterial.
            /// </summary>
            bool[] m_mat_ownership = null;

            public RendererMaterialManager(T mr)
            {
                m_renderer = mr;
                // Starting from the shared materials means no material copy exists until a swap
                // asks for one.
                m_materials = mr.sharedMaterials;
                m_mat_ownership = new bool[m_materials.Length];
            }

            /// <summary>
            /// Only owned copies are destroyed, using the deferred Destroy; materials not created
            /// here are left alone.
            /// </summary>
            public void DestroyMaterials()
            {
                m_renderer = null;
                for (int i = 0; i < m_materials.Length; ++i)
                {
                    if (m_mat_ownership[i])
                    {
                        Object.Destroy(m_materials[i]);
                    }
                }
                m_materials = null;
            }

            /// <summary>
            /// Clones the slot, destroys the previous material only if it was itself a copy made
            /// here, and marks the slot owned. For example, the first swap on slot 0 clones the
            /// shared material and sets the flag. A second swap clones that copy and destroys it at
            /// once, so each slot holds at most one copy.
            /// </summary>
            Material get_new_material(int idx)
            {
                // The clone is taken before the old material is destroyed because it copies from
                // it.
                Material nm = new Material(m_materials[idx]);
                if (m_mat_ownership[idx])
                {
                    Object.DestroyImmediate(m_materials[idx]);
                }
                else
                {
                    m_mat_ownership[idx] = true;
                }
                m_materials[idx] = nm;
                return nm;
            }

            public void SwapTexture(string mat_name, Texture t, string tex_name)
            {
                for (int j = 0; j < m_materials.Length; ++j)
                {
                    // StartsWith matches by prefix, so a name like Body also matches Body_Alt, and
                    // every matching slot is cloned and edited.
                    if (m_materials[j] != null && m_materials[j].name.StartsWith(mat_name))
                    {
                        Material nm = get_new_material(j);
                        // With no property name given, the material's main texture is set.
                        if (tex_name == null)
                        {
                            nm.mainTexture = t;
                        }
                        else
                        {
                            nm.SetTexture(tex_name, t);
                        }
                    }
                }

                // This assigns the whole array, so slots that were not changed are written back as
                // well.
                m_renderer.materials = m_materials;
            }

            public void SwapTextureUsingSuffix(string mat_suffix, Texture t, string tex_name)
            {
                for (int j = 0; j < m_materials.Length; ++j)
                {
                    // Same steps as SwapTexture, but the material name is matched by its ending
                    // instead of its start.
                    if (m_materials[j] != null && m_materials[j].name.EndsWith(mat_suffix))
                    {
                        Material nm = get_new_material(j);
                        if (tex_name == null)
                        {
                            nm.mainTexture = t;
                        }
                        else
                        {
                            nm.SetTexture(tex_name, t);
                        }
                    }
                }

                m_renderer.materials = m_materials;
            }

            public void SwapColor(string mat_name, Color color, string color_name)
            {
                for (int j = 0; j < m_materials.Length; ++j)
                {
                    if ( m_materials[j] != null && m_materials[j].name.StartsWith(mat_name))
                    {
                        Material nm = get_new_material(j);
                        nm.SetColor(color_name, color);
                    }
                }

                m_renderer.materials = m_materials;
            }

            /// <summary>
            /// Puts the caller's material into each matching slot without cloning it. Any owned
            /// copy there is destroyed and its flag cleared, so DestroyMaterials will not destroy
            /// the caller's material, and a later texture swap on that slot clones it instead of
            /// editing it.
            /// </summary>
            public void SwapMaterial(string name, Material mat)
            {
                for (int i = 0; i < m_materials.Length; ++i)
                {
                    if (m_materials[i] != null && m_materials[i].name.StartsWith(name))
                    {
                        if (m_mat_ownership[i])
                        {
                            Object.DestroyImmediate(m_materials[i]);
                            m_mat_ownership[i] = false;
                        }
                        m_materials[i] = mat;
                    }
                }

                m_renderer.materials = m_materials;
            }
        }
    }
}
