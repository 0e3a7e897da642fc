/*
 * Cross-fades TextMeshPro labels: the previous string moves to the old label, the new string to
 * the new one, and the fade runs only when the text differs.
 */
using UnityEngine;
using TMPro;

namespace DORNEMEX.UI
{
    public class TextMeshProCrossFade : CanvasGroupCrossFade
    {
        [SerializeField] private TextMeshProUGUI m_text_old;
        [SerializeField] private TextMeshProUGUI m_text_new;

        public void SetNewText(string new_text, bool animate)
        {
            if (m_text_new.text != new_text )
            {
                m_text_old.text = m_text_new.text;
                m_text_new.text = new_text;

                SetCanvasGroup(animate);
            }
        }
    }
}
