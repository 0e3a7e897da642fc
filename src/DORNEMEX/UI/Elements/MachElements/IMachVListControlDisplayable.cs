/*
 * Visual side of a vertical-list value control: Increment and Decrement coroutines told whether an
 * edge is reached, plus arrow state for both edges, a title, enabling and an attach point.
 */
namespace DORNEMEX.UI.Elements.MachElements {
    using System.Collections;
    using UnityEngine;

    public interface IMachVListControlDisplayable {
        IEnumerator Increment(bool is_at_edge);
        IEnumerator Decrement(bool is_at_edge);
        void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system);

        void SetArrowStatus(bool is_at_low_edge, bool is_at_high_edge);
        void SetEnabled(bool enable);
        void SetTitle(string title);

        GameObject GetAttachPoint();
    }
}
