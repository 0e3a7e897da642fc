/*
 * Animates an overlapping button between its deselected and selected looks through one zoom value
 * from 0 to 1. Update eases m_last_known_zoom_amt toward 1 over 0.05 s while selected, or toward 0
 * over 0.15 s otherwise, and zoom_button_amount applies the eased value to alphas, label color,
 * scale, shine position and draw order. An interaction started by OnInteracted takes priority in
 * Update and runs a scale-only dip and rebound over 0.125 s. SetSelected also drives the attached
 * Animators forward or in reverse. Init must run first, because it caches the RectTransform and
 * the grow factors; until then scaling is skipped.
 */
using System.Collections;
using DORNEMEX.Types;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class OverlapingButtonAnimationSystem : AMachVisual
	{
		[SerializeField] private TextMeshProUGUI m_label_text;
		[SerializeField] private GameObject m_gradient_shine_image;
		[SerializeField] private CanvasGroup m_gradient_shine_canvas_group;
		[SerializeField] private Image m_selected_background;
		[SerializeField] private Image m_deselected_background;
		[SerializeField] private GameObject m_shadow;
		[SerializeField] private CanvasGroup[] m_selected_canvas_groups;
		[SerializeField] private float m_offset_x_of_shine;

		[SerializeField] private Animator[] m_button_scaler_anims;
		[SerializeField] private bool m_scale_based_on_x_seperate;
		[SerializeField] private RectTransform[] m_rects_that_scale_ignoring_seperate_x;
		[SerializeField] private RectTransform[] m_rects_that_retain_scale_ignoring_seperate_x;

		private bool m_is_selected;
		private bool m_is_interacting;
		private float m_bloop_zoom_amt;
		private float m_last_known_zoom_amt;
		private float m_visual_zoom_amt;
		private RectTransform m_rect_trans;
		private float m_amt_to_grow;
		private float m_amt_to_grow_special_x;
		private bool m_is_drawing_last;
		private bool m_is_drawing_first;

		private Vector3 m_gradient_orig_pos = Vector3.zero;
		private Vector3 m_gradient_end_pos = Vector3.zero;

		private const float ZOOM_BUTTON_TIME_BLOOP = 0.125f;
		private const float ZOOM_BUTTON_TIME_UP = 0.05f;
		private const float ZOOM_BUTTON_TIME_DOWN = 0.15f;

		private const float ZOOM_UP_SPEED = 1.0f;
		private const float ZOOM_DOWN_SPEED = -3.0f;

		private int ButtonZoomSpeed = Animator.StringToHash("PlaybackSpeed");

		/// <summary>
		/// For each active animator, reads the normalized time on layer 0, sets the PlaybackSpeed
		/// parameter, and calls Play on layer 0 with that time clamped to 0.01–0.99. The clamp lets
		/// an animation resting at either end run again when the direction reverses.
		/// </summary>
		private void set_anim_speed(float speed)
		{
			for(int i = 0; i < m_button_scaler_anims.Length; i++)
			{
				if(m_button_scaler_anims[i] != null && m_button_scaler_anims[i].isActiveAndEnabled)
				{
					float normalized_time = m_button_scaler_anims[i].GetCurrentAnimatorStateInfo(0).normalizedTime;
					m_button_scaler_anims[i].SetFloat(ButtonZoomSpeed, speed); 

					if(normalized_time <= 0.01f) { normalized_time = 0.01f; }
					if(normalized_time >= 0.99f) { normalized_time = 0.99f; }
					if(m_button_scaler_anims[i].isActiveAndEnabled) { m_button_scaler_anims[i].Play(0, 0, normalized_time); }
				}
			}
		}

		/// <summary>
		/// At 0 this gives the deselected look and at 1 the fully selected look. The value is
		/// stored for GetZoomAmt.
		/// </summary>
		private void zoom_button_amount(float amount)
		{
			m_visual_zoom_amt = amount;

			if(m_selected_background != null)
			{
				var sel_bkg_color = m_selected_background.color;
				sel_bkg_color.a = amount;
				m_selected_background.color = sel_bkg_color;
			}

			for(int i = 0; i < m_selected_canvas_groups.Length; i++)
			{
				if(m_selected_canvas_groups != null)
				{
					m_selected_canvas_groups[i].alpha = amount;
				}
			}
			
			if(m_label_text != null)
			{
				m_label_text.color = Color.Lerp(MachStyleSupplier.gridTileTextColor, MachStyleSupplier.gridTileSelectedTextColor, amount);
			}

			scale_button_amount(amount);

            if(m_gradient_shine_image != null)
			{
				// The shine slides from 150 units left of its offset at 0 to the offset at 1. For
				// example, an offset of 20 and an amount of 0.5 give x = -55.
				m_gradient_shine_image.transform.localPosition = Vector3.Lerp(m_gradient_end_pos, m_gradient_orig_pos, amount);
			}
			if(m_gradient_shine_canvas_group != null)
			{
				// The shine's alpha peaks at 0.8, reached when fully selected.
				m_gradient_shine_canvas_group.alpha = amount * 0.8f;
			}

			// Above 0.5 the button moves to the last sibling so it draws over overlapping
			// neighbours, with its shadow shown. Below 0.5 it moves to the first sibling with the
			// shadow hidden. The flags make each move happen once per crossing; exactly 0.5
			// changes nothing.
			if(amount > 0.5f && !m_is_drawing_last)
			{
				m_is_drawing_last = true;
				m_is_drawing_first = false;

				transform.SetAsLastSibling();
                m_shadow.SetActive(true);
			}
			if(amount < 0.5f && !m_is_drawing_first)
			{
				m_is_drawing_last = false;
				m_is_drawing_first = true;

                transform.SetAsFirstSibling();
                m_shadow.SetActive(false);
			}
		}

		/// <summary>
		/// Scales uniformly by ss = 1 + grow * amount. When m_scale_based_on_x_seperate is set, X
		/// uses the width-based factor hh instead. The first list then gets X scaled by ss/hh,
		/// ending up uniformly scaled by ss, and the second list gets Y scaled by hh/ss, ending up
		/// uniformly scaled by hh.
		/// </summary>
		private void scale_button_amount(float amount)
		{
			if(m_rect_trans != null)
			{
				float ss = 1.0f + (m_amt_to_grow * amount);
				float hh = 1.0f + (m_amt_to_grow_special_x * amount);
                m_rect_trans.localScale = new Vector3(
					                            m_scale_based_on_x_seperate ? hh : ss,
					                            ss,
					                            ss);

				if(m_scale_based_on_x_seperate)
				{
					for(int i = 0; i < m_rects_that_scale_ignoring_seperate_x.Length; i++)
					{
						m_rects_that_scale_ignoring_seperate_x[i].localScale = new Vector3(ss / hh, 1, 1);
					}
					for(int i = 0; i < m_rects_that_retain_scale_ignoring_seperate_x.Length; i++)
					{
						m_rects_that_retain_scale_ignoring_seperate_x[i].localScale = new Vector3(1, hh / ss, 1);
					}
				}
			}
		}

		public bool GetSelected()
		{
			return m_is_selected;
		}

		/// <summary>
		/// Will update the animator to match the selection state.
		/// </summary>
		/// <param name="is_selected">selection state</param>
		/// <param name="instant">jump the animation straight to the end matching the selection state, skipping any previous interaction</param>
		public void SetSelected(bool is_selected, bool instant)
		{
			m_is_selected = is_selected;

			// A positive speed plays the scaler animation forward, and the negative speed plays it
			// backward at three times the rate.
			set_anim_speed(is_selected ? ZOOM_UP_SPEED : ZOOM_DOWN_SPEED);

			// Only the animators jump to their start (0) or end (1); the zoom value in Update
			// still eases toward the new state.
			if(instant)
			{
				for(int i = 0; i < m_button_scaler_anims.Length; i++)
				{
					if(m_button_scaler_anims[i].isActiveAndEnabled) { m_button_scaler_anims[i].Play(0, 0, is_selected ? 1 : 0); }
				}
			}
		}

		/// <summary>
		/// Starts the bloop in Update and then waits bloopTime so callers can yield on it. The
		/// bloop's own length is fixed at 0.125 s.
		/// </summary>
		public IEnumerator OnInteracted()
		{
			m_is_interacting = true;
			m_bloop_zoom_amt = 0.0f;

			yield return new WaitForSeconds(MachStyleSupplier.bloopTime);
		}

		public float GetZoomAmt()
		{
			return m_visual_zoom_amt;
		}

		public void Init()
		{
			m_rect_trans = GetComponent<RectTransform>();
			// Each factor makes the full zoom add 40 units to that dimension. For example, a
			// height of 80 gives (80 + 40) / 80 - 1 = 0.5, so the height scales by 1.5 when fully
			// selected.
			m_amt_to_grow = ((m_rect_trans.sizeDelta.y + 40) / m_rect_trans.sizeDelta.y) - 1.0f;
			m_amt_to_grow_special_x = ((m_rect_trans.sizeDelta.x + 40) / m_rect_trans.sizeDelta.x) - 1.0f;
			// Applies the deselected visuals at once, including moving the button to the first
			// sibling.
			zoom_button_amount(0.0f);

			if(m_gradient_shine_image != null) 
			{
				m_gradient_orig_pos = new Vector3(m_offset_x_of_shine, 0, 0);
				m_gradient_end_pos = m_gradient_orig_pos + new Vector3(-150, 0, 0);
			}
			if(m_deselected_background != null) 
			{
				// A deselected background with no sprite is turned off; otherwise it gets the
				// grayscale material.
				if(m_deselected_background.sprite == null)
				{
					m_deselected_background.enabled = false;
				}
				else
				{
					m_deselected_background.material = MachStyleSupplier.grayscaleUIMaterial;
				}
			}

			m_is_interacting = false;
			m_bloop_zoom_amt = 0.0f;
		}

		private void Update()
		{
			if(m_is_interacting)
			{
				m_bloop_zoom_amt += Time.deltaTime / ZOOM_BUTTON_TIME_BLOOP;

				if(m_bloop_zoom_amt >= 1.0f)
				{
					m_bloop_zoom_amt = 1.0f;
					m_is_interacting = false;
					scale_button_amount(1.0f);
				}
				else
				{
					float lerp_t = 1.0f;

					// The scale eases from 0.8 down to 0.6 over the first 20% of the bloop (0.025
					// s), then back up to 1.0. For example, a progress of 0.6 gives
					// SmoothStep(0.6, 1, 0.5) = 0.8.
					if(m_bloop_zoom_amt < 0.2f)
					{
						lerp_t = Mathf.SmoothStep(0.8f, 0.6f, m_bloop_zoom_amt / 0.2f);
					}
					else
					{
						lerp_t = Mathf.SmoothStep(0.6f, 1.0f, (m_bloop_zoom_amt - 0.2f) / 0.8f);
					}

					scale_button_amount(lerp_t);
				}
			}

			else if(m_is_selected)
			{
				// Once the value reaches 1, zoom_button_amount is no longer called, so the visuals
				// stay as last applied.
				if(m_last_known_zoom_amt < 1.0f)
				{
					m_last_known_zoom_amt += Time.deltaTime / ZOOM_BUTTON_TIME_UP;
					if(m_last_known_zoom_amt > 1.0f)
					{
						m_last_known_zoom_amt = 1.0f;
					}
					var val = Mathf.SmoothStep(0, 1.0f, m_last_known_zoom_amt);
					zoom_button_amount(val);
				}
			}
			else if(m_last_known_zoom_amt > 0.0f)
			{
				m_last_known_zoom_amt -= Time.deltaTime / ZOOM_BUTTON_TIME_DOWN;
				if(m_last_known_zoom_amt < 0.0f)
				{
					m_last_known_zoom_amt = 0.0f;
				}
				var val = Mathf.SmoothStep(0, 1.0f, m_last_known_zoom_amt);
				zoom_button_amount(val);
			}
		}
	}
}
