/*
 * Copies the current event track's location string into the required Text once, when the object
 * wakes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VSTrackLocation : MonoBehaviour
{
    // ######################## MonoBehaviour ########################
    private void Awake()
    {
        // Uglllly :(
        Text txt = gameObject.transform.GetComponent<Text>();
        txt.text = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.location;
    }
}
