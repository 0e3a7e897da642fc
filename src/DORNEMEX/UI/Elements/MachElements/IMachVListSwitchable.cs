/*
 * Switchable list entry with step coroutines, edge-aware visuals, data from an
 * IMachMenuButtonDisplayable, and selection and interaction callbacks.
 */
namespace DORNEMEX.UI.Elements.MachElements {
    using System.Collections;

    public interface IMachVListSwitchable {
        IEnumerator Increment(bool is_at_edge);
        IEnumerator Decrement(bool is_at_edge);
        void InitVisuals(bool is_at_low_edge, bool is_at_high_edge, DORNEMEXAnimationSystem anim_system);
        void SetData(IMachMenuButtonDisplayable data);

        void OnSelected();
        void OnDeselected();
        void OnInteracted();
    }
}
