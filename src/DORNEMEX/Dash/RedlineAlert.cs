/*
 * Flashes a redline alert on the dash for the viewport's focus car. While a status bit in the
 * car's packet is set, the redline images and the regular images alternate; otherwise only the
 * regular images show. On wake it also picks series-specific sprites for two images by the current
 * league.
 */
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.Dash
{
	public class RedlineAlert : MonoBehaviour, IVisualRequiringViewport
	{
		[SerializeField] private Sprite[] m_series_white_graphics = null;
		[SerializeField] private Sprite[] m_series_red_graphics = null;

		[SerializeField] private Image m_image_to_overwrite_white = null;
		[SerializeField] private Image m_image_to_overwrite_red = null;

		[SerializeField] private Image[] m_regular_images = null;
		[SerializeField] private Image[] m_redline_images = null;

		[SerializeField] private float m_flash_rate = 0.1f;
		private int m_viewport_idx;

		//**************************Implemented Methods************************

		void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
		{
			m_viewport_idx = viewport_idx;
		}

		//************************************* 

		static private PhysType.LCarPacket get_focus_car_packet(int viewport_idx)
		{
			int focus_car = DORNEMEXGameMaster.GetGlobal().GetFocusCar(viewport_idx);

			PhysType.LCarPacket car_packet = DORNEMEXProviderManager.GetGlobal().GetPhysXProvider().GetCarPacket(focus_car);

			return car_packet;
		}

		private void Awake()
		{
			// The league enum value indexes both sprite arrays directly, so each array needs an
			// entry for every league value in use. The swap is skipped when either target image is
			// unset.
			LeagueType current_league = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
			if (m_image_to_overwrite_white != null && m_image_to_overwrite_red != null)
			{
				DORNEMEXDebug.Assert((int)current_league < m_series_white_graphics.Length);
				DORNEMEXDebug.Assert((int)current_league < m_series_red_graphics.Length);
				DORNEMEXDebug.Assert(m_series_white_graphics[(int)current_league] != null);
				DORNEMEXDebug.Assert(m_series_red_graphics[(int)current_league] != null);
				m_image_to_overwrite_white.sprite = m_series_white_graphics[(int)current_league];
				m_image_to_overwrite_red.sprite = m_series_red_graphics[(int)current_league];
			}
		}

		void Update()
		{
			bool is_redline = (get_focus_car_packet(m_viewport_idx).status_flags & 32) != 0;
			bool flash_on = false;

			if (is_redline)
			{
				// This is a square wave with a period of twice the flash rate: at the default 0.1,
				// it is on while time mod 0.2 is below 0.1, giving 0.1 s on and 0.1 s off.
				flash_on = ((Time.time % (m_flash_rate*2f)) < m_flash_rate);
			}

			// Enabled is written only when it differs. Redline images follow the flash and regular
			// images show its opposite, so the two groups alternate.
			for (int i = 0; i < m_redline_images.Length; ++i)
			{
				if (m_redline_images[i] != null && flash_on != m_redline_images[i].enabled)
					m_redline_images[i].enabled = flash_on;
			}
			for (int i = 0; i < m_regular_images.Length; ++i)
			{
				if (m_regular_images[i] != null && (flash_on == m_regular_images[i].enabled))
					m_regular_images[i].enabled = !flash_on;
			}
        }
	}
}
