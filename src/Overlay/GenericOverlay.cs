/*
 * Overlay built from a name, a visual collection and an optional update delegate. Update passes
 * each message to the delegate and moves to whatever overlay it returns. A missing delegate or a
 * null result keeps this overlay current, which FundamentalOverlayUpdate treats as no change.
 */
using System.Collections.Generic;

namespace Overlay
{
	public class GenericOverlay : IOverlay
	{
		public GenericOverlay(string name, IEnumerable<IVisual> vis_list, UpdateFunc f)
		{
			this.m_name = name;
			this.m_vis = vis_list;
			this.m_update = f;
		}

		public GenericOverlay(IVisualPackage package, UpdateFunc f) : this(package.GetName(), package.GetVisuals(), f)
		{
		}

		string IOverlay.GetName()
		{
			return this.m_name;
		}

		IEnumerator<IVisual> IOverlay.GetVisuals()
		{
			return this.m_vis.GetEnumerator();
		}

		IOverlay IOverlay.Update(OverlayMessage k)
		{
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

		private IEnumerable<IVisual> m_vis;

		private UpdateFunc m_update;
	}
}
