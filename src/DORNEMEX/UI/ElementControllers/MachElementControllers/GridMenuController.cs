/*
 * Runs a menu whose buttons are freely placed children of an attach point. Navigation follows a
 * neighbor table computed from the buttons' on-screen corners rather than from their order.
 * Initialize binds each child's visual to the animation system. It prefers a selection saved in
 * UIScreenHistory over starting_id, builds the neighbor table, pairs visual i with data element i,
 * and applies the selection. The four Select methods move along the table and play a select sound,
 * or a bonk when there is no neighbor. Every applied selection is written back to screen history.
 * The table is only rebuilt by FindYourNeighbors, so later changes to selectability or layout need
 * another call to affect navigation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class GridMenuController : MonoBehaviour
	{
		[SerializeField] private Transform m_button_attach_point;

		private List<MachBasicMenuDataElement> m_data_els;
		/// <summary>
		/// One index shared by m_data_els, m_display_btns and m_button_dirs, which are all aligned
		/// by position.
		/// </summary>
		private int m_selected_data_idx;

		private List<GridMenuButtonVisualElement> m_display_btns = new List<GridMenuButtonVisualElement>();

		/// <summary>
		/// Neighbor indices for one button in each direction, -1 where no selectable button
		/// qualifies.
		/// </summary>
		private struct ButtonDirs
		{
			public int up;
			public int down;
			public int right;
			public int left;
		}

		/// <summary>
		/// Parallel to m_display_btns: entry i holds the neighbors of button i.
		/// </summary>
		private List<ButtonDirs> m_button_dirs = new List<ButtonDirs>();

		public void Initialize(List<MachBasicMenuDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys)
		{
			m_data_els = data_els;

			for (int i = 0; i < m_button_attach_point.childCount; i++)
			{
				Transform child = m_button_attach_point.GetChild(i);
				GridMenuButtonVisualElement button_visuals = child.GetComponent<GridMenuButtonVisualElement>();
				m_display_btns.Add(button_visuals);
				((IMGIAnimatable)button_visuals).SetAnimSystem(anim_sys);
				button_visuals.Init();
			}

			// A null or empty saved selection leaves starting_id in charge.
			string previous_selection = screen_history_get_selection();

			//Use initializer data
			if (previous_selection != null && previous_selection != string.Empty)
			{
				starting_id = previous_selection;
			}
			//Find starting selected item
			for (int i = 0; i < m_data_els.Count; i++)
			{
				if (m_data_els[i].GetId() == starting_id)
				{
					m_selected_data_idx = i;
				}
			}

			//Generate menu connections
			FindYourNeighbors();

			//Bind visual displays to data elements
			update_data_to_display_connections();

			//Call visual element callbacks
			update_selected();
		}

		/// <summary>
		/// Find a selectable menu item, and get the payload from it.
		/// </summary>
		public T GetSelectedPayload<T>()
		{
			return m_data_els[m_selected_data_idx].GetPayload<T>();
		}

		private void play_select_sounds(bool select_succeeded)
		{
			if (select_succeeded) { DORNEMEXAudio.PlayUISound(UISound.Select); }
			else { DORNEMEXAudio.PlayUISound(UISound.Bonk); }
		}

		public void SelectUp()
		{
			// A negative entry means no neighbor that way, so the selection stays put and only the
			// bonk sound plays.
			if (m_button_dirs[m_selected_data_idx].up >= 0)
			{
				m_selected_data_idx = m_button_dirs[m_selected_data_idx].up;
				update_selected();
				play_select_sounds(true);
			}
			else
			{
				play_select_sounds(false);
			}
		}

		public void SelectDown()
		{
			if (m_button_dirs[m_selected_data_idx].down >= 0)
			{
				m_selected_data_idx = m_button_dirs[m_selected_data_idx].down;
				update_selected();
				play_select_sounds(true);
			}
			else
			{
				play_select_sounds(false);
			}
		}

		public void SelectRight()
		{
			if (m_button_dirs[m_selected_data_idx].right >= 0)
			{
				m_selected_data_idx = m_button_dirs[m_selected_data_idx].right;
				update_selected();
				play_select_sounds(true);
			}
			else
			{
				play_select_sounds(false);
			}
		}

		public void SelectLeft()
		{
			if (m_button_dirs[m_selected_data_idx].left >= 0)
			{
				m_selected_data_idx = m_button_dirs[m_selected_data_idx].left;
				update_selected();
				play_select_sounds(true);
			}
			else
			{
				play_select_sounds(false);
			}
		}

		public void SetSelected(string id)
		{
			// An unknown id yields -1, and the list lookup inside update_selected then throws.
			m_selected_data_idx = get_idx_of(id);
			update_selected();
		}

		public void SetNewLabelSelected(string id, string label)
		{
			// Changes the selected index and that element's label without refreshing the visuals
			// or the saved selection.
			m_selected_data_idx = get_idx_of(id);
			m_data_els[m_selected_data_idx].SetLabel(label);
		}

		public void SetIsEnabledById(string id, bool enabled)
		{
			// Updates the data flag and re-pushes the same data to the visual at the matching
			// index; the neighbor table is not rebuilt.
			int idx = get_idx_of(id);
			IMachMenuButtonDisplayable menu_el = m_data_els[idx];
			menu_el.SetIsEnabled(enabled);
			IMachListable<IMachMenuButtonDisplayable> display_el = m_display_btns[idx];
			display_el.SetData(m_data_els[idx]);
		}

		public void SetIsSelectableById(string id, bool selectable)
		{
			int idx = get_idx_of(id);
			IMachMenuButtonDisplayable menu_el = m_data_els[idx];
			menu_el.SetIsSelectable(selectable);
			IMachListable<IMachMenuButtonDisplayable> display_el = m_display_btns[idx];
			display_el.SetData(m_data_els[idx]);
		}

		public void SetIsVisibleById(string id, bool visible)
		{
			int idx = get_idx_of(id);
			IMachMenuButtonDisplayable menu_el = m_data_els[idx];
			menu_el.SetIsVisible(visible);
			IMachListable<IMachMenuButtonDisplayable> display_el = m_display_btns[idx];
			display_el.SetData(m_data_els[idx]);
		}

		/// <summary>
		/// Does whatever the current selected menu element would do 
		/// </summary>
		public virtual IEnumerator Interact()
		{
			// Waits on the selected visual's own interaction coroutine.
			yield return m_display_btns[m_selected_data_idx].OnInteracted();
		}

		/// <summary>
		/// Find the index of a data element that has a particular Id.
		/// </summary>
		/// <param name="id"></param>
		protected int get_idx_of(string id)
		{
			// Returns the first element with that id, or -1 when none has it.
			for (int i = 0; i < m_data_els.Count; i++)
			{
				if (m_data_els[i].GetId() == id)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Associate each visual display element with a data element.
		/// </summary>
		private void update_data_to_display_connections()
		{
			int data_idx = 0;
			// The captured counter advances once per visual, so there must be at least as many
			// data elements as child buttons.
			m_display_btns.ForEach(n => ((IMachListable<IMachMenuButtonDisplayable>)n).SetData(m_data_els[data_idx++]));
		}

		/// <summary>
		/// Get the saved selection data
		/// </summary>
		/// <returns></returns>
		protected virtual string screen_history_get_selection()
		{
			return UIScreenHistory.Instance.SelectionStorageGetSelected();
		}

		/// <summary>
		/// Save our selected state before we leave this screen.
		/// </summary>
		/// <param name="selection"></param>
		protected virtual void screen_history_set_selection(string selection)
		{
			UIScreenHistory.Instance.SelectionStorageSetSelected(selection);
		}

		/// <summary>
		/// Select and deselect buttons, and update menu connections.
		/// </summary>
		private void update_selected()
		{
			// Walks the visuals by position so exactly the one at the selected index gets
			// OnSelected and every other one gets OnDeselected.
			int data_idx = 0;
			m_display_btns.ForEach(n =>
			{
				if (data_idx == m_selected_data_idx)
				{
					((IMachListable<IMachMenuButtonDisplayable>)n).OnSelected();
				}
				else
				{
					((IMachListable<IMachMenuButtonDisplayable>)n).OnDeselected();
				}
				data_idx++;
			});
			screen_history_set_selection(m_data_els[m_selected_data_idx].GetId());
		}

		private Vector2 get_ul_corner_pos(RectTransform rt)
		{
			Vector3[] corners = new Vector3[4];
			rt.GetWorldCorners(corners);
			return corners[1];//0 lowerleft 1 upperleft 2 upperright 3 lowerright
		}

		/// <summary>
		/// Index 3 of the world corners is the lower-right corner.
		/// </summary>
		private Vector2 get_lr_corner_pos(RectTransform rt)
		{
			Vector3[] corners = new Vector3[4];
			rt.GetWorldCorners(corners);
			return corners[3];
		}

		/// <summary>
		/// Returns the nearest other selectable button on the requested side, comparing top-left
		/// corners, or -1. A negative dir means left or down and a positive one right or up;
		/// can_match_x or can_match_y also admits a level coordinate. x_is_best picks the axis on
		/// which a candidate must be over 10 units away. A cutoff further requires the candidate to
		/// be past the given edge. Candidates at equal distance keep the earlier index.
		/// </summary>
		private int find_neighbor(int cur_idx, int dir_x, bool can_match_x, int dir_y, bool can_match_y, bool x_is_best, bool has_x_cut_off, float x_cutoff, bool has_y_cut_off, float y_cutoff)
		{
			Vector2 pos = get_ul_corner_pos(m_display_btns[cur_idx].GetComponent<RectTransform>());

			int found_idx = -1;
			Vector2 found_pos = Vector2.zero;
			// Allows 1 unit of slack, so with pos.x at 100 a left search accepts targets below 101
			// and a right search accepts targets above 99.
			float anti_zero_offset = 1.0f;
			for (int i = 0; i < m_display_btns.Count; i++)
			{
				if (i != cur_idx)
				{
					IMachMenuButtonDisplayable data = m_data_els[i];
					if (data.IsSelectable())
					{
						Vector2 target_pos = get_ul_corner_pos(m_display_btns[i].GetComponent<RectTransform>());

						bool x_matches = (dir_x < 0) ? (target_pos.x < (pos.x + anti_zero_offset)) : (target_pos.x > (pos.x - anti_zero_offset));
						//If we want to include 'same x' in the search, then add it in if applicable
						if (can_match_x && Mathf.Approximately(target_pos.x, pos.x))
						{
							x_matches = true;
						}
						//Check x Cut off
						if (has_x_cut_off)
						{
							if (dir_x < 0)//Looking left
							{
								if (target_pos.x >= x_cutoff + anti_zero_offset) { x_matches = false; }	//Cutoff is after us, we cant be that
							}
							else//looking right
							{
								// With a right cutoff of 300 a target must sit above 299, i.e.
								// start past the current button's right edge.
								if (target_pos.x <= x_cutoff - anti_zero_offset) { x_matches = false; }//Cutoff is before us, we cant be that
							}
						}

						bool y_matches = (dir_y < 0) ? (target_pos.y < (pos.y + anti_zero_offset)) : (target_pos.y > (pos.y - anti_zero_offset));
						//If we want to include 'same y' in the search, then add it in if applicable
						if (can_match_y && Mathf.Approximately(target_pos.y, pos.y))
						{
							y_matches = true;
						}

						if (has_y_cut_off)
						{
							if (dir_y < 0)
							{
								if (target_pos.y >= y_cutoff + anti_zero_offset) { y_matches = false; }
							}
							else
							{
								if (target_pos.y <= y_cutoff - anti_zero_offset) { y_matches = false; }
							}
						}

						if (x_matches && y_matches)
						{
							float diff_x = Mathf.Abs(target_pos.x - pos.x);
							float diff_y = Mathf.Abs(target_pos.y - pos.y);

							// A right search with a target 4 units off horizontally is rejected
							// even if it is far away vertically; the 10-unit rule stops level or
							// stacked buttons from counting as neighbors on the main axis.
							bool not_same_pos = x_is_best ? diff_x > 10.0f : diff_y > 10.0f;

							if (not_same_pos)
							{
								if (found_idx == -1)
								{
									found_idx = i;
									found_pos = target_pos;
								}
								else if (Vector2.Distance(target_pos, pos) < Vector2.Distance(found_pos, pos))
								{
									found_idx = i;
									found_pos = target_pos;
								}
							}
						}
					}
				}
			}
			return found_idx;
		}

		/// <summary>
		/// Rebuilds the table for every button. Up looks for tops more than 10 units above its own
		/// top, first at or left of its left edge, then to the right. Down looks for tops at or
		/// below its bottom edge, first to the right, then to the left. Right looks for left edges
		/// past its right edge, first level or above, then below. Left looks for left edges before
		/// its own left edge, first level or above, then below.
		/// </summary>
		public void FindYourNeighbors()
		{
			m_button_dirs.Clear();
			for (int i = 0; i < m_display_btns.Count; i++)
			{
				ButtonDirs new_dirs = new ButtonDirs();

				RectTransform cur_trans = m_display_btns[i].GetComponent<RectTransform>();

				new_dirs.up = find_neighbor(i, -1, true, 1, false, false, false, 0.0f, true, get_ul_corner_pos(cur_trans).y);
				if (new_dirs.up == -1)
				{
					new_dirs.up = find_neighbor(i, 1, true, 1, false, false, false, 0.0f, true, get_ul_corner_pos(cur_trans).y);
				}

				new_dirs.down = find_neighbor(i, 1, true, -1, false, false, false, 0.0f, true, get_lr_corner_pos(cur_trans).y);
				if (new_dirs.down == -1)
				{
					new_dirs.down = find_neighbor(i, -1, true, -1, false, false, false, 0.0f, true, get_lr_corner_pos(cur_trans).y);
				}

				new_dirs.right = find_neighbor(i, 1, false, 1, true, true, true, get_lr_corner_pos(cur_trans).x, false, 0.0f);
				if (new_dirs.right == -1)
				{
					new_dirs.right = find_neighbor(i, 1, false, -1, true, true, true, get_lr_corner_pos(cur_trans).x, false, 0.0f);
				}

				new_dirs.left = find_neighbor(i, -1, false, 1, true, true, true, get_ul_corner_pos(cur_trans).x, false, 0.0f);
				if (new_dirs.left == -1)
				{
					new_dirs.left = find_neighbor(i, -1, false, -1, true, true, true, get_ul_corner_pos(cur_trans).x, false, 0.0f);
				}

				// Added in button order so index i matches m_display_btns[i].
				m_button_dirs.Add(new_dirs);
			}
		}
	}
}
