/*
 * Holds one integer for a reputation meter tick and draws it in one of two looks: SetNormal shows
 * the empty image with the unselected text color, and SetHighlighted shows the full image with the
 * highlight color. SetValue only stores the number; the label is rewritten only when one of the
 * two looks is applied.
 */
using UnityEngine;
using TMPro;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class ReputationMeter_TickMark : MonoBehaviour
    {
        [SerializeField] private Transform m_main_transform;
        [SerializeField] private TextMeshProUGUI m_text_display;
        [SerializeField] private GameObject m_empty_image;
        [SerializeField] private GameObject m_full_image;

        [SerializeField] private int m_display_value;

        public void SetValue(int value)
        {
            m_display_value = value;           
        }

        public int GetValue()
        {
            return m_display_value;
        }

        public void SetNormal()
        {
            string text = m_display_value.MakeSignedString();
            m_text_display.text = text;
            // Both looks use the same 36 font size, so only the color and the image tell them
            // apart.
            m_text_display.fontSize = 36f;
            m_text_display.color = MachStyleSupplier.reputationUnselectedTextColor;
            m_empty_image.SetActive(true);
            m_full_image.SetActive(false);
        }

        public void SetHighlighted()
        {
            string text = m_display_value.MakeSignedString();
            m_text_display.text = text;
            m_text_display.fontSize = 36f;
            m_text_display.color = MachStyleSupplier.reputationHighlightTextColor;
            m_empty_image.SetActive(false);
            m_full_image.SetActive(true);
        }
    }
}
