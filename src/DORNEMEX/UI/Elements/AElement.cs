/*
 * Holds a typed value for a selectable UI element and reports it through interaction, selection
 * and deselection events. Awake and Start are sealed here: they set up the selection id and cache
 * the parent CanvasGroup before calling the subclass hooks. Selection changes are also reported to
 * an optional selection tracker.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DORNEMEX.UI;

namespace DORNEMEX.UI.Elements
{
	public abstract class AElement<T> : ABaseElement, IMUI_Selectable
	{
		private T m_value;
		private IMUI_SelectionTracker m_selection_tracker;
		/// <summary>
		/// Set by both value setters. Awake builds the selection id only when a value was assigned
		/// before it ran.
		/// </summary>
		private bool m_value_set { get; set; }
		protected virtual bool m_disabled { get { return false; } }
		private CanvasGroup m_parent_canvas_group;

		private void check_for_unset_value(string caller)
		{
		}

		public bool element_value_has_been_set()
		{
			return m_value_set;
		}

		protected virtual void SetSelectionID() { }
		public virtual string GetSelectionID()
		{
			return null;
		}

		protected sealed override void Awake()
		{
			if(m_value_set)
			{
				SetSelectionID();
			}
			Element_Awake();
		}
		protected sealed override void Start()
		{
			m_parent_canvas_group = GetComponentInParent<CanvasGroup>();
			Element_Start();
		}

		public T GetElementValue()
		{
			check_for_unset_value("GetElementValue");
			return m_value;
		}
		protected void SetElementValue(T val)
		{
			m_value = val;
			m_value_set = true;
		}
		/// <summary>
		/// Unlike SetElementValue, this also refreshes the selection id, so use it when the id must
		/// follow the new value.
		/// </summary>
		protected void SetElementValueExplicitly(T val)
		{
			m_value = val;
			m_value_set = true;
			SetSelectionID();
		}

		protected void OnInteractionEvent()
		{
			// Looks up the CanvasGroup again if Start has not run yet. With no CanvasGroup above
			// the element the event fires, and a non-interactable group suppresses it.
			if(m_parent_canvas_group == null)
			{
				m_parent_canvas_group = GetComponentInParent<CanvasGroup>();
			}
			if(m_parent_canvas_group != null && !m_parent_canvas_group.interactable)
			{
				return;
			}

			check_for_unset_value("TriggerInteractionEvent");
			if(e_onInteraction != null)
			{
				e_onInteraction(m_value);
			}
		}

		public virtual void SetSelectionTracker(IMUI_SelectionTracker sel)
		{
			m_selection_tracker = sel;
		}
		public virtual bool IsDisabled()
		{
			return m_disabled;
		}

		public event Action<T> e_onInteraction;

		public event Action<T> e_onSelected;
		public virtual void OnSelect(BaseEventData d)
		{
			// The tracker is told first, and then e_onSelected receives the current value.
			if(m_selection_tracker != null)
			{
				m_selection_tracker.SetCurrentSelection(this);
			}
			if(e_onSelected != null)
			{
				e_onSelected(m_value);
			}
		}

		public event Action<T> e_onDeselected;
		public virtual void OnDeselect(BaseEventData d)
		{
			if(m_selection_tracker != null)
			{
				m_selection_tracker.NotifyOfDeselection(this);
			}
			if(e_onDeselected != null)
			{
				e_onDeselected(m_value);
			}
		}
	}
}
