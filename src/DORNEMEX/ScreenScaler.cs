/*
 * Drives the canvas scaler's scale factor from the player's screen-scale setting. On PC, Start
 * first switches the scaler to scale with screen size against a 1920x1080 reference, expanding to
 * fit. Update then writes the setting whenever it changes.
 */
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace DORNEMEX
{
	public class ScreenScaler : MonoBehaviour
	{
		[SerializeField]
		private CanvasScaler m_cs;
		
		private float m_previous_scale = -1;
		
		void Start()
		{
			if (m_cs != null)
			{
				if (PlatformProxy.platformFeatures.GetPlatformType().isPC == true)
				{
					m_cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
					m_cs.referenceResolution = new Vector2(1920, 1080);
					m_cs.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
				}
				m_previous_scale = m_cs.scaleFactor;
			}
		}
		
		// Update is called once per frame
		void Update()
		{
			if (m_cs != null)
			{
				float scale_factor = 0;
				if (Application.isPlaying)
				{
					Settings.Data settingsData = GSProxy.playerState.GetSettingsData();
					scale_factor = settingsData.screenScaleFactor;
				}
				else
				{
					scale_factor = 1.0f;
				}

				// The factor is written only on change; outside play mode it is fixed at 1.
				if (!Mathf.Approximately(scale_factor, m_previous_scale))
				{
					m_previous_scale = scale_factor;
					m_cs.scaleFactor = m_previous_scale;
				}
			}
		}
	}
}
