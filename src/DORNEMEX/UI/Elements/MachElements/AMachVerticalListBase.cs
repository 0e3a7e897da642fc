/*
 * Abstract visual for a vertical list entry. Subclasses supply data binding, selection,
 * interaction, increment and decrement behaviour and an attach point, while the state queries read
 * from the bound data.
 */
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
	public abstract class AMachVerticalListBase : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMachVListControlDisplayable, IMGIAnimatable
	{
		protected IMachMenuButtonDisplayable m_data;

		public abstract void SetData(IMachMenuButtonDisplayable data);

		public abstract void OnSelected();
		public abstract void OnDeselected();
		public abstract IEnumerator OnInteracted();

		public abstract IEnumerator Increment(bool is_at_edge);
		public abstract IEnumerator Decrement(bool is_at_edge);

		public abstract void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system);
		public abstract void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge);
		public abstract void SetEnabled(bool enable);

		/// <summary>
		/// These are virtual, unlike the explicit versions in AMachVListSwitchable, so subclasses
		/// can override how state is read from m_data.
		/// </summary>
		public virtual bool IsEnabled()
		{
			return m_data.IsEnabled();
		}

		public virtual bool IsSelectable()
		{
			return m_data.IsSelectable();
		}

		public virtual bool IsVisible()
		{
			return m_data.IsVisible();
		}

		public abstract GameObject GetAttachPoint();

		/// <summary>
		/// An entry is not a blank line unless a subclass overrides this.
		/// </summary>
		public virtual bool IsBlankLine()
		{
			return false;
		}

		public virtual void SetTitle(string title)
		{
		}
	}
}
