/*
 * Shows a category heading in the vertical list. SetData stores the data, shows or hides the row
 * from the data's visibility flag and copies the title into the label. InitVisuals swaps the label
 * font for the shared category style. The navigation, selection and interaction hooks do nothing,
 * and the coroutines finish at once.
 */
using UnityEngine;
using System.Collections;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_Category : AMachVerticalListBase
    {
        /// <summary>
        /// Optional in the inspector: both SetData and InitVisuals skip the label when it is
        /// unassigned.
        /// </summary>
        [SerializeField] private TextMeshProUGUI label_text;

        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            // Visibility is applied before the title, so a hidden row still receives its text and
            // shows it correctly if later made visible.
            gameObject.SetActive(m_data.IsVisible());
            if (label_text != null)
            {
                label_text.text = m_data.GetTitle();
            }
        }

        public override void OnSelected()
        {
        }

        public override void OnDeselected()
        {
        }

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
                label_text.font = MachStyleSupplier.TMProVerticalListCategoryButtonFont;
            }
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
        }

        public override void SetEnabled(bool enable)
        {
        }

        public override GameObject GetAttachPoint()
        {
            return null;
        }
    }
}
