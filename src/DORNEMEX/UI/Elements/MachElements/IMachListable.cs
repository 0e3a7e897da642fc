/*
 * Generic list row bound to data of type T, with selection callbacks, a coroutine interaction and
 * selectable, enabled and visible queries.
 */
using System.Collections;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements {
    public interface IMachListable<T> : IMGIAnimatable {
        void SetData(T data);
        void OnSelected();
        void OnDeselected();
        IEnumerator OnInteracted();

        bool IsSelectable();
        bool IsEnabled();
        bool IsVisible();
    }
}
