/*
 * Applies fixed shadow settings and a vSyncCount of 1 while the component is enabled, then
 * restores the earlier values when it is disabled. OnEnable caches the current values before
 * overwriting them, so each OnDisable restores what the preceding OnEnable saw.
 */
using UnityEngine;

namespace DORNEMEX.VictoryLane
{
	public class VictoryLaneSettingsManager : MonoBehaviour
	{
		int m_oldVsyncCount;
		DORNEMEXQualitySettings.ShadowSettings m_old = new DORNEMEXQualitySettings.ShadowSettings();
		
		void OnEnable()
		{
			//cache old shadow settings
			m_old.shadowCascades = QualitySettings.shadowCascades;
			m_old.shadowDistance = QualitySettings.shadowDistance;
			m_old.shadowProjection = QualitySettings.shadowProjection;
			m_old.shadowCascade2Split = QualitySettings.shadowCascade2Split;
			m_old.shadowCascade4Split = QualitySettings.shadowCascade4Split;
			
			//cache old vsync settings
			m_oldVsyncCount = QualitySettings.vSyncCount;
			
			//set shadow settings
			QualitySettings.shadowCascades = 4;
			QualitySettings.shadowDistance = 100.0f;
			QualitySettings.shadowCascade2Split = 0.0f;
			// Four cascades split at 10%, 20% and 60% of the 100-unit shadow distance, that is at
			// 10, 20 and 60 units; the two-cascade split is only read when two cascades are in
			// use.
			QualitySettings.shadowCascade4Split = new Vector3(0.1f, 0.2f, 0.6f);
			QualitySettings.shadowProjection = ShadowProjection.CloseFit;
			
			//set vsync
			QualitySettings.vSyncCount = 1;
		}
		
		//RESET settings back to what they were in free roam
		void OnDisable()
		{

			QualitySettings.shadowCascades = m_old.shadowCascades;
			QualitySettings.shadowDistance = m_old.shadowDistance;
			QualitySettings.shadowCascade2Split = m_old.shadowCascade2Split;
			QualitySettings.shadowCascade4Split = m_old.shadowCascade4Split;
			QualitySettings.shadowProjection = m_old.shadowProjection;
			
			//reset vsync
			QualitySettings.vSyncCount = m_oldVsyncCount;
		}
	}
}
