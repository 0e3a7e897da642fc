/*
 * Temporary overlay that moves from one overlay to another behind a fade. Its Update steps a
 * coroutine one frame at a time. The coroutine fades in while the old overlay keeps updating, then
 * hides and deactivates it and runs an optional action. It then shows and activates the new
 * overlay and fades out while that one updates. As an ITransitionOverlay it tells
 * OverlaySet.FundamentalOverlayUpdate that it already deactivates the source and activates the
 * target, so those steps aren't repeated.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Utility.Coroutines;

namespace Overlay
{
	public class FadeTransitionOverlay : IOverlay, ITransitionOverlay
	{
		public FadeTransitionOverlay(IOverlay from, IEnumerator action, IOverlay to, IVisualPackage fade_package)
		{
			this.m_cur = from;
			this.m_from = from;
			this.m_to = to;
			this.m_fade_vis = fade_package;
			this.m_update = this.update_func(from, to, action, fade_package.GetVisuals());
		}

		/// <summary>
		/// The coroutine is created in the constructor but starts only on the first Update, so the
		/// global visual manager is looked up at that point.
		/// </summary>
		private IEnumerator<IOverlay> update_func(IOverlay from, IOverlay to, IEnumerator action, IEnumerable<IVisual> fade_ve)
		{
			IVisualManager vm = Framework.Global().GetVisualManager();
			vm.SetVisibility(fade_ve.GetEnumerator(), Vis.On, TransitionType.Animated);
			do
			{
				// The source may switch to another overlay while the fade covers it; from follows
				// that switch, so the overlay finally hidden and deactivated is the latest one.
				from = OverlaySet.FundamentalOverlayUpdate(from, OverlayMessage.None);
				yield return from;
			}
			while (!vm.IsCompletelyVis(fade_ve.GetEnumerator(), Vis.On));
			vm.SetVisibility(from.GetVisuals(), Vis.Off, TransitionType.Instant);
			from.Update(OverlayMessage.Deactivate);
			if (action != null)
			{
				// The action runs as a nested coroutine, one step per frame, with this overlay
				// staying current meanwhile.
				IEnumerator e = new NestedCoroutineIterator(action);
				while (e.MoveNext())
				{
					yield return this;
				}
			}
			vm.SetVisibility(to.GetVisuals(), Vis.On, TransitionType.Animated);
			to = OverlaySet.FundamentalOverlayUpdate(to, OverlayMessage.Activate);
			vm.SetVisibility(fade_ve.GetEnumerator(), Vis.Off, TransitionType.Animated);
			do
			{
				to = OverlaySet.FundamentalOverlayUpdate(to, OverlayMessage.None);
				yield return to;
			}
			while (!vm.IsCompletelyVis(fade_ve.GetEnumerator(), Vis.Off));
			yield break;
		}

		string IOverlay.GetName()
		{
			return this.m_fade_vis.GetName();
		}

		IEnumerator<IVisual> IOverlay.GetVisuals()
		{
			// It has no visuals of its own, so showing or hiding this overlay as a whole never
			// touches the fade package.
			yield break;
		}

		IOverlay IOverlay.Update(OverlayMessage k)
		{
			// While the coroutine runs, this overlay stays current; once it ends, the last overlay
			// yielded, normally the target, is returned and takes over.
			if (this.m_update.MoveNext())
			{
				this.m_cur = this.m_update.Current;
				return this;
			}
			return this.m_cur;
		}

		bool ITransitionOverlay.IsManagingDeactivate(IOverlay o)
		{
			return this.m_from == o;
		}

		bool ITransitionOverlay.IsManagingActivate(IOverlay o)
		{
			return this.m_to == o;
		}

		private IOverlay m_cur;

		private IOverlay m_from;

		private IOverlay m_to;

		private IVisualPackage m_fade_vis;

		private IEnumerator<IOverlay> m_update;
	}
}
