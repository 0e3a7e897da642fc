/*
 * Shows one info panel at a time for a viewport, cycling through a left set on RaceInfo and a
 * right set on CarInfo. Each set ends with a shared no-panel entry. Every switch first shows the
 * empty panel for EMPTY_TIME seconds, then the target held in m_next. All panel overlays answer
 * updates with m_cur, and a new race mode resets to the configured default panel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX;
using Message = Overlay.Message;
using RaceMode = PhysType.RaceMode;

namespace Overlay {
	internal class InfoPanelConfig {
		public string default_panel;
		public string nopanel_panel;
		public string[] left_set;
		public string[] right_set;
	}

	internal class GenericInfoPanelOverlay : IOverlay {
		private IOverlay m_empty;
		private IOverlay m_os;
		private IOverlay m_cur;
		private IOverlay m_next;
		private float m_empty_t;
		private IOverlay[] m_cur_set;
		private int m_idx;
		private IOverlay[] m_default_set;
		private int m_default_idx;
		private IOverlay[] m_left;
		private IOverlay[] m_right;
		private string m_name;
		private int m_controlling_player_idx;
		private const float EMPTY_TIME = 0.25f;

		public GenericInfoPanelOverlay(IVisualLibrary vl, RaceMode rm, InfoPanelConfig cfg, int viewport_idx) {
			m_controlling_player_idx = OverlayHelper.GetDefaultPlayerForViewport(viewport_idx);
			m_name = OverlayPolicy.GetInfoPanelName(rm);
			m_empty = create_generic_panel_overlay(vl, "empty");
			var nopanel_overlay = create_generic_panel_overlay(vl, cfg.nopanel_panel != null ? cfg.nopanel_panel : cfg.default_panel);
			// Both arrays end with the same nopanel_overlay object, which uses the default panel's
			// visual when no nopanel name is configured.
			m_left = create_generic_panel_overlay_array(vl, cfg.left_set, nopanel_overlay);
			m_right = create_generic_panel_overlay_array(vl, cfg.right_set, nopanel_overlay);
			// The left set is searched first, so a default name present in both sets resolves to
			// the left one.
			if (find_index(m_left, cfg.default_panel, out m_default_idx)) {
				m_default_set = m_left;
			} else if (find_index(m_right, cfg.default_panel, out m_default_idx)) {
				m_default_set = m_right;
			} else {
				DORNEMEXDebug.Assert(false);
			}
			reset_current_overlay();
			// Built after reset_current_overlay, so its first child is the empty panel.
			m_os = new OverlaySet("info-panel-ctl", null, new[] { m_cur });
			DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += notify_new_race_mode;
		}

		string IOverlay.GetName() {
			return m_name;
		}

		IEnumerator<IVisual> IOverlay.GetVisuals() {
			return m_os.GetVisuals();
		}

		private void reset_current_overlay() {
			m_cur_set = m_default_set;
			m_idx = m_default_idx;
			m_next = m_cur_set[m_idx];
			m_cur = m_empty;
			m_empty_t = EMPTY_TIME;
		}

		private void notify_new_race_mode(RaceMode rm) {
			reset_current_overlay();
		}

		IOverlay IOverlay.Update(OverlayMessage k) {
			k = OverlayMessage.FilterForPlayer(k, m_controlling_player_idx);
			if (k.msg == Message.CarInfo || k.msg == Message.RaceInfo) {
				IOverlay[] new_set = k.msg == Message.RaceInfo ? m_left : m_right;
				if (new_set != m_cur_set) {
					m_idx = 0;
				} else {
					// Repeating the same info button advances with wraparound. With two configured
					// names the set holds three entries, and presses go 0, 1, 2, 0; switching sets
					// restarts at 0.
					m_idx = (m_idx + 1) % new_set.Length;
				}
				m_cur_set = new_set;
				m_next = m_cur_set[m_idx];
				// A switch while a panel is showing, or while the empty gap is still running,
				// restarts the gap. Rapid presses therefore keep the empty panel up until they
				// stop.
				if (m_cur != m_empty || m_empty_t > 0) {
					m_cur = m_empty;
					m_empty_t = EMPTY_TIME;
 				} else {
					m_cur = m_next;
				}
			} else if (m_cur == m_empty) {
				// The gap counts down only on updates that are not info messages.
				m_empty_t -= UnityEngine.Time.deltaTime;
				if (m_empty_t < 0) {
					m_cur = m_next;
				}
			}
			m_os.Update(k);
			return this;
		}
		
		private IOverlay child_update(OverlayMessage k) {
			return m_cur;
		}

		private IOverlay create_generic_panel_overlay(IVisualLibrary vl, string name) {
			return new GenericOverlay(vl[name], child_update);
		}
		
		private IOverlay[] create_generic_panel_overlay_array(IVisualLibrary vl, String[] name, IOverlay nopanel_overlay) {
			var a = new IOverlay[name.Length + 1];
			for (int i = 0; i < name.Length; ++i) {
				a[i] = create_generic_panel_overlay(vl, name[i]);
			}
			a[a.Length - 1] = nopanel_overlay;
			return a;
		}
		
		private static bool find_index(IOverlay[] a, String v, out int idx) {
			idx = Array.FindIndex(a, x => { return x.GetName() == v; });
			return idx != -1;
		}
	}
}
