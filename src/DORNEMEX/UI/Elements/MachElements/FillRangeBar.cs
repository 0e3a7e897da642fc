/*
 * Draws a bar segment that spans a low-to-high part of a minimum-to-maximum scale, and labels it
 * with the low, high and maximum values. set_data turns the values into a start fraction and a
 * width fraction. SetFillBar moves the fill to them at once. UpdateFillBar keeps the stored
 * minimum and maximum and leaves Update to ease the fill toward the new fractions over later
 * frames. Update does nothing until a range has been stored, because the maximum starts at -1.
 */
using DORNEMEX.Types;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class FillRangeBar : MonoBehaviour
    {
        [SerializeField] RectTransform m_fillbar_background;
        [SerializeField] Image m_fillbar_fill;
        [SerializeField] Image[] m_tabs;

        [SerializeField] TextMeshProUGUI m_lowest_value;
        [SerializeField] TextMeshProUGUI m_highest_value;
        [SerializeField] TextMeshProUGUI m_max_value;

        void Update()
        {
            // The maximum starts at -1, so no easing runs before the first set_data call; a
            // maximum of -1 or less set later also stops it.
            if (m_maximum > -1f)
            {
                if (!Mathf.Approximately(current_x, goal_x) ||
                    !Mathf.Approximately(current_width, goal_width))
                {
                    // Each frame covers 40% of the remaining gap, so easing from 0 toward 1 gives
                    // 0.4, 0.64, 0.784 and so on, and the speed depends on the frame rate.
                    current_x = Mathf.Lerp(current_x, goal_x, 0.4f);
                    current_width = Mathf.Lerp(current_width, goal_width, 0.4f);
                    update_fill_transform();
                }
            }
        }

        public void SetFillColor(Color color)
        {
            m_fillbar_fill.color = color;
            foreach(Image tab in m_tabs)
            {
                tab.color = color;
            }
            m_lowest_value.color = color;
            m_highest_value.color = color;
        }

        #region Update Functions
        /// <summary>
        /// Keeps the minimum and maximum from the last SetFillBar call and animates toward the new
        /// low and high.
        /// </summary>
        public void UpdateFillBar(int low, int high)
        {
            set_data(low, high, m_minimum, m_maximum, true);
        }
        public void UpdateFillBar(float low, float high)
        {
            set_data(low, high, m_minimum, m_maximum, true);
        }
        #endregion
        public void SetFillBar(int low, int high, int minimum, int maximum)
        {
            set_data(low, high, minimum, maximum, false);
        }
        public void SetFillBar(float low, float high, float minimum, float maximum)
        {
            set_data(low, high, minimum, maximum, false);
        }
        public void SetLabel(string label)
        {
            // The leading space separates the label from the number in the maximum text.
            m_label = " " + label;
        }
        #region Private Functions
        string m_label = string.Empty;

        float m_maximum = -1f;
        float m_minimum = -1f;
        void set_data(float low, float high, float minimum, float maximum, bool animated)
        {
            m_maximum = maximum;
            m_minimum = minimum;
            m_lowest_value.text = format_float(low);
            m_highest_value.text = format_float(high);
            m_max_value.text = format_float(maximum) + m_label;
            // Float division gives fractions of the scale. For example, low 20, high 50, minimum 0
            // and maximum 100 give goal_x 0.2 and goal_width 0.3; the int overloads convert to
            // float first.
            goal_x = ((low - minimum) / (maximum - minimum));
            goal_width = ((high - low) / (maximum - minimum));
            // Without animation the current values jump to the goal, so Update finds nothing to
            // ease.
            if (!animated)
            {
                current_x = goal_x;
                current_width = goal_width;
                update_fill_transform();
            }
        }

        float goal_x = 0f;
        float goal_width = 0f;
        float current_x = 0f;
        float current_width = 0f;

        string format_float(float value)
        {
            // "N0" rounds to a whole number and adds group separators for the current culture.
            return value.ToString("N0");
        }

        void update_fill_transform()
        {
            RectTransform goal = m_fillbar_fill.gameObject.GetComponent<RectTransform>();
            // The fractions are scaled by the background width while y is kept. Continuing the
            // example on a 500-wide background, the fill is placed at x 100 with width 150.
            goal.anchoredPosition = new Vector2(current_x * m_fillbar_background.sizeDelta.x, goal.anchoredPosition.y);
            goal.sizeDelta = new Vector2(current_width * m_fillbar_background.sizeDelta.x, goal.sizeDelta.y);

        }
        #endregion
    }

}
