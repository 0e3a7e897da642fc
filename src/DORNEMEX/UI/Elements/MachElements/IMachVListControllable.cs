/*
 * Logic side of a vertical-list choice: bool-returning Increment and Decrement, edge checks, a
 * choice count, a title, and a snapshot for detecting changes.
 */
namespace DORNEMEX.UI.Elements.MachElements {
    public interface IMachVListControllable {
        bool Increment();
        bool Decrement();

        bool IsAtHighEdge();
        bool IsAtLowEdge();

        void SetSelectedById(string id);
        void SetNumberOfChoices(int max_choices);
        void SetTitle(string title);

        int GetCurrentNumberOfChoices();

        void SaveSnapshot();
        bool ChangedFromSnapshot();
    }
}
