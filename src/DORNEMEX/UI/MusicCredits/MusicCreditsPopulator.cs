/*
 * Builds a scrolling music credits list under this grid layout. It adds a panel for every song
 * sorted by title, then blank padding panels, then the same songs again. Update moves the list
 * upward at 30 units per second and jumps back to the start once it passes the loop end, so the
 * second copy fills the view while the scroll wraps.
 */
using System;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.AudioSystem;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.MusicCredits
{
	public class MusicCreditsPopulator : MonoBehaviour
	{
		// ------------------------------------------------------
		// BEGIN MEMBERS

		[SerializeField]
		private MusicCreditPanel m_panel_prefab;
		private float m_offset_amt;
		private float m_cur_offset;
		private float m_loop_start_pos;
		private float m_loop_end_pos;

		private RectTransform m_our_rect_t;

		// END MEMBERS
		// ------------------------------------------------------

		// ------------------------------------------------------
		// BEGIN METHODS

		void Start()
		{
			m_our_rect_t = GetComponent<RectTransform>();

			add_song_titles();
			var gridGroup = GetComponent<GridLayoutGroup>();
			float panelHeight = gridGroup.cellSize.y + gridGroup.spacing.y;
			// Two blanks are added, or three when the child count is odd, so the count ends even;
			// e.g. 5 titles get 3 blanks for 8 children, and 4 titles get 2 for 6.
			int numToAdd = 2;
			if (transform.childCount % 2 == 1)
			{
				numToAdd++;
			}
			for (int i = 0; i < numToAdd; ++i)
			{
				add_blank_song();
			}



			// The loop length is measured before the second copy is added: 8 children give a loop
			// of 4 panel heights.
			m_offset_amt = (transform.childCount / 2) * panelHeight;
			m_loop_start_pos = 0;
			m_loop_end_pos = m_offset_amt;
			m_cur_offset = m_loop_start_pos;

			Vector3 pos = m_our_rect_t.localPosition;
			pos.y = m_cur_offset;
			m_our_rect_t.localPosition = pos;

			add_song_titles();

		}

		void Update()
		{
			m_cur_offset += Time.deltaTime * 30;
			if (m_cur_offset > m_loop_end_pos)
			{
				m_cur_offset = m_loop_start_pos;
			}
			
			Vector3 pos = m_our_rect_t.localPosition;
			pos.y = m_cur_offset;
			m_our_rect_t.localPosition = pos;
		}

		private void add_blank_song()
		{
			MusicCreditPanel panel = Instantiate<MusicCreditPanel>(m_panel_prefab);
			panel.transform.SetParent(transform, false);

			panel.Track.text = string.Empty;
			panel.Artist.text = string.Empty;
			
		}

		private void add_song_titles()
		{
			List<DORNEMEXMusicPlayer.MusicInfo> music_info_list = DORNEMEXAudio.musicPlayer.GetMusicInfo();
			
			music_info_list.Sort(delegate(DORNEMEXMusicPlayer.MusicInfo a, DORNEMEXMusicPlayer.MusicInfo b)
				{
					return a.song_title.CompareTo(b.song_title);
				}
			);
			
			music_info_list.ForEach(delegate(DORNEMEXMusicPlayer.MusicInfo info)
				{
					MusicCreditPanel panel = Instantiate<MusicCreditPanel>(m_panel_prefab);
					panel.transform.SetParent(transform, false);

					panel.Track.text = info.song_title;
					panel.Track.color = MachStyleSupplier.musicCreditsTrackTextColor;
					panel.Artist.text = info.artist;
					panel.Artist.color = MachStyleSupplier.musicCreditsArtistTextColor;
					
					// The album title is appended to the artist line only when present, giving
					// "artist - album".
					if (!string.IsNullOrEmpty(info.album_title))
					{
						panel.Artist.text += " - " + info.album_title;
					}

				}
			);
		}



		// END METHODS
		// ------------------------------------------------------
	}
}
