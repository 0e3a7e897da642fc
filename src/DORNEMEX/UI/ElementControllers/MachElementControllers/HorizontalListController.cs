/*
 * Generic list of side-by-side entries, each a small value control of its own. Left and right move
 * the selection between entries through the base controller's increment and decrement. Up and down
 * change the value inside the selected entry and animate its visual, with a sound for success or
 * failure. Scrolling shifts the wrapper left by m_width_of_bars for each visible entry before the
 * window start. Transitions run the entries' animations in cascade or in parallel, wrapped around
 * the controller's own Animator state. init_list_controller must run before any Select call or
 * SetSubControl call, since it stores the typed lists and the wrapper rect.
 */
using System;
using System.Collections;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class HorizontalListController<TDataElement, TVisualElement> : AMachListController<TDataElement, TVisualElement>
		where TDataElement : AMachDataElement, IMachMenuButtonDisplayable, IMachVListControllable
		where TVisualElement : Component, IMachVListControlDisplayable, IMachListable<IMachMenuButtonDisplayable>
	{

		/// <summary>
		/// Per-entry delay used only when m_cascades_on is set; the off delay pairs with
		/// m_cascades_off.
		/// </summary>
		[SerializeField] protected float m_cascades_on_delay = 0.05f;
		[SerializeField] protected float m_cascades_off_delay = 0.05f;

		[SerializeField] private TextMeshProUGUI m_title_text;
		[SerializeField] private Transform m_wrapper_attach_point;
		[SerializeField] protected bool m_cascades_on;
		[SerializeField] protected bool m_cascades_off;
		private RectTransform m_wrapper_attach_rect_transform;

		/// <summary>
		/// The same list passed on to the base init, kept here with its full type for the
		/// sub-control calls.
		/// </summary>
		private List<TDataElement> m_data_controls;
		private List<TVisualElement> m_visual_controls;

		/// <summary>
		/// Width of one entry; both the scroll offset and the container's minimum width are
		/// multiples of it.
		/// </summary>
		[SerializeField] private float m_width_of_bars;

		private const string ANIM_STATE_TRANSITION_ON = "TransitionOn";
		private const string ANIM_STATE_TRANSITION_OFF = "TransitionOff";

		/// <summary>
		/// Find all the components we will need access to.
		/// </summary>
		protected List<TVisualElement> get_display_elements()
		{
			//Get all the visual elements
			List<TVisualElement> display_btns = new List<TVisualElement>();
			// Child order under the wrapper defines display order.
			for (int i = 0; i < m_wrapper_attach_point.childCount; i++)
			{
				Transform child = m_wrapper_attach_point.GetChild(i);
				TVisualElement display_el = child.GetComponent<TVisualElement>();
				display_btns.Add(display_el);
			}

			return display_btns;
		}

		protected override void init_list_controller(List<TDataElement> data_els, List<TVisualElement> display_btns, string starting_id, DORNEMEXAnimationSystem anim_system)
		{
			m_data_controls = data_els;
			m_visual_controls = display_btns;

			// Indexes data by display position, so the data list must be at least as long as the
			// visuals list.
			for (int i = 0; i < display_btns.Count; i++)
			{
				TVisualElement tve = m_visual_controls[i];
				tve.InitVisuals(m_data_controls[i].IsAtLowEdge(), m_data_controls[i].IsAtHighEdge(), anim_system);
			}

			//Apply m_width_of_bars
			m_wrapper_attach_rect_transform = m_wrapper_attach_point.gameObject.GetComponent<RectTransform>();

			//This list will need a smaller container in certain moves cenes
			if (is_scrolling_canvas() && m_width_of_bars > 0.0f)
			{
				LayoutElement container = m_wrapper_attach_point.transform.parent.GetComponent<LayoutElement>();
				container.minWidth = m_width_of_bars * m_window_size;
			}

			// Runs after m_wrapper_attach_rect_transform is set, which update_scroll_window needs.
			base.init_list_controller(data_els, display_btns, starting_id, anim_system);
		}

		/// <summary>
		/// Counts visible entries from index 0 through idx, minus one. With visibility true, false,
		/// true, true and idx 3 it returns 2; with no visible entries it returns -1.
		/// </summary>
		private int find_count_from_top(int idx)
		{
			int count = 0;
			for (int i = idx; i >= 0; i--)
			{
				if (m_data_els[i].IsVisible())
				{
					count++;
				}
			}
			return count - 1;
		}

		protected override bool update_scroll_window(int display_low_idx, int display_high_idx)
		{
			bool success = base.update_scroll_window(display_low_idx, display_high_idx);
			// With a bar width of 200 and two visible entries before the window start, the wrapper
			// sits at x = -400.
			m_wrapper_attach_rect_transform.anchoredPosition = new Vector3(-m_width_of_bars * find_count_from_top(display_low_idx), 0f, 0f);
			return success;
		}

		protected override void set_enabled(bool enabled)
		{
			//This happens first because the base class can move the selector, and we need to act on the 'old' selected not the 'new' selected.
			m_visual_controls[m_selected_display_idx].SetEnabled(enabled);
			base.set_enabled(enabled);
		}

		public void SetTitle(string title)
		{
			m_title_text.text = title;
		}

		public IEnumerator SelectUp()
		{
			// Changes the value inside the selected entry; the visual animates only on success,
			// and the sound plays after that animation finishes.
			bool success = m_data_controls[m_selected_data_idx].Increment();
			if (success)
			{
				TVisualElement tve = m_visual_controls[m_selected_display_idx];
				yield return tve.Increment(m_data_controls[m_selected_data_idx].IsAtHighEdge());
			}
			play_select_sounds(success);
		}

		public IEnumerator SelectDown()
		{
			bool success = m_data_controls[m_selected_data_idx].Decrement();
			if (success)
			{
				TVisualElement tve = m_visual_controls[m_selected_display_idx];
				yield return tve.Decrement(m_data_controls[m_selected_data_idx].IsAtLowEdge());
			}
			play_select_sounds(success);
		}

		/// <summary>
		/// Left and right move between entries rather than changing a value.
		/// </summary>
		public void SelectLeft()
		{
			bool success = decrement_selected();
			play_select_sounds(success);
		}

		public void SelectRight()
		{
			bool success = increment_selected();
			play_select_sounds(success);
		}

		private IEnumerator do_controller_transition_on()
		{
			// A controller without an Animator skips its own transition and yields nothing.
			Animator controller_anim = GetComponent<Animator>();
			if (controller_anim != null)
			{
				DORNEMEXAnimator wrapper_transition_on = new DORNEMEXAnimator(controller_anim, ANIM_STATE_TRANSITION_ON, false);
				yield return m_anim_sys.PlayTransition(wrapper_transition_on, false);
			}
		}

		private IEnumerator do_controller_transition_off()
		{
			Animator controller_anim = GetComponent<Animator>();
			if (controller_anim != null)
			{
				DORNEMEXAnimator wrapper_transition_off = new DORNEMEXAnimator(controller_anim, ANIM_STATE_TRANSITION_OFF, false);
				yield return m_anim_sys.PlayTransition(wrapper_transition_off, false);
			}
		}

		public override IEnumerator TransitionOn()
		{
			if (m_cascades_on)
			{
				// m_cascades_on picks the helper's cascade form, given the per-entry delay, over
				// its parallel form.
				yield return AnimationHelper.CascadeTransition(m_anim_sys, m_display_btns, do_controller_transition_on, "VisualTransitionOn", m_cascades_on_delay);
			}
			else
			{
				yield return AnimationHelper.ParallelTransition(m_anim_sys, m_display_btns, do_controller_transition_on, "VisualTransitionOn");
			}
			// The selected-state animation is started as a separate coroutine and is not waited
			// on.
			if (m_selected_display_idx >= 0)
			{
				StartCoroutine(AnimationHelper.MaybePlayAnimation(m_anim_sys, m_display_btns[m_selected_display_idx], "VisualOnSelected"));
			}
		}

		public override IEnumerator TransitionOff()
		{
			if (m_cascades_off)
			{
				yield return AnimationHelper.CascadeTransition(m_anim_sys, m_display_btns, do_controller_transition_off, "VisualTransitionOff", m_cascades_off_delay);
			}
			else
			{
				yield return AnimationHelper.ParallelTransition(m_anim_sys, m_display_btns, do_controller_transition_off, "VisualTransitionOff");
			}
		}


		/// <summary>
		/// Callers read payloads by id through GetPayloadById instead.
		/// </summary>
		public override TPayload GetSelectedPayload<TPayload>()
		{
			throw new NotSupportedException();
		}

		public TPayload GetPayloadById<TPayload>(string id)
		{
			// Returns the first entry with that id; an unknown id throws KeyNotFoundException
			// carrying the id.
			for (int i = 0; i < m_data_els.Count; i++)
			{
				if (m_data_els[i].GetId() == id)
				{
					return m_data_els[i].GetPayload<TPayload>();
				}
			}
			throw new KeyNotFoundException(id);
		}

		public void SetSubControlSelectedById(string wrapper_id, string control_id)
		{
			// After the sub-control's selection changes, its arrows are refreshed from the new
			// edge state.
			int idx = get_idx_of(wrapper_id);
			TDataElement data = m_data_controls[idx];
			data.SetSelectedById(control_id);
			TVisualElement visual = m_visual_controls[idx];
			visual.SetArrowStatus(data.IsAtLowEdge(), data.IsAtHighEdge());
		}

		public void SetSubControlNumberOfChoices(string wrapper_id, int max_choices)
		{
			int idx = get_idx_of(wrapper_id);
			// Only acts when the count differs, so repeating the same count leaves the selection
			// and arrows alone.
			if (m_data_controls[idx].GetCurrentNumberOfChoices() != max_choices)
			{
				TDataElement data = m_data_controls[idx];
				data.SetNumberOfChoices(max_choices);
				TVisualElement visual = m_visual_controls[idx];
				visual.SetArrowStatus(data.IsAtLowEdge(), data.IsAtHighEdge());
			}
		}

		public void SetTitle(string wrapper_id, string title)
		{
			// Keeps the data element's title and the visual's title in step.
			int idx = get_idx_of(wrapper_id);
			m_data_controls[idx].SetTitle(title);
			m_visual_controls[idx].SetTitle(title);
		}

		public void SaveSnapshot()
		{
			// Each entry stores its own snapshot; ChangedFromSnapshot returns true at the first
			// entry that differs.
			for (int i = 0; i < m_data_controls.Count; i++)
			{
				m_data_controls[i].SaveSnapshot();
			}
		}

		public bool ChangedFromSnapshot()
		{
			for (int i = 0; i < m_data_controls.Count; i++)
			{
				if (m_data_controls[i].ChangedFromSnapshot())
				{
					return true;
				}
			}
			return false;
		}
	}
}
