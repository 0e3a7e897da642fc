/*
 * Exposes two public text fields for one list row: place and track.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements {
    public class TrackPlaceListItem : MonoBehaviour
    {
        public TextMeshProUGUI place_text;
        public TextMeshProUGUI track_text;
    }
}
