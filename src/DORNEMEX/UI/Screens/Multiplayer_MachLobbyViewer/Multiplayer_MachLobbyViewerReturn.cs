/*
 * Extends HandlerReturn with two public flags, go_to_race and drop_out, which start false until a
 * caller sets them.
 */
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer
{
    public class Multiplayer_MachLobbyViewerReturn : HandlerReturn
    {
        public bool go_to_race = false;
        public bool drop_out = false;

        public Multiplayer_MachLobbyViewerReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }
}
