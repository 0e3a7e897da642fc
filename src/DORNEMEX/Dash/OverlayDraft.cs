/*
 * Fades a draft overlay in and out for the car focused in this object's viewport, using the aero
 * value derived from that car's draft gauge and speed. Two thresholds give hysteresis, and a dwell
 * timer delays each change. Two flags drive a fade that, once started, runs to full alpha or to
 * zero before the shown state flips.
 */
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.Dash
{
	public class OverlayDraft : MonoBehaviour, IVisualRequiringViewport
	{
		private CanvasGroup m_canvas_group;
		private int m_viewport_idx = 0;
		private bool m_draft_is_on = false;
		private bool m_fill_in_draft = false;
		private bool m_remove_draft = false;
		/// <summary>
		/// Time since the last fade finished; it is reset to zero on every frame that a fade is
		/// running.
		/// </summary>
		private float m_time_it_has_been_at_extent = 0f;

		//For animating the overlay draft
		private const float TIME_TO_WAIT_BEFORE_ANIMATING_DRAFT = 0.2f;
		private const float LOW_AERO_THRESHOLD = 0.167f;
		private const float HIGH_AERO_THRESHOLD = 0.217f;

		//**************************Implemented Methods************************

		void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
		{
			m_viewport_idx = viewport_idx;
		}

		//***************************MonoBehaviour Methods*********************

		void Start()
		{
			m_canvas_group = GetComponent<CanvasGroup>();
		}

		void OnEnable()
		{
			m_canvas_group = GetComponent<CanvasGroup>();
			m_canvas_group.alpha = 0f;

			m_draft_is_on = false;
			m_fill_in_draft = false;
			m_remove_draft = false;
			m_time_it_has_been_at_extent = 0f;
		}

		void Update()
		{
			if (m_canvas_group == null)
				return;

			int focus_car = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);

			PhysType.LCarPacket car_packet = DORNEMEXProviderManager.GetGlobal().GetPhysXProvider().GetCarPacket(focus_car);

			float draft = car_packet.draft_gauge;
			float speed = CalmeNo.Util.Length(car_packet.velocity);
			float aero = DORNEMEXRumbleController.GetAero(draft, speed);

			// Turning on needs aero above 0.217, but staying on only needs above 0.167, so a value
			// of 0.19 keeps whatever state is shown.
			bool is_on = aero > (m_draft_is_on ?  LOW_AERO_THRESHOLD : HIGH_AERO_THRESHOLD);

			m_time_it_has_been_at_extent += Time.deltaTime;

			if (is_on != m_draft_is_on && m_time_it_has_been_at_extent > TIME_TO_WAIT_BEFORE_ANIMATING_DRAFT)
			{
				// A fade in progress is never reversed; a new change waits until it completes.
				if (!m_fill_in_draft && !m_remove_draft)
				{
					if (is_on)
						m_fill_in_draft = true;
					else
						m_remove_draft = true;
				}
			}

			if (m_fill_in_draft)
			{
				m_time_it_has_been_at_extent = 0f;
				// Alpha moves 2 per second, so a full fade takes about half a second.
				m_canvas_group.alpha += Time.deltaTime * 2f;
				if (m_canvas_group.alpha >= 1f)
				{
					m_canvas_group.alpha = 1f;
					m_fill_in_draft = false;
					m_draft_is_on = true;
				}
			}

			if (m_remove_draft)
			{
				m_time_it_has_been_at_extent = 0f;
				m_canvas_group.alpha -= Time.deltaTime * 2f;
				if (m_canvas_group.alpha <= 0f)
				{
					m_canvas_group.alpha = 0f;
					m_remove_draft = false;
					m_draft_is_on = false;
				}
			}
		}
	}
}
