/*
 * Sizes a fill image horizontally to count/total of a background's width. The last count and total
 * are kept for later queries.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class FillBar : MonoBehaviour
    {
        [SerializeField] private RectTransform m_fillbar_background;
        [SerializeField] private Image m_fillbar_fill;

        private float m_count;
        private float m_total;

        public float GetFillBarCount()
        {
            return m_count;
        }
        public float GetFillBarTotal()
        {
            return m_total;
        }
        /// <summary>
        /// Returns a fraction, not a percentage: 3 of 4 gives 0.75.
        /// </summary>
        public float GetFillBarPercent()
        {
            return m_count/m_total;
        }
        public void SetFillColor(Color color)
        {
            m_fillbar_fill.color = color;
        }
        /// <summary>
        /// The ints become floats when passed to set_data, so 3 of 4 divides to 0.75 rather than
        /// the integer 0.
        /// </summary>
        public void SetFillBar(int count, int total)
        {
            m_count = count;
            m_total = total;
            set_data(count, total);
        }
        public void SetFillBar(float count, float total)
        {
            m_count = count;
            m_total = total;
            set_data(count, total);
        }
        private void set_data(float count, float total)
        {
            RectTransform bar_rect = m_fillbar_fill.gameObject.GetComponent<RectTransform>();
            // A background width of 200 with 3 of 4 gives a fill width of 150. The fill's height
            // is kept, and the ratio is not clamped, so a count above total widens the fill past
            // the background.
            bar_rect.sizeDelta = new Vector2(m_fillbar_background.sizeDelta.x * (count / total), bar_rect.sizeDelta.y);
        }
    }
}
