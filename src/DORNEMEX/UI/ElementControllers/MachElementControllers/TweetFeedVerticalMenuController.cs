/*
 * Vertical list of tweet tiles that drives action options and reply feedback on the selected tile
 * and reports whether the selection sits at either selectable edge. The two Initialize overloads
 * differ only in where the tiles come from: the attach point's children in sibling order, or a
 * list supplied by the caller.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class TweetFeedVerticalMenuController : MachVerticalMenuController<TweetTileDataElement, TweetTile>
	{	
		[SerializeField]
		private Transform m_button_attach_point;

		public void Initialize(List<TweetTileDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
		{
			List<TweetTile> display_btns = new List<TweetTile>();
			for(int ii = 0; ii < m_button_attach_point.childCount; ii++)
			{
				Transform child = m_button_attach_point.GetChild(ii);
				TweetTile btn = child.GetComponent<TweetTile>();
				display_btns.Add(btn);
			}
			init_list_controller(data_els, display_btns, starting_id, anim_sys);
		}

		public void Initialize(List<TweetTileDataElement> data_els, List<TweetTile> visual_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
		{
			init_list_controller(data_els, visual_els, starting_id, anim_sys);
		}

		public IEnumerator ShowActions(string positiveText, string negativeText, bool alreadySeen)
		{
			// Acts on the tile in the selected display slot, which can differ from the selected
			// data index.
			TweetTile display_btn = m_display_btns[m_selected_display_idx];
			yield return display_btn.ShowActionOptions(positiveText, negativeText, alreadySeen);
		}

		public IEnumerator HideActions()
		{
			TweetTile display_btn = m_display_btns[m_selected_display_idx];
			yield return display_btn.HideActionOptions();
		}

		public IEnumerator PlayReplySent(int newScore, string messageSent)
		{
			TweetTile display_btn = m_display_btns[m_selected_display_idx];
			yield return display_btn.PlayReplySent(newScore, messageSent);

			// The selected data entry takes the new score and message only after the reply
			// animation completes.
			m_data_els[m_selected_data_idx].UpdateRelationScore(newScore);
			m_data_els[m_selected_data_idx].UpdateReplySent(messageSent);
		}

		public bool IsAtHighEdge()
		{
			// Example: with m_high_selectable_edge_idx at 9, a selected data index of 9 or more
			// counts as the high edge.
			return m_selected_data_idx >= m_high_selectable_edge_idx;
		}

		public bool IsAtLowEdge()
		{
			// Example: with m_low_selectable_edge_idx at 0, a selected data index of 0 or less
			// counts as the low edge.
			return m_selected_data_idx <= m_low_selectable_edge_idx;
		}
	}
}
