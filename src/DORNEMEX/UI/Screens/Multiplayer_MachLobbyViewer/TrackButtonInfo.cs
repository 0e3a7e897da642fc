/*
 * Describes one track button: the track id, its logo sprite and whether it is selected, which
 * defaults to false.
 */
using UnityEngine;

namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer
{
    public class TrackButtonInfo
    {
        public TrackId trackId;
        public Sprite trackLogo;
        public bool isSelected;

        public TrackButtonInfo(TrackId id, Sprite logo, bool is_selected = false)
        {
            trackId = id;
            trackLogo = logo;
            isSelected = is_selected;
        }

    }
}
