/*
 * Shows a gauge's text in a TextMeshPro label for a chosen viewport. The index defaults to 0.
 */
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX.Dash
{
    public class OverlayAlphaNumeric : MonoBehaviour, IVisualRequiringViewport 
    {
        [SerializeField]
        private GaugeType m_gauge_type;

        private TMPro.TextMeshProUGUI m_text;
        private ADashGauge m_gauge;
        private int m_viewport_idx;

        void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
        {
            m_viewport_idx = viewport_idx;
        }

        /// <summary>
        /// The gauge is built here with the viewport index held at that moment. SetViewportIndex
        /// must therefore be called before enabling, and a later index takes effect only on the
        /// next enable.
        /// </summary>
        private void OnEnable()
        {
            m_gauge = ADashGauge.CreateDashGauge(m_gauge_type, m_viewport_idx);
            m_text = GetComponent<TMPro.TextMeshProUGUI>();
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
