/*
 * Shows a random attendance for the event's track, drawn once on wake from its attendance range
 * with the upper bound excluded, and formatted with thousands separators, e.g. 95000 as 95,000.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VSTrackFanCount : MonoBehaviour
{
    // ######################## MonoBehaviour ########################
    private void Awake()
    {
        // Uglllly :(
        Text txt = gameObject.transform.GetComponent<Text>();
        Vector2Int attendance_range = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.attendanceRange;

        int fan_count = Random.Range(attendance_range.x, attendance_range.y);
        txt.text = fan_count.ToString("#,##0");
    }
}
