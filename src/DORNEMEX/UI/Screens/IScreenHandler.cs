/*
 * A screen runs as a coroutine and can queue popup handlers, then run them through DoPopupsInList.
 */
using System.Collections;

namespace DORNEMEX.UI.Screens {
    public interface IScreenHandler {
        IEnumerator Run();
        void AddPopupToList(IScreenHandler handler);
        IEnumerator DoPopupsInList();
    }
}
