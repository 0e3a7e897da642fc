/*
 * A category bar with no label. SetData stores the data and toggles the row from its visibility
 * flag, and InitVisuals sets the background to the shared unselected sprite. Every other hook is
 * empty or is a coroutine that finishes at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_CategoryEmptyBar : AMachVerticalListBase
    {
        [SerializeField] private Image label_bg;

        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            gameObject.SetActive(m_data.IsVisible());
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
            // Unlike the category row's label, label_bg is used without a null check, so it must
            // be assigned before InitVisuals runs.
            label_bg.sprite = MachStyleSupplier.verticalListWrapperUnselectedBg;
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
