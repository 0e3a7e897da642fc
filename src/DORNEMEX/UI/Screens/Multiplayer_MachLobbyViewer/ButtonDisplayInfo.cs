/*
 * Holds a button's title and visibility; the titled constructor shows it, and the empty one leaves
 * it hidden with no title.
 */
namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer
{
    public class ButtonDisplayInfo
    {
        public string title;
        public bool show;

        public ButtonDisplayInfo(string _title)
        {
            title = _title;
            show = true;
        }
        public ButtonDisplayInfo()
        {
            title = null;
            show = false;
        }
    }
}
