/*
 * Shows a gauge's text in a UI Text on this object every frame, always for viewport 0. The gauge
 * is built in Start from the serialized type, and an unsupported type gives null, which leaves the
 * text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;

namespace DORNEMEX.Dash
{
    public class DashAlphaNumeric : MonoBehaviour 
    {
        [SerializeField]
        private GaugeType m_gauge_type;

        private const int VIEWPORT = 0;
        private Text m_text;
        private ADashGauge m_gauge;

        private void Start()
        {
            m_gauge = ADashGauge.CreateDashGauge(m_gauge_type, VIEWPORT);
            m_text = GetComponent<Text>();
        }

        private void Update()
        {
            if(m_gauge == null)
            {
                return;
            }

            m_text.text = m_gauge.GetValueString();
        }
    }
}
