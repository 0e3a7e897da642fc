/*
 * Shows the pit speed from the pit info provider in whole mph, recomputed every frame.
 */
using UnityEngine;

using TMPro;

public class VSPitSpeedWarning : MonoBehaviour
{
	TextMeshProUGUI m_speed_text;

	void Awake () {
		m_speed_text = VSUtil.FindChildComponent<TextMeshProUGUI> (gameObject, "PitSpeed");
	}
	
	void Update () {
		// The raw value is divided by this constant and rounded to the nearest integer.
		int mph = Mathf.RoundToInt ((float)DORNEMEXProviderManager.GetGlobal ().GetPitInfoProvider ().GetPitSpeed () / 0.44444445f);
		m_speed_text.text = string.Format ("{0} mph", mph);
	}
}
