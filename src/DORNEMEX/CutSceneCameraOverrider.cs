/*
 * Makes an assigned camera stand in for the VP1 race camera. On the first Update in which no other
 * override is active, it moves to the target transform and begins the override; OnDisable ends it.
 */
using UnityEngine;
using RaceCameras;
using DORNEMEX.Types;

namespace DORNEMEX {
public class CutSceneCameraOverrider : MonoBehaviour {
	private Camera m_cam;
	private Transform m_target_xf;
	private RaceCameraPackage m_rcp;

	private bool m_ov;

	public void SetCamera(Camera c)
	{
		m_cam = c;
	}

	public void SetTargetXf(Transform xf)
	{
		m_target_xf = xf;
	}

	void Awake()
	{
		m_rcp = BaseMonoSingleton<RaceCameraPackage,
			RaceCameraPackage>.Instance;
		m_ov = false;
	}

	void Update()
	{
		// m_ov makes the override begin once per activation, and the check waits while another
		// override already holds VP1.
		if (m_ov == false && m_cam != null &&
			m_rcp.IsUsingOverride(RaceCamId.VP1) == false) {
			if (m_target_xf != null) {
				transform.SetPositionAndRotation(m_target_xf.position,
					m_target_xf.rotation);
			}
			m_rcp.BeginOverrideCamera(RaceCamId.VP1, m_cam);
			m_ov = true;
		}
	}

	// Can't count on being able to call anything on our way out.
	void OnDisable()
	{
		if (m_ov && m_cam != null) {
			m_rcp.EndOverrideCamera(RaceCamId.VP1, m_cam);
			m_ov = false;
		}
	}
}
} // end namespace DORNEMEX
