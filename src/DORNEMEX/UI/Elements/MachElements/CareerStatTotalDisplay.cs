/*
 * Writes one stat value into several text fields and, unless m_static_style is set, dims and
 * shrinks the container when an integer stat is zero or negative.
 */
using DORNEMEX.Utility;
using UnityEngine;
using UnityEngine.Assertions;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class CareerStatTotalDisplay : MonoBehaviour
    {
        [SerializeField] private TMPro.TextMeshProUGUI[]   m_value_texts;
        [SerializeField] private CanvasGroup m_canvas_group;
        [SerializeField] private Transform m_container_transform;
        [SerializeField] private bool m_static_style;
        
        public void SetStat(int value)
        {
            foreach (TMPro.TextMeshProUGUI value_text in m_value_texts)
            {
                value_text.text = StringUtil.MakeCountString(value);
            }
            if (!m_static_style)
            {
                // Example: value 0 gives alpha 0.2 and a scale of 0.7 on x and y; value 3 gives
                // alpha 1 and scale 1. Negative values are dimmed as well.
                m_canvas_group.alpha = value > 0 ? 1.0f : 0.2f;
                m_container_transform.localScale = value > 0 ? new Vector3(1.0f, 1.0f, 1.0f) : new Vector3(0.7f, 0.7f, 1.0f);
            }
        }

        public void SetStat(string value)
        {
            foreach (TMPro.TextMeshProUGUI value_text in m_value_texts)
            {
                value_text.text = value;
            }
            if (!m_static_style)
            {
                // A string carries no count to test, so this overload always sets the full look,
                // undoing any dimming left by the int overload.
                m_canvas_group.alpha = 1.0f;
                m_container_transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
    }
}
