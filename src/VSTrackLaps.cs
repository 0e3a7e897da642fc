/*
 * Writes the event's lap count on wake, singular only for exactly one: 1 gives "1 Lap", while 0
 * and 200 give "0 Laps" and "200 Laps".
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VSTrackLaps : MonoBehaviour
{
    // ######################## MonoBehaviour ########################
    private void Awake()
    {
        // Uglllly :(
        Text txt = gameObject.transform.GetComponent<Text>();
        int laps = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().laps;
        string trail = laps == 1 ? string.Empty : "s";
        txt.text = string.Format("{0} Lap{1}", laps, trail);
    }
}
