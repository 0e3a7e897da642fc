/*
 * Sits in the controller-state path. Each Update call takes one tick's state and watches
 * MACRO_RECORD and MACRO_PLAY for fresh presses. It then records changes, replays a stored
 * recording in place of the input, or passes the input through. Timestamps are counted in Update
 * calls since the start of recording or playback.
 */
using UnityEngine;
using System.Collections.Generic;
using DORNEMEX.Input;
using DORNEMEX.Utility;
namespace DORNEMEX.Input {
	//we'll record 256 tick with this...
	class MacroRecorder {
	//------------------------------------------------------------------------------
	public MacroRecorder() {
		m_mode = MacroMode.Idle;
			m_list = new List<TimestampedVCS>(256);
		m_clock = 0;
	}

	//------------------------------------------------------------------------------
	public VirtualControllerState Update(VirtualControllerState src) {
		// Both edge trackers are updated on every call in every mode, so a held button registers
		// only once.
		bool record_hit = m_btn_record.Update(src.GetButton(ControllerDigitalControlType.MACRO_RECORD));
		bool play_hit = m_btn_play.Update(src.GetButton(ControllerDigitalControlType.MACRO_PLAY));
		m_clock++;

		switch (m_mode) {
			case MacroMode.Idle:
		        if (record_hit) {
		            m_list.Clear();
							m_mode = MacroMode.Record;
							m_start_t = m_clock;
							record(src);
		        }
				else if (play_hit && m_list.Count > 0) {
							m_mode = MacroMode.Playback;
					m_start_t = m_clock;
					m_playback_idx = 0;
		        }
		        return src;

			case MacroMode.Record:
				// Record mode always holds the entry made on entry, so the last element exists.
				// Identical ticks are skipped, and a full list ends recording.
				if (!m_list[m_list.Count-1].vcs.IsEqual(src)) {
					if (!record(src)) {
						m_mode = MacroMode.Idle;
					}
		        }

				if (record_hit) {
		            m_mode = MacroMode.Idle;
		        }

		        return src;

		    case MacroMode.Playback:
				if (play_hit) {
                    m_mode = MacroMode.Idle;

		        }
				else {
					int off_clock = m_clock - m_start_t;

					// Trace with A at t=0 and B at t=5: off 0 advances to index 1 and plays A, and
					// off 1 to 4 keep A. Off 5 wraps to index 0, restarts the clock and plays B,
					// then the next tick plays A. So the last entry is held for one tick per loop.
					if (off_clock >= m_list[m_playback_idx].t) {
						// Each entry stays applied on every tick until the next entry fires.
						++m_playback_idx;

						if (m_playback_idx == m_list.Count) {
							m_playback_idx = 0;
							m_start_t = m_clock; //loop
						}
		            }
					// Index 0 means the wrap just happened, so the entry in effect is the last
					// one.
					int cur_idx = (m_playback_idx == 0 ? m_list.Count : m_playback_idx) - 1;
					src.Copy(m_list[cur_idx].vcs);
		        }
		        return src;

		    default:
		        return src;
		}
	}

	//------------------------------------------------------------------------------
	private bool record(VirtualControllerState v) {
			// When the 256-entry cap is reached, returning false makes Update drop back to Idle.
			if (m_list.Count >= 256) {
				return false;
			}

			TimestampedVCS tvcs = new TimestampedVCS();
			tvcs.t = m_clock - m_start_t;
		tvcs.vcs = clone(v);
		m_list.Add(tvcs);
		return true;
	}
	
	//------------------------------------------------------------------------------
	private static VirtualControllerState clone(VirtualControllerState v) {
		VirtualControllerState vj = new VirtualControllerState();
		vj.Copy(v);
		return vj;
	}

	//------------------------------------------------------------------------------
	private class TimestampedVCS  {
		public VirtualControllerState vcs;
		public int t;
	}

	//------------------------------------------------------------------------------
	private struct ButtonEdge {
			private bool was_down;
			
			/// <summary>
			/// Returns true only on the call where the button goes from up to down.
			/// </summary>
			public bool Update(bool is_down) {
			bool edge = !was_down && is_down;
			was_down = is_down;
			return edge;
		}
	}

		private enum MacroMode {
			Idle,
			Playback,
			Record
		}

		private MacroMode m_mode;
		private List<TimestampedVCS> m_list;
	private int m_clock;
	private int m_start_t;
	private int m_playback_idx;
	private ButtonEdge m_btn_record;
	private ButtonEdge m_btn_play;
}
}
