/*
 * Fetches up to 200 game sessions through the net bridge, turns the valid ones that pass a caller
 * predicate into lobbies, and serves them nine per page. A refresh coroutine must finish before
 * paging shows new data. Each completed refresh replaces the lobby list and resets the page to 0.
 * If the first filtered lobby is pro-mode, it moves out of the paged list into its own slot. Page
 * changes are clamped so the current page stays in range.
 */
using System.Collections.Generic;
using System.Collections;

using DORNEMEX.NG;
using DORNEMEX.Debug;

namespace DORNEMEX.GameState {
	internal class NetGameBrowser : INetGameBrowser {
		public NetGameBrowser (INetBridge nb) {
			m_ng = nb;
			m_lobbies = new List<NetLobby> ();
		}

		private const int RESULTS_PER_PAGE = 9;
		private const int NUM_REQUESTED_SESSIONS = 200;
		
		private INetBridge m_ng;
		/// <summary>
		/// Set only when the first filtered lobby is pro-mode; that lobby is then excluded from
		/// every page.
		/// </summary>
		private NetLobby m_pro_lobby;
		private List<NetLobby> m_lobbies;
		private int m_cur_page;

		/// <summary>
		/// An empty list still counts as one page. 19 lobbies give 1 + 18 / 9 = 3 pages, while 18
		/// give 1 + 17 / 9 = 2.
		/// </summary>
		private int page_count () {
			if (m_lobbies.Count == 0) { return 1; }
			return (1 + ((m_lobbies.Count - 1) / RESULTS_PER_PAGE));
		}
		private bool has_more_pages () { return (m_cur_page + 1 < page_count ()); }

		private static void warn_on_invalid_lobbies (IList<DORNEMEX.NG.NetGameSessionInfo> sessions) {
			int num_bad = 0;
			for (int i = 0; i < sessions.Count; ++i) {
				if (!sessions [i].valid) { ++num_bad; }
			}
			if (num_bad > 0) {
				Log.LogReportFormat ("NetGameModel.RefreshLobbyList(): {0} invalid lobbies",
					num_bad);
			}
		}

		private static List<NetLobby> filter_session_list_into_lobby_list (IList<DORNEMEX.NG.NetGameSessionInfo> sessions,
		                                                                        System.Predicate<INetLobby> filter) {
			var dst = new List<NetLobby> (sessions.Count);
			for (int i = 0; i < sessions.Count; ++i) {
				if (!sessions [i].valid) {
					continue;
				}
				NetLobby l = new NetLobby (sessions [i]);
				// A null predicate accepts every valid session.
				if (filter != null && !filter (l)) {
					continue;
				}
				dst.Add (l);
			}
			return dst;
		}
		private bool is_pro_lobby (INetLobby lobby) { return lobby.isProMode; }

		private IEnumerator refresh_filtered_list (System.Predicate<INetLobby> filter, bool is_kiosk_mode) {
			INetBridgeOp<NetGameBrowseResult> op = m_ng.Browse (0, NUM_REQUESTED_SESSIONS, is_kiosk_mode);
			yield return op;
			var result = op.GetResult ();
			// A failed browse returns before anything is cleared, so the previous lobbies, pro
			// lobby and page all remain.
			if (result == null) { yield break; }
			
			m_lobbies.Clear ();
			m_pro_lobby = null;
			if (result.games != null) {
				warn_on_invalid_lobbies (result.games);
				m_lobbies = filter_session_list_into_lobby_list (result.games, filter);
				if (m_lobbies.Count > 0 && is_pro_lobby (m_lobbies [0])) {
					m_pro_lobby = m_lobbies [0];
					m_lobbies.RemoveAt (0);
				}
			}

			m_cur_page = 0;
		}

		IList<INetLobby> INetGameBrowser.GetList () {
			var l = new List<INetLobby> (RESULTS_PER_PAGE);
			for (int i = 0; i < RESULTS_PER_PAGE; i++) {
				// With 19 lobbies on page 2, indices 18 to 26 are tried and only lobby 18 exists,
				// so one entry is returned.
				int src_idx = m_cur_page * RESULTS_PER_PAGE + i;
				if (src_idx < m_lobbies.Count) {
					l.Add (m_lobbies [src_idx]);
				} else {
					break;
				}
			}
			return l;
		}
		INetLobby INetGameBrowser.GetProLobby () { return m_pro_lobby; }
		void INetGameBrowser.IncrementPage () { if (has_more_pages ()) { m_cur_page++; } }
		void INetGameBrowser.DecrementPage () { if (m_cur_page > 0) { m_cur_page--; } }
		int INetGameBrowser.GetPage () { return m_cur_page; }
		bool INetGameBrowser.HasMorePages () { return has_more_pages (); }
		IEnumerator INetGameBrowser.RefreshList (bool is_kiosk_mode) {
			return refresh_filtered_list (delegate (INetLobby x) { return true; } ,
				is_kiosk_mode);
		}
		IEnumerator INetGameBrowser.RefreshFilteredList (System.Predicate<INetLobby> l,
			bool is_kiosk_mode) {
			return refresh_filtered_list (l, is_kiosk_mode);
		}

	}
}
