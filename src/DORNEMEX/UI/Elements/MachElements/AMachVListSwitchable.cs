/*
 * Abstract visual for a switchable entry in a vertical list. It declares the increment, decrement,
 * arrow and enable operations that concrete visuals provide, and it answers list state queries
 * from its bound data.
 */
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
	public abstract class AMachVListSwitchable : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMachVListControlDisplayable, IMGIAnimatable
	{
		protected IMachMenuButtonDisplayable m_data;

		public abstract IEnumerator Increment(bool is_at_edge);
		public abstract IEnumerator Decrement(bool is_at_edge);

		public abstract void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system);
		public abstract void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge);
		public abstract void SetEnabled(bool enable);

		public virtual void SetTitle(string title)
		{
		}

		/// <summary>
		/// Explicit implementation: this visual offers no attach point and returns null.
		/// </summary>
		GameObject IMachVListControlDisplayable.GetAttachPoint()
		{
			return null;
		}

		public abstract void SetData(IMachMenuButtonDisplayable data);

		public abstract void OnSelected();
		public abstract void OnDeselected();
		/// <summary>
		/// The default interaction finishes at once, without waiting on anything.
		/// </summary>
		public virtual IEnumerator OnInteracted()
		{
			yield break;
		}

		/// <summary>
		/// The enabled, selectable and visible states all come from m_data, so the data must be
		/// bound before the list queries them.
		/// </summary>
		bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
		{
			return m_data.IsEnabled();
		}

		bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
		{
			return m_data.IsSelectable();
		}

		bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
		{
			return m_data.IsVisible();
		}
	}
}
