/*
 * Shows one timed warning in a viewport when the event provider reports a pit speed, wrong pit
 * lane or course penalty event for that viewport. The handler picks the warning into m_curr and
 * starts m_visible_duration, and Update counts it down on each call. Every child overlay answers
 * with m_curr while time remains and with the empty visual after.
 */
using System.Collections.Generic;
using DORNEMEX;
using Message = Overlay.Message;

namespace Overlay {
	internal class PitWarningOverlay : IOverlay {
		private string m_name;
		private IOverlay m_os;
		private IOverlay m_curr;
		private IOverlay m_speed_warning;
		private IOverlay m_wrong_lane_warning;
		private IOverlay m_course_penalty;
		private IOverlay m_empty;
		private float m_visible_duration;
		private int m_viewport_idx;
		/// <summary>
		/// Display time in seconds for pit warnings; course penalties use 10 seconds instead.
		/// </summary>
		private const float DISPLAY_DEFAULT = 2.75f;

		public PitWarningOverlay(IVisualLibrary vl, string name, int viewport_idx) {
			m_viewport_idx = viewport_idx;
			m_name = name;
			m_visible_duration = 0.0f;
			m_course_penalty = new GenericOverlay("course-penalty-sub", vl["CoursePenaltyWarning"].GetVisuals(), child_update);
			m_speed_warning = new GenericOverlay("pit-speed-warning-sub", vl["Pitting_SpeedWarning"].GetVisuals(), child_update);
			m_wrong_lane_warning = new GenericOverlay("pit-wrong-lane-warning-sub", vl["Pitting_WrongLaneWarning"].GetVisuals(), child_update);
			m_empty = new GenericOverlay("pit-warning-empty", vl["empty"].GetVisuals(), child_update);
			m_os = new OverlaySet("pit-warning-os", null, new[] { m_empty, m_speed_warning, m_wrong_lane_warning, m_course_penalty });
			m_curr = m_empty;
			DORNEMEXProviderManager.GetGlobal().GetEventProvider().ViewportEvent += NotifyPitEntryWarning;
		}

		string IOverlay.GetName() {
			return m_name;
		}

		IEnumerator<IVisual> IOverlay.GetVisuals() {
			return m_os.GetVisuals();
		}

		IOverlay IOverlay.Update(OverlayMessage k) {
			// Deactivate is applied after the decrement, so it clears any remaining display time
			// outright.
			m_visible_duration -= UnityEngine.Time.deltaTime;
			if (k.msg == Message.Deactivate) {
				m_visible_duration = 0.0f;
			}
			m_os.Update(k);
			return this;
		}

		private IOverlay child_update(OverlayMessage k) {
			return m_visible_duration > 0.0f ? m_curr : m_empty;
		}

		private void NotifyPitEntryWarning(int viewport_idx, NHostData.ViewportEvent evt) {
			if (viewport_idx != m_viewport_idx) {
				return;
			}
			float t = DISPLAY_DEFAULT;
			IOverlay ov;
			switch (evt) {
				case NHostData.ViewportEvent.BGVE_PIT_SPEED_WARNING:
					ov = m_speed_warning;
					break;
				case NHostData.ViewportEvent.BGVE_WRONG_PIT_LANE:
					ov = m_wrong_lane_warning;
					break;
				case NHostData.ViewportEvent.BGVE_COURSE_PENALTY:
					ov = m_course_penalty;
					t = 10.0f;
					break;
				// Other viewport events leave the current warning and its remaining time
				// untouched.
				default:
					ov = null;
					break;
			}
			if (ov != null) {
				m_curr = ov;
				m_visible_duration = t;
			}
		}
	}
}
