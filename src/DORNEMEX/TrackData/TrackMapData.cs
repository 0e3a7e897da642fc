/*
 * TrackAssetInfo names the asset bundle and scene for one track variant. TrackMapData maps world
 * positions onto a track map sprite through a stored 2D affine matrix.
 */
using UnityEngine;

namespace DORNEMEX.TrackData {
    [System.Serializable]
    public class TrackAssetInfo {
        public string assetBundle;

        public string sceneName;
    }
}

[System.Serializable]
public class TrackMapData : ScriptableObject {
    [System.Serializable]
    public class Matrix2D {
        public float[] Elements;

        /// <summary>
        /// Elements is read as a column-major 2x3 affine matrix; for example, Elements
        /// {2,0,0,2,1,1} sends (3,4) to (7,9).
        /// </summary>
        public Vector2 Transform(Vector2 v) {
            var p = Vector2.zero;
            p.x = Elements[0] * v.x + Elements[2] * v.y + Elements[4];
            p.y = Elements[1] * v.x + Elements[3] * v.y + Elements[5];
            return p;
        }

        public bool IsValid() {
            return Elements != null && Elements.Length == 6;
        }
    }

    [HideInInspector]
    [SerializeField]
    Matrix2D world_to_uv_mtx;

    [SerializeField]
    Sprite sprite;

    public bool IsValid() {
        return sprite != null && world_to_uv_mtx != null && world_to_uv_mtx.IsValid();
    }

    /// <summary>
    /// World x and z are used as the 2D input, so height is ignored; if the asset is not valid, the
    /// result is Vector2.zero.
    /// </summary>
    public Vector2 TransformWorldSpaceToTexel(Vector3 v) {
        if(!IsValid()) {
            return Vector2.zero;
        }

        return world_to_uv_mtx.Transform(new Vector2(v.x, v.z));
    }

    public Sprite GetSprite() {
        return sprite;
    }
}
