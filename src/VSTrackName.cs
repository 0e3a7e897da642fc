/*
 * Writes the current event track's name into a TextMeshPro text on wake; unlike the similar
 * components it declares no required component.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class VSTrackName : MonoBehaviour
{
    // ######################## MonoBehaviour ########################
    private void Awake()
    {
        // Uglllly :(
        TextMeshProUGUI txt = GetComponent<TextMeshProUGUI>();
        txt.text = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.trackName;
    }
}
