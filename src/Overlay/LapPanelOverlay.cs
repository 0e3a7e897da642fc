/*
 * Shows a lap panel for four seconds in one viewport when the car focused there finishes a lap,
 * and the empty visual otherwise. The new-lap event sets m_visible_duration and Update counts it
 * down by frame time. Both child overlays answer with whichever one the remaining time selects.
 */
using System.Collections.Generic;
using DORNEMEX;

using Message = Overlay.Message;

namespace Overlay {
	internal class LapPanelOverlay : IOverlay {
		private string m_name;
		private IOverlay m_os;
		private float m_visible_duration;
		private IOverlay m_lap_panel;
		private IOverlay m_empty;
		private int m_viewport_idx;

		public LapPanelOverlay(IVisualLibrary vl, string name, string panel_name, int viewport_idx) {
			m_viewport_idx = viewport_idx;
			m_name = name;
			m_visible_duration = 0.0f;
			m_lap_panel = new GenericOverlay("lap-panel-sub", vl[panel_name].GetVisuals(), child_update);
			m_empty = new GenericOverlay("lap-panel-empty", vl["empty"].GetVisuals(), child_update);
			m_os = new OverlaySet("lap-panel-os", null, new[] { m_empty });
			DORNEMEXProviderManager.GetGlobal().GetRecordProvider().NewLapEvent += notify_new_lap;
		}

		string IOverlay.GetName() {
			return m_name;
		}

		IEnumerator<IVisual> IOverlay.GetVisuals() {
			return m_os.GetVisuals();
		}

		IOverlay IOverlay.Update(OverlayMessage k) {
			// Activate and Deactivate zero the timer before the decrement, so the panel is hidden
			// from that update on.
			if (k.msg == Message.Deactivate || k.msg == Message.Activate) {
				m_visible_duration = 0.0f;
			}
			m_visible_duration -= UnityEngine.Time.deltaTime;
			var new_os = m_os.Update(k);
			DORNEMEXDebug.Assert(new_os == m_os);
			return this;
		}

		private IOverlay child_update(OverlayMessage k) {
			return m_visible_duration > 0.0f ? m_lap_panel : m_empty;
		}

		private static bool qualify_is_time_limited() {
			PhysType.QualifyStatus qs;
			PhysDLL.QMGetQualifyStatus(out qs);
			return qs.is_time_limited;
		}

		private void notify_new_lap(
			int car, int lap, float time, int pos) {
			if (car != DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx)) {
				return;
			}
			// Lap 0 is ignored except in qualifying that is not time limited.
			if (lap == 0 &&
			    (PhysDLL.GetRaceMode() != PhysType.RaceMode.RM_QUALIFY ||
			     qualify_is_time_limited())) {
				return;
			}
			m_visible_duration = 4.0f;
		}

  }
}
