/*
 * A list row that shows an entry's name and shows a button prompt while the row is selected.
 * SetData stores the data, shows or hides the row from the data's visibility and writes the label.
 * Update then rewrites the label every frame, so label changes appear without another SetData
 * call. Stepping and the visual hooks do nothing for this row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_NameEntry : AMachVListSwitchable
    {
        // Inspector Fields
        [SerializeField]
        private TextMeshProUGUI					name_display;
        [SerializeField]
        private GameObject						A_ButtonPrompt;

        protected bool							m_is_selected;

        /// <summary>
        /// Stepping left or right has no effect on this row. The coroutine ends at once.
        /// </summary>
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
        { }

        public override void SetEnabled(bool enable)
        { }
        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());

            // Set name text
            name_display.text = m_data.GetLabel();
        }

        public override void OnSelected()
        {
            if (A_ButtonPrompt != null)
            {
                A_ButtonPrompt.SetActive(true);
            }
        }

        public override void OnDeselected()
        {
            if (A_ButtonPrompt != null)
            {
                A_ButtonPrompt.SetActive(false);
            }
        }

        /// <summary>
        /// Polls the label every frame, so the text follows the data, and blanks it when no data is
        /// bound.
        /// </summary>
        private void Update()
        {
            if (m_data != null)
            {
                name_display.text = m_data.GetLabel();
            }
            else
            {
                name_display.text = string.Empty;
            }
        }
    }
}
