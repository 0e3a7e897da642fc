/*
 * Rotates this transform about its local z axis to follow a gauge reading each frame, for viewport
 * 0, keeping its x and y angles. The serialized value and angle ranges are passed to GetRotation.
 */
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX.Dash
{
    public class DashNeedle : MonoBehaviour 
    {
        [SerializeField]
        private GaugeType m_gauge_type;

        [SerializeField]
        private float m_min_angle;

        [SerializeField]
        private float m_max_angle;

        [SerializeField]
        private float m_min_val;

        [SerializeField]
        private float m_max_val;

        private const int VIEWPORT = 0;
        private ADashGauge m_gauge;

        private void Start()
        {
            m_gauge = ADashGauge.CreateDashGauge(m_gauge_type, VIEWPORT);
        }

        /// <summary>
        /// Runs before Start and again on every re-enable. For fuel it replaces the inspector's
        /// m_max_val with the same capacity-based maximum the fuel text uses, so the needle and the
        /// percentage share one full mark.
        /// </summary>
        private void OnEnable()
        {
            if(m_gauge_type == GaugeType.FUEL) 
            {
                m_max_val = DORNEMEXProviderManager.GetGlobal().GetDefaultChassis().fuel_capacity * 3.79f; 
            }
        }

        private void Update()
        {
            if(m_gauge == null)
            {
                return;
            }

            var euler = transform.localRotation.eulerAngles;
            euler.z = m_gauge.GetRotation(m_min_angle, m_max_angle, m_min_val, m_max_val);
            transform.localRotation = Quaternion.Euler(euler);
        }
    }
}
