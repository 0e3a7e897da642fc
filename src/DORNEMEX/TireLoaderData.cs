/*
 * Asset holding one tire's scene prefab, its UI prefab and two materials named for low and high
 * speed. The fields are exposed only through explicit ITireLoaderData implementations, so code
 * must hold the asset as ITireLoaderData to read them. TiresData keeps one of these per wheel.
 */
using UnityEngine;

namespace DORNEMEX {
    [System.Serializable]
    [CreateAssetMenu(fileName = "New TireLoaderData", menuName = "DORNEMEX/CarBundles/TireLoaderData")]
    public class TireLoaderData : ScriptableObject, ITireLoaderData {
        [SerializeField]
        GameObject m_prefab;

        [SerializeField]
        GameObject m_uiPrefab;

        [SerializeField]
        Material m_lowSpeedMaterial;

        [SerializeField]
        Material m_highSpeedMaterial;

        GameObject ITireLoaderData.prefab { get { return this.m_prefab; } }

        GameObject ITireLoaderData.uiPrefab { get { return this.m_uiPrefab; } }

        Material ITireLoaderData.lowSpeedMaterial { get { return this.m_lowSpeedMaterial; } }

        Material ITireLoaderData.highSpeedMaterial { get { return this.m_highSpeedMaterial; } }
    }
}
