/*
 * Singleton that holds an inspector-assigned hood reflection material and hands it out to callers.
 */
using UnityEngine;
using DORNEMEX.Types;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

namespace DORNEMEX {
	public class RaceDayAssetWarehouse : MonoSingleton<RaceDayAssetWarehouse> {
		[SerializeField] Material m_hood_reflection_material;



		public Material GetHoodReflectionMaterial() {
			return m_hood_reflection_material;
		}
	}
}
