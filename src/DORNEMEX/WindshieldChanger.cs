/*
 * Swaps a windshield's texture and tint between day and night settings when the global time-of-day
 * toggle raises its update event.
 */
using DORNEMEX;
using UnityEngine;

namespace DORNEMEX
{
	[RequireComponent(typeof(MeshRenderer))]
	public class WindshieldChanger : MonoBehaviour
	{
		[SerializeField] private Texture m_day_texture = null;
		[SerializeField] private Color m_day_tint = new Color(0f, 0f, 0f, 0f);
		[SerializeField] private Texture m_night_texture = null;
		[SerializeField] private Color m_night_tint = new Color(0f, 0f, 0f, 0f);

		private Material m_windshield_mat;

		private void maybe_update_windshield(EventData.TimeOfDay tod)
		{
			if (m_windshield_mat != null)
			{
				switch (tod)
				{
					case EventData.TimeOfDay.DAY:
						m_windshield_mat.SetTexture("_MainTex", m_day_texture);
						m_windshield_mat.SetColor("_Color", m_day_tint);
						break;
					case EventData.TimeOfDay.NIGHT:
						m_windshield_mat.SetTexture("_MainTex", m_night_texture);
						m_windshield_mat.SetColor("_Color", m_night_tint);
						break;
					default:
						// Other time-of-day values leave the material unchanged.
						break;
				}
			}
		}

		private void Start()
		{
			var mr = GetComponent<MeshRenderer>();
			// Reading material gives this renderer its own material instance, so edits don't touch
			// the shared asset; OnDestroy destroys that instance.
			m_windshield_mat = mr.material;
			// Nothing is applied until the first event fires.
			TimeOfDayToggle.GetGlobal().TimeOfDayUpdateEvent += maybe_update_windshield;
		}

		private void OnDestroy()
		{
			if (m_windshield_mat != null)
			{
				Destroy(m_windshield_mat);
				m_windshield_mat = null;
			}
		}
	}

}
