/*
 * Process-wide holder for the overlay library and visual manager. Constructing an instance makes
 * it the global one, and Destroy clears the global slot whichever instance calls it, so Global()
 * returns null afterwards.
 */
using DORNEMEX;

namespace Overlay
{
	public class Framework
	{
		public IOverlayLibrary GetOverlayLibrary()
		{
			return this.m_overlay_lib;
		}

		public IVisualManager GetVisualManager()
		{
			return this.m_visual_mgr;
		}

		public void Destroy()
		{
			Framework.g_global = null;
		}

		public Framework(IOverlayLibrary ol, IVisualManager vm)
		{
			this.m_overlay_lib = ol;
			this.m_visual_mgr = vm;
			Framework.g_global = this;
		}

		public static Framework Global()
		{
			return Framework.g_global;
		}

		private static Framework g_global = null;

		private IOverlayLibrary m_overlay_lib;

		private IVisualManager m_visual_mgr;
	}
}
