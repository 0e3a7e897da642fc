/*
 * A list row that shows the name of the chosen decal, or "None", with an A-button prompt while
 * selected. SetData copies the data's second label into the text, and Update does so again every
 * frame. The selected, regular and disabled states set text size and color from MachStyleSupplier
 * and toggle the prompt. The navigation, arrow and visual hooks are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_DecalChooser : AMachVListSwitchable
    {
        [SerializeField] private GameObject A_ButtonPrompt;
        [SerializeField] private TextMeshProUGUI m_text;

        protected bool m_is_selected;
        /// <summary>
        /// Fallback text used when the data gives no second label.
        /// </summary>
        private const string NO_DECAL_TEXT = "None";

        public override IEnumerator Increment(bool is_at_edge)
        {
            yield break;
        }

        public override IEnumerator Decrement(bool is_at_edge)
        {
            yield break;
        }

        public override void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system)
        {
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
        }

        public override void SetEnabled(bool enable)
        {
        }

        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());

            m_text.text = m_data.GetLabel2();
            if (m_text.text == null)
            {
                m_text.text = NO_DECAL_TEXT;
            }

            // Disabled data takes priority over selection; otherwise the previous selected or
            // regular state is reapplied with the new data.
            if (m_data.IsEnabled())
            {
                if (m_is_selected)
                {
                    set_state_to_selected();
                }
                else
                {
                    set_state_to_regular();
                }
            }
            else
            {
                set_state_to_disabled();
            }
        }

        private void set_state_to_selected()
        {
            if (A_ButtonPrompt != null)
            {
                A_ButtonPrompt.SetActive(true);
            }

            m_text.fontSize = MachStyleSupplier.verticalListSwitchSelectedTextSize;
            m_text.color = MachStyleSupplier.verticalListSwitchSelectedTextColor;

            m_text.alignment = TextAlignmentOptions.Center;

            m_is_selected = true;
        }

        /// <summary>
        /// Leaves the prompt and m_is_selected as they were; only the size and the disabled color
        /// are applied.
        /// </summary>
        private void set_state_to_disabled()
        {
            m_text.fontSize = MachStyleSupplier.verticalListSwitchUnselectedTextSize;
            m_text.color = MachStyleSupplier.verticalListSwitchDisabledTextColor;

            m_text.alignment = TextAlignmentOptions.Center;
        }

        private void set_state_to_regular()
        {
            if (A_ButtonPrompt != null)
            {
                A_ButtonPrompt.SetActive(false);
            }

            m_text.fontSize = MachStyleSupplier.verticalListSwitchUnselectedTextSize;
            m_text.color = MachStyleSupplier.verticalListSwitchUnselectedTextColor;

            m_text.alignment = TextAlignmentOptions.Center;
        }

        public override void OnSelected()
        {
            set_state_to_selected();
        }

        /// <summary>
        /// Selection is cleared before the state is chosen, so a later SetData on this row restores
        /// the regular look rather than the selected one.
        /// </summary>
        public override void OnDeselected()
        {
            m_is_selected = false;
            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            }
            else
            {
                set_state_to_disabled();
            }
        }

        void Update()
        {
            if (m_data != null)
            {
                m_text.text = m_data.GetLabel2();
                if (m_text.text == null)
                {
                    m_text.text = NO_DECAL_TEXT;
                }
            }
            else
            {
                // With no data, the text is cleared rather than set to the fallback.
                m_text.text = string.Empty;
            }
        }
    }
}
