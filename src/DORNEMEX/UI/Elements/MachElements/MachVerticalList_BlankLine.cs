/*
 * A list row that only fills space. SetData stores the data, the selection and visual hooks are
 * empty, and the coroutine hooks finish at once without yielding a frame. The data's visibility
 * flag is never read, so the row stays active whatever the data says.
 */
using UnityEngine;
using System.Collections;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachVerticalList_BlankLine : AMachVerticalListBase
    {
        public override void SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;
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
        }

        public override void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge)
        {
        }

        public override void SetEnabled(bool enable)
        {
        }

        /// <summary>
        /// Returns null, so nothing can be attached under this row.
        /// </summary>
        public override GameObject GetAttachPoint()
        {
            return null;
        }
    }
}
