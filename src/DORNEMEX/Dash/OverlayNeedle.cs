/*
 * Turns this object about its local z axis to show a dash gauge reading for the viewport's focus
 * car, keeping the existing x and y rotation.
 */
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.Dash
{
	public class OverlayNeedle : MonoBehaviour, IVisualRequiringViewport
	{
		[SerializeField] private GaugeType m_gauge_type = GaugeType.RPM;

		[SerializeField] private float m_min_angle = 0f;
		[SerializeField] private float m_max_angle = 0f;

		[SerializeField] private float m_min_val = 0f;
		[SerializeField] private float m_max_val = 0f;
		ADashGauge m_gauge = null;
		private int m_viewport_idx = 0;

		//**************************Implemented Methods************************

		void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
		{
			m_viewport_idx = viewport_idx;
		}

		//***************************MonoBehaviour Methods*********************
		void OnEnable()
		{
			// The gauge is built from the viewport index current at enable time, so a later
			// SetViewportIndex has no effect until the object is enabled again.
			m_gauge = ADashGauge.CreateDashGauge(m_gauge_type, m_viewport_idx);
		}

		void Update()
		{
			if (m_gauge == null)
				return;
			Vector3 new_rot = transform.localRotation.eulerAngles;
			new_rot.z = m_gauge.GetRotation(m_min_angle, m_max_angle, m_min_val, m_max_val);
			transform.localRotation = Quaternion.Euler(new_rot);
		}
	}
}
