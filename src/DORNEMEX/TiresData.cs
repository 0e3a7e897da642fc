/*
 * Groups the four per-wheel TireLoaderData assets in the fixed order given by the header, plus an
 * optional rim material that overrides the CarAppearance rim material.
 */
using UnityEngine;

namespace DORNEMEX {
	[System.Serializable]
	[CreateAssetMenu(fileName = "New TiresData", menuName = "DORNEMEX/CarBundles/TiresData")]
	public class TiresData : ScriptableObject
	{
		[Tooltip("Specifying a non-null material will cause the rims to always use that material, ignoring the CarAppearance rim material")]
		public Material forceRimMaterial;

		[Header("0: Left Front  1: Right Front  2: Left Rear  3: Right Rear")]
		public TireLoaderData[] tires = new TireLoaderData[4];
	}
}
