/*
 * Stretches a UI element's width with engine rpm, using the tach gauge's GetRotation as a plain
 * mapping from the rpm range to the width range. Only x of the size recorded in Start changes, so
 * the height stays at its Start value even if it is changed later.
 */
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX.Dash
{
    public class DashSweepTach : MonoBehaviour 
    {
        [SerializeField]
        private float m_min_width;

        [SerializeField]
        private float m_max_width;

        [SerializeField]
        private float m_min_val;

        [SerializeField]
        private float m_max_val;

        private const int VIEWPORT = 0;
        private ADashGauge m_gauge;
        private RectTransform m_xform;
        private Vector2 m_size_delta;

        private void Start()
        {
            m_xform = GetComponent<RectTransform>();
            m_size_delta = m_xform.sizeDelta;

            m_gauge = ADashGauge.CreateDashGauge(GaugeType.TACH, VIEWPORT);
        }

        private void Update()
        {
            if(m_gauge == null) 
            {
                return;
            }

            m_size_delta.x = m_gauge.GetRotation(m_min_width, m_max_width, m_min_val, m_max_val);
            m_xform.sizeDelta = m_size_delta;
        }
    }
}
