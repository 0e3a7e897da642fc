/*
 * Tire assets: an in-race prefab, a UI prefab, and low-speed and high-speed materials.
 */
using UnityEngine;

namespace DORNEMEX
{
    public interface ITireLoaderData
    {
        GameObject prefab { get; }
        GameObject uiPrefab { get; }
        Material lowSpeedMaterial { get; }
        Material highSpeedMaterial { get; }
    }
}
