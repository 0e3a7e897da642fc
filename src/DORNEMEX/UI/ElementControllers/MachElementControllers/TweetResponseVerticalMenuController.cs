/*
 * Vertical list controller for tweet response tiles. One Initialize collects the tiles from the
 * attach point's children in sibling order, and the other takes a list from the caller; both only
 * hand the data, tiles and starting id to the base controller.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class TweetResponseVerticalMenuController : MachVerticalMenuController<BasicTitleSubTitleDataElement, TweetResponseTile>
	{
		[SerializeField]
		private Transform m_button_attach_point;

		public void Initialize(List<BasicTitleSubTitleDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
		{
			List<TweetResponseTile> display_btns = new List<TweetResponseTile>();

			for(int ii = 0; ii < m_button_attach_point.childCount; ii++)
			{
				Transform child = m_button_attach_point.GetChild(ii);
				TweetResponseTile btn = child.GetComponent<TweetResponseTile>();
				display_btns.Add(btn);
			}

			init_list_controller(data_els, display_btns, starting_id, anim_sys);
		}

		public void Initialize(List<BasicTitleSubTitleDataElement> data_els, List<TweetResponseTile> visual_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
		{
			init_list_controller(data_els, visual_els, starting_id, anim_sys);
		}
	}
}
