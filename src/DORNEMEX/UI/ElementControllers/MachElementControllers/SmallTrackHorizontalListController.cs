/*
 * Closes MachHorizontalListController over MachBasicImageListDataElement data shown as
 * SmallTrackListDisplayElement items, changing only how enabling works.
 */
using DORNEMEX.UI.Elements.MachElements;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class SmallTrackHorizontalListController : MachHorizontalListController
						<MachBasicImageListDataElement, SmallTrackListDisplayElement>
	{
		/// <summary>
		/// Records the flag and shows or hides both arrow objects to match, skipping any arrow left
		/// unassigned.
		/// </summary>
		protected override void set_enabled( bool enabled )
		{
			m_is_enabled = enabled;
			
			if ( m_decrement_arrow_anim != null )
				m_decrement_arrow_anim.gameObject.SetActive( enabled );
			if ( m_increment_arrow_anim != null )
				m_increment_arrow_anim.gameObject.SetActive( enabled );
		}
	}
}
