/*
 * A non-interactive category header in a vertical list. It shows the data's title rather than its
 * label, and takes its text colour and background from the shared style values once, in
 * InitVisuals. Selection, interaction, stepping and enabling do nothing, and it offers no attach
 * point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_PaintKitCategory : AMachVerticalListBase
    {
        [SerializeField]
        private TextMeshProUGUI		label_text   = null;
        [SerializeField]
        private Image				label_bg     = null;

        /// <summary>
        /// Reads GetTitle, not GetLabel. Unlike the switchable rows, the text is written only here
        /// and is not refreshed every frame.
        /// </summary>
        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
            gameObject.SetActive(m_data.IsVisible());

            // Set name text
            if (label_text != null)
            {
                label_text.text = m_data.GetTitle();
            }
        }

        public override void OnSelected()
        { }

        public override void OnDeselected()
        { }

        public override IEnumerator OnInteracted()
        {
            yield break;
        }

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
            if(label_text != null)
            {
                label_text.color = MachStyleSupplier.verticalListCategoryTextColor;
            }
            // The background always uses the unselected wrapper sprite, so the header looks like
            // an idle wrapper row.
            label_bg.sprite = MachStyleSupplier.verticalListWrapperUnselectedBg;
        }
        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        { }

        public override void SetEnabled(bool enable)
        { }

        public override GameObject GetAttachPoint() { return null; }
    }
}
