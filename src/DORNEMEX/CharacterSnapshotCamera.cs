/*
 * Keeps a single scene instance that spawns copies of a serialized camera prefab and creates
 * 512x512 snapshot textures with mipmaps and linear color space. The texture format depends on
 * whether the texture will receive a capture to save or hold loaded data. InstaniateCamPrefab
 * needs the singleton Instance to exist first.
 */
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX
{
    public class CharacterSnapshotCamera : MonoSingleton<CharacterSnapshotCamera>
    {
        [SerializeField]
        private GameObject m_cam_prefab;

        public enum TextureUsage
        {
            SAVE = 0,
            LOAD = 1
        }

        private const int SNAPSHOT_W = 512;
        private const int SNAPSHOT_H = 512;
        private const bool SNAPSHOT_MIPS = true;
        private const bool SNAPSHOT_LINEAR = true;

        public static Camera InstaniateCamPrefab()
        {
            GameObject cam_obj = Instantiate(Instance.m_cam_prefab);
            Camera cam = cam_obj.GetComponent<Camera>();

            return cam;
        }

        public static Texture2D CreateSnapshotTexture(TextureUsage u)
        {
            // ARGB32 is uncompressed at 32 bits per pixel; DXT5 is block-compressed at 8 bits per
            // pixel, so LOAD textures take a quarter of the memory.
            TextureFormat fmt = (u == TextureUsage.SAVE) ?
                TextureFormat.ARGB32 :
                TextureFormat.DXT5;
            Texture2D texture =
                new Texture2D(SNAPSHOT_W, SNAPSHOT_H, fmt, SNAPSHOT_MIPS, SNAPSHOT_LINEAR);
            texture.name = "SnapshotTexture";

            return texture;
        }
    }
}
