/*
 * A preset row that shows the current preset name and restyles its text for three looks: selected,
 * regular and disabled. SetData and OnDeselected pick the look from whether the data is enabled,
 * while OnSelected and SetEnabled(true) force the selected look. m_is_selected remembers the last
 * selected-or-regular choice, so binding new data keeps the row highlighted. The disabled look
 * leaves that flag alone. Update rewrites the name every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_SelectPreset : AMachVListSwitchable
    {
        // Inspector Fields
        [SerializeField]
        private TextMeshProUGUI					preset_display;
        [SerializeField]
        private GameObject						A_ButtonPrompt;

        /// <summary>
        /// Set only by the selected and regular looks. SetData reads it to restore the highlight
        /// after new data is bound.
        /// </summary>
        protected bool							m_is_selected;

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
            preset_display.font = MachStyleSupplier.TMProVerticalListSwitchFont;
        }
        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        { }

        /// <summary>
        /// Maps the flag to highlighting: true applies the selected look and false the regular
        /// look. It does not consult the data's enabled state.
        /// </summary>
        public override void SetEnabled(bool enable)
        {
            if (enable)
            {
                set_state_to_selected();
            }
            else
            {
                set_state_to_regular();
            }
        }
        private void set_state_to_selected()
        {
            preset_display.fontSize = MachStyleSupplier.verticalListSwitchSelectedTextSize;
            preset_display.color = MachStyleSupplier.verticalListSwitchSelectedTextColor;
            preset_display.alignment = TextAlignmentOptions.Center;
            m_is_selected = true;
        }

        /// <summary>
        /// Leaves m_is_selected unchanged. Suppose a highlighted row is bound to disabled data and
        /// then to enabled data again: SetData brings back the selected look.
        /// </summary>
        private void set_state_to_disabled()
        {
            preset_display.fontSize = MachStyleSupplier.verticalListSwitchUnselectedTextSize;
            preset_display.color = MachStyleSupplier.verticalListSwitchDisabledTextColor;
            preset_display.alignment = TextAlignmentOptions.Center;
        }
        private void set_state_to_regular()
        {
            preset_display.fontSize = MachStyleSupplier.verticalListSwitchUnselectedTextSize;
            preset_display.color = MachStyleSupplier.verticalListSwitchUnselectedTextColor;
            preset_display.alignment = TextAlignmentOptions.Center;
            m_is_selected = false;
        }

        /// <summary>
        /// Style is applied before the text. An enabled row follows m_is_selected, and a disabled
        /// row always gets the disabled colour.
        /// </summary>
        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());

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
            
            // Set name text
            preset_display.text = m_data.GetLabel();
        }

        public override void OnSelected()
        {
            set_state_to_selected();

            if (A_ButtonPrompt != null)
            {
                A_ButtonPrompt.SetActive(true);
            }
        }

        /// <summary>
        /// Unlike OnSelected, this checks the data. Leaving a disabled row returns it to the
        /// disabled colour instead of the regular one.
        /// </summary>
        public override void OnDeselected()
        {
            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            }
            else
            {
                set_state_to_disabled();
            }

            if (A_ButtonPrompt != null)
            {
                A_ButtonPrompt.SetActive(false);
            }
        }

        private void Update()
        {
            if (m_data != null)
            {
                preset_display.text = m_data.GetLabel();
            }
            else
            {
                preset_display.text = string.Empty;
            }
        }
    }
}
