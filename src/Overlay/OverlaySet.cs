/*
 * Groups several child overlays that are updated together, and holds the transition engine used
 * across the overlay system. FundamentalOverlayUpdate keeps following the overlay each Update
 * returns, deactivating and hiding the old one and showing and activating the new one, until one
 * stays put. An OverlaySet passes each message to every child in order, stores whatever overlay
 * each child settles on, then lets its own delegate replace the whole set.
 */
using System.Collections.Generic;
using DORNEMEX;

namespace Overlay
{
	public class OverlaySet : IOverlay
	{
		private static IVisualManager get_vm()
		{
			return Framework.Global().GetVisualManager();
		}

		public static IOverlay FundamentalOverlayUpdate(IOverlay orig, OverlayMessage k)
		{
			IOverlay cur = orig;
			bool first_pass = true;
			// Caps the chain of switches at 5000, so an overlay cycle that never settles ends the
			// loop and returns the starting overlay instead of hanging.
			int remaining = 5000;
			while (remaining-- > 0)
			{
				// If A returns B for a button press, A gets Deactivate and is hidden, B is shown
				// and updated with Activate, and if B then returns itself the result is B.
				IOverlay next = cur.Update(k);
				if (cur == next)
				{
					return cur;
				}
				// Clears a control message in place so it isn't delivered again; because the
				// object is shared, children updated later in OverlaySet.Update with the same
				// message see None.
				k.Consume();
				IVisualManager vm = OverlaySet.get_vm();
				DORNEMEXDebug.Assert(vm != null);
				DORNEMEXDebug.Assert(next != null);
				DORNEMEXDebug.Assert(cur != null);
				bool should_deactivate = true;
				ITransitionOverlay next_transition = next as ITransitionOverlay;
				// A transition that manages the old overlay's exit hides it itself, so that step
				// is skipped here.
				if (next_transition != null && next_transition.IsManagingDeactivate(cur))
				{
					should_deactivate = false;
				}
				if (should_deactivate)
				{
					cur.Update(OverlayMessage.Deactivate);
					vm.SetVisibility(cur.GetVisuals(), Vis.Off, TransitionType.Animated);
				}
				if (next == orig && first_pass)
				{
					first_pass = false;
				}
				bool should_activate = true;
				ITransitionOverlay cur_transition = cur as ITransitionOverlay;
				// Likewise, when a transition hands over to an overlay it already activated, the
				// target is neither shown again nor sent Activate.
				if (cur_transition != null && cur_transition.IsManagingActivate(next))
				{
					should_activate = false;
				}
				cur = next;
				if (should_activate)
				{
					vm.SetVisibility(next.GetVisuals(), Vis.On, TransitionType.Animated);
					k = OverlayMessage.Activate;
				}
				else
				{
					k = OverlayMessage.None;
				}
			}
			return orig;
		}

		public OverlaySet(string name, UpdateFunc f, params IOverlay[] o)
		{
			this.m_name = name;
			this.m_l = o;
			this.m_update = f;
		}

		public void InitialPresent()
		{
			IVisualManager vm = OverlaySet.get_vm();
			for (int i = 0; i < this.m_l.Length; i++)
			{
				// Children's visuals are shown instantly before Activate is sent, so the first
				// frame already displays them.
				vm.SetVisibility(this.m_l[i].GetVisuals(), Vis.On, TransitionType.Instant);
			}
			IOverlay overlay = this as IOverlay;
			overlay.Update(OverlayMessage.Activate);
		}

		/// <summary>
		/// Replaces children position by position; the new array must have the same length as the
		/// current one.
		/// </summary>
		public void KlonkInitialOverlays(IOverlay[] ol)
		{
			DORNEMEXDebug.Assert(ol.Length == this.m_l.Length);
			for (int i = 0; i < ol.Length; i++)
			{
				if (this.m_l[i] != ol[i])
				{
					this.m_l[i] = ol[i];
				}
			}
		}

		public IOverlay[] GetChildren()
		{
			return this.m_l;
		}

		string IOverlay.GetName()
		{
			return this.m_name;
		}

		IEnumerator<IVisual> IOverlay.GetVisuals()
		{
			int i = 0;
			while (i < this.m_l.Length)
			{
				IEnumerator<IVisual> e = this.m_l[i].GetVisuals();
				while (e.MoveNext())
				{
					yield return e.Current;
				}
				i++;
			}
			yield break;
		}

		IOverlay IOverlay.Update(OverlayMessage k)
		{
			for (int i = 0; i < this.m_l.Length; i++)
			{
				// Each child's result is stored back so the set keeps tracking whichever overlay
				// the child switched to.
				this.m_l[i] = OverlaySet.FundamentalOverlayUpdate(this.m_l[i], k);
			}
			if (this.m_update != null)
			{
				IOverlay overlay = this.m_update(k);
				if (overlay != null)
				{
					return overlay;
				}
			}
			return this;
		}

		private string m_name;

		private IOverlay[] m_l;

		private UpdateFunc m_update;
	}
}
